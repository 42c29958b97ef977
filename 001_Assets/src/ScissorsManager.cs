/*
 * Runs the scissors tool for connection strings. While the tool is selected, a loop asks the
 * string manager each frame for a cuttable string within cut_distance of the tool and swaps the
 * sprite to show whether a cut is possible. A left release cuts the string found last, and a right
 * release puts the tool down.
 */
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using System.Collections;
using UnityEngine.EventSystems;
using Visual;
using Audio;

public class ScissorsManager : NotesToolManager, IPointerUpHandler, IPointerDownHandler
{
    #region Variables
    private CoroutineRunner string_cut_runner;
    private Maybe<ConnectionStringBase> to_cut = new();

    [Header("Scissors References")]

    [SerializeField] private PenManager pen_manager = null;
    [SerializeField] private StringManager string_manager = null;
    [SerializeField] private Image scissors = null;
    [SerializeField] private RectTransform selected_parent = null;
    [SerializeField] private RectTransform normal_parent = null;
    [SerializeField] private Sprite normal_sprite = null;
    [SerializeField] private Sprite can_cut_sprite = null;

    [Header("Settings")]

    [SerializeField] private float cut_distance = 50f;

    protected override Vector3 starting_tool_position { get => Vector3.zero; }

    #endregion

    #region Misc

    protected override Vector2 tool_offset { get => tool_selected ? new Vector2(0, 0) : new Vector2(5, 10); }

    protected override void Awake()
    {
        base.Awake();
        string_cut_runner = new(this);
    }

    protected override bool canSelect()
    {
        // Picking is blocked while the scissors, the pen or the string tool is already selected.
        return tool_selected is false && pen_manager.tool_selected is false && string_manager.tool_selected is false;
    }

    protected override void onToolSelect()
    {
        string_cut_runner.run(checkForClosestString());
        // Selecting moves the scissors under selected_parent, and deselecting moves them back
        // under normal_parent.
        transform.SetParent(selected_parent);
    }

    protected override void onToolDeselect()
    {
        string_cut_runner.stop();
        transform.SetParent(normal_parent);
    }
    #endregion

    #region Input

    public void OnPointerUp(PointerEventData eventData)
    {
        if (tool_selected is false) { return; }
        if (eventData.button == PointerEventData.InputButton.Left && to_cut.is_some)
        {
            tryCutString(to_cut.value);
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            deselectPen();
        }
    }

    /// <summary>
    /// Unity sends pointer-up only to an object that took the pointer-down, so this empty handler
    /// is what lets OnPointerUp run.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

    }

    private void tryCutString(ConnectionStringBase _string)
    {
        scissors.sprite = normal_sprite;
        // The string leaves the manager's list before it is destroyed. to_cut is cleared so that a
        // release before the next check cannot cut it again.
        string_manager.removeFromList(_string);
        _string.destroyStringWithScissors();
        to_cut = new();
    }

    #endregion

    private IEnumerator checkForClosestString()
    {
        // The list is refreshed once per selection, when this loop starts.
        string_manager.refreshList();
        while (true)
        {
            to_cut = string_manager.getCutableString(getToolPosition(), cut_distance);

            scissors.sprite = to_cut.is_some ? can_cut_sprite : normal_sprite;
            yield return null;
        }
    }
}
