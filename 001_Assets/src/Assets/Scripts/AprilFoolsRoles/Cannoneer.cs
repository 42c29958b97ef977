/*
 * Defines a lying Docks role that kills when the boat ends a move in its row or column. On each
 * boat move, unless it is tainted, dead or arrested, it gathers the living roles in its row or
 * column, kills one at random through the case and records that address. The list of addresses
 * drives the truth text and hover highlighting. It is saved as comma-separated data and read back
 * by the save constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using CaseCreation;

public class Cannoneer : DocksRoleData {
	/// <summary>
	/// Addresses of the roles this Cannoneer has killed, appended once per kill and restored from
	/// save data so the truth text survives a reload.
	/// </summary>
	private List<int> killed = new List<int>();

	public Cannoneer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Cannoneer(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		killed = RoleHelper.tryLoadListFromUniqueData(role, _save);
	}

	public override Roles role { get => Roles.CANNONEER; }
	public override string english_name => "Cannoneer";
	public override string english_description => $"When the {TextHelper.toString(Keywords.BOAT)} moves into my column or row, I {TextHelper.toString(Keywords.KILL)} a random {TextHelper.toString(Keywords.ROLE)} in my column or row if possible. {TextHelper.iLieAndPretendSuspected}.";
	public override List<(DescriptionType, string)> english_extra_descriptions {
		get {
			List<(DescriptionType, string)> _output = new List<(DescriptionType, string)>();
			_output.Add((DescriptionType.SPECIAL, $"I cannot {TextHelper.toString(Keywords.KILL)} myself."));
			_output.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTainted}, {TextHelper.deadOrArrested}, I never {TextHelper.toString(Keywords.KILL)}."));
			return _output;
		}
	}
	public override string credits => "SampleContributor";

	public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(new PositionRoleGC(GCPosition.COLUMN_OR_ROW, DisguiseConstraintType.ALWAYS_IGNORE, 1, true));
	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
		// Returns without calling the base handler, so a tainted, dead or arrested Cannoneer
		// neither kills nor runs the base boat-move handling.
		if (tainted || dead || arrested) return _board;
		// Only the boat's new position is tested: a move from (1,4) to (3,4) triggers a Cannoneer
		// at (3,0), which now shares its x coordinate.
		if (CaseHelper.inSameColumnOrRow(_new_pos, board_position)) {
			List<RoleData> _targets = CaseHelper.getRolesInColumnOrRow(_board, board_position, case_ref.board_size, false).Where(_r => !_r.getIsDead()).ToList();
			// With no living role in line, the method returns early and skips the base handler.
			if (_targets.Count == 0) return _board;
			RoleData _target = _targets.getRandomElementFromList(random);
			case_ref.killAddress(_target.getAddress(), this);
			// The address is recorded after the kill so the truth text and hover focus can list
			// it.
			killed.Add(_target.getAddress());
		}
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}

	/// <summary>
	/// The killed-roles line is put before the base truth text only when at least one kill
	/// happened.
	/// </summary>
	public override string getTruthString() => (killed.Count > 0 ? TextHelper.killedManyLocalised(killed) + "\n" : "") + base.getTruthString();
	public override bool has_truth_hover_focus => killed.Count > 0;
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) => _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());
	public override bool hasInfo => false;
	public override string getUniqueSaveData() => StaticHelper.toStringCommaSeperated(killed);
}
