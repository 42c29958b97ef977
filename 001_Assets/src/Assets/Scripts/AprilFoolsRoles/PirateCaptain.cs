/*
 * Defines a lying Docks role that kills whenever the boat ends a move closer to it. On each boat
 * move, unless it is tainted, dead or arrested, it compares the boat's cardinal distance before
 * and after the move. If the distance dropped, it kills one living, unarrested role by weighted
 * random choice and records the address. The killed list drives the truth text and hover
 * highlighting and is saved comma-separated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class PirateCaptain : DocksRoleData {
	private List<int> killed_targets = new List<int>();

	public PirateCaptain(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public PirateCaptain(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		try {
			killed_targets = StaticHelper.fromStringCommaSeperate(_save.unique_data);
		} catch (Exception e) {
			Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
			killed_targets = new List<int>();
		}
	}

	public override Roles role { get => Roles.PIRATE_CAPTAIN; }
	public override string english_name => "Pirate Captain";
	public override string english_description => $"Whenever the {TextHelper.toString(Keywords.BOAT)} moves towards me, I {TextHelper.toString(Keywords.KILL)} a random {TextHelper.toString(Keywords.ROLE)} if possible. {TextHelper.iLieAndPretendNotInPlay}.";
	public override List<(DescriptionType, string)> english_extra_descriptions {
		get {
			List<(DescriptionType, string)> _output = new List<(DescriptionType, string)>();
			_output.Add((DescriptionType.SPECIAL, $"I have a higher chance of {TextHelper.killing} {TextHelper.goodRoles} than {TextHelper.toString(Alignments.EVIL)} ones."));
			_output.Add((DescriptionType.SPECIAL, $"The {TextHelper.toString(Keywords.BOAT)} is considered to have moved towards me if the number of {TextHelper.toString(Keywords.STEPS)} it would need to get to me decreased with the {TextHelper.asKeyword("boats", Keywords.BOAT)} movement."));
			return _output;
		}
	}

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
	public override bool hasInfo => false;
	/// <summary>
	/// Returns an empty info string, in line with hasInfo being false.
	/// </summary>
	protected override string generateDocksInfoString(DocksCaseSnapshot _snap) {
		return "";
	}

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
		// Unlike the early exit below, this path still calls the base handler.
		if (tainted || dead || arrested) return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
		int _old_dist = CaseHelper.cardinalDistance(_old_pos, board_position);
		int _new_dist = CaseHelper.cardinalDistance(_new_pos, board_position);
		// Only a strict decrease counts: a move from distance 3 to 2 kills, while 2 to 2 or 2 to 3
		// does not.
		if (_old_dist > _new_dist) {
			// Dead and arrested roles are excluded, but the captain itself is not.
			List<RoleData> _targets = CaseHelper.getRolesInPlay(_board).Values.Where(_r => !_r.getIsDead() && !_r.getIsArrested()).ToList();
			// With no candidates, the method returns without calling the base handler.
			if (_targets.Count == 0) return _board;
			// Weights are 20 for an innocent or meddler, 5 for an underling and 1 for every other
			// class, so an innocent outweighs a traitor 20 to 1.
			int _target = _targets.Select(_e => (_e, CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.INNOCENT || CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.MEDDLER ? 20 : CaseHelper.getClassificationFromRoleType(_e.role) == RoleClassifications.UNDERLING ? 5 : 1)).ToList()
				.weightedChoose(random).value.getAddress();
			// The board returned by the kill replaces the local board, so the base handler
			// receives the state after the kill.
			_board = case_ref.killAddress(_target, this.maybe<RoleData>()).board;
			killed_targets.Add(_target);
		}
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}

	public override string getUniqueSaveData() => StaticHelper.toStringCommaSeperated(killed_targets);
	public override string getTruthString() => (killed_targets.Count == 0 ? "" : TextHelper.killedManyLocalised(killed_targets) + "\n") + base.getTruthString();
	public override bool has_truth_hover_focus => killed_targets.Count > 0;
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) => _occupent.is_a && killed_targets.Contains(_occupent.maybe_a.value.getAddress());
}
