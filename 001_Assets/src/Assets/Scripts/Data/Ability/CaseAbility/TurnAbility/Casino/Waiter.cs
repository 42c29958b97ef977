/*
 * Defines a casino role whose paid card ability discards a chosen card. It then reports the step
 * distance to the nearest other role whose classification matches the card's suit.
 * onSpecialAbility charges the scaled cost, stores the card and passes it to the casino case for
 * replacement. generateInfoString maps the suit to a classification, finds the minimum cardinal
 * distance and stores the announced number in said. said drives the hover highlight and is saved
 * with the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using Save;
using Localisation;

public class Waiter : CasinoRoleData, IHaveSpecialAbility, IHaveAbility
{
    private Maybe<CasinoCard> card_picked = new Maybe<CasinoCard>();
    /// <summary>
    /// The distance most recently announced, or -1 when nothing was announced or the truthful
    /// answer was "no customers". It is used for hover highlighting.
    /// </summary>
    private int said = -1;

    /// <summary>
    /// Base cost before the multiplier. For example, 1.5 gives FloorToInt(3.0) = 3 chips.
    /// </summary>
    private const int ability_cost = 2;

    public Waiter(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        
    }

    public Waiter(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try{
            // Expects "said,card", where "f" in the second field means no card, for example
            // "-1,f". Any failure resets both fields.
            string[] _string_data = _save.unique_data.Split(',');
            said = Int32.Parse(_string_data[0]);
            if(_string_data[1] == "f"){
                card_picked = new Maybe<CasinoCard>();
            }else{
                card_picked = CasinoCard.parse(_string_data[1]).maybe();
            }
        }catch(Exception e){
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {e}");
            said = -1;
            card_picked = new Maybe<CasinoCard>();
        }
    }

    public override Roles role  => Roles.WAITER;
    public override string english_name => "Waiter";
    public override string english_description => $"{TextHelper.ability_with_cost_marker}: Pick a {TextHelper.toString(Keywords.CARD)} and discard it. I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.toString(Keywords.STEPS)} I am from the closest {TextHelper.toString(Keywords.ROLE)} of the same {TextHelper.toString(Keywords.CLASSIFICATION)} as the {TextHelper.associated} {TextHelper.suit}.";
    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        return _description.Replace(loc_marker_1, Mathf.FloorToInt((float)ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());
    }

    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _extras = new List<(DescriptionType, string)>();
            _extras.Add((DescriptionType.SPECIAL, $"If I find not {TextHelper.roles} of the same {TextHelper.toString(Keywords.CLASSIFICATION)} as the picked {TextHelper.toString(Keywords.CARD)} {TextHelper.associated} {TextHelper.suit}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\""));
            _extras.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I will {TextHelper.toString(Keywords.ANNOUNCE)} a random number of {TextHelper.toString(Keywords.STEPS)} between 1 and 4 that is incorrect."));
            return _extras;
        }
    }

    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if(_type == DescriptionType.SPECIAL){
            // Shows the empty-info sentence with "#" in place of the classification name.
            return _description.Replace(loc_marker_1, checkTranslationWithData(loc_empty_info_key, englishEmptyInfo, "#"));
        }
        return base.fillExtraDescription(_description, _type);
    }

    public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        if(_user_address != address){
            return;
        }
        // The cost is charged before the card data is inspected, so it is also charged when the
        // error branch below is reached.
        casino_case.spendChips(Mathf.FloorToInt((float)ability_cost * casino_case.cost_multiplyer));
        if(_data.Count > 0){
            CasinoCardAbilityData data_card_picked = _data[0] as CasinoCardAbilityData;
            if(data_card_picked != null){
                card_picked = data_card_picked.card_picked.maybe();
                // Hands the picked card to the casino case for discard and replacement, as the
                // description says.
                casino_case.replaceCard(data_card_picked.card_picked);
                return;
            }
        }
        Debug.LogError($"Did not know how to parse special ability data! List was either empty or of the wrong type! ({role})");
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectACardLocalised;
    }

    public override bool hasInfo => ability_exhausted && card_picked.is_some;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if(!card_picked.is_some){
            Debug.LogError($"Trying to get info string before card is picked!");
            return "";
        }
        RoleClassifications target_class = CaseHelper.toClass(card_picked.value.suit);
        // Collects every role in play whose classification matches the suit, excluding this Waiter
        // itself.
        List<RoleData> roles_of_class = CaseHelper.getRolesInPlayOfClass(_snap.board, CaseHelper.toClass(card_picked.value.suit)).Where(_r=>_r.getAddress() != address).ToList();
        if(roles_of_class.Count == 0){
            // Empty info!
            // Give it a random answer if we have bad info! (Don't say that something is empty if its not...)
            if(has_bad_info){
                said = random.Next(1, 5);
                return getInfo(target_class, said);
            }else{
                // Clearing said turns off the hover highlight, since there is no distance to show.
                said = -1;
                return checkTranslationWithData(loc_empty_info_key, englishEmptyInfo, TextHelper.toString(target_class));
            }
        }else{
            // Folds to the minimum cardinal distance, with -1 meaning no value yet. Distances 3, 1
            // and 2 go -1 → 3 → 1 → 1.
            int closest_dist = roles_of_class.Aggregate(-1, (_a,_r)=>{return (_a == -1 || CaseHelper.cardinalDistance(_r.getBoardPosition(), board_position) < _a) ? CaseHelper.cardinalDistance(_r.getBoardPosition(), board_position) : _a;});
            if(has_bad_info){
                // Picks 1 to 4 and steps past the true value with wrap-around, so a true 2 becomes
                // 3 and a true 4 becomes 1. A true distance above 4 can never be drawn.
                said = random.Next(1, 5);
                if(said == closest_dist){
                    said = (said % 4) + 1;
                }
                return getInfo(target_class, said);
            }else{
                said = closest_dist;
                return getInfo(target_class, closest_dist);
            }
        }
        

    }

    private string getInfo(RoleClassifications _class, int _dist)
    {
        // Passes the distance to checkPlural, which resolves the {#/s} marker in the English text,
        // for example "1 step" but "3 steps".
        return LocalisationHelper.checkPlural(checkTranslationWithReplace(()=>{return englishInfo(TextHelper.toString(_class), _dist.ToString());}, ()=>{return TextHelper.toString(_class);}, ()=>{return _dist.ToString();}), _dist);
    }

    private string englishInfo(string _d1, string _d2) => $"My closest {_d1} customer is {_d2} step{{#/s}} away.";
    private string englishEmptyInfo(string _data) => $"I have no {_data} customers.";
    public override bool has_hover_focus => said != -1;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Highlights every occupied cell at the announced cardinal distance from this Waiter, not
        // only the nearest match.
        return _occupent.is_a && CaseHelper.cardinalDistance(_position, board_position) == said;
    }

    public override string getUniqueSaveData()
    {
        if(card_picked.is_some){
            return $"{said},{CasinoCard.toData(card_picked.value)}";
        }
        // "f" marks a missing card; the save constructor checks for it.
        return $"{said},f";
    }

    private string loc_empty_info_key => $"{role} [info_emp]";
}
