/*
 * Defines a Docks role with no info that hides itself at the start of each round and, as a liar,
 * is given a good disguise as a suspected role. The round-start hook sets the inherited hidden
 * flag and then passes the board to the base handler. The role keeps no state of its own, so its
 * save data is empty.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Anglerfish : DocksRoleData {
	public Anglerfish(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Anglerfish(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

	public override Roles role { get => Roles.ANGLERFISH; }
	public override string english_name => "Anglerfish";
	public override string english_description => $"I {TextHelper.toString(Keywords.HIDE)}. {TextHelper.iLieAndPretendSuspected}.";

	public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(new RoleGenerationMarkers[] { RoleGenerationMarkers.HIDES });
	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	public override bool hasInfo => false;
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
		// When tainted, the board is returned as it is, so neither the hide nor the base
		// round-start handling runs.
		if (tainted) return _board;
		hidden = true;
		return base.onRoundStartAction(_board, _payload, _suspects);
	}
	public override string getUniqueSaveData() => "";
}
