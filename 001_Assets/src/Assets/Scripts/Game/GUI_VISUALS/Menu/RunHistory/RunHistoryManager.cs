/*
 * Menu that shows the stats of one saved run at a time and lets the player step through the runs.
 * Opening shows the latest run, sets the counter, disables the arrow buttons when there is at most
 * one run, fades the stats text group out and builds the graph on first use. openRun creates one
 * RunStatsViewer per save the first time it is needed, closes the one that was open and opens the
 * requested one. switchRun moves the index and updates the title, viewer and graph highlight
 * together. Closing destroys every viewer and fades the text group back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Extensions.Collections;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Numbers;
using TMPro;
using GaldeRex.Maybe;
using GaldeRex.UI;
using GaldeRex.Menus;

public class RunHistoryManager : MenuBase
{
    [Header("Run History")]
    [SerializeField] private RectTransform run_parent;
    [SerializeField] private BackgroundMenuAnimationManager animation_manager;

    [SerializeField] private CanvasGroup stats_text_group;

    [SerializeField] private RunHistoryGraph graph;

    [Header("Run Selection References")]
    [SerializeField] private TMP_Text run_title;
    [SerializeField] private AdvancedButton left_button;
    [SerializeField] private AdvancedButton right_button;
    [SerializeField] private AdvancedButton back_button;

    [Header("Prefabs")]
    [SerializeField] private RunStatsViewer run_prefab;

    /// <summary>
    /// Keyed by the save data object, so each run gets one viewer until the menu closes.
    /// </summary>
    private Dictionary<Save.StatsSaveData, RunStatsViewer> viewers = new Dictionary<Save.StatsSaveData, RunStatsViewer>();
    private Maybe<RunStatsViewer> opened_viewer = new Maybe<RunStatsViewer>();
    /// <summary>
    /// Index into run_stats, kept in step with the title text and the graph highlight.
    /// </summary>
    private int viewing_run;

    private CoroutineRunner stats_text_runner;

    protected override void Awake()
    {
        base.Awake();

        stats_text_runner = new CoroutineRunner(this);
        graph.setUp();
    }

    protected override void onMenuOpening()
    {
        base.onMenuOpening();
        animation_manager.animateBackground("run_history");

        // run_stats must hold at least one entry here, because Last is called on it.
        openRun(GameHandler.StatsData.run_stats.Last());
        viewing_run = GameHandler.StatsData.run_stats.Count - 1;
        // Both numbers equal the run count because the last run is shown; with 4 runs the title
        // reads "4/4".
        run_title.text = string.Format("{0}/{1}", viewing_run + 1, viewing_run + 1);

        if (GameHandler.StatsData.run_stats.Count <= 1)
        {
            left_button.interactable = false;
            right_button.interactable = false;
        }

        stats_text_runner.run(CoroutineLibrary.fade(stats_text_group, 0, 0.15f, CoroutineExtensions.easeInOutFunc));

        // The graph is built only on the first opening; later openings reuse its bars and keep the
        // current highlight.
        if (!graph.graph_created)
            graph.createGraphFromData();
    }

    protected override void onMenuOpen()
    {
        base.onMenuOpen();

        if (GameHandler.instance.using_gamepad)
            back_button.Select();
    }

    protected override void onMenuClosing()
    {
        animation_manager.openingMenuAnimation();
        base.onMenuClosing();

        // After the viewers are destroyed, the dictionary and opened_viewer are replaced, so the
        // next openRun creates fresh viewers instead of reaching destroyed ones.
        viewers.destroyAll();

        viewers = new Dictionary<Save.StatsSaveData, RunStatsViewer>();
        opened_viewer = new Maybe<RunStatsViewer>();

        // Waits 0.15 s, then fades the stats text back in over 0.35 s.
        stats_text_runner.run(CoroutineLibrary.wait(0.15f, () =>{
            stats_text_runner.run(CoroutineLibrary.fade(stats_text_group, 1, 0.35f, CoroutineExtensions.easeInOutFunc));
        }));
    }

    public void openRun(Save.StatsSaveData _stats)
    {
        if(!viewers.ContainsKey(_stats))
        {
            RunStatsViewer viewer = Instantiate(run_prefab, run_parent);
            viewer.setUpRunStats(new GameStats.RunStats(_stats));
            viewers[_stats] = viewer;
        }

        // Asking for the viewer that is already open does nothing, so it is not closed and
        // reopened.
        if (opened_viewer.is_some && opened_viewer.value == viewers[_stats])
            return;

        if (opened_viewer.is_some)
            opened_viewer.value.closeMenu();

        viewers[_stats].openMenu();
        opened_viewer = viewers[_stats].maybe();
        // Gamepad links between the viewer's lead buttons and the menu's three buttons are rebuilt
        // each time a viewer is shown.
        viewers[_stats].setUpControllerNavigation(left_button, right_button, back_button);
    }

    public void switchRun(bool _increase)
    {
        viewing_run += _increase ? 1 : -1;
        // The result indexes run_stats on the next lines, so it must land in 0 to Count-1.
        viewing_run = viewing_run.modNoNegative(GameHandler.StatsData.run_stats.Count);

        run_title.text = string.Format("{0}/{1}", viewing_run + 1, GameHandler.StatsData.run_stats.Count);
        openRun(GameHandler.StatsData.run_stats[viewing_run]);
        graph.selectElement(viewing_run);
    }
}
