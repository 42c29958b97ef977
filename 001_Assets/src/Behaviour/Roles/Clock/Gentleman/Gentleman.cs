/*
 * Defines a clock-tower role that, whenever the tower rings, restores the spent ability of one
 * adjacent innocent-looking role. It then announces every address it has restored so far. Its
 * generation constraints ask for a clock tower and an adjacent innocent that has an ability.
 * Restored addresses collect in a set that feeds both the info text and the comma-separated save
 * string, which the save constructor parses back. With bad info it restores no one and adds
 * nothing to the set.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using CaseCreation;

public class Gentleman : ClockRoleData {

    /// <summary>
    /// Addresses of restored roles; because this is a set, restoring the same neighbour twice lists
    /// it only once.
    /// </summary>
    private HashSet<int> refreshed_ids;

    public Gentleman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address,
        _board_position, _random, _true_self) {
            refreshed_ids = new HashSet<int>();
        }
    public Gentleman(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
            refreshed_ids = new HashSet<int>();
            // Parses each comma-separated token and skips any that are not integers. Null data
            // becomes an empty string, whose single empty token is skipped, giving an empty set;
            // "3,7" gives {3, 7}.
            foreach (var id in (_save.unique_data ?? "").Split(','))
                if (int.TryParse(id, out var parsed_id)) refreshed_ids.Add(parsed_id);
        }

    public override Roles role => Roles.GENTLEMAN;

    public override RoleGenerationConstraints getGenerationConstraints() {
        var constraints = new List<AdvancedGenerationConstraint>();
        constraints.Add(new SuspectLocationGC(LocationTypes.CLOCK_TOWER));
        // Asks for an innocent role marked HAS_ABILITY in an adjacent position, using the
        // IGNORE_WHEN_LYING disguise constraint type.
        constraints.Add(new PositionRoleGC(RoleClassifications.INNOCENT, RoleGenerationMarkers.HAS_ABILITY, GCPosition.ADJACENT, DisguiseConstraintType.IGNORE_WHEN_LYING, 1, false, true));
        return new RoleGenerationConstraints(constraints);
    }

    public override string english_name => "Gentleman";
    public override string english_description => "When the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " rings, I restore the " + TextHelper.toString(Keywords.ABILITY) + " of "
    + "one " + TextHelper.innocent + " " + TextHelper.adjacentNeighbour + " with a spent " + TextHelper.toString(Keywords.ABILITY) + " and " + TextHelper.toString(Keywords.ANNOUNCE) + " their " + TextHelper.toString(Keywords.ADDRESS) + " if possible.\n"
    + "Starts " + TextHelper.investigated + ".\n"
    + "I add a " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " on the " + TextHelper.toString(Keywords.BOARD) + " when I am " + TextHelper.toString(Keywords.SUSPECTED) + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var retVal = new List<(DescriptionType, string)>();
            retVal.Add((DescriptionType.SPECIAL, "I always have an " + TextHelper.innocent + " " + TextHelper.adjacentNeighbour + " with an " + TextHelper.toString(Keywords.ABILITY) + "."));
            retVal.Add((DescriptionType.SPECIAL, "I start " + TextHelper.investigated + " even when I am " + TextHelper.lying + " or " + TextHelper.tainted + "."));
            retVal.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I do not restore anyone's " + TextHelper.toString(Keywords.ABILITY) + "."));
            return retVal;
        }
    }

    public override bool hasInfo => true;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Highlights role occupants adjacent to the given position that have a role ability,
        // whether spent or not.
        return _occupent.is_a && CaseHelper.isAdjacent(_occupent.maybe_a.value.getBoardPosition(), _position) && _occupent.maybe_a.value.getHasRoleAbility();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
        onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            List<RoleData> _suspects) {
            // Calls setInvestigatedOuter(false) at each round start and returns the board without
            // running the base round-start action.
            setInvestigatedOuter(false);
            return _board;
        }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
        onLocationTriggeredAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            List<RoleData> _suspects, LocationData _location) {
        // Acts only on a clock tower ring, and only while investigated, alive and with truthful
        // info.
        if (_location.location_type == LocationTypes.CLOCK_TOWER && investigated && !dead && !has_bad_info) {
            var possibleAdjacents = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_r => {
                // Candidates must look innocent and have an ability that is already exhausted. The
                // checks use the visible role, so a disguised neighbour is judged by its disguise.
                return _r.getVisualClassification() == RoleClassifications.INNOCENT && _r.getVisualRole().getHasAnyAbility() && _r.getVisualRole().getIsAbilityExhausted();
            }).ToList();
            // With no candidate, nothing is restored and the cached info is kept.
            if (possibleAdjacents.Count > 0) {
                var chosen = possibleAdjacents.getRandomElementFromList(random);
                chosen.getVisualRole().restoreAbility();
                refreshed_ids.Add(chosen.getAddress());
                // Forces the info text to be rebuilt so it includes the new address.
                resetInfo();
            }
        }
        return base.onLocationTriggeredAction(_board, _payload, _suspects, _location);
    }

    public override string generateInfoString(CaseSnapshot _snap) {
        if (refreshed_ids.Count == 0) {
            return checkTranslation(loc_no_hits_key, getInfoStringNoHits);
        } else {
            // Combines every address restored so far, not just the latest, into one address
            // string.
            var addressString = CaseHelper.getSimpleMultiAddress(refreshed_ids.ToList());

            return checkTranslationWithData(loc_hits_key, getInfoStringWithHits, addressString);
        }
    }

    private string getInfoStringNoHits() {
        return "Apologies but my services are not needed at this hour.";
    }

    private string getInfoStringWithHits(string _data) {
        return "The folk in " + _data + " have made great use of my services.";
    }

    public override string getUniqueSaveData() {
        // Writes comma-separated addresses in the form the save constructor's parser reads.
        return string.Join(",", refreshed_ids);
    }

    /// <summary>
    /// Translation keys are built from the role name plus a suffix for each message.
    /// </summary>
    private string loc_no_hits_key => role + " [no_hits]";

    private string loc_hits_key => role + " [hit]";

}
