/*
 * Defines the Omen docks role, which may obscure the role the boat is moved onto. Each boat
 * arrival on a role this Omen has not yet obscured has a 50% chance to obscure it. The addresses
 * of obscured roles are kept in roles_obscured, which is saved as comma-separated unique data,
 * reloaded in the save constructor, and used for the truth text and the hover focus.
 */
using System;
using System.Collections.Generic;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using CaseCreation;

using Save;

public class Omen : DocksRoleData
{
	/// <summary>
	/// Addresses of roles this Omen has obscured, in the order they were obscured.
	/// </summary>
	List<int> roles_obscured = new List<int>();

	public Omen(int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe <RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

	public Omen(RoleDataSave _save, Maybe <RoleInfoSave> _info, Maybe <RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
	{
		// Restores the obscured addresses from the saved unique data written by getUniqueSaveData.
		roles_obscured = RoleHelper.tryLoadListFromUniqueData(role, _save);
	}

	// Properties
	public override Roles role => Roles.OMEN;
	public override string english_name => "Omen";
	public override string english_description =>
		"I might " + TextHelper.toString(Keywords.OBSCURE) +
		" any " + TextHelper.toString(Keywords.ROLE) + " you move the " + TextHelper.toString(Keywords.BOAT) + " onto. " + TextHelper.iLieAndPretendSuspected + ".";
	public override List<(DescriptionType, string)> english_extra_descriptions
    {
		get {
			List<(DescriptionType, string)> dat = new List<(DescriptionType, string)>();
			dat.Add((DescriptionType.SPECIAL, "I have a 50% chance to " + TextHelper.toString(Keywords.OBSCURE) + " any " + TextHelper.toString(Keywords.ROLE) + " you move the " + TextHelper.toString(Keywords.BOAT) + " onto."));
			dat.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", " + TextHelper.deadOrArrested + ", I do not " + TextHelper.toString(Keywords.OBSCURE) + " any " + TextHelper.toString(Keywords.ROLE) + "."));
			return dat;
		}
	}
	public override RoleGenerationConstraints getGenerationConstraints() {
		return new RoleGenerationConstraints(RoleGenerationMarkers.OBSCURES);
	}

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
		return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	}

	protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, UnityEngine.Vector2Int _old_pos, UnityEngine.Vector2Int _new_pos)
    {
		// A tainted, dead or arrested Omen returns the board without calling the base handler.
		if (tainted || dead || arrested)
			return _board;

		// Only tiles that hold a role can be obscured. Empty tiles and locations are skipped.
		if (!_board[_new_pos].is_some || !_board[_new_pos].value.is_a)
			return _board;

		RoleData investigee = _board[_new_pos].value.maybe_a.value;
		int address = investigee.getAddress();
		// A role is obscured at most once, so it is never added to the list twice.
		if (roles_obscured.Contains(address))
			return _board;
		
		// Next(0, 2) gives 0 or 1, so this is the 50% roll. On success the method returns early
		// and the base handler is skipped for this move.
		if (random.Next(0, 2) == 1)
		{
			investigee.setObscured(true);
			roles_obscured.Add(address);
			return _board;
		}

		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}

	public override bool hasInfo => false;
	public override string getTruthString()
	{
		// With nothing obscured, only the base truth text is shown. Otherwise the obscured list
		// comes first, on its own line.
		return (roles_obscured.Count == 0 ? "" : TextHelper.obscuredManyLocalised(roles_obscured) + "\n") + base.getTruthString();
	}
	public override bool has_truth_hover_focus => (roles_obscured.Count > 0);
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		// Focus ends on a role only if this Omen obscured it.
		return _occupent.is_a && roles_obscured.Contains(_occupent.maybe_a.value.getAddress());
	}
	public override string getUniqueSaveData() {
		return roles_obscured.toStringCommaSeperated();
	}
}
