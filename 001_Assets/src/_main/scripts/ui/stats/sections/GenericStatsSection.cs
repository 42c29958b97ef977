/*
 * Fills the general stats block, either for one region or for all regions together. Case counts
 * come from RunStats: the _all totals when no region is given, otherwise the per-region getters.
 * Investigation, arrest, death and ability figures come from the CaseStats passed in.
 * is_run_history switches the first two texts between separate solved and flawless lines, and
 * solved-with-flawless plus failed. Every text goes through translate with its own key and English
 * builder.
 */
using System.Linq;

using UnityEngine;

using TMPro;

using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.String;

using static TextHelper;


public class GenericStatsSection : StatsRegionSection
{
    [SerializeField] private RegionsSO region_data;

    [Header("Text References")]
    [SerializeField] private TMP_Text cases_solved;
    [SerializeField] private TMP_Text cases_failed;
    [SerializeField] private TMP_Text roles_investigated;
    [SerializeField] private TMP_Text roles_arrested_evil;
    [SerializeField] private TMP_Text roles_arrested_good;
    [SerializeField] private TMP_Text roles_died_evil;
    [SerializeField] private TMP_Text roles_died_good;
    [SerializeField] private TMP_Text ability_used;
    [SerializeField] private TMP_Text favourite_ability;
    [Header("Misc Settings")]
    [SerializeField] private bool is_run_history;
    /// <summary>
    /// When true, a line break is put before the favourite ability name.
    /// </summary>
    [SerializeField] private bool new_line_favourite = true;



    protected override void setUpSection( GameStats.RunStats _stats, GameStats.CaseStats _region_stats, Maybe<CaseType> _region )
    {
        int solved;
        
        int flawless;
        
        int attempted;


        // An empty region means totals across every region are shown.
        if ( !_region.is_some )
        {
            solved = _stats.cases_solved_all;
            flawless = _stats.cases_flawless_all;
            attempted = _stats.cases_attempted_all;
        }
        else
        {
            solved = _stats.getCasesSolved( _region.value );

            flawless = _stats.getCasesFlawless( _region.value );

            attempted = _stats.getCasesAttempted( _region.value );
        }



        if ( is_run_history )
        {
            cases_solved.text = translate( loc_cso_key, caseSolvedEnglish,   solved );

            // In run history mode the cases_failed field holds the flawless count, not failures.
            cases_failed.text = translate( loc_cfo_key, caseFlawlessEnglish,   flawless );
        }
        else
        {
            cases_solved.text = translate( loc_cs_key, caseSolvedWithFlawlessEnglish,   solved, flawless );

            // Failures are derived as attempted minus solved, so 5 attempted and 3 solved shows 2.
            cases_failed.text = translate( loc_cf_key, caseFailEnglish,   attempted - solved );
        }


        // Sums every per-role investigation count, starting at 0; an empty dictionary shows 0.
        roles_investigated.text = translate( loc_in_key, investigatedEnglish,   _region_stats.investigated.Values.Aggregate( 0, ( _a, _r ) => { return _a + _r; } ) );

        // getOrDefault makes an alignment with no arrest entry read 0; the same holds for the
        // other alignment and for deaths below.
        roles_arrested_evil.text = translate( loc_are_key, arrestedEvilEnglish,   _region_stats.arrested_align.getOrDefault( Alignments.EVIL, 0 ) );

        roles_arrested_good.text = translate( loc_arg_key, arrestedGoodEnglish,   _region_stats.arrested_align.getOrDefault( Alignments.GOOD, 0 ) );

        roles_died_evil.text = translate( loc_die_key, diedEvilEnglish,   _region_stats.died_align.getOrDefault( Alignments.EVIL, 0 ) );
        
        roles_died_good.text = translate( loc_dig_key, diedGoodEnglish,   _region_stats.died_align.getOrDefault( Alignments.GOOD, 0 ) );


        // The same running sum as for investigations, over every ability use count.
        ability_used.text = translate( loc_au_key, abUsedEnglish,   _region_stats.ability_used.Values.Aggregate( 0, ( _a, _r ) => { return _a + _r; } ) );


        // Picks the ability with the highest use count; when getMax finds none, the favourite text
        // is set empty.
        var max_ab = _region_stats.ability_used.getMax();

        string newline = new_line_favourite ? "\n" : "";
        
        favourite_ability.text = max_ab.is_some ? translate( loc_af_key, abFavEnglish,   newline + CaseHelper.createEmptyRole( max_ab.value.Item1 ).name ) : "";
   }



    private string caseSolvedWithFlawlessEnglish( string _data_1, string _data_2 )
    {
        // Only the bracketed flawless part goes through italics and sizeRelative(90). So 4 solved
        // with 1 flawless reads CASES SOLVED: 4 followed by the styled (1 flawless).
        return "CASES SOLVED: " + _data_1 + ( " (" + _data_2 + " flawless)" ).italics().sizeRelative( 90 );
    }
    private string caseSolvedEnglish( string _data )
    {
        return "CASES SOLVED: " + _data;
    }
    private string caseFlawlessEnglish( string _data )
    {
        return "CASES FLAWLESS: " + _data;
    }
    private string caseFailEnglish( string _data )
    {
        return "CASES FAILED: " + _data;
    }

    private string investigatedEnglish( string _data )
    {
        return "ROLES INVESTIGATED: " + _data;
    }

    private string arrestedEvilEnglish( string _data_1 )
    {
        return "EVIL ARRESTED: " + _data_1;
    }

    private string arrestedGoodEnglish( string _data_1 )
    {
        return "GOOD ARRESTED: " + _data_1;
    }

    private string diedEvilEnglish( string _data_1 ) 
    { 
        return "EVIL DEATHS: " + _data_1;
    }

    private string diedGoodEnglish( string _data_1 ) 
    { 
        return "GOOD DEATHS: " + _data_1;
    }

    private string abUsedEnglish( string _data )
    { 
        return "ABILITIES USED: " + _data;
    }

    private string abFavEnglish( string _data )
    {
        return "FAVOURITE ABILITY: " + _data;
    }



    /// <summary>
    /// The CSO and CFO keys serve run history mode, CS and CF the other mode; each text keeps its
    /// own key so translations can differ.
    /// </summary>
    private string loc_cso_key => "StatsGeneric [CSO]";

    private string loc_cfo_key => "StatsGeneric [CFO]";
    
    private string loc_cs_key => "StatsGeneric [CS]";

    private string loc_cf_key => "StatsGeneric [CF]";


    private string loc_in_key => "StatsGeneric [IN]";
    
    private string loc_are_key => "StatsGeneric [ARE]";

    private string loc_arg_key => "StatsGeneric [ARG]";
    
    private string loc_die_key => "StatsGeneric [DIE]";

    private string loc_dig_key => "StatsGeneric [DIG]";


    private string loc_au_key => "StatsGeneric [AU]";

    private string loc_af_key => "StatsGeneric [AF]";
}
