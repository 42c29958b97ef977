/*
 * Defines a lying Docks role that runs after disguises are assigned at round start. It hides one
 * random innocent role in play and then taints every innocent that is hidden at that point. It
 * records the hidden address and the tainted addresses, which feed the truth text and hover
 * highlighting. They are saved as the tainted list and the hidden address joined by '#', and the
 * save constructor falls back to no record if parsing fails.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class DeepOne : DocksRoleData {
	private List<int> tainted_roles = new List<int>();
	/// <summary>
	/// -1 means no role has been hidden; it is also the fallback after a failed load.
	/// </summary>
	private int hidden_role = -1;

	public DeepOne(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public DeepOne(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		try {
			// Expects the layout written by getUniqueSaveData; with no '#' present, _data[1]
			// throws and the catch resets both fields.
			string[] _data = _save.unique_data.Split('#');
			tainted_roles = StaticHelper.fromStringCommaSeperate(_data[0]);
			hidden_role = int.Parse(_data[1]);
		} catch (Exception e) {
			Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {e}");
			tainted_roles = new List<int>();
			hidden_role = -1;
		}
	}

	public override Roles role { get => Roles.DEEP_ONE; }
	public override string english_name => "Deep One";
	public override string english_description => $"I {TextHelper.toString(Keywords.HIDE)} a random {TextHelper.innocentRole} and {TextHelper.toString(Keywords.TAINT)} all {TextHelper.hidden} {TextHelper.innocentRoles} at the start of a {TextHelper.toString(Keywords.CASE)}. {TextHelper.iLieAndPretendSuspected}.";
	public override List<(DescriptionType, string)> english_extra_descriptions {
		get {
			List<(DescriptionType, string)> _output = new List<(DescriptionType, string)>();
			_output.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTainted}, I do not {TextHelper.toString(Keywords.HIDE)} or {TextHelper.toString(Keywords.TAINT)} any {TextHelper.toString(Keywords.ROLE)}."));
			return _output;
		}
	}
	public override int execution_order { get => CaseHelper.LAST_MEDDLER - 1; }

	public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(new RoleGenerationMarkers[] { RoleGenerationMarkers.HIDES, RoleGenerationMarkers.TAINTS });
	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	public override bool hasInfo => false;
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAfterDisguiseAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
		// A tainted, arrested or dead Deep One neither hides nor taints anyone and skips the base
		// handler.
		if (tainted || arrested || dead) return _board;
		List<RoleData> _targets = CaseHelper.getRolesInPlayOfClass(_board, new RoleClassifications[] { RoleClassifications.INNOCENT });
		RoleData _chosen = _targets.getRandomElementFromList(random);
		// The chosen innocent is hidden before the loop runs, so the loop taints it too.
		_chosen.setHidden(true);
		hidden_role = _chosen.getAddress();
		// Innocents that were already hidden are tainted as well: with innocents A, B and C, where
		// B already hides and A is chosen, A and B are tainted and C is not.
		foreach (RoleData _innocent in _targets) {
			if (_innocent.getIsHidden()) {
				_innocent.setTainted(true);
				tainted_roles.Add(_innocent.getAddress());
			}
		}
		return base.onRoundStartAction(_board, _payload, _suspects);
	}

	/// <summary>
	/// The hide line appears only when hidden_role is above zero, and the taint line only when the
	/// list is non-empty.
	/// </summary>
	public override string getTruthString() => (hidden_role > 0 ? $"{TextHelper.hidOneLocalised(hidden_role)} " : "") + (tainted_roles.Count > 0 ? TextHelper.taintedManyLocalised(tainted_roles) + "\n" : "") + base.getTruthString();
	public override bool has_truth_hover_focus => tainted_roles.Count > 0 || hidden_role > 0;
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) => _occupent.is_a && (tainted_roles.Contains(_occupent.maybe_a.value.getAddress()) || _occupent.maybe_a.value.getAddress() == hidden_role);
	public override string getUniqueSaveData() => $"{StaticHelper.toStringCommaSeperated(tainted_roles)}#{hidden_role}";
}
