/*
 * Stats menu that cycles between a global view and one view per region found in the shown stats.
 * Opening picks the stats source, rebuilds region_list with a -1 sentinel first for the global
 * view, and calls setUp. moveSection steps through that list and calls setUp again. setUp feeds
 * the shared sections combined or per-region stats, stacks the visible ones with animated moves,
 * and closes the unrelated region sections.
 */
using System;
using BraleRo;
using GaldeRex.Coroutines;
using GaldeRex.Menus;
using GaldeRex.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GameStats;
using GaldeRex.Serializable;
using GaldeRex.Extensions.Collections;

public class StatsMenu : MenuBase, IAmLocalised
{
    [SerializeField] private RegionsSO regions_data;

    [Header("Animation Settings")]
    [SerializeField] private BackgroundMenuAnimationManager animation_manager;
    [SerializeField] private CanvasGroup text_group;

    [Header("Optional References")]
    [SerializeField] private JiggleButton codex_button;
    [SerializeField] private Codex.CodexMenu codex;
    [SerializeField] private JiggleButton run_history;

    [Header("Sections")]
    [SerializeField] private SerializableDictionary<CaseType, StatsRegionSection> stats_sections;
    [SerializeField] private GlobalStatsSection global_section;
    [SerializeField] private GenericStatsSection generic_section;
    [SerializeField] private ProgressionStatsSection progression_section;

    [Header("Text References")]
    [SerializeField] private TMP_Text region_name;

    private Dictionary<RectTransform, CoroutineRunner> section_movers = new Dictionary<RectTransform, CoroutineRunner>();

    private List<CaseType> region_list = new List<CaseType>();
    private int current_region;

    private RunStats current_run_stats;

    private CoroutineRunner text_fade_runner;

    protected override void Awake() 
    {
        base.Awake();

        text_fade_runner = new CoroutineRunner(this);

        if(codex == null && codex_button != null)
            codex_button.gameObject.SetActive(false);
    }


    // MENU OPENING / CLOSING //
    protected override void onMenuOpening()
    {
        base.onMenuOpening();

        try
        {
            // In the main menu scene the combined stats are shown; in any other scene, the current
            // run's stats.
            current_run_stats = GameHandler.instance.current_scene == "MainMenuScene" ? GameHandler.StatsData.Combined : GameHandler.State.run_stats;

            // Run history is offered only in the main menu, and only when at least one run is
            // stored.
            if (run_history != null) run_history.gameObject.SetActive(GameHandler.instance.current_scene == "MainMenuScene" && GameHandler.StatsData.run_stats.Count > 0);

            // Index 0 is always the sentinel (CaseType)(-1), which moveSection turns into an empty
            // Maybe for the global view. Each case type from the leads is added once, in
            // first-seen order.
            region_list = new List<CaseType>(){(CaseType) (-1)};
            current_region = 0;

            foreach (LeadStats lead in current_run_stats.lead_stats)
            {
                region_list.addIfNotDuplicate(lead.case_type);
            }

            setUp(current_run_stats, new Maybe<CaseType>());
        }
        catch (Exception e)
        {
            Debug.LogError($"FAILED TO OPEN STATS MENU!\nError: {e}");
        }
    }

    public void setUp(RunStats _stats, Maybe<CaseType> _region)
    {
        // Global view: the combined stats go to the three shared sections, only global and generic
        // are stacked, and every region section is closed.
        if(!_region.is_some){
            region_name.text = Localisation.LocalisationHelper.checkTranslation(localisation_asset, loc_global_key, globalEnglish, true);

            global_section.setUp(_stats, _stats.combined_stats, _region);
            generic_section.setUp(_stats, _stats.combined_stats, _region);
            progression_section.setUp(_stats, _stats.combined_stats, _region);

            setUpSections(global_section.rect_trans, generic_section.rect_trans);
            closeRegionSections(new Maybe<CaseType>());
            return;
        }

        // regions_data and stats_sections are both indexed by the region directly, so each case
        // type present in the stats needs an entry in both.
        region_name.text = regions_data[_region.value].region_name;

        CaseStats case_stats = _stats.getCaseStats(_region.value);

        global_section.setUp(_stats, case_stats, _region);
        stats_sections[_region.value].setUp(_stats, case_stats, _region);
        generic_section.setUp(_stats, case_stats, _region);
        progression_section.setUp(_stats, case_stats, _region);

        setUpSections(global_section.rect_trans, generic_section.rect_trans, stats_sections[_region.value].rect_trans);

        closeRegionSections(_region.value.maybe());
    }

    private void closeRegionSections(Maybe<CaseType> _exeption)
    {
        foreach(KeyValuePair<CaseType, StatsRegionSection> region in stats_sections)
            if(!_exeption.is_some || region.Key != _exeption.value)
                region.Value.closeMenu();
    }

    /// <summary>
    /// Stacks the sections from y 0 downward, each placed 30 units below the previous one's bottom.
    /// For example, heights 200 and 150 give y 0, -230 and -410. Each RectTransform keeps its own
    /// runner, so the sections move side by side over 0.4 s.
    /// </summary>
    private void setUpSections(params RectTransform[] _ordered_top_sections)
    {
        float y = 0;
        for (int i = 0; i < _ordered_top_sections.Length; i++)
        {
            section_movers.getOrCreate(_ordered_top_sections[i], () => new CoroutineRunner(this)).run(
                    CoroutineLibrary.anchoredMove(
                    _ordered_top_sections[i],
                    new Vector3(_ordered_top_sections[i].anchoredPosition.x, y),
                    0.4f)
                    );

            y -= 30 + _ordered_top_sections[i].sizeDelta.y;
        }
    }

    public void moveSection(bool _increase)
    {
        // Adding the list count first keeps the operand non-negative, so stepping back from index
        // 0 of 3 gives (3 + 0 - 1) % 3 = 2.
        current_region = (region_list.Count + current_region + (_increase ? 1 : -1)) % region_list.Count;

        setUp(current_run_stats, region_list[current_region] == (CaseType)(-1) ? new Maybe<CaseType>() : region_list[current_region].maybe());
    }

   
    // MENU ANIMATING //

    protected override IEnumerator openingMenuAnimation()
    {
        // Shows the menu group at once and lets the background animation run for half_length. It
        // then fades the text in over a second half_length, and the coroutine ends after both
        // halves.
        menu_group.alpha = 1;

        animation_manager.openingMenuAnimation();

        float half_length = animation_manager.getAnimationDuration(true);

        yield return CoroutineLibrary.wait(half_length);

        text_fade_runner.run(CoroutineLibrary.fade(text_group, 1, half_length));

        yield return CoroutineLibrary.wait(half_length);
    }

    protected override IEnumerator closingMenuAnimation()
    {
        float length = animation_manager.getAnimationDuration(false);

        // The text fades out in the first third of the closing time while the background animation
        // runs. The group is hidden only after the full duration.
        text_fade_runner.run(CoroutineLibrary.fade(text_group, 0, length / 3));
        animation_manager.closingMenuAnimation();

        yield return CoroutineLibrary.wait(length);

        menu_group.alpha = 0;
    }


    // CODEX BUTTON //

    public void openCodexMenu()
    {
        if (codex == null) return;

        openNewMenu(codex);
        codex.openRoleMenuPage(false, RoleClassifications.INNOCENT);
    }

    private string globalEnglish()
    {
        return "Global";
    }

    /* LOCALISATION */
    private string loc_global_key => "Stats Global";
    private AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
}
