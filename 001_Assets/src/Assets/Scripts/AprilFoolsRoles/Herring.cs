/*
 * Defines a truthful Docks role that hides itself at every round start, even when tainted. Its
 * generation constraints mark it as a hiding fish role and require the Red Herring to be in play
 * whenever it is. They also add a meddler classification ratio constraint. It has no info and
 * keeps no state, so its save data is empty.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Herring : DocksRoleData {
	public Herring(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Herring(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

	public override Roles role { get => Roles.HERRING; }
	public override string english_name => "Herring";
	public override string english_description => $"I {TextHelper.toString(Keywords.HIDE)}. When I am {TextHelper.toString(Keywords.IN_PLAY)}, the {TextHelper.toString(Roles.RED_HERRING)} is also {TextHelper.toString(Keywords.IN_PLAY)}.";
	public override List<(DescriptionType, string)> english_extra_descriptions {
		get {
			List<(DescriptionType, string)> _output = new List<(DescriptionType, string)>();
			_output.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTaintedMyBehaviourRemains));
			return _output;
		}
	}

	public override RoleGenerationConstraints getGenerationConstraints() {
		RoleGenerationMarkers _markers = RoleGenerationMarkers.HIDES | RoleGenerationMarkers.FISH;
		List<AdvancedGenerationConstraint> _advanced_constraints = new List<AdvancedGenerationConstraint>();
		_advanced_constraints.Add(new InPlayRequireRoleGC(Roles.RED_HERRING, DisguiseConstraintType.IGNORE_WHEN_LYING, true));
		_advanced_constraints.Add(new ClassificationRatioGC(RoleClassifications.MEDDLER, 1, DisguiseConstraintType.ALWAYS_IGNORE));
		return new RoleGenerationConstraints(_markers, _advanced_constraints);
	}
	/// <summary>
	/// Unlike the other roles here, isLiar returns false, and no disguise is defined in this class.
	/// </summary>
	protected override bool isLiar() => false;
	public override bool hasInfo => false;

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
		// Hides without checking whether it is tainted, dead or arrested, which matches the extra
		// description that its behaviour remains when tainted.
		hidden = true;
		return base.onRoundStartAction(_board, _payload, _suspects);
	}

	public override string getUniqueSaveData() => "";
}
