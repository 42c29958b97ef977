/*
 * Sets up the syndicate polaroid from global meta data rather than from passed-in progression. If
 * the syndicate is unlocked, it shows stats and the name and enables starting. If not, it shows a
 * greyed, unnamed card. Once the docks are unlocked at tier 2 or higher, that card also counts
 * down the tiers still needed.
 */
using Audio;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MapSyndicatePolaroid : MapPolaroid
{
    [SerializeField] private RegionsSO regions_data;

    [Header("Syndicate References")]
    [SerializeField] private TMP_Text tiers_remaining;
    [SerializeField] private Image syndicate_image;

    [SerializeField] private GameObject stats_section;
    [SerializeField] private TMP_Text win_text;
    [SerializeField] private TMP_Text played_text;
    [SerializeField] private TMP_Text streak_text;

    private Action<Regions> start;

    public void setUp(Action<Regions> _start_region)
    {
        start = _start_region;

        if(GameHandler.MetaData.regionUnlocked(Regions.SYNDICATE))
        {
            // Sets the flag and the group directly, not through setDiscovered, with the same
            // effect.
            discovered = true;
            group.interactable = true;

            tiers_remaining.gameObject.SetActive(false);

            Save.RegionProgressionSaveData progression = GameHandler.MetaData.getProgressionUnserialized()[Regions.SYNDICATE];
            stats_section.SetActive(true);
            win_text.text = progression.runs_succeeded.ToString();
            played_text.text = progression.runs_attempted.ToString();
            streak_text.text = progression.current_streak.ToString();

            title.text = regions_data[Regions.SYNDICATE].region_name.ToUpper();
            syndicate_image.color = Color.white;
        }
        else
        {
            title.text = "???";

            stats_section.SetActive(false);
            syndicate_image.color = new(0.5f, 0.5f, 0.5f, 0.1f);

            // The hint appears only after docks reach tier 2. It shows the unlock threshold minus
            // the summed tiers, so a threshold of 10 with 7 summed shows 3.
            if (GameHandler.MetaData.regionUnlocked(Regions.DOCKS) && GameHandler.MetaData.getTierOfRegion(Regions.DOCKS) >= 2)
            { tiers_remaining.gameObject.SetActive(true); tiers_remaining.text = (Save.GameMetaData.syndicate_unlock_tier - GameHandler.MetaData.getSummedTiers()).ToString(); }
        }

    }

    public void onStartRegion()
    {
        if(!discovered) { return; }

        start(Regions.SYNDICATE);
    }
}
