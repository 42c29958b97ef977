/*
 * Runs a paid card ability: the player picks a card, the role stores it, and the card is handed to
 * the case's replaceCard. The card's suit maps to a classification, and the roles in play are
 * split into those that appear to have that classification and those that do not. With good info,
 * one address from each group is announced; with bad info, two non-matching addresses are
 * announced. If the needed group is too small, a "cards were empty" line is announced instead. The
 * picked card and the announced addresses are saved together in one string and parsed back in the
 * save constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using Save;

public class Cardiologist : CasinoRoleData, IHaveSpecialAbility
{
    /// <summary>
    /// Base cost of 4 chips, scaled by the cost multiplier and floored, for example 4 × 1.3 → 5.
    /// </summary>
    private const int ability_cost = 4;

    public Cardiologist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }
    public Cardiologist(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // The save format is the target list, then '#', then either the card data or "f" for no
        // card. Any failure, such as a missing '#' part or an unparsable card, is logged and
        // resets both fields.
        try
        {
            string[] string_data = _save.unique_data.Split('#');
            targets = StaticHelper.fromStringCommaSeperate(string_data[0]);
            if (string_data[1] == "f")
            {
                card_picked = new Maybe<CasinoCard>();
            }
            else
            {
                card_picked = CasinoCard.parse(string_data[1]).maybe();
            }
        }
        catch (Exception _err)
        {
            Debug.LogError($"Loading Failed {role}!\nSave: {_save.unique_data}\nError: {_err}");
            card_picked = new Maybe<CasinoCard>();
            targets = new List<int>();
        }
    }

    public override Roles role => Roles.CARDIOLOGIST;
    public override string english_name => "Card-iologist";
    public override string english_description => TextHelper.ability_with_cost_marker+": Pick a "+TextHelper.toString(Keywords.CARD)+" and discard it. I "+TextHelper.toString(Keywords.ANNOUNCE)+" the "+TextHelper.addresses+" of 2 "+TextHelper.roles+", only one of which is of the "+TextHelper.toString(Keywords.CLASSIFICATION)+" "+TextHelper.associated+" with the "+TextHelper.suit+" of the "+TextHelper.toString(Keywords.CARD)+" picked.";
    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        return _description.Replace(loc_marker_1,(Mathf.FloorToInt(ability_cost*((CasinoCaseSnapshot)_snapshot).casino_payload.cost_multi)).ToString());
    }
    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>
    {
        (DescriptionType.SPECIAL, "When I cannot find any "+TextHelper.roles+" of the "+TextHelper.toString(Keywords.CLASSIFICATION)+" "+TextHelper.associated+" with the "+TextHelper.suit+" of the "+TextHelper.toString(Keywords.CARD)+" picked, I "+TextHelper.toString(Keywords.ANNOUNCE)+" \"" +loc_marker_1+"\"."),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounce + " the " + TextHelper.addresses+" of 2 " + TextHelper.roles + " that are of an incorrect " + TextHelper.toString(Keywords.CLASSIFICATION) + " if possible, otherwise I " + TextHelper.toString(Keywords.ANNOUNCE) + " \"" + loc_marker_1+"\".")
    };

    /// <summary>
    /// Every extra entry, whatever its type, has its marker replaced with the no-info line.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        return _description.Replace(loc_marker_1, checkTranslation(loc_info_nip_key, englishNoInfo));
    }

    /// <summary>
    /// Empty until the ability picks a card; hasInfo and generateInfoString both require it.
    /// </summary>
    private Maybe<CasinoCard> card_picked = new Maybe<CasinoCard>();
    private List<int> targets = new List<int>();
    public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address,
        List<AbilityData> _data)
    {
        if (_user_address != address)
        {
            return;
        }

        // Chips are deducted before the ability data is examined, so the charge happens whether or
        // not a card is read.
        casino_case.spendChips(Mathf.FloorToInt(ability_cost * casino_case.cost_multiplyer));

        // Only a first entry of type CasinoCardAbilityData is used. The card is stored for info
        // generation and then passed to replaceCard.
        if (_data.Count > 0 && _data[0] is CasinoCardAbilityData card_data)
        {
            card_picked = card_data.card_picked.maybe();
            casino_case.replaceCard(card_data.card_picked);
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

    public override bool hasInfo => ability_exhausted && card_picked.is_some;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (!card_picked.is_some)
        {
            Debug.LogError("Trying to get info string before card is picked!");
            return "";
        }
        // The suit is mapped to a classification, and every role in play is split by whether its
        // visual classification matches.
        RoleClassifications suit_class = CaseHelper.toClass(card_picked.value.suit);
        var (right_path, wrong_path) = CaseHelper.getRolesInPlay(_snap.board).Values.ToList()
            .split((_r) => _r.getVisualClassification() == suit_class);

        if (has_bad_info)
        {
            // Bad info needs at least two non-matching roles. If there are enough, the two picks
            // replace the target list.
            if (wrong_path.Count < 2)
            {
                return checkTranslation(loc_info_nip_key, englishNoInfo);
            }
            List<RoleData> possible_address = wrong_path.getRandomElementsFromList(random, 2);
            targets = possible_address.Select(_r => _r.getAddress()).ToList();
        }
        else
        {
            // Good info needs at least one matching role. It then appends one matching and one
            // non-matching address.
            if (right_path.Count == 0)
            {
                return checkTranslation(loc_info_nip_key, englishNoInfo);
            }
            targets.Add(right_path.getRandomElementFromList(random).getAddress());
            targets.Add(wrong_path.getRandomElementFromList(random).getAddress());
        }
        
        // The matching address was added first, so sorting in ascending order keeps its position
        // from giving it away. For example, a match at 7 and a non-match at 3 are announced as "#3
        // and #7".
        targets.Sort();
        // dataTranslation builds the English text. Func and Func2 supply each address as a
        // delegate that reads targets when it is called.
        return checkTranslationWithReplace(dataTranslation, Func(), Func2());
        
        string dataTranslation()
        {
            return englishInfo(targets[0].ToString(),targets[1].ToString());
        }

        Func<string> Func()
        {
            return () => targets[0].ToString();
        }
        Func<string> Func2()
        {
            return () => targets[1].ToString();
        }
    }
    
    private string englishInfo(string _d1, string _d2)
    {
        return "The cards chose #"+_d1+" and #"+_d2;
    }
    private string englishNoInfo()
    {
        return "The cards were empty.";
    }
    
    /// <summary>
    /// Once addresses have been announced, hovering highlights the role occupants at those
    /// addresses.
    /// </summary>
    public override bool has_hover_focus => targets.Count > 0;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && targets.Contains(_occupent.maybe_a.value.getAddress());
    }

    /// <summary>
    /// Writes the same "targets#card" layout that the save constructor parses, using "f" when no
    /// card has been picked.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return StaticHelper.toStringCommaSeperated(targets) + "#" +
               (card_picked.is_some ? CasinoCard.toData(card_picked.value) : "f");
    }

    private string loc_info_nip_key => $"{role} [info_nip]";
}
