/*
 * Fills the casino part of the stats screen. setUpSection casts the region stats to
 * CasinoCaseStats. It then writes chips spent, chips gained and the average spent per case into
 * three text fields, each through translate with its own localisation key and English builder.
 */
using UnityEngine;

using TMPro;

using GaldeRex.Maybe;

using GameStats;

using static TextHelper;


public class CasinoStatsSection : StatsRegionSection
{
    [Header("Text References")]
    [SerializeField] private TMP_Text chips_spent;
    [SerializeField] private TMP_Text average_chips_spent;
    [SerializeField] private TMP_Text chips_gained;



    protected override void setUpSection( RunStats _stats, CaseStats _region_stats, Maybe<CaseType> _region )
    {
        CasinoCaseStats casino_stats = _region_stats as CasinoCaseStats;

        // If the cast fails, an error is logged and all three texts are left unchanged.
        if ( casino_stats == null )
        {
            Debug.LogError( "Given region stats is not CasinoCaseStats! This is not allowed!!" );

            return;
        }

        // Clamping to at least 1 keeps the average finite: with 0 casino cases and 12 chips spent
        // it shows 12.0 instead of dividing by zero.
        float case_count = Mathf.Max( _stats.getCasesAttempted( CaseType.CASINO ), 1 ); // 0 failsafe


        chips_spent.text = translate( loc_cs_key, chipsSpentEnglish,   casino_stats.chips_spent + chips_sprite_link );

        chips_gained.text = translate( loc_cg_key, chipsGainedEnglish,   casino_stats.chips_gained + chips_sprite_link );

        // Dividing by the float case count gives a fractional average, so 7 chips over 2 cases
        // prints 3.5 with one decimal.
        average_chips_spent.text = translate( loc_as_key, averageChipsSpentEnglish,   "\n" + ( casino_stats.chips_spent / case_count ).ToString( "0.0" ) + chips_sprite_link );
    }



    private string chipsSpentEnglish( string _data )
    {
        return $"CHIPS SPENT: {_data}";
    }
    private string chipsGainedEnglish( string _data )
    {
        return $"CHIPS GAINED: {_data}";
    }
    private string averageChipsSpentEnglish( string _data )
    {
        return $"AVERAGE CHIPS SPENT PER CASE: {_data}";
    }



    private string loc_cs_key => "StatsCasino [CS]";
    private string loc_cg_key => "StatsCasino [CG]";
    private string loc_as_key => "StatsCasino [AS]";
}
