/*
 * Fills a stats panel with discovery progress: discovered roles, locations and case quirks against
 * their totals, plus one combined percentage. Without a region, the totals count the addAll values
 * that are not scrapped (roles also skip test roles). With a region, the totals come from that
 * region's available roles and quirks and from the locations belonging to it, and the discovered
 * counts include only entries in those lists. Each line is passed through translate with an
 * English fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions;
using TMPro;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using BraleRo;

public class ProgressionStatsSection : StatsRegionSection
{
    [SerializeField] private RegionsSO regions_data;

    [Header("Text References")]
    [SerializeField] private TMP_Text discovery_progress;
    [SerializeField] private TMP_Text roles_discovered;
    [SerializeField] private TMP_Text location_discovered;
    [SerializeField] private TMP_Text quirks_discovered;

    protected override void setUpSection(GameStats.RunStats _stats, GameStats.CaseStats _region_stats, Maybe<CaseType> _region)
    {
        // For each MinMaxInt, min holds the discovered count and max holds the total it is
        // compared against.
        MinMaxInt role, location, quirk;
        if (!_region.is_some)
        {
            role = new MinMaxInt(GameHandler.StatsData.roles_discovered.Count, new List<Roles>().addAll().Count((_r) => !RoleHelper.isScrapped(_r) && !RoleHelper.isTest(_r)));
            location = new MinMaxInt(GameHandler.StatsData.location_discovered.Count, new List<LocationTypes>().addAll().Count((_l) => !CaseHelper.isScrapped(_l)));
            quirk = new MinMaxInt(GameHandler.StatsData.played_case_quirks.Count, new List<CaseQuirks>().addAll().Count((_q) => !CaseQuirkHelper.isScrapped(_q)));
        }
        else
        {
            RegionDataSO region = regions_data[_region.value];
            int lead;
            lead = 9;

            // The same lead value is passed to both getAvailable calls, so the role and quirk
            // lists use matching settings.
            List<Roles> region_roles = region.getAvailableRoles(lead);
            // A location type is kept when it is not scrapped and an empty location of that type
            // reports belonging to this region.
            List<LocationTypes> region_locations = new List<LocationTypes>().addAll((_l) => !CaseHelper.isScrapped(_l) && CaseHelper.createEmptyLocation(_l).isOfRegion(region.region));
            List<CaseQuirks> region_quirks = region.getAvailableQuirks(lead);

            // Discoveries from other regions are ignored because only members of the region list
            // are counted.
            role = new MinMaxInt(GameHandler.StatsData.roles_discovered.Count((_r) => region_roles.Contains(_r)), region_roles.Count);
            location = new MinMaxInt(GameHandler.StatsData.location_discovered.Count((_l) => region_locations.Contains(_l)), region_locations.Count);
            quirk = new MinMaxInt(GameHandler.StatsData.played_case_quirks.Count((_q) => region_quirks.Contains(_q)), region_quirks.Count);
        }

        // The percentage is taken over the pooled totals, not as an average of three ratios.
        // Example: 3/10 roles, 2/5 locations and 0/5 quirks give 100 * 5 / 20 = 25.
        float progess = (100f * (role.min + location.min + quirk.min)) / (role.max + location.max + quirk.max);

        // The "0.0" format gives one decimal place, so 25 is shown as "25.0".
        discovery_progress.text = translate(loc_pr_key, progressEnglish, progess.ToString("0.0"));
        roles_discovered.text = translate(loc_rd_key, rolesDiscoveredEnglish, role.min, role.max);
        location_discovered.text = translate(loc_ld_key, locationsDiscoveredEnglish, location.min, location.max);
        quirks_discovered.text = translate(loc_qd_key, quirksDiscoveredEnglish, quirk.min, quirk.max);
    }

    /// <summary>
    /// English fallback texts, used with the localisation keys below.
    /// </summary>
    private string progressEnglish(string _data) => "Progress: " + _data + "%";
    private string rolesDiscoveredEnglish(string _data_1, string _data_2) => "Roles Discovered: " + _data_1 + "/" + _data_2;
    private string locationsDiscoveredEnglish(string _data_1, string _data_2) => "Locations Discovered: " + _data_1 + "/" + _data_2;
    private string quirksDiscoveredEnglish(string _data_1, string _data_2) => "Case Quirks Discovered: " + _data_1 + "/" + _data_2;

    private string loc_pr_key => "StatsProgression [PR]";
    private string loc_rd_key => "StatsProgression [RD]";
    private string loc_ld_key => "StatsProgression [LD]";
    private string loc_qd_key => "StatsProgression [QD]";
}
