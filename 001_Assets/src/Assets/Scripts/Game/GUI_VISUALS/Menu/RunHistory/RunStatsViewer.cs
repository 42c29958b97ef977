/*
 * Panel for a single run. It shows a won or lost title, one toggle button per lead, several stats
 * sections and a pie chart, all covering either the whole run or one lead. setUpRunStats builds
 * and chains the lead buttons, activates the panel and, at the end of the frame, picks the
 * starting view: the only lead when there is one, otherwise the combined stats. toggleLead
 * switches between a lead and the combined view, and setUpText and setUpPieCharts redraw for that
 * choice. The opening and closing animations move, scale and fade the panel, and onMenuClosed puts
 * it back in its starting pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using TMPro;
using GaldeRex.Extensions.Numbers;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using GaldeRex.Maybe;
using GaldeRex.Menus;
using BraleRo;
using Localisation;

public class RunStatsViewer : MenuBase, IAmLocalised
{
    [Header("Stats References")]
    [SerializeField] private RegionsSO regions_data;
    [SerializeField] private AnimatedLayoutGroup region_group;
    [SerializeField] private TMP_Text title_text;

    [SerializeField] private GenericStatsSection base_section;
    [SerializeField] private GlobalRecapStatsSection recap_section;
    [SerializeField] private SerializableDictionary<CaseType, StatsRegionSection> stats_sections;

    [SerializeField] private PieChart pie_chart;

    [Header("Animation Settings")]
    [SerializeField] private Vector2 target_position;
    [SerializeField] private Vector2 starting_position;
    [SerializeField] private float starting_scale;

    [Header("Prefabs")]
    [SerializeField] private RunStatsViewerRegionButton region_button_prefab;

    /// <summary>
    /// -1 means the combined view is shown, not a single lead.
    /// </summary>
    public int current_lead { get; private set; }

    private List<RunStatsViewerRegionButton> region_buttons = new List<RunStatsViewerRegionButton>();
    private MultiCoroutineRunner additional_menuing_runner;
    private GameStats.RunStats run;

    /// <summary>
    /// Optional object, given through setButtonCheck, that is shown only while a lead is selected.
    /// </summary>
    private Maybe<GameObject> lead_button = new Maybe<GameObject>();


    protected override void Awake()
    {
        base.Awake();
        additional_menuing_runner = new MultiCoroutineRunner(this);
    }

    public void setUpRunStats(GameStats.RunStats _stats)
    {
        run = _stats;

        // The region only picks the title text. Custom runs use the region of the first lead's
        // case type, or OFFICE when there are no leads; other runs use run_region.
        Regions region = (_stats.run_region == Regions.CUSTOM) ? ((_stats.lead_stats.Count > 0) ? _stats.lead_stats[0].case_type.fromType() : Regions.OFFICE) : _stats.run_region;
        // A won run gets the translated win text. A lost run gets the region's fired text when it
        // is not blank, otherwise the translated lost text.
        title_text.text = (run.run_won) ? LocalisationHelper.checkTranslation(localisation_asset, loc_won_key, wonEnglish, true) : ((regions_data[region].fired_end_text.Trim() != "") ? regions_data[region].fired_end_text : LocalisationHelper.checkTranslation(localisation_asset, loc_lost_key, lostEnglish, true));

        for (int i = 0; i < run.lead_stats.Count; ++i)
        {
            RunStatsViewerRegionButton new_button = Instantiate(region_button_prefab, region_group.transform);
            new_button.setUpCallback(i, toggleLead);
            // Buttons are labelled from 1, so the first reads "Lead 1" in English.
            new_button.text.text = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_lead_nb_ley, englishRunNb, i + 1, true);
            region_buttons.Add(new_button);
        }

        region_group.checkUpdate();

        // Chains the buttons for gamepad movement: each links left to the previous button and
        // right to the next, and the ends have no outer link.
        for (int i = 0; i < region_buttons.Count; ++i)
        {
            if (i > 0)
                region_buttons[i].button.addLeftSelectable(region_buttons[i - 1].button);
            if (i + 1 < region_buttons.Count)
                region_buttons[i].button.addRightSelectable(region_buttons[i + 1].button);
        }

        // The panel is made active before the end-of-frame callback is scheduled on this
        // component.
        gameObject.SetActive(true);

        CoroutineLibrary.start(CoroutineLibrary.addCallback(CoroutineLibrary.waitEndOfFrame(), () =>
        {
            // A run with a single lead opens on that lead; otherwise it opens on the combined
            // stats with current_lead at -1.
            if(run.lead_stats.Count == 1)
            {
                current_lead = 0;
                setUpText(current_lead.maybe());
                setUpPieCharts(current_lead.maybe());
            }
            else
            {
                current_lead = -1;
                setUpText(new Maybe<int>());
                setUpPieCharts(new Maybe<int>());
            }
        }), this);
    }

    public void setButtonCheck(GameObject _button)
    {
        this.lead_button = _button.maybe();
        // Matches the starting view: the object is visible only when the run has exactly one lead,
        // because that lead is selected automatically.
        this.lead_button.value.SetActive(run.lead_stats.Count == 1);
    }

    /// <summary>
    /// Down from every lead button goes to _p1. Up from _p1 goes to the first lead button only when
    /// there are two or more lead buttons.
    /// </summary>
    public void setUpControllerNavigation(AdvancedButton _p1)
    {
        for(int i = 0; i < region_buttons.Count; ++i)
        {
            region_buttons[i].button.clearDownSelectable();
            region_buttons[i].button.addDownSelectables(_p1);
        }

        _p1.clearUpSelectable();

        if (region_buttons.Count > 1)
            _p1.addUpSelectable(region_buttons[0].button);
    }

    public void setUpControllerNavigation(AdvancedButton _p1, AdvancedButton _p2, AdvancedButton _p3)
    {
        for (int i = 0; i < region_buttons.Count; ++i)
        {
            region_buttons[i].button.clearDownSelectable();
            region_buttons[i].button.addDownSelectables(_p1, _p2, _p3);
        }

        _p1.clearUpSelectable();
        _p2.clearUpSelectable();
        _p3.clearUpSelectable();

        // _p3 moves up to _p1 and _p2; all three also get the first lead button when there are two
        // or more.
        _p3.addUpSelectables(_p1, _p2);

        if (region_buttons.Count > 1)
        {
            _p1.addUpSelectable(region_buttons[0].button);
            _p2.addUpSelectable(region_buttons[0].button);
            _p3.addUpSelectable(region_buttons[0].button);
        }
    }

    protected override IEnumerator openingMenuAnimation()
    {
        // The move and scale start at once on the extra runner and run alongside the returned
        // fade. The move gets a vector of two values and two easing functions.
        additional_menuing_runner.run
        (new IEnumerator[]
        {
            CoroutineLibrary.moveTransformAxis(transform, target_position, new Vector2(1.05f, 1.45f), CoroutineExtensions.getCustomEaseOutBounceFunc(3, 0.2f), CoroutineExtensions.easeOutFunc),
            CoroutineLibrary.scaleTransform(transform, 1, 1.05f, CoroutineExtensions.getCustomEaseOutBounceFunc(3, 0.4f)),
        });

        return CoroutineLibrary.fadeRealTime(menu_group, 1, 0.65f, CoroutineExtensions.easeInOutFunc);
    }

    protected override IEnumerator closingMenuAnimation()
    {
        // Slides the panel 80 left and 50 down from its target position and shrinks it to 0.8
        // while the returned fade runs.
        additional_menuing_runner.run
        (new IEnumerator[]
        {
            CoroutineLibrary.moveTransform(transform, target_position + new Vector2(-80, -50), 0.65f, CoroutineExtensions.easeInOutFunc),
            CoroutineLibrary.scaleTransform(transform, 0.8f, 0.65f, CoroutineExtensions.easeInOutFunc),
        });

        return CoroutineLibrary.fadeRealTime(menu_group, 0, 0.45f, CoroutineExtensions.easeInOutFunc);
    }

    protected override void onMenuOpening()
    {
        base.onMenuOpening();
    }

    protected override void onMenuClosed()
    {
        base.onMenuClosed();
        // Puts the panel back in its starting pose so the next opening animation starts from
        // there.
        transform.localPosition = starting_position;
        transform.localScale = new Vector3(starting_scale, starting_scale, 1);
    }

    /// <summary>
    /// Returns true when the lead is now selected. Clicking the selected lead again clears the
    /// choice and returns to the combined view.
    /// </summary>
    private bool toggleLead(int _lead)
    {
        if(current_lead == _lead)
        {
            current_lead = -1;
            setUpText(new Maybe<int>());
            setUpPieCharts(new Maybe<int>());

            if (lead_button.is_some)
                lead_button.value.SetActive(false);

            return false;
        }

        current_lead = _lead;
        setUpText(_lead.maybe());
        setUpPieCharts(_lead.maybe());

        if (lead_button.is_some)
            lead_button.value.SetActive(true);

        return true;
    }

    public void setUpText(Maybe<int> _lead)
    {
        GameStats.CaseStats case_stats;
        Maybe<CaseType> case_type = new Maybe<CaseType>();

        // A lead that is missing or out of range falls back to the combined stats; current_lead
        // changes only when the lead is valid.
        if (_lead.is_some && _lead.value < run.lead_stats.Count)
        {
            current_lead = _lead.value;
            case_stats = run.lead_stats[current_lead].combined_case_stats;
            case_type = run.lead_stats[current_lead].case_type.maybe();
        }
        else
            case_stats = run.combined_stats;

        // The section contents are swapped inside the closeAndReopen callback.
        base_section.closeAndReopen(() =>
        {
            base_section.setUp(run, case_stats, case_type);

            // The recap section is shown only in the combined view. In a lead view, only the
            // region section keyed by that lead's case type is filled and opened.
            if (case_type.is_some)
                recap_section.forceCloseImmidiate();
            else
            {
                recap_section.setUp(run, case_stats, case_type);
                recap_section.forceOpenImmidiate(true);
            }

            foreach (var p in stats_sections)
            {
                if (case_type.is_some && p.Key == case_type.value)
                {
                    p.Value.setUp(run, case_stats, case_type);
                    p.Value.forceOpenImmidiate(false);
                }
                else
                    p.Value.forceCloseImmidiate();
            }

            // Highlights only the button whose lead number matches the requested lead.
            foreach (var p in region_buttons)
                p.toggle(_lead.is_some && p.lead_number == _lead.value);
        });
    }

    public void setUpPieCharts(Maybe<int> _lead)
    {
        // Unlike setUpText, this indexes lead_stats directly, so a given lead must be within its
        // range.
        if (_lead.is_some)
            pie_chart.setPossibleCharts(run.lead_stats[_lead.value].combined_case_stats);
        else
            pie_chart.setPossibleCharts(run.combined_stats);
    }

    private string wonEnglish() => "The Syndicate Defeated!";
    private string lostEnglish() => "Detective Fired!";
    private string englishRunNb(string _d1) => "Lead " + _d1;

    private string loc_won_key => "RunViewer [won]";
    private string loc_lost_key => "RunViewer [lost]";
    private string loc_lead_nb_ley => "RunViewever [run_nb]";
    private AssetKey localisation_asset => LocalisationHelper.ui_asset;
}
