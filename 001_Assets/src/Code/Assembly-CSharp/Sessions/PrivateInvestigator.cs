/*
 * Private Eye role for the clock variant, which from hour 10 names one role. time_passed tracks
 * the latest hour from the time hook, or the case's true hours when disguise data is set, and
 * hasInfo opens once it reaches 10. generateInfoString then picks a random target, stores its
 * address for hover focus and formats it. With good info it picks among uninvestigated apparent
 * underlings; with bad info it picks among non-underlings. target_address and time_passed are
 * saved as "target,time".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Save;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

public class PrivateInvestigator : ClockRoleData {
    /// <summary>
    /// Static, so all instances share it. It also appears in the description with its ordinal
    /// suffix.
    /// </summary>
    static int trigger_hour = 10;

    int time_passed;
    /// <summary>
    /// Stays -1 until an address is announced, and hover focus is off while it is -1.
    /// </summary>
    int target_address = -1;

    public PrivateInvestigator(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public PrivateInvestigator(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        // Reads the "target,time" string written by getUniqueSaveData.
        string[] s = _save.unique_data.Split(',');
        target_address = int.Parse(s[0]);
        time_passed = int.Parse(s[1]);
    }

    public override Roles role => Roles.PRIVATE_INVESTIGATOR;
    public override string english_name => "Private Eye";
    public override string english_description => $"On the {trigger_hour}{StaticHelper.getOrdinalSuffix(trigger_hour)} hour, I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of an {TextHelper.toString(Keywords.UNINVESTIGATED)} {TextHelper.toString(RoleClassifications.UNDERLING)} if possible.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            return new List<(DescriptionType, string)>() {
                (DescriptionType.SPECIAL, $"When there are no {TextHelper.toString(Keywords.UNINVESTIGATED)} {TextHelper.underlingRoles}, I will {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\""),
                (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of a non-{TextHelper.underlingRole}.")
            };
        }
    }

    protected override string fillExtraDescription(string _description, DescriptionType _type) {
        if (_type != DescriptionType.SPECIAL) { return _description; }
        // Replaces the marker in the special description with the same no-info text the role
        // announces, looked up with the same key.
        return _description.Replace(loc_marker_1, checkTranslation(loc_no_info_key, getBlankInfoEnglish));
    }

    public override bool hasInfo => time_passed >= trigger_hour;

    public override bool has_hover_focus => target_address != -1;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        if (!_occupent.is_a) { return false; }
        return _occupent.maybe_a.value.getAddress() == target_address;
    }

    public override string generateInfoString(CaseSnapshot _snap) {
        if (time_passed >= trigger_hour) {
            // Candidates are roles in play that are neither investigated nor arrested.
            List<RoleData> valid_targets = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_r => !_r.getIsInvestigated() && !_r.getIsArrested()).ToList();
            if (has_bad_info) {
                List<RoleData> non_underlings = valid_targets.Where(_r => _r.getVisualClassification() != RoleClassifications.UNDERLING).ToList();
                if (non_underlings.Count > 0) {
                    // Shuffling with the role's random source and taking the first element gives a
                    // random pick.
                    non_underlings.shuffle(random);
                    target_address = non_underlings[0].getAddress();
                    return infoString(target_address);
                }
                else {
                    // With no uninvestigated non-underling left, it falls back to an investigated
                    // non-underling other than itself, chosen from all roles in play. The bad-info
                    // branch therefore never reaches the no-info text.
                    target_address = CaseHelper.getRolesInPlay(_snap.board).Where(_r => _r.Key != address && _r.Value.getIsInvestigated() && _r.Value.getVisualClassification() != RoleClassifications.UNDERLING).ToList().getRandomElementFromList(random).Key;
                    return infoString(target_address);
                }
            }
            else {
                // Underlings are matched by visual classification, so a role that appears to be an
                // underling can be named.
                List<RoleData> underlings = valid_targets.Where(_r => _r.getVisualClassification() == RoleClassifications.UNDERLING).ToList();
                if (underlings.Count > 0) {
                    underlings.shuffle(random);
                    target_address = underlings[0].getAddress();
                    return infoString(target_address);
                }
            }
            // Reached only with good info and no candidate underling, and target_address keeps its
            // previous value.
            return checkTranslation(loc_no_info_key, getBlankInfoEnglish);
        }
        // Callers must check hasInfo first, because before hour 10 this throws.
        throw new InvalidOperationException("Info not cooked yet!");
    }

    string infoString(int _address) {
        // Both delegates build the address text, one inside the English sentence and one bare.
        return checkTranslationWithReplace(() => getInfoEnglish($"{_address}"), () => $"{_address}");
    }

    string getInfoEnglish(string _data) {
        return $"#{_data} is an underling.";
    }

    string getBlankInfoEnglish() {
        return "I got nothing.";
    }

    protected override void setDisguiseData(Case _case_ref) {
        if (_case_ref == null) { return; }
        // Only a ClockCase supplies hours. A null or other case leaves time_passed unchanged.
        if (_case_ref is ClockCase c) {
            time_passed = c.getTrueHoursPassed();
        }
    }

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time) {
        // Stores the new hour directly, so hasInfo opens on the first tick at or past 10 even if
        // earlier hours were skipped.
        time_passed = _new_time;
        return base.onTimePassedAction(_board, _rep, _new_time);
    }

    public override string getUniqueSaveData() {
        return $"{target_address},{time_passed}";
    }

    /// <summary>
    /// Key shared by the info text and the special description, so both resolve to the same
    /// translation.
    /// </summary>
    string loc_no_info_key => $"{role} [no_info]";
}
