/*
 * Fills a region polaroid from save progression and forwards player actions to callbacks that the
 * owning map supplies. setUpPolaroid shows the progression stats and the tier and can set up a
 * tier slider, setUpCustomPolaroid wires only start and check, and setUpPolaroidUndiscovered greys
 * the card out and locks it. Every action first checks the discovered flag and then calls its
 * callback with this polaroid's region. Choosing a tier goes through set_tier, whose result
 * decides the text that is shown.
 */
using Audio;
using GaldeRex.Coroutines;
using GaldeRex.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MapRegionPolaroid : MapPolaroid
{
    [SerializeField] private RegionsSO regions_data;

    [SerializeField] private TMP_Text tier;

    [SerializeField] private GameObject tier_polaroid;

    [SerializeField] private GameObject stats_section;
    [SerializeField] private TMP_Text win_text;
    [SerializeField] private TMP_Text played_text;
    [SerializeField] private TMP_Text streak_text;

    [SerializeField] private ProgressBar tier_progress_bar;

    [SerializeField] private Image region_image;

    /// <summary>
    /// These may be left unassigned, so code that uses them first checks for null or returns early.
    /// </summary>
    [Header("Optional")]
    [SerializeField] private GameObject tier_button;
    [SerializeField] private GameObject tier_blocker;

    [SerializeField] private CanvasGroup tier_slider_group;
    [SerializeField] private Slider tier_slider;
    [SerializeField] private TMP_Text tier_slider_number;

    [Header("Settings")]
    [SerializeField] private Regions region;

    private Action<Regions> start;
    private Action<Regions> check;
    private Action<Regions> quick_case;
    private Action<Regions> tutorial;
    /// <summary>
    /// Takes the region and the requested tier and returns the tier now in use, plus whether the
    /// request was applied.
    /// </summary>
    private Func<Regions, int, (int, bool)> set_tier;

    /// <summary>
    /// Created only in setUpPolaroid when a slider group exists. onTierHover uses it, so the slider
    /// path relies on that setup.
    /// </summary>
    private CoroutineRunner tier_slider_fade;

    public Regions polaroid_region { get => region; }

    public void setUpPolaroid(Save.RegionProgressionSaveData _progression, Action<Regions> _start_region, Action<Regions> _check_region, Action<Regions> _quick_case, Action<Regions> _tutorial, Func<Regions, int, (int, bool)> _set_tier)
    {
        tier_progress_bar.gameObject.SetActive(true);
        if(stats_section != null) { stats_section.SetActive(true); }

        title.text = regions_data[region].region_name.ToUpper();

        tier_progress_bar.setProgress(_progression.xp, 100);
        // The asterisk marks a tier in use that differs from the highest tier reached. For
        // example, tier 3 played at tier 2 shows "T2*".
        tier.text = $"T{_progression.using_tier}" + (_progression.using_tier != _progression.tier ? "*" : "");
        tier_polaroid.SetActive(true);

        win_text.text = _progression.runs_succeeded.ToString();
        played_text.text = _progression.runs_attempted.ToString();
        streak_text.text = _progression.current_streak.ToString();

        start = _start_region;
        check = _check_region;
        quick_case = _quick_case;
        tutorial = _tutorial;
        set_tier = _set_tier;

        discovered = true;

        group.interactable = true;

        region_image.color = new(1, 1, 1, 1);

        // With only tier 1 there is nothing to choose, so the tier button is hidden and the slider
        // setup below is skipped.
        if (_progression.tier == 1 && tier_button != null) { tier_button.gameObject.SetActive(false); return; }

        if(tier_slider_group != null)
        {
            tier_slider_fade = new(this);

            tier_slider_number.text = _progression.using_tier.ToString();
            // The slider runs up to the highest tier reached. Its value is set without a notify so
            // that onTierSelect does not fire during setup.
            tier_slider.maxValue = _progression.tier;
            tier_slider.SetValueWithoutNotify(_progression.using_tier);
        }
    }

    /// <summary>
    /// Only start and check are set, so the null-conditional calls in onQuickCase and
    /// onReplayTutorial do nothing for custom polaroids.
    /// </summary>
    public void setUpCustomPolaroid(Action<Regions> _start_region, Action<Regions> _check_region)
    {
        start = _start_region;
        check = _check_region;

        discovered = true;

        group.interactable = true;
    }

    public void setUpPolaroidUndiscovered()
    {
        title.text = "???";
        tier.text = "";
        tier_polaroid.SetActive(false);

        tier_progress_bar.gameObject.SetActive(false);

        if (stats_section != null) { stats_section.SetActive(false); }

        discovered = false;

        group.interactable = false;

        // A faint grey tint, alpha 0.1, marks the region as unknown. setUpPolaroid restores full
        // white.
        region_image.color = new(0.5f, 0.5f, 0.5f, 0.1f);
    }

    public void onStartRegion()
    {
        if(!discovered) { return; }

        start(region);
    }

    public void onCheckRegion()
    {
        if(!discovered) { return; }

        check(region);
    }

    public void onQuickCase()
    {
        if (!discovered) { return; }

        quick_case?.Invoke(region);
    }

    public void onReplayTutorial()
    {
        if (!discovered) { return; }

        tutorial?.Invoke(region);
    }

    public void onTierHover(bool _in)
    {
        if(!discovered) { return; }

        // The blocker follows the hover state, and the slider becomes clickable at once on entry
        // and stops at once on exit.
        tier_blocker.SetActive(_in);

        if(_in)
        {
            tier_slider_group.interactable = true;
            tier_slider_group.blocksRaycasts = true;
            tier_slider_fade.run(CoroutineLibrary.fade(tier_slider_group, 1f, 0.35f));
        }
        else
        {
            tier_slider_group.interactable = false;
            tier_slider_group.blocksRaycasts = false;
            tier_slider_fade.run(CoroutineLibrary.fade(tier_slider_group, 0f, 0.15f));
        }
    }

    /// <summary>
    /// The slider reports a float, so it is rounded first. For example, 2.7 becomes tier 3.
    /// </summary>
    public void onTierSelect(float _value)
    {
        onTierSelect(Mathf.RoundToInt(_value));
    }

    public void onTierSelect(int _value)
    {
        if(!discovered) { return; }

        (int current_tier, bool applied) = set_tier(region, _value);

        // In this method the asterisk means the request was not applied, which is a different rule
        // from the one in setUpPolaroid.
        tier.text = $"T{current_tier}" + (applied ? "" : "*");
        tier_slider_number.text = current_tier.ToString();
    }

    /// <summary>
    /// Controller mapping: south starts the region, west starts a quick case, north replays the
    /// tutorial and select opens the region check.
    /// </summary>
    protected override void onA() => onStartRegion();
    protected override void onX() => onQuickCase();
    protected override void onY() => onReplayTutorial();
    protected override void onSelect() => onCheckRegion();
}
