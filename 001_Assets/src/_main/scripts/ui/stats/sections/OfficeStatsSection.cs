/*
 * Fills the office part of the stats screen. It casts the region stats to OfficeCaseStats, then
 * shows the hours passed and the average hours per case. The case count it divides by comes from
 * CaseType.CLOCK cases attempted.
 */
using UnityEngine;

using TMPro;

using GaldeRex.Maybe;

using GameStats;


public class OfficeStatsSection : StatsRegionSection
{
    [Header("Text References")]
    [SerializeField] private TMP_Text time_passed;
    [SerializeField] private TMP_Text average_time_per_case;


    protected override void setUpSection( RunStats _stats, CaseStats _region_stats, Maybe<CaseType> _region )
    {
        OfficeCaseStats office_stats = _region_stats as OfficeCaseStats;

        if ( office_stats == null )
        {
            Debug.LogError( "Given region stats is not OfficeCaseStats! This is not allowed!!" );

            return;
        }

        // At least 1, so with no CLOCK cases the hours are divided by 1 instead of zero.
        float case_count = Mathf.Max( _stats.getCasesAttempted( CaseType.CLOCK ), 1 ); // 0 failsafe


        time_passed.text = translate( loc_tp_key, timePassedEnglish,   office_stats.time_passed );

        // Two decimals are kept: 9 hours over 4 cases prints 2.25.
        average_time_per_case.text = translate( loc_av_key, avTimePassedEnglish,   "\n" + ( office_stats.time_passed / case_count ).ToString( "0.00" ) );
    }



    private string timePassedEnglish( string _data )
    {
        return $"TIME PASSED: {_data} hours.";
    }
    private string avTimePassedEnglish( string _data )
    {
        return $"AVERAGE TIME PER CASE: {_data} hours.";
    }



    private string loc_tp_key => "StatsOffice [TP]";

    private string loc_av_key => "StatsOffice [AV]";
}
