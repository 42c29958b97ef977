/*
 * Defines a good, innocent casino role whose card ability discards a chosen card and changes the
 * chip count by five times the card's capped value. onSpecialAbility computes the amount, stores
 * it in chips, and either gains or spends it depending on bad info. generateCasinoInfoString then
 * reports that same amount, choosing the won or lost message from the same flag. The number shown
 * is therefore the one that was applied.
 */
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Collections.Generic;
using System.Linq;

public class HotShot : CasinoRoleData, IHaveSpecialAbility
{
    #region Configurables
    private const int ability_multi = 5;
    #endregion Configurables
    /// <summary>
    /// Holds the amount moved by the last use of the ability; it is 0 before the ability is used.
    /// </summary>
    private int chips;

    #region Constructors
    public HotShot (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

    public HotShot (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {}
    #endregion Constructors

    #region Properties
    public override Roles role => Roles.HOT_SHOT;

    public override string english_name => "Hot Shot";

    public override string english_description
    {
        get
        {
            string output
                = $"{TextHelper.toStringCap(Keywords.ABILITY)}: "                  // ability
                + $"Pick a {TextHelper.toString(Keywords.CARD)} and discard it. "
                + $"Gain {ability_multi}x its {TextHelper.toString(Keywords.CARD_VALUE)} in {TextHelper.chips_with_link}. "
                + $"If I am {TextHelper.lyingOrTainted}, lose {ability_multi}x it's {TextHelper.toString(Keywords.CARD_VALUE)} in {TextHelper.chips_with_link} instead.";
            
            return output;
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions => new ()
    {
        (DescriptionType.SPECIAL, $"I consider Jack, Queen and King {TextHelper.cards} as having a {TextHelper.toString(Keywords.CARD_VALUE)} of 10."),
        (DescriptionType.LYING_OR_TAINTED, $"I truthfully {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.chips_with_link} you won or lost even when I am {TextHelper.lyingOrTainted}.")
    };

    public override string credits => "Pebblewick";
    #endregion Properties

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new (RoleGenerationMarkers.SELF_CONFIRM, RoleGenerationMarkers.HAS_ABILITY);
    }

    public override bool hasInfo => this.abilityExhausted;

    #region IHaveSpecialAbility
    public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;

    public bool abilityExhausted => this.ability_exhausted;

    public int numberTargets => 1;

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        if(_user_address != address)
            return;

        // The first entry must be CasinoCardAbilityData. Otherwise only an error is logged, and
        // the card and chips stay unchanged.
        if(_data.Count > 0 && _data[0] is CasinoCardAbilityData casino_ability)
        {
            // Caps the value at 10, so a 7 moves 35 chips and a card of value 12 moves 10 × 5 =
            // 50.
            int ace_value = Mathf.Min(casino_ability.card_picked.value, 10);
            // The card is replaced before the chips change, whether or not the role is lying.
            casino_case.replaceCard(casino_ability.card_picked);

            chips = ace_value * ability_multi;

            // Bad info turns the gain into a loss of the same amount rather than changing the
            // number.
            if(has_bad_info)
            {
                casino_case.spendChips(chips);
            }
            else
            {
                casino_case.gainChips(chips);
            }
        }
        else
        {
            Debug.LogError($"Did not know how to parse special ability data! List was either empty or of the wrong type! ({role})");
        }
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectACardLocalised;
    }
    #endregion // IHaveSpecialAbility

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        // The message follows the bad-info flag, while the amount stays the real one moved, so the
        // announcement matches what happened to the chips.
        if(has_bad_info)
            return checkTranslationWithData(loc_info_lost_key, englishInfoLost, chips);
        else
            return checkTranslationWithData(englishInfoWon, chips);
    }

    private string englishInfoWon(string _data)
    {
        return "*You gained " + _data + " chips!*";
    }

    private string englishInfoLost(string _data)
    {
        return "*You lost " + _data + " chips!*";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    public override string getUniqueSaveData()
    {
        return "";
    }

    private string loc_info_lost_key => $"{role} [info_l]";
}
