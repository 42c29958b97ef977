/*
 * Counts the evil-looking roles around the Crime Scene location and announces that number. With
 * bad info it substitutes a random wrong number from 0 to 4. Hover highlighting covers the cells
 * on or around the Crime Scene, plus those around a Blood Trace when one is on the board. No
 * role-specific state is kept, so the save string is empty.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Localisation;

using Random = System.Random;

public class Broker : RoleData {
    public Broker(
        int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Broker(
        Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info,
        Maybe<Save.RoleDataSave> _disguise, Random _random,
        System.Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
    }

    public override Roles role { get { return Roles.BROKER; } }

    public override string english_name { get { return "Broker"; }}
    public override string english_description { get {
            return TextHelper.whenInvestigatedIAnnounce + " how many " +
                TextHelper.evilRoles + " are " + TextHelper.toString(Keywords.SURROUNDING) +
                " the " + TextHelper.toString(LocationTypes.CRIME_SCENE) + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions { get {
            var extras = new List<(DescriptionType, string)>();
            extras.Add(
                (DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTaintIAnnounce + " a random number between 0 and 4 that is incorrect.")
            );

            return extras;
        }
    }

    public override bool hasInfo { get {
            return true;
        }
    }

    public override bool has_hover_focus { get {
        return true;
    }}

    /// <summary>
    /// Only role occupants are highlighted; location cells return false.
    /// </summary>
    public override bool checkHoverFocus(CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a) {
            return false;
        }
        var locations = CaseHelper.getLocationsInPlay(_snap.board);
        // The Blood Trace check is guarded because that location may be absent, while the Crime
        // Scene lookup below expects it to exist.
        if (locations.ContainsKey(LocationTypes.BLOOD_TRACE) && CaseHelper.isSurroundingOrOn(locations[LocationTypes.BLOOD_TRACE].getBoardPosition(),_position)) {
            return true;
        }
        return CaseHelper.isSurroundingOrOn(locations[LocationTypes.CRIME_SCENE].getBoardPosition(), _position);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        var pos = CaseHelper.getLocationsInPlay(_snap.board)[LocationTypes.CRIME_SCENE].getBoardPosition();
        // Aggregate starts at 0 and adds one for each surrounding role whose visual alignment is
        // EVIL, so roles count as they appear.
        var adjacent_evil = CaseHelper.getSurroundingRolesFromGridPos(_snap.board, pos, case_ref.board_size).Aggregate(0, (_a, _r) => {
            return (_r.getVisualAlignment() == Alignments.EVIL) ? _a + 1 : _a;
        });
        if (has_bad_info) {
            // Example: a true count of 2 with nr 2 becomes 3, and a true count of 4 with nr 4
            // wraps to 0.
            var nr = random.Next(0, 5);
            if (nr == adjacent_evil) { // don't give the correct answer...
                nr = (nr+1) % 5;
            }
            return getInfoStringWithData(nr);
        } else {
            return getInfoStringWithData(adjacent_evil);
        }
    }

    private string getInfoStringWithData(int _adjacent_evil) {
        // The count is passed again so that the {#is/are} and {#/s} markers in the English text
        // can be matched to it.
        return LocalisationHelper.checkPlural(
            checkTranslationWithData(getInfoEnglish, _adjacent_evil), _adjacent_evil);
    }

    private string getInfoEnglish(string _data) {
        return "There {#is/are} " + _data + " evil role{#/s} close to the Crime Scene.";
    }

    public override string getUniqueSaveData()
    {
        return "";
    }

}
