/*
 * Magician's ability takes a role pick and a card pick. It replaces the card with one whose suit
 * matches the role's visible classification, then announces the card drawn. The two picks come
 * from the sub-abilities in abilities and reach onSpecialAbility as address data followed by card
 * data. With bad info, a random different suit is used instead. On success, chips are spent and
 * (address, new card) is kept in selection, which feeds the info line, hover focus and the
 * "address,value,suit" save string that the save constructor parses back.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Magician : CasinoRoleData, IHaveMultiAbility
{
    // Public.
    public override Roles role { get { return Roles.MAGICIAN; } }
    public override string english_name { get { return "Magician"; } }
    public override string english_description {
        get {
            return TextHelper.ability_with_cost_marker + ": Pick a " + TextHelper.toString(Keywords.ROLE) + " and a " + TextHelper.toString(Keywords.CARD) + ". Discard " +
                "the " + TextHelper.toString(Keywords.CARD) + " and draw a new one of the " + TextHelper.suitAssociated + " with the picked " +
                TextHelper.toString(Keywords.ROLE) + "'s " + TextHelper.toString(Keywords.CLASSIFICATION) + ". I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " +
                TextHelper.toString(Keywords.CARD) + " you drew.";
        }
    }
    /// <summary>
    /// Shows the base ability cost; the snapshot is not used.
    /// </summary>
    protected override string fillDescription(string _description, CaseSnapshot _snapshot) {
        return _description.Replace(loc_marker_1, ability_cost.ToString());
    }
    protected override string defaultFillDescription(string _description) { return _description.Replace(loc_marker_1, ability_cost.ToString()); }

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> _d = new List<(DescriptionType, string)>();

            _d.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + ", the " + TextHelper.toString(Keywords.CARD) + " drawn will be of a random " + TextHelper.suit +
                " that is not " + TextHelper.associated + " with the picked " + TextHelper.toString(Keywords.ROLE) + "'s " + TextHelper.toString(Keywords.CLASSIFICATION) + "."));

            return _d;
        }
    }

    public override string credits { get { return "Rsvdark"; } }

    public override bool hasInfo    { get { return ability_exhausted && selection.is_some; } }

    public SpecialAbilityType ability_type { get { return SpecialAbilityType.NONE; } }

    /// <summary>
    /// A new list is built per read. The role pick is listed before the card pick, matching indexes
    /// 0 and 1 as read in onSpecialAbility.
    /// </summary>
    public List<IHaveAbility> abilities {
        get {
            List<IHaveAbility> _abilities = new ();
            _abilities.Add(new MagicianRoleAbility());
            _abilities.Add(new MagicianCardAbility());

            return _abilities;
        }
    }

    public bool abilityExhausted    { get { return ability_exhausted; } }
    /// <summary>
    /// The outer ability asks for no targets itself.
    /// </summary>
    public int numberTargets        { get { return 0; } }

    public string getAbilityPrompt() { return ""; }

    public void onSpecialAbility(   Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>   _board, 
                                    CaseActionPayload           _payload,
                                    int                         _user_address, 
                                    List<AbilityData>           _data) {
        if (_user_address != address) return;

        // Each cast is null unless there are at least two entries and the entry has the expected
        // type. If either is null, an error is logged and the method returns before any card or
        // chip changes.
        CasinoCardAbilityData _card_data   = _data.Count >= 2 && _data[1] is CasinoCardAbilityData    ? _data[1] as CasinoCardAbilityData : null;
        AddressAbilityData _address_data    = _data.Count >= 2 && _data[0] is AddressAbilityData       ? _data[0] as AddressAbilityData    : null;

        if ( _card_data == null || _address_data == null ){
            Debug.LogError(role +" ability data given is not of correct type!");
            return;
        }

        // The suit follows the picked role's visible classification.
        CasinoCardInfo.Suit _new_suit   = CaseHelper.toSuit(CaseHelper.getRolesInPlay(_board)[_address_data.address].getVisualClassification());
        ///                 We want bad info.
        if ( has_bad_info )
            _new_suit   = StaticHelper.addAll(new List<CasinoCardInfo.Suit>(), _s => { return _s != _new_suit; }).getRandomElementFromList(random);

        // If replaceCard returns none, the method returns before chips are spent and selection
        // stays as it was.
        Maybe<CasinoCard> _card             = casino_case.replaceCard(_card_data.card_picked, _new_suit);

        if ( !_card.is_some ) {
            Debug.LogError(role + " failed to replace card? " + _card_data.card_picked.info + " | Suit Wanted: " + _new_suit);
            return;
        }

        // Chips are charged only after the card has been replaced.
        casino_case.spendChips(ability_cost);

        selection       = (_address_data.address, _card.value).maybe();
    }

    public override string generateInfoString(CaseSnapshot _snap) {
        if ( !selection.is_some ) {
            Debug.LogError(role + " | Trying to get info string before card is picked!");
            return "";
        }

        // The replacement values are passed as lambdas that return the address and the card's
        // symbol text.
        return checkTranslationWithReplace(() => { return englishInfo(selection.value.Item1.ToString(), selection.value.Item2.info.toSymbolString()); },
                                            () => { return selection.value.Item1.ToString(); }, () => { return selection.value.Item2.info.toSymbolString(); });
    }

    public override bool has_hover_focus { get { return selection.is_some; } }

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Checks is_some first, so it returns false before the ability has been used.
        return selection.is_some && _occupent.is_a && _occupent.maybe_a.value.getAddress() == selection.value.Item1;
    }

    private string englishInfo(string _d1, string _d2) {
        return "#"+ _d1 +"'s card is the "+ _d2 +"!";
    }

    public override string getUniqueSaveData() {
        // Example: address 4 with a card of value 11 and a suit whose enum value is 2 saves as
        // "4,11,2"; no selection saves as "".
        return selection.is_some ? selection.value.Item1 +","+ selection.value.Item2.value +","+ (int)selection.value.Item2.suit : "";
    }
    // Framework.
    private const int ability_cost      = 4;
    // Client.
    private Maybe<(int, CasinoCard)>    selection       = new ();
    // Classes.
    public class MagicianRoleAbility : IHaveRoleAbility {
        /// <summary>
        /// Any role can be picked, including the Magician itself, and this pick never reports
        /// itself as exhausted.
        /// </summary>
        public bool allowSelfTarget         { get { return true; } }
        public bool abilityExhausted        { get { return false; } }
        public int numberTargets            { get { return 1; } }

        public string getAbilityPrompt()        { return TextHelper.ab_selectRolesLocalised(1); }

        public bool validateTarget(RoleData _roll_candidate)    { return true; }
    }

    public class MagicianCardAbility : IHaveSpecialAbility {
        /// <summary>
        /// Marks the second pick as a card choice.
        /// </summary>
        public SpecialAbilityType ability_type { get { return SpecialAbilityType.CARD_ABILITY; } }

        public bool abilityExhausted { get { return false; } }
        public int numberTargets { get { return 1; } }

        public string getAbilityPrompt()        { return TextHelper.ab_selectACardLocalised; }

        /// <summary>
        /// The handler does nothing; the Magician's own onSpecialAbility reads the chosen card from
        /// the CasinoCardAbilityData entry.
        /// </summary>
        public void onSpecialAbility(   Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
                                        int _user_address, List<AbilityData> _data) {}
    }
    public Magician(int _address, Vector2Int _board_position, System.Random _random,
                        Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) {}
    public Magician(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) 
        : base(_save, _info, _disguise, _random, _from_save) {
        // An empty string means no card was drawn, so the selection stays empty.
        if ( _save.unique_data != "" ){
            ///                     Try to load custom data - it may or may not exist.
            try {
                string[]            _split  = _save.unique_data.Split(',');

                int                 _address    = int.Parse(_split[0]);
                int                 _value      = int.Parse(_split[1]);
                CasinoCardInfo.Suit _suit       = (CasinoCardInfo.Suit)int.Parse(_split[2]);

                selection                       = (_address, new CasinoCard(new(_value, _suit), true, false)).maybe();
            } catch (Exception _e) {
                // A malformed string logs the error and clears the selection, so loading
                // continues.
                Debug.LogError("Could not parse the save data ("+ role +" | '" + _save.unique_data +"')!\nError: " + _e);
                selection                       = new();
            }
        }
    }
}
