/*
 * Draws a bar chart with one bar per saved run and highlights one bar. setUp must be called first
 * because it creates the runner that createGraph uses. createGraphFromData turns each saved run
 * into its all-cases-solved count. createGraph destroys the old bars, lays new ones left to right
 * and animates them to their heights. selectElement moves the highlight colour to another bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Serializable;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Numbers;

public class RunHistoryGraph : MonoBehaviour 
{
    [Header("References")]
    [SerializeField] private RectTransform graph_parent;

    [Header("Prefabs")]
    [SerializeField] private Image bar_prefab;

    [Header("Settings")]
    [SerializeField] private float graph_offset = 5;

    [SerializeField] private Color normal_colour;
    [SerializeField] private Color selected_colour;

    public RectTransform rect_trans => transform as RectTransform;

    public bool graph_created { get; private set; }


    private MultiCoroutineRunner bars_runner;
    /// <summary>
    /// Bar i matches data index i, and the same index is used for selected_element.
    /// </summary>
    private List<Image> bars = new List<Image>();
    /// <summary>
    /// -1 means no bar is highlighted yet.
    /// </summary>
    private int selected_element = -1;

    public void setUp()
    {
        bars_runner = new MultiCoroutineRunner(this);
    }

    public void createGraphFromData()
    {
        List<Save.StatsSaveData> lst = GameHandler.StatsData.run_stats;
        createGraph(lst.Select((_s) => new GameStats.RunStats(_s).cases_solved_all).ToList());
    }

    public void createGraph(List<int> _data)
    {
        bars.destroyAll();

        int max_number = _data.Max();
        int sum = _data.Sum();
        // The usable width is split evenly. Example: width 505, offset 5 and 10 runs give bars 50
        // wide.
        float space_between_lines = (graph_parent.sizeDelta.x - graph_offset) / _data.Count;

        float position = graph_offset;
        // Heights are scaled by the sum, and the loop adds each value to a running total, so each
        // bar shows the total so far and the last bar reaches full height. Example: data [2,3,5]
        // and a parent 205 high give a ratio of 20 and bars 40, 100 and 200 high. When the sum is
        // 0, every bar targets height 0.
        float height_ratio = sum != 0 ? (graph_parent.sizeDelta.y - graph_offset) / sum : 0f;

        int height = 0;

        List<IEnumerator> coroutines = new List<IEnumerator>();

        for (int i = 0; i < _data.Count; ++i)
        {
            Image new_bar = Instantiate(bar_prefab, graph_parent);
            // Each bar starts graph_offset high and grows to its target through expandSizeDelta.
            new_bar.rectTransform.sizeDelta = new Vector2(space_between_lines, graph_offset);
            new_bar.rectTransform.anchoredPosition = new Vector2(position, 0);
            bars.Add(new_bar);
            height += _data[i];

            position += space_between_lines;
            coroutines.Add(CoroutineLibrary.expandSizeDelta(new_bar.rectTransform, new Vector2(space_between_lines, height_ratio * height), 0.65f, CoroutineExtensions.easeInOutFunc));
        }

        bars_runner.run(coroutines.ToArray());
        graph_created = true;
        // The most recent run, the last bar, is highlighted.
        selectElement(_data.Count - 1);
    }

    public void selectElement(int _element_id)
    {
        // Ids at or past the bar count are ignored, for example when no graph has been built.
        if (_element_id >= bars.Count)
            return;

        // The previously highlighted bar goes back to the normal colour before the new one is
        // tinted.
        if (selected_element != -1)
            bars[selected_element].color = normal_colour;

        selected_element = _element_id;
        bars[_element_id].color = selected_colour;
    }
}
