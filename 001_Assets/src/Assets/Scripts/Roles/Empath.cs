/*
 * Gives the Empath an ability that targets any single role, itself included, and reports that role
 * as "committed" or "confused". The target address is stored when the Empath's own ability fires,
 * saved as plain text and parsed back on load. That address drives both the clue and the hover
 * highlighting of the target's cell. Committed means an evil-looking role that is lying or
 * tainted, or a good-looking role without bad info; an Empath with bad info announces the
 * opposite.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;

using Random = System.Random;

public class Empath : RoleData, IHaveRoleAbility {
    /// <summary>
    /// -1 means no target has been chosen; hover focus and the clue both check for it.
    /// </summary>
    private int target = -1;

    public Empath(
        int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Empath(
        Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info,
        Maybe<Save.RoleDataSave> _disguise, Random _random,
        System.Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
            // A missing or non-numeric save string falls back to -1 instead of failing the load.
            try {
                target = int.Parse(_save.unique_data);
            } catch (System.Exception e) {
                UnityEngine.Debug.LogError(string.Format("Loading failed! {0}. Error: {1}", role, e));
                target = -1;
            }
        }

    public override Roles role { get { return Roles.EMPATH; } }

    public override string english_name { get { return "Empath"; }}
    protected override bool getEnglishNamePrefixOption() { return false; }
    public override string english_description { get {
            return TextHelper.toStringCap(Keywords.ABILITY) + ": Pick a " + TextHelper.toString(Keywords.ROLE) +
            ". If they are either a " + TextHelper.lyingOrTainted + " " + TextHelper.evilRole +
            " or a " + TextHelper.toString(Keywords.TRUTHFUL) + " " + TextHelper.goodRole + ", I " +
            TextHelper.toString(Keywords.ANNOUNCE) + " \"" + infoCommittedEnglish("") + "\", otherwise I " +
            TextHelper.toString(Keywords.ANNOUNCE) + " \"" + infoConfusedEnglish("") + "\".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions { get {
            var extras = new List<(DescriptionType, string)>();
            extras.Add(
                (DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue));
            return extras;
        }
    }

    public override string credits { get { return "GuestDesigner"; }}

    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.INNOCENT;
    }
    bool IHaveAbility.abilityExhausted { get { return ability_exhausted; }}
    int IHaveAbility.numberTargets => 1;

    bool IHaveRoleAbility.allowSelfTarget => true;
    /// <summary>
    /// Any role is a valid target, including the Empath itself.
    /// </summary>
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate) {
        return true;
    }

    string IHaveAbility.getAbilityPrompt() {
        return TextHelper.ab_selectRolesLocalised(1);
    }

    protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // Ability events from other roles leave the target untouched and skip the base handling.
        if (_ability_user_address != address) {
            return _board;
        }
        target = _target_addresses[0];
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    /// <summary>
    /// Requires both a spent ability and a recorded target, so a load whose parsing failed shows no
    /// highlight.
    /// </summary>
    public override bool has_hover_focus {
        get {
            return ability_exhausted && target != -1;
        }
    }

    public override bool checkHoverFocus(
        CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent) {
            if (!_occupent.is_a) {
                return false;
            }
            // Only the cell whose occupant has the stored address is highlighted.
            return _occupent.maybe_a.value.getAddress() == target;
    }

    public override bool hasInfo {
        get {
            return ability_exhausted;
        }
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Guards against generating before a target is picked; the empty string is returned as the
        // clue.
        if (target == -1) {
            UnityEngine.Debug.LogError(string.Format("Trying to get info string before target is selected!!! {0}.", role));
            return "";
        }
        // Looks the target up by address in the snapshot rather than by board position.
        var target_occ = _snap.address_occupents[target];
        // Example: a visually good target without bad info gives committed, a visually evil
        // truthful target gives confused, and an evil-looking lying target gives committed.
        bool comm = (target_occ.getVisualAlignment() == Alignments.EVIL && target_occ.getIsLyingOrTainted()) ||
        (target_occ.getVisualAlignment() == Alignments.GOOD &&  !target_occ.has_bad_info );
        // Inverting the true result ensures a wrong announcement while lying or tainted.
        if (has_bad_info) {
            comm = !comm;
        }
        if (comm) {
            // The target address fills the data slot, so the English text reads like "#5 is
            // committed!".
            return checkTranslationWithData(loc_committed_info_key, infoCommittedEnglish, target);
        } else {
            return checkTranslationWithData(loc_confused_info_key, infoConfusedEnglish, target);
        }
    }

    private string infoCommittedEnglish(string _data) {
        return "#" + _data + " is committed!";
    }
    private string infoConfusedEnglish(string _data) {
        return "#" + _data + " is confused!";
    }
    public override string getUniqueSaveData()
    {
        // Written as -1 when no target was chosen, and the save constructor reads that back
        // unchanged.
        return target.ToString();
    }

    private string loc_committed_info_key { get { return string.Format("{0} [comm_info]", role); }}
    private string loc_confused_info_key { get { return string.Format("{0} [conf_info]", role); }}
}
