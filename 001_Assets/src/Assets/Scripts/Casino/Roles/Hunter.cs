/*
 * Hunter spends its ability on two picks, a role on the board and a role from the suspect list,
 * and kills the board role when its identity matches the suspect. The picks come from the two
 * sub-abilities listed in abilities, and onSpecialAbility receives their results as address data
 * followed by suspect data. The outcome is kept in ability_selection as (target address, suspect,
 * killed), which then feeds the info line, hover focus and truth string. getUniqueSaveData writes
 * that tuple as a comma string, and the save constructor parses it back.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Hunter : CasinoRoleData, IHaveMultiAbility
{
    // Public.
    public override Roles role { get { return Roles.HUNTER; } }
    public override string english_name { get { return "Hunter"; } }
    public override string english_description {
        get {
            return TextHelper.ability_with_cost_marker + ": Pick a " + TextHelper.toString(Keywords.ROLE) + " and a " + TextHelper.toString(Keywords.ROLE) + " from the " +
                TextHelper.toString(Keywords.SUSPECT_LIST) + ". I " + TextHelper.toString(Keywords.KILL) + " the " + TextHelper.toString(Keywords.ROLE) +" picked if their identity matches the " +
                TextHelper.toString(Keywords.ROLE) + " picked from the " + TextHelper.toString(Keywords.SUSPECT_LIST) + ".";
        }
    }
    protected override string fillDescription(string _description, CaseSnapshot _snapshot) {
        // The snapshot must be a CasinoCaseSnapshot. The base cost is scaled by its cost
        // multiplier and floored, so a cost of 4 shows 6 with a multiplier of 1.5, and shows 4
        // with 1.2 (4.8 floored).
        return _description.Replace(loc_marker_1, Mathf.FloorToInt(ability_cost * (_snapshot as CasinoCaseSnapshot).casino_payload.cost_multi).ToString());
    }
    /// <summary>
    /// With no snapshot, the unscaled cost is shown.
    /// </summary>
    protected override string defaultFillDescription(string _description) { return _description.Replace(loc_marker_1, ability_cost.ToString()); }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> _d = new List<(DescriptionType, string)>();

            _d.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.KILL) + " the " + TextHelper.toString(Keywords.ROLE) + " if their identity does not match the " +
                TextHelper.toString(Keywords.ROLE) + " picked from the " + TextHelper.toString(Keywords.SUSPECT_LIST) + "."));

            return _d;
        }
    }
    public bool abilityExhausted { get { return ability_exhausted; } }
    public int numberTargets { get { return 1; } }

    public string getAbilityPrompt()    { return ""; }

    /// <summary>
    /// A fresh list is built on every read. onSpecialAbility expects address data at index 0 and
    /// suspect data at index 1, which is the same order as the sub-abilities here.
    /// </summary>
    public List<IHaveAbility> abilities {
        get {
            List<IHaveAbility> _abilities = new List<IHaveAbility>();

            _abilities.Add(new HunterRoleAbility());
            _abilities.Add(new HunterSuspectAbility());

            return _abilities;
        }
    }

    public SpecialAbilityType ability_type { get { return SpecialAbilityType.NONE; } }

    public void onSpecialAbility(    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
                                int _user_address, List<AbilityData> _data) {
        // A call for any other user leaves this Hunter untouched.
        if (_user_address != address) return;

        AddressAbilityData   _address_data = null;

        SuspectAbilityData   _suspect_data = null;

        // The assignments inside the condition keep the cast results. A count other than two, or
        // entries in the wrong order or of the wrong type, logs an error and returns before
        // anything is killed or recorded.
        if ( _data.Count == 2 && (_address_data = _data[0] as AddressAbilityData) != null && (_suspect_data = _data[1] as SuspectAbilityData) != null ){
            /* All is well. */
        } else {
            Debug.LogError(role + " ability did not return valid ability data!");
            return;
        }

        RoleData    _picked_role    = CaseHelper.getRolesInPlay(_board)[_address_data.address];
        // Example: the role at #3 is picked and its role matches the suspect, so _info is true and
        // #3 is killed. With bad info the result flips, so a match spares #3 and a mismatch kills
        // it. The stored flag is the flipped value, so it always records whether a kill happened.
        bool        _info           = _picked_role.role == _suspect_data.role;
        ///                     We want the info to be opposite when...
        /// ... we want good info but tainted or lying.
        /// ... we want bad info but not tainted or lying.
        if ( has_bad_info ) _info = !_info;
        ///                     Kill the role.
        if ( _info ) casino_case.killAddress(_picked_role.getAddress(), this);
        ///                     Save data about the address.
        ability_selection   = (_picked_role.getAddress(), _suspect_data.role, _info).maybe();
    }
    // Public statics.
    // Framework.
    private const int ability_cost    = 4;
    // Client.
    private string loc_missed_key { get { return role + " [info_miss]"; } }
    ///                                                   (target, suspect, role?)
    private Maybe<(int, Roles, bool)> ability_selection    = new ();

    public Hunter(    int _address, Vector2Int _board_position, System.Random _random,
                        Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) {}
    /// <summary>
    /// Reads the string written by getUniqueSaveData. "f" means the ability was not used; otherwise
    /// the string is "target,suspect,flag", such as "5,3,t", where the suspect is the Roles value
    /// as an int and "t" marks a kill.
    /// </summary>
    public Hunter(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) 
        : base(_save, _info, _disguise, _random, _from_save) {
        ///                     Check for custom data.
        if ( _save.unique_data == "f" ){
            ability_selection   = new ();
        } else {
            try {
                string[]    _split  = _save.unique_data.Split(',');
                ability_selection   = (
                    int.Parse(_split[0]), (Roles)int.Parse(_split[1]), _split[2] == "t").maybe();
            } catch (Exception _e) {
                // Too few parts or a non-numeric part throws. The error is logged and the
                // selection is left empty, so the rest of the load still completes.
                Debug.LogError("Loading " + role + " failed!\nSave: " + _save.unique_data + "\nError: " + _e);
                ability_selection   = new ();
            }
        }
    }

    /// <summary>
    /// Info is available only once the ability is spent and a selection was recorded.
    /// </summary>
    public override bool hasInfo { get { return ability_exhausted && ability_selection.is_some; } }

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap) {
        if (!ability_selection.is_some) {
            Debug.LogError("Trying to generate info before ability has been used! " + role);
            return "";
        }
        
        // A kill reports the slain address. A miss reports the same address, using its own
        // localisation key and text.
        if (ability_selection.value.Item3)
            return checkTranslationWithData(englishInfo, ability_selection.value.Item1);
        else
            return checkTranslationWithData(loc_missed_key, englishMiss, ability_selection.value.Item1);
    }

    private string englishInfo(string _data) {
        return "I slayed #" + _data + ".";
    }

    private string englishMiss(string _data) {
        return "#" + _data + " is not your target.";
    }

    /// <summary>
    /// Hover highlighting is offered only after a kill.
    /// </summary>
    public override bool has_hover_focus { get { return ability_selection.is_some && ability_selection.value.Item3; } }

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Only role occupants can match; a location occupant returns false.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == ability_selection.value.Item1;
    }

    public override string getTruthString() {
        // After a kill, the localised kill text for the target is put in front of the base truth
        // string.
        return (ability_selection.is_some && ability_selection.value.Item3 ? TextHelper.killedOneLocalised(ability_selection.value.Item1) : "" ) + base.getTruthString();
    }

    public override bool has_truth_hover_focus { get { return has_hover_focus; } }

    public override bool checkEndHoverTruthFocus(   CaseSnapshot                                _snap, 
                                                    Vector2Int                                  _position, 
                                                    Either<RoleData, LocationData>              _occupent) {
        // The end-of-case truth highlight uses the same target test as the normal hover.
        return checkHoverFocus(_snap, _position, _occupent);
    }

    public override string getUniqueSaveData() {
        if (!ability_selection.is_some) return "f";
        // Example: (7, a suspect whose enum value is 2, no kill) is written as "7,2,f".
        return ability_selection.value.Item1 + "," + (int)ability_selection.value.Item2 + "," + (ability_selection.value.Item3 ? "t" : "f");
    }

    // Classes.
    public class HunterRoleAbility : IHaveRoleAbility {
        /// <summary>
        /// Any role can be picked, including the Hunter itself, and this pick never reports itself
        /// as exhausted.
        /// </summary>
        public bool allowSelfTarget         { get { return true; } }
        public bool abilityExhausted        { get { return false; } }
        public int numberTargets            { get { return 1; } }

        public string getAbilityPrompt()        { return TextHelper.ab_selectRolesLocalised(1); }

        public bool validateTarget(RoleData _roll_candidate)    { return true; }
    }

    public class HunterSuspectAbility : IHaveSpecialAbility {
        /// <summary>
        /// Marks this pick as a suspect-list choice rather than a board target.
        /// </summary>
        public SpecialAbilityType ability_type { get { return SpecialAbilityType.SUSPECT; } }

        public bool abilityExhausted { get { return false; } }
        public int numberTargets { get { return 1; } }

        public string getAbilityPrompt()        { return TextHelper.ab_selectASuspectLocalised; }

        /// <summary>
        /// The handler does nothing; the Hunter's own onSpecialAbility reads the chosen suspect
        /// from the SuspectAbilityData entry.
        /// </summary>
        public void onSpecialAbility(   Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
                                        int _user_address, List<AbilityData> _data) {}
    }
}
