/*
 * Defines a good, innocent casino role whose paid card ability discards a chosen card. The role
 * later tells whether most evil-looking roles live at addresses above or below that card's value.
 * onSpecialAbility stores the capped card value, asks the case to replace the card and spends
 * chips. generateCasinoInfoString then counts evil occupants on each side of that value. A tie
 * yields a neutral message, which is also spliced into the extra description; bad info swaps the
 * true message for a random one of the other two.
 */
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Collections.Generic;
using System.Linq;

public class Dealer : CasinoRoleData, IHaveSpecialAbility
{
    #region Configurables
    private const int ability_cost = 2;
    #endregion Configurables
    /// <summary>
    /// Holds the card value capped at 10 by onSpecialAbility, and stays -1 until the ability is
    /// used.
    /// </summary>
    private int card_value = -1;

    #region Constructors
    public Dealer (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

    public Dealer (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {}
    #endregion Constructors

    #region Properties
    public override Roles role => Roles.DEALER;

    public override string english_name => "Dealer";

    public override string english_description
    {
        get
        {
            string output
                = TextHelper.ability_with_cost_marker                                                                               // ability_cost
                + $": Pick a {TextHelper.toString(Keywords.CARD)} and discard it. "                                                 // ability
                + $"I {TextHelper.toString(Keywords.ANNOUNCE)} if the majority of {TextHelper.evilRoles} "                          // reveal
                + $"live in {TextHelper.toString(Keywords.ADDRESS)} numbers higher or lower than the picked {TextHelper.cardsValue}.";

            return output;
        }
    }

    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        // Scales the base cost by the snapshot's cost multiplier and floors it, matching the
        // amount spent in onSpecialAbility.
        return _description.Replace(loc_marker_1, Mathf.FloorToInt(ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());
    }

    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }

    public override List<(DescriptionType, string)> english_extra_descriptions => new ()
    {
        (DescriptionType.SPECIAL, $"I consider the {TextHelper.value} of {TextHelper.faceCards} to be 10."),
        (DescriptionType.SPECIAL, string.Concat("If there is an equal amount of ", TextHelper.evilRoles, " in ", TextHelper.toString(Keywords.ADDRESS), " numbers higher and lower than the picked ", TextHelper.cardsValue, ", I ", TextHelper.toString(Keywords.ANNOUNCE), " \"", loc_marker_1, "\"")), // english_info_neutral
        (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTaintIAnnounce} a random incorrect statement.")  // english_info_lying
    };

    /// <summary>
    /// Only SPECIAL entries get the neutral announcement spliced into the marker. The face-card
    /// line has no marker, so Replace leaves it unchanged, and other types go to the base handling.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if(_type == DescriptionType.SPECIAL)
        {
            return _description.Replace(loc_marker_1, checkTranslation(englishInfoNeutral));
        }
        else
        {
            return base.fillExtraDescription(_description, _type);
        }
    }

    public override string credits => "tinkerfox";

    public override bool hasInfo => this.abilityExhausted;
    #endregion Properties

    #region IHaveSpecialAbility
    public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;

    public bool abilityExhausted => this.ability_exhausted;

    public int numberTargets => 1;

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        // Ignored unless this Dealer is the one using the ability.
        if(_user_address != address)
            return;
            
        // The first entry must be CasinoCardAbilityData. Anything else only logs an error and
        // leaves the card value, the cards and the chips unchanged.
        if(_data.Count > 0 && _data[0] is CasinoCardAbilityData casino_ability)
        {
            // Caps the value at 10, so a card of value 12 is compared as 10.
            card_value = Mathf.Min(casino_ability.card_picked.value, 10);
            casino_case.replaceCard(casino_ability.card_picked);
            // Chips are spent after the card is replaced. The cost is the floored base cost times
            // the current multiplier, as shown by fillDescription.
            casino_case.spendChips(Mathf.FloorToInt(ability_cost * casino_case.cost_multiplyer));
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

    /// <summary>
    /// Folds over every occupant, counting each visually evil one as lower when its address is
    /// below card_value and as higher when it is above. An evil occupant at exactly the card value
    /// counts toward neither. For example, card 7 with evil roles at 3, 5 and 9 gives lower 2 and
    /// higher 1, so the truthful answer is lower.
    /// </summary>
    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        (int lower, int higher) = _snap.address_occupents.Values.Aggregate((0,0), (_a, _r) => 
            (_r.getVisualAlignment() == Alignments.EVIL) ? 
                (_r.getAddress() > card_value) ? (_a.Item1, _a.Item2 + 1) : 
                (_r.getAddress() < card_value) ? (_a.Item1 + 1, _a.Item2) : _a : _a);

        if(lower > higher)
        {
            // With bad info, the true lower answer becomes either higher or neutral at even odds,
            // since random.Next(0,2) returns 0 or 1.
            if(has_bad_info)
            {
                if(random.Next(0,2) == 1)
                {
                    return checkTranslation(loc_info_higher, englishHigher);
                }
                else
                {
                    return checkTranslation(englishInfoNeutral);
                }
            }
            else
            {
                return checkTranslation(loc_info_lower, englishLower);
            }
        }
        else if(higher > lower)
        {
            // Mirrors the lower case: when lying, the Dealer announces either lower or neutral.
            if(has_bad_info)
            {
                if(random.Next(0,2) == 1)
                {
                    return checkTranslation(loc_info_lower, englishLower);
                }
                else
                {
                    return checkTranslation(englishInfoNeutral);
                }
            }
            else
            {
                return checkTranslation(loc_info_higher, englishHigher);
            }
        }
        else
        {
            // A tie, including no evil occupants at all, is neutral when truthful; when lying, the
            // Dealer picks lower or higher at even odds.
            if(has_bad_info)
            {
                if(random.Next(0,2) == 1)
                {
                    return checkTranslation(loc_info_lower, englishLower);
                }
                else
                {
                    return checkTranslation(loc_info_higher, englishHigher);
                }
            }
            else
            {
                return checkTranslation(englishInfoNeutral);
            }
        }
    }

    private string englishInfoNeutral()
    {
        return "Time to cash out!";
    }

    private string englishHigher()
    {
        return "Evil lurks higher...";
    }

    private string englishLower()
    {
        return "Evil lurks lower...";
    }

    /// <summary>
    /// The Dealer starts good and innocent.
    /// </summary>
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

    private string loc_info_higher => $"{role} [info_h]";

    private string loc_info_lower => $"{role} [info_l]";
}
