/*
 * A casino role whose ability combines two sub-abilities: one card pick and two role picks.
 * Psychic.onSpecialAbility receives all three selections in a single list, charges a fixed six
 * chips, replaces the picked card and stores the picks. The info counts how many of the two roles
 * show the classification that the card's suit maps to. Under bad info it gives a random count
 * that is never the true one. The picks are saved as four comma-separated numbers and rebuilt by
 * the save constructor.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using Localisation;
using UnityEngine;

public class Psychic : CasinoRoleData, IHaveMultiAbility
{
    /// <summary>
    /// This sub-ability's own handler does nothing, because Psychic.onSpecialAbility reads the
    /// picked card as the first entry of the data list.
    /// </summary>
    public class PsychicCardAbility : IHaveSpecialAbility
    {
        public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;

        public bool abilityExhausted => false;

        public int numberTargets => 1;

        public string getAbilityPrompt()
        {
            return TextHelper.ab_selectACardLocalised;
        }

        public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
        {
        }
    }

    /// <summary>
    /// Supplies the prompt and a target count of 2 for the role pick. validateTarget accepts every
    /// role, including the Psychic itself.
    /// </summary>
    public class PsychicRoleAbility : IHaveRoleAbility
    {
        public bool allowSelfTarget => true;

        public bool abilityExhausted => false;

        public int numberTargets => 2;

        public string getAbilityPrompt()
        {
            return TextHelper.ab_selectRolesLocalised(numberTargets);
        }

        public bool validateTarget(RoleData _roll_candidate)
        {
            return true;
        }
    }

    const int ability_cost = 6;
    const int nb_roles_to_pick = 2;

    /// <summary>
    /// Holds the first picked address, the second picked address and the card. It is empty until
    /// the ability runs or a save restores it.
    /// </summary>
    Maybe<(int, int, CasinoCard)> selection = new Maybe<(int, int, CasinoCard)>();

    public Psychic(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public Psychic(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // An empty string leaves selection empty. Otherwise it expects
        // "role1,role2,cardValue,suit". For example, "3,5,12,2" rebuilds roles 3 and 5 and a card
        // of value 12 with suit cast from 2.
        if (_save.unique_data != "") 
        {
            try 
            {
                string[] _split_data = _save.unique_data.Split(',');
                int _abilty_user_address = int.Parse(_split_data[0]);
                int _target_address = int.Parse(_split_data[1]);
                int _card_value = int.Parse(_split_data[2]);
                CasinoCardInfo.Suit _card_suit = (CasinoCardInfo.Suit)int.Parse(_split_data[3]);
                selection = (_abilty_user_address, _target_address, new CasinoCard(new CasinoCardInfo(_card_value, _card_suit), true)).maybe();
            }
            catch (Exception _e) 
            {
                Debug.LogError($"Could not parse the save data ({role} | '{_save.unique_data}')!\nError: {_e}");
                selection = new Maybe<(int, int, CasinoCard)>();
            }
        }
    }

    public override Roles role => Roles.PSYCHIC;

    public override string english_name => "Psychic";
    public override string english_description => $"{TextHelper.ability_with_cost_marker}: Pick a {TextHelper.toString(Keywords.CARD)} and {nb_roles_to_pick} {TextHelper.roles}. Discard the {TextHelper.toString(Keywords.CARD)}. I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.roles} picked " + 
        $"are of the {TextHelper.toString(Keywords.CLASSIFICATION)} {TextHelper.associated} with the {TextHelper.suit} of the picked {TextHelper.toString(Keywords.CARD)}.";

    /// <summary>
    /// Both fill methods insert the fixed cost unscaled, so the text always shows 6.
    /// </summary>
    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        return _description.Replace(RoleData.loc_marker_1, ability_cost.ToString());
    }

    protected override string defaultFillDescription(string _description)
    {
        return _description.Replace(RoleData.loc_marker_1, ability_cost.ToString());
    }
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _ret = new List<(DescriptionType, string)>();
            _ret.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTaintIAnnounce} a random number that is incorrect."));
            return _ret;
        }
    }

    public SpecialAbilityType ability_type => SpecialAbilityType.NONE;

    /// <summary>
    /// Builds a fresh list with fresh sub-ability objects on every read.
    /// </summary>
    public List<IHaveAbility> abilities => new List<IHaveAbility>() 
    {
        new PsychicCardAbility(),
        new PsychicRoleAbility()
    };

    public bool abilityExhausted => ability_exhausted;

    /// <summary>
    /// The outer ability asks for no targets and shows no prompt, because the two sub-abilities
    /// provide both.
    /// </summary>
    public int numberTargets => 0;

    public string getAbilityPrompt()
    {
        return "";
    }

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        if (_user_address != address) return;

        // Requires at least three entries, in the order card, address, address. If that fails, it
        // logs and returns before any chips are spent. Entries past the third are ignored.
        if (_data.Count < 3 || _data[0] is not CasinoCardAbilityData || _data[1] is not AddressAbilityData || _data[2] is not AddressAbilityData) 
        {
            Debug.LogError($"{role} ability data given is not of correct type!");
            return;
        }

        CasinoCardAbilityData _card_data = _data[0] as CasinoCardAbilityData;
        AddressAbilityData _picked_role_1 = _data[1] as AddressAbilityData;
        AddressAbilityData _picked_role_2 = _data[2] as AddressAbilityData;

        // The chips are spent and the card is replaced before the picks are stored.
        casino_case.spendChips(ability_cost);
        casino_case.replaceCard(_card_data.card_picked);
        selection = (_picked_role_1.address, _picked_role_2.address, _card_data.card_picked).maybe();
    }

    /// <summary>
    /// Needs both the exhausted flag and a stored selection, so generateInfoString's empty-string
    /// branch is only hit when hasInfo is false.
    /// </summary>
    public override bool hasInfo => ability_exhausted && selection.is_some;
    public override string generateInfoString(CaseSnapshot _snap)
    {

        if (!selection.is_some)
        {
            Debug.LogError($"{role} | Trying to get info string before selection is picked!");
            return "";
        }

        Dictionary<int, RoleData> _address_occupents = _snap.address_occupents;
        RoleClassifications _class_to_count = CaseHelper.toClass(selection.value.Item3.suit);

        // Each picked role adds 1 when its visual classification equals the suit's class. For
        // example, one match and one mismatch gives 1. Picking the same role twice counts it
        // twice.
        int _nb_correct = (_address_occupents[selection.value.Item1].getVisualClassification() == _class_to_count ? 1 : 0) + (_address_occupents[selection.value.Item2].getVisualClassification() == _class_to_count ? 1 : 0);

        if (!has_bad_info)
            return getInfo(_nb_correct, _class_to_count);

        // Draws from 0 to 2. If the draw hits the true count, it moves up by one modulo 3, so the
        // result is always wrong. For example, a true count of 2 with a draw of 2 announces 0.
        int _rand = random.Next(0, nb_roles_to_pick + 1);
        if (_rand == _nb_correct)
            _rand = (_rand + 1) % (nb_roles_to_pick + 1);

        return getInfo(_rand, _class_to_count);
    }

    string getInfo(int _nb, RoleClassifications _class)
    {
        // The count chooses between the singular and plural forms of the "{#/s}" marker.
        return LocalisationHelper.checkPlural(checkTranslationWithReplace(() => englishInfo(_nb.ToString(), _class.toString()), new Func<string>[2] { () => _nb.ToString(), () => _class.toString() }), _nb);
    }

    string englishInfo(string _d1, string _d2)
    {
        return $"I see {_d1} {_d2} role{{#/s}}!";
    }

    public override string getUniqueSaveData()
    {
        if (!selection.is_some)
            return "";

        // Saves the card's value and its suit as an integer, for example "3,5,12,2".
        return $"{selection.value.Item1},{selection.value.Item2}" + $",{selection.value.Item3.value},{(int)selection.value.Item3.suit}";
    }
}
