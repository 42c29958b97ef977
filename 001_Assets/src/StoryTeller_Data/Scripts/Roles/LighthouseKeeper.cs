/*
 * Runs a good, innocent docks-case role that counts the roles that look evil and lie strictly
 * closer to the Lighthouse, by cardinal distance, than the boat. The same distance test drives
 * hover highlighting. While the role is alive, each boat move resets its cached info so the count
 * follows the boat. With bad info it announces a different number, and it saves no unique data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions;
using Localisation;
using Save;

public class LighthouseKeeper : DocksRoleData {

    public LighthouseKeeper(int _address, Vector2Int _board_position, System.Random _random , Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self ) {
    }

    public LighthouseKeeper(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
    }

    
    public override Roles role => Roles.LIGHTHOUSE_KEEPER;
    public override string english_name => "Lightkeeper";
    public override string english_description => "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.evilRoles + " are closer to the " + TextHelper.toString(LocationTypes.LIGHTHOUSE) + " than the " + TextHelper.toString(Keywords.BOAT) + " is. I add a " + TextHelper.toString(LocationTypes.LIGHTHOUSE) + " on the " + TextHelper.toString(Keywords.BOARD) + " when I am " + TextHelper.toString(Keywords.SUSPECTED) + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>() {
        (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random number that is incorrect.")
    };
    public override RoleGenerationConstraints getGenerationConstraints() {
        var list = new RoleGenerationConstraints(new SuspectLocationGC(LocationTypes.LIGHTHOUSE));
        return list;
    }
    public override bool hasInfo => true;

    public override bool has_hover_focus => true;
    /// <summary>
    /// Highlights a role tile only when it is strictly closer to the Lighthouse than the boat;
    /// location tiles and snapshots that are not docks snapshots never highlight.
    /// </summary>
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        if(_occupent.is_b) {
            return false;
        }
        var snap = _snap as DocksCaseSnapshot;
        if(snap == null) {
            Debug.LogError("Lighthouse keeper was not given a docks case snapshot?! This isnt allowed!");
            return false;
        }
        var boat_pos = snap.docks_payload.boat.position;
        // The indexer expects the Lighthouse among the in-play locations.
        var l_pos = CaseHelper.getLocationsInPlay(_snap.board)[LocationTypes.LIGHTHOUSE].getBoardPosition();
        return CaseHelper.cardinalDistance(l_pos, boat_pos) > CaseHelper.cardinalDistance(_position, l_pos);
    }

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap ) {
        var boat_pos = _snap.docks_payload.boat.position;
        var l_pos = CaseHelper.getLocationsInPlay(_snap.board)[LocationTypes.LIGHTHOUSE].getBoardPosition();
        var dist_boat = CaseHelper.cardinalDistance(l_pos, boat_pos);
        // Example: the boat is 3 steps from the Lighthouse, so roles 0 to 2 steps away count as
        // closer and a role 3 steps away does not; num counts the closer roles that look evil.
        var closer = _snap.address_occupents.Values.Where( _r => CaseHelper.cardinalDistance(_r.getBoardPosition(), l_pos) < dist_boat ).ToList();
        var num = closer.Count(_r => _r.getVisualAlignment() == Alignments.EVIL );
        if(this.has_bad_info) {
            // When nothing is closer the true answer is 0, so a lie announces 1.
            if(closer.Count == 0) {
                return this.checkTranslationWithPlural(this.englishInfo, 1);
            }
            // Draws from 0 up to one less than the smaller of the closer count and the total
            // evil-looking count plus one. A draw equal to the true count steps down by one, and
            // -1 wraps to 1. Example: true 2 and draw 2 gives 1; true 0 and draw 0 gives 1.
            var rand = this.random.Next(0, Mathf.Min(closer.Count, _snap.address_occupents.Values.Count(_r => _r.getVisualAlignment() == Alignments.EVIL) + 1));
            if(rand == num) {
                rand--;
                if(rand == -1) {
                    rand = 1;
                }
            }
            return this.checkTranslationWithPlural(this.englishInfo, rand );
        }
        else {
            return this.checkTranslationWithPlural(this.englishInfo, num);
        }
    }

    private string englishInfo(string _data) {
        return "The waters ahead have " + _data + " evil role{#/s}.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
        // A dead keeper keeps its last info; otherwise the reset makes the next request use the
        // new boat position.
        if(this.dead) {
            return _board;
        }
        this.resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData() {
        return "";
    }

    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.INNOCENT;
    }
}
