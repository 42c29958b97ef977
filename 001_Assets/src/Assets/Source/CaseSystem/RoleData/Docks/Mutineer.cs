/*
 * Defines the Mutineer docks role, which moves the boat away from itself and limits when it can be
 * arrested. Normally it acts when it is investigated. With the SILENT_MUTINY quirk it stays quiet
 * on investigation and instead acts once, when the boat lands on its own tile: it pushes the boat
 * off, drops its disguise and marks the quirk completed. Arrest is allowed only when it is tainted
 * or no other unarrested, living, truly evil role also appears evil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using CaseCreation;

using Quirks;

using Save;

using Random = System.Random;

public class Mutineer : DocksRoleData
{
	public Mutineer(int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe <RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}
	
	public Mutineer(RoleDataSave _save, Maybe <RoleInfoSave> _info, Maybe <RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {}

	// Properties
	public override Roles role => Roles.MUTINEER;
	public override string english_name => "Mutineer";
    public override string english_description => TextHelper.whenInvestigated + ", I move the " + TextHelper.toString(Keywords.BOAT) + " away from me if possible. I cannot be " + TextHelper.arrested +
        " unless I am the only " + TextHelper.toString(Keywords.UNARRESTED) + " and " + TextHelper.toString(Keywords.ALIVE) + 
        " " + TextHelper.toString(Alignments.EVIL) + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get {
            List<(DescriptionType, string)> dat = new List<(DescriptionType, string)>();

            dat.Add((DescriptionType.SPECIAL, TextHelper.toStringCap(Keywords.FUEL) + " is used as usual when I move the " + TextHelper.toString(Keywords.BOAT) + "."));
            dat.Add((DescriptionType.SPECIAL, "I ignore all " + TextHelper.goodRoles + " that appear to be " + TextHelper.toString(Alignments.EVIL)
                + ". I can always be " + TextHelper.arrested + " if I am the only true " + TextHelper.toString(Keywords.UNARRESTED) + " and " + TextHelper.toString(Keywords.ALIVE) +
                " " + TextHelper.toString(Alignments.EVIL) + "."));
            dat.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I do not move the " + TextHelper.toString(Keywords.BOAT) + " and I can be " + TextHelper.arrested + " even when I am not the last " + TextHelper.evilRole + "."));
            return dat;
        }
    }

	public override bool hasInfo => false;

	/// <summary>
	/// Keeps the Scoundrel out of the suspects and adds an UNDERLING classification ratio of 2,
	/// which ignores disguises.
	/// </summary>
	public override RoleGenerationConstraints getGenerationConstraints() {
        List<AdvancedGenerationConstraint> constraints = new List<AdvancedGenerationConstraint>();
		constraints.Add(new AvoidSuspectRoleGC(new Roles[] {Roles.SCOUNDREL}));
		constraints.Add(new ClassificationRatioGC(RoleClassifications.UNDERLING, 2, DisguiseConstraintType.ALWAYS_IGNORE));
		return new RoleGenerationConstraints(constraints);
	}
	
	protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        // These early exits return the board unchanged without calling the base handler, so a
        // quiet Mutineer adds nothing to the investigation. Under SILENT_MUTINY the move happens
        // in onBoatMoveAction instead.
        if (arrested || dead || tainted || docks_case.hasMarkerQuirk(CaseQuirks.SILENT_MUTINY))
            return _board;
        
        // Investigating any other role skips the move and goes straight to the base handler.
        if (_investigated_address == address)
        {
            // A cardinal neighbour of the boat is kept only if it is at least as far from the
            // Mutineer as the boat is now, so the boat is never pulled toward it.
            int distance = CaseHelper.cardinalDistance(board_position, docks_case.boat.position);
            List<UnityEngine.Vector2Int> cardinal_neighbours = CaseHelper.getCardinalNeighboursFromPositionWithinGrid(docks_case.boat.position, case_ref.board_size).Where(_p => CaseHelper.cardinalDistance(_p, board_position) >= distance).ToList();

            // If every in-grid neighbour is closer, for example when the boat is pinned in a
            // corner by the Mutineer, the boat stays put and the base handler is skipped as well.
            if (cardinal_neighbours.Count == 0)
                return _board;

            docks_case.moveBoatExternally(cardinal_neighbours.getRandomElementFromList(random));
        }
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

	protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, UnityEngine.Vector2Int _old_pos, UnityEngine.Vector2Int _new_pos)
    {
        // The one-shot mutiny needs the quirk and the boat arriving on this Mutineer's own tile.
        // Unlike the investigation path, an arrested Mutineer still triggers here.
        if (!docks_case.hasMarkerQuirk(CaseQuirks.SILENT_MUTINY) || _new_pos != board_position || tainted || dead)
            return _board;
        
        Maybe<CaseQuirkData> mutiny = docks_case.active_quirks.firstIfSome(_q => _q is SilentMutiny);

        // The quirk marker and the active quirk list should agree. If they don't, an error is
        // logged and nothing happens.
        if (!mutiny.is_some)
        {
            UnityEngine.Debug.LogError("Has silent mutiny quirk but could not find it in the active quirks list!");
            return _board;
        }

        // Once the quirk is completed, later arrivals on this tile do nothing, so the mutiny fires
        // once per case.
        if (mutiny.value.quirk_completed)
            return _board;
        
      
        // The boat is sent to a random position adjacent to the Mutineer, with 0 as the second
        // argument. The disguise is then cleared with an empty Maybe and the quirk is marked done,
        // in that order.
        docks_case.moveBoatExternally(CaseHelper.getAdjacentPositionsOnBoard(board_position, docks_case.board_size).getRandomElementFromList(random), 0);
        setDisguise(new Maybe<RoleData>(), false);
        (mutiny.value as SilentMutiny).setCompleted();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

	private bool isLastEvilAlive(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board) {
		// Counts other roles in play that are unarrested, alive, truly evil and visibly evil,
		// excluding this one by address. An evil role disguised as good is not counted. For
		// example, if the only other evil appears good, the count is 0 and the Mutineer becomes
		// arrestable.
		return CaseHelper.getRolesInPlay(_board).Values.Where(_e => !_e.getIsArrested() && !_e.getIsDead() && _e.getAddress() != address && _e.getTrueAlignment() == Alignments.EVIL && _e.getVisualAlignment() == Alignments.EVIL).Count() == 0;
	}

	public override bool canBeArrested(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
		// A tainted Mutineer can always be arrested, matching its tainted description.
		return tainted || isLastEvilAlive(_board);
	}

	public override string getUniqueSaveData() {
		return "";
	}

	// If we are lying, we don't care
	protected override bool isLiar() { return false; }
}
