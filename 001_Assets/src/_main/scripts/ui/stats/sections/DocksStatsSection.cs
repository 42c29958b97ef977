/*
 * Fills the docks part of the stats screen after casting the region stats to DocksCaseStats. It
 * shows fuel used, average fuel per case and the total of uncaptured evil counts. It also shows
 * the role with the highest uncaptured count, or nothing when there is none. The new_lines setting
 * decides whether the average and the sneakiest role start on their own line.
 */
using System.Linq;

using UnityEngine;

using TMPro;

using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;

using GameStats;

using static TextHelper;


public class DocksStatsSection : StatsRegionSection
{
    [Header("Text References")]
    [SerializeField] private TMP_Text fuel_spent;
    [SerializeField] private TMP_Text average_fuel_spent;
    [SerializeField] private TMP_Text evil_let_loose;
    [SerializeField] private TMP_Text sneakiest_evil;
    [Space]
    [SerializeField] private bool new_lines = true;



    protected override void setUpSection( RunStats _stats, CaseStats _region_stats, Maybe<CaseType> _region )
    {
        DocksCaseStats docks_stats = _region_stats as DocksCaseStats;

        if ( docks_stats == null )
        {
            Debug.LogError( "Given region stats is not DocksCaseStats! This is not allowed!!" );

            return;
        }

        // At least 1, so with 0 docks cases the fuel is divided by 1 instead of zero.
        float case_count = Mathf.Max( _stats.getCasesAttempted( CaseType.DOCKS ), 1 ); // 0 failsafe

        string newline = new_lines ? "\n" : "";


        fuel_spent.text = translate( loc_fs_key, fuelUsedEnglish,   docks_stats.fuel_used );

        average_fuel_spent.text = translate( loc_af_key, averageFuelUsedEnglish,   newline + ( docks_stats.fuel_used / case_count ).ToString( "0.0" ) );

    
        // Adds up every value in evil_uncaptured, starting at 0; counts of 2 and 3 show 5, and an
        // empty collection shows 0.
        evil_let_loose.text = translate( loc_eu_key, evilNotCaught,   docks_stats.evil_uncaptured.Aggregate( 0, ( _a, _kvp ) => _a += _kvp.Value ) );

        // getMax gives a Maybe holding a key and its count; when it holds nothing, the sneakiest
        // text is set empty.
        var sneakiest = docks_stats.evil_uncaptured.getMax();

        // The key is turned into a readable name through CaseHelper.createEmptyRole, and the count
        // is passed as the second value, shown in brackets.
        sneakiest_evil.text = sneakiest.is_some ? translate( loc_se_key, sneakiestEvil,   newline + CaseHelper.createEmptyRole( sneakiest.value.Item1 ).name, sneakiest.value.Item2.ToString() ) : "";
    }



    private string fuelUsedEnglish( string _data ) 
    { 
        return $"FUEL USED: {_data}";
    }
    private string averageFuelUsedEnglish( string _data ) 
    { 
        return $"AVERAGE FUEL PER CASE: {_data}";
    }
    private string evilNotCaught( string _data ) 
    { 
        return $"ESCAPED EVIL ROLES: {_data}";
    }
    private string sneakiestEvil( string _data, string _data_2 ) 
    { 
        return $"SNEAKIEST EVIL ROLE: {_data} ({_data_2})";
    }



    private string loc_fs_key => "StatsDocks [FS]";
    private string loc_af_key => "StatsDocks [AF]";
    private string loc_eu_key => "StatsDocks [EU]";
    private string loc_se_key => "StatsDocks [SE]";
}
