/*
 * Defines a lying Docks role that picks one innocent-looking adjacent role at round start and puts
 * a temporary taint on it, with this Harpoonist as the source. The taint is switched off when the
 * boat arrives on the Harpoonist's square and switched on again when it leaves. It is removed when
 * the Harpoonist is arrested or killed. The target address is the only state; it is saved as a
 * plain integer and named in the truth text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using CaseCreation;

public class Harpoonist : DocksRoleData {
	/// <summary>
	/// Address of the chosen neighbour; -1 until one is picked, or after a failed load.
	/// </summary>
	private int target = -1;

	public Harpoonist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Harpoonist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		try {
			target = int.Parse(_save.unique_data);
		} catch (Exception e) {
			Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
			target = -1;
		}
	}

	public override Roles role { get => Roles.HARPOONIST; }
	public override string english_name => "Harpoonist";
	public override string english_description => $"I pick an {TextHelper.toString(RoleClassifications.INNOCENT)} {TextHelper.adjacentNeighbour}. I {TextHelper.toString(Keywords.TAINT)} them while I am not on the {TextHelper.toString(Keywords.BOAT)}, {TextHelper.aliveAndNotArrested}. {TextHelper.iLieAndPretendSuspected}.";

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS, new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.ADJACENT, DisguiseConstraintType.ALWAYS_IGNORE, 1, false, true));
	public override bool hasInfo => false;
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
		// Filters by visual classification, so the pick depends on how neighbours appear rather
		// than on their true class.
		List<RoleData> _adjacents = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
		if (_adjacents.Count == 0) {
			Debug.LogError("No adjacent innocent roles! This should not be possible!");
			return _board;
		}
		RoleData _target = _adjacents.getRandomElementFromList(random);
		// The target is stored before the tainted, dead or arrested check, so the truth text names
		// it even when no taint is applied.
		target = _target.getAddress();
		if (tainted || dead || arrested) return _board;
		// This role is passed as the taint source, and the same source is passed when
		// setTargetTaint later turns the taint off.
		_target.setTempTaint(this, true);
		return base.onRoundStartAction(_board, _payload, _suspects);
	}

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
		// Moves that neither start nor end on this square are ignored. A boat moving from (2,2)
		// onto a Harpoonist at (2,3) clears the taint, and moving from (2,3) to (2,4) restores it.
		if (tainted || dead || arrested || (_old_pos != board_position && _new_pos != board_position)) return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
		setTargetTaint(_board, board_position != _new_pos);
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}

	private void setTargetTaint(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, bool _true) {
		// Looks up the target in the roles-in-play map by its stored address.
		RoleData _target = CaseHelper.getRolesInPlay(_board)[target];
		// This fixes the problem that if the taint is set to false, but an equal taint factor is still present, the recently tainted tracker was registering that the case was changed. Essentially, it was such that if you're tainted twice, then this caused an update to be detected. Pointless resets to taint states.
		bool _prev_taint = _target.getIsTainted();
		_target.setTempTaint(this, _true);
		// resetInfo runs only when the target's effective taint actually flips.
		if (_prev_taint != _target.getIsTainted()) _target.resetInfo();
	}
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address) {
		// Only this Harpoonist's own arrest or death drops its taint; other arrests and deaths go
		// straight to the base handler.
		if (_arrested_address == address) {
			setTargetTaint(_board, false);
		}
		return base.onArrestAction(_board, _payload, _arrested_address);
	}
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer) {
		if (_murdered_address == address) {
			setTargetTaint(_board, false);
		}
		return base.onKillAction(_board, _payload, _murdered_address, _killer);
	}

	public override string getUniqueSaveData() => target.ToString();
	public override string getTruthString() => (target == -1 ? "" : checkTranslationWithData(loc_default_truth_key, getTruthEnglish, target)) + "\n" + base.getTruthString();
	private string getTruthEnglish(string _data) => $"I toyed with {_data}.";
}
