/*
 * Defines a casino role that charges the player lose_on_target chips whenever an ability targets
 * it, unless the role is arrested, dead or has bad info. onAbilityUsedAction runs for every
 * ability use, whoever the user is, and checks whether this role's address is among the targets.
 * It gives no info and saves nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

public class Taxman : CasinoRoleData {
	/// <summary>
	/// Chips lost per targeting ability use. The description text reads the same field.
	/// </summary>
	private static int lose_on_target = 5;

	public Taxman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Taxman(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

	public override Roles role => Roles.TAXMAN;
	public override string english_name => "Taxman";
	public override string english_description => $"Whenever you target me with an {Keywords.ABILITY.toString()}, lose {Taxman.lose_on_target} {TextHelper.chips_with_link}.";
	public override List<(DescriptionType type, string text)> english_extra_descriptions
		=> new() {
			(DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, you do not lose any additional {TextHelper.chips_with_link} when targetting me with an {Keywords.ABILITY.toString()}.")
		};
	public override RoleGenerationConstraints getGenerationConstraints()
		=> new(
			// The player must have a role with an ability in play
			new InPlayRequireRoleGC(RoleGenerationMarkers.HAS_ABILITY, 1, DisguiseConstraintType.NEVER_IGNORE)
		);

	/// <summary>
	/// When the role is arrested, dead or has bad info, the early return also skips the base
	/// handler.
	/// </summary>
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses) {
		// If we are arrested, dead or tainted, we do not take any chips
		if(this.arrested || this.dead || this.has_bad_info) return _board;

		// Contains charges once per ability use even if the address appears more than once. For
		// example, an ability listing this role twice still costs 5.
		if(_target_addresses.Contains(this.address)) this.casino_case.spendChips(Taxman.lose_on_target);
		return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
	}

	public override bool hasInfo => false;
	public override string generateInfoString(CaseSnapshot _snap) => "";

	public override string getUniqueSaveData() => "";
}
