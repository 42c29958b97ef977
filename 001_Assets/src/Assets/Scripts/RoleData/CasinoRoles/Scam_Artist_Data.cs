/*
 * Defines a lying casino role that appears as an innocent or meddler role with an ability, chosen
 * from roles not in play. Whenever this role's own ability is used, onAbilityUsedAction charges
 * additional_cost extra chips before the base handler runs. It gives no info of its own and keeps
 * no save data.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class ScamArtist : CasinoRoleData {
	/// <summary>
	/// Extra chips charged per use. The description text reads the same field.
	/// </summary>
	private static int additional_cost = 10;

	public ScamArtist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
		public ScamArtist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

	public override Roles role => Roles.SCAM_ARTIST;
	public override string english_name => "Scam Artist";
	public override string english_description => $"{TextHelper.iLieAndPretendInPlay} with an {Keywords.ABILITY.toString()}. Using my {Keywords.ABILITY.toString()} will cost an additional {ScamArtist.additional_cost} {TextHelper.chips_with_link}.";
	public override List<(DescriptionType type, string text)> english_extra_descriptions
		=> new() {
			(DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTaintedMyBehaviourRemains}")
		};
	public override RoleGenerationConstraints getGenerationConstraints()
		=> new(
			// The player must have one innocent role with an ability in play
			new InPlayRequireRoleGC(RoleClassifications.INNOCENT, RoleGenerationMarkers.HAS_ABILITY, 1, false, DisguiseConstraintType.IGNORE_WHEN_LYING)
		);

	/// <summary>
	/// Disguises are drawn from roles not in play, in the INNOCENT or MEDDLER classes, and filtered
	/// to those marked HAS_ABILITY. The empty list and the true flag are passed to
	/// DisguiseCharacteristics as given.
	/// </summary>
	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
		DisguiseTarget possible_disguises = DisguiseTarget.NOT_IN_PLAY;

		return new(
			possible_disguises, new() { RoleClassifications.INNOCENT, RoleClassifications.MEDDLER },
			_r => _r.generation_constraint.isOfMarker(RoleGenerationMarkers.HAS_ABILITY), new(),
			true
		);
	}
	
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses) {
		// Abilities used by other roles cost nothing extra and skip the base handler.
		if(_ability_user_address != this.address) return _board;

		// There is no taint, death or arrest check here, so the extra cost applies whenever this
		// role is the user.
		this.casino_case.spendChips(ScamArtist.additional_cost);

		return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
	}
	
	public override bool hasInfo => false;
	public override string generateInfoString(CaseSnapshot _snap) => "";

	/// <summary>
	/// Always reports lying, whatever the role's state.
	/// </summary>
	protected override bool isLiar() => true;
	
	public override string getUniqueSaveData() => "";
}
