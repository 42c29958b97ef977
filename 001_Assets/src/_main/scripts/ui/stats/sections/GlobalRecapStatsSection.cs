/*
 * Shows the run's total play time and the average play time per attempted case. Both are formatted
 * by toTime with the same arguments and passed through translate.
 */
using UnityEngine;

using TMPro;

using GaldeRex.Maybe;
using GaldeRex.Extensions.String;


public class GlobalRecapStatsSection : StatsRegionSection
{
    [Header("Text References")]
    [SerializeField] private TMP_Text play_time;
    [SerializeField] private TMP_Text average_play_time;


    protected override void setUpSection( GameStats.RunStats _stats, GameStats.CaseStats _region_stats, Maybe<CaseType> _region )
    {
        play_time.text = translate( loc_pt_key, playTimeEnglish,   _stats.play_time.toTime( 2, true, true ) );

        // With no attempted cases the average is 0 instead of a division by zero; a play_time of
        // 600 over 4 cases gives 150.
        float average_time = _stats.cases_attempted_all == 0 ? 0 : _stats.play_time / _stats.cases_attempted_all;


        // The leading line break puts the average on its own line under the label.
        average_play_time.text = translate( loc_pta_key, playTimeAverageEnglish,   "\n" + average_time.toTime( 2, true, true ) );
    }


    private string playTimeEnglish( string _data )
    {
        return "PLAY TIME: " + _data;
    }
    private string playTimeAverageEnglish( string _data )
    {
        return "AVERAGE PLAY TIME PER CASE: " + _data;
    }


    private string loc_pt_key => "StatsGlobal [PT]";

    private string loc_pta_key => "StatsGlobal [PTA]";
}
