/*
 * Shows runs played, runs won and play time, using the saved stats in
 * GameHandler.StatsData.run_stats. With no region, it counts the saved runs and their won flags,
 * and takes play time from the RunStats passed in. With a region, it takes from each saved run the
 * first lead entry whose case_type matches. It then counts those entries and the ones with
 * lead_completed, and sums their play time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TMPro;

using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.String;

using Save;


public class GlobalStatsSection : StatsRegionSection
{
    [Header("Text References")]
    [SerializeField] private TMP_Text runs_played;
    [SerializeField] private TMP_Text runs_won;
    [SerializeField] private TMP_Text play_time;



    protected override void setUpSection( GameStats.RunStats _stats, GameStats.CaseStats _region_stats, Maybe<CaseType> _region )
    {
        if ( !_region.is_some )
        {
            runs_played.text = translate( loc_rp_key, runsPlayedEnglish,   GameHandler.StatsData.run_stats.Count );

            // Counts the saved runs whose run_won flag is set.
            runs_won.text = translate( loc_rw_key, runsWonEnglish,  GameHandler.StatsData.run_stats.Where( _r => _r.run_won ).toListSafe().Count );

            play_time.text = translate( loc_pt_key, playTimeEnglish,   _stats.play_time.toTime( 2, true, true ) );
        }
        else
        {
            // Builds one list of matching leads across all saved runs. A run without a lead for
            // this region adds nothing, so each run adds at most one entry.
            var lead_stats = GameHandler.StatsData.run_stats.Aggregate( new List<LeadStatsSaveData>(), ( List<LeadStatsSaveData> _a, StatsSaveData _rs ) =>
            {
                // Only the first lead whose case_type equals the region is taken from each run.
                var valid_leads = _rs.lead_stats.firstIfSome( _l => _l.case_type == _region.value );
                
                
                if ( !valid_leads.is_some )
                {
                    return _a;
                }


                _a.Add( valid_leads.value );


                return _a;
            } );



            runs_played.text = translate( loc_rp_key, runsPlayedEnglish,   lead_stats.Count );

            runs_won.text = translate( loc_rw_key, runsWonEnglish,  lead_stats.Count( _ls => _ls.lead_completed ) );

            // The sum starts at 0f, so a region with no leads shows zero time.
            play_time.text = translate( loc_pt_key, playTimeEnglish,   lead_stats.Aggregate( 0f, ( _a, _ls ) => _a + _ls.play_time ).toTime( 2, true, true ) );
        }
    }


    private string runsPlayedEnglish( string _data )
    {
        return $"Runs Played: {_data}";
    }
    private string runsWonEnglish( string _data )
    {
        return $"Runs Won: {_data}";
    }
    private string playTimeEnglish( string _data )
    {
        return $"Play Time: {_data}";
    }


    private string loc_rp_key => "StatsGlobal [RP]";

    private string loc_rw_key => "StatsGlobal [RW]";

    private string loc_pt_key => "StatsGlobal [PT]";
}
