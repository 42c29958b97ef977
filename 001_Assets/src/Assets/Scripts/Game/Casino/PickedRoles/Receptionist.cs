/*
 * A casino role whose special ability picks a role from the suspect list, paying a chip cost
 * scaled by the case's cost multiplier. It stores the picked role and announces whether any
 * occupant in play has that role. Under bad info the answer is inverted. The pick is saved as the
 * enum's integer and restored by the save constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

public class Receptionist : CasinoRoleData, IHaveSpecialAbility
{
    /// <summary>
    /// Base cost before scaling, charged as floor(2 × multiplier). For example, a multiplier of 1.5
    /// costs 3 and a multiplier of 1.2 costs 2.
    /// </summary>
    const int ability_cost = 2;

    Maybe<Roles> suspect_picked = new Maybe<Roles>();

    public Receptionist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public Receptionist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Expects a single integer, for example "7", which is cast to Roles. The cast does not
        // check that the value is a defined role.
        if (_save.unique_data != "")
        {
            try
            {
                suspect_picked = ((Roles)int.Parse(_save.unique_data)).maybe();
            }
            catch (Exception _e)
            {
                Debug.LogError($"Could not parse the save data ({role} | '{_save.unique_data}')!\nError: {_e}");
                suspect_picked = new Maybe<Roles>();
            }
        }
    }

    public override Roles role => Roles.RECEPTIONIST;

    public override string english_name => "Receptionist";
    public override string english_description => $"{TextHelper.ability_with_cost_marker}: Pick a {TextHelper.toString(Keywords.ROLE)} from the {TextHelper.toString(Keywords.SUSPECT_LIST)}. I {TextHelper.toString(Keywords.ANNOUNCE)} if they are {TextHelper.toString(Keywords.IN_PLAY)}.";
    protected override string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        // Shows the cost scaled by the snapshot's casino multiplier, while defaultFillDescription
        // shows the unscaled 2.
        return _description.Replace(RoleData.loc_marker_1, Mathf.FloorToInt(((float)ability_cost * ((_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi))).ToString());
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
            _ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue));
            return _ret;
        }
    }
    public override string credits => "Tinmoth";
    public override bool hasInfo => ability_exhausted && suspect_picked.is_some;

    public SpecialAbilityType ability_type => SpecialAbilityType.SUSPECT;

    public bool abilityExhausted => ability_exhausted;

    public int numberTargets => 1;

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        if (_user_address != address) return;

        // Chips are charged before the data is inspected, so the charge happens even when the data
        // list is empty or of another type.
        casino_case.spendChips(Mathf.FloorToInt((float)ability_cost * casino_case.cost_multiplyer));

        if (_data.Count > 0 && _data[0] is SuspectAbilityData) 
        {
            SuspectAbilityData _target = _data[0] as SuspectAbilityData;

            suspect_picked = _target.role.maybe();
            return;
        }

        Debug.LogError($"Did not know how to parse special ability data! List was either empty or of the wrong type! ({role})");
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectASuspectLocalised;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (!suspect_picked.is_some)
        {
            Debug.LogError($"{role} | Trying to get info string before suspect is picked!");
            return "";
        }

        // Matches on the role field of every occupant, and one match is enough to count the role
        // as in play.
        IEnumerable<RoleData> _candidates = _snap.address_occupents.Values.Where(_r => _r.role == suspect_picked.value);
        bool _val = _candidates.Count() > 0;
        if (has_bad_info)
            _val = !_val;

        // The in-play message uses no explicit key, while the not-in-play message uses
        // loc_info_nip_key.
        if (_val)
            return checkTranslationWithData(inTownEnglish, suspect_picked.value.toString());

        return checkTranslationWithData(loc_info_nip_key, notInTownEnglish, suspect_picked.value.toString());
    }

    string inTownEnglish(string _data) 
    {
        return $"The {_data} is in the Casino.";
    }

    string notInTownEnglish(string _data)
    {
        return $"The {_data} is not around today.";
    }

    public override bool has_end_info_hover_focus => suspect_picked.is_some;

    /// <summary>
    /// Highlights every role occupant with the picked role, which can be more than one tile.
    /// </summary>
    public override bool checkEndInfoHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && _occupent.maybe_a.value.role == suspect_picked.value;
    }

    public override string getUniqueSaveData()
    {
        if (!suspect_picked.is_some)
            return "";

        // Writes the enum's integer value, which the save constructor parses back.
        return ((int)suspect_picked.value).ToString();
    }

    string loc_info_nip_key => $"{role} [info_nip]";
}
