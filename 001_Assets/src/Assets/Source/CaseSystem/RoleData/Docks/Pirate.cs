/*
 * Defines the Pirate docks role, which may kill the role the boat moves onto when that tile is
 * cardinally next to the Pirate. The kill happens on a 50% roll, or always under the
 * VIOLENT_PIRACY quirk. Each killed address is added to killed_targets, which is saved as
 * comma-separated unique data and feeds the truth text and the hover focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using CaseCreation;

using Save;

using Random = System.Random;

public class Pirate : DocksRoleData
{
	/// <summary>
	/// Addresses of roles this Pirate has killed, in kill order.
	/// </summary>
	List<int> killed_targets = new List<int>();

	public Pirate(int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe <RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

	public Pirate(RoleDataSave _save, Maybe <RoleInfoSave> _info, Maybe <RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
	{
		// Bad or unreadable save data is logged, and loading falls back to an empty kill list
		// instead of failing.
		try {
			killed_targets = _save.unique_data.fromStringCommaSeperate();
		}
		catch (Exception _e) {
			Debug.LogError(string.Format("Loading Failed! {0}! ({1}) Error: {2}", role, _save.unique_data, _e));
			killed_targets = new List<int>();
		}
	}

	// Properties
	public override Roles role => Roles.PIRATE;
	public override string english_name => "Pirate";
    public override string english_description => "When the " + TextHelper.toString(Keywords.BOAT) + " moves onto any of my " + TextHelper.adjacentNeighbours + ", I might "
		+ TextHelper.toString(Keywords.KILL) + " them. " + TextHelper.iLieAndPretendSuspected + ".";
	public override List<(DescriptionType, string)> english_extra_descriptions
	{
		get {
			List<(DescriptionType, string)> dat = new List<(DescriptionType, string)>();
			dat.Add((DescriptionType.SPECIAL, "I have a 50% chance of " + TextHelper.killing + " my " + TextHelper.adjacentNeighbours + " when the " + TextHelper.toString(Keywords.BOAT) + " moves onto them."));
			dat.Add((DescriptionType.SPECIAL, "I always have at least 1 " + TextHelper.adjacentNeighbour + "."));
			return dat;
		}
	}

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
		return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	}

	public override RoleGenerationConstraints getGenerationConstraints()
	{
		// Asks generation for an adjacent role, which gives the guarantee of at least one adjacent
		// neighbour stated in the text. Disguises are ignored for this constraint.
		return new RoleGenerationConstraints(new PositionRoleGC(GCPosition.ADJACENT, DisguiseConstraintType.ALWAYS_IGNORE));
	}

	public override bool hasInfo => false;
	// Disable showing on the character board.
	protected override string generateDocksInfoString(DocksCaseSnapshot _snap) { return ""; }

	protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction
	(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, UnityEngine.Vector2Int _old_pos, UnityEngine.Vector2Int _new_pos)
    {
		// When inactive, the Pirate still passes the move on to the base handler.
		if (tainted || dead || arrested)
			return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);

		// Only a boat landing exactly one cardinal step away counts. Landing on the Pirate's own
		// tile (distance 0) never kills.
		if (CaseHelper.cardinalDistance(_new_pos, board_position) == 1)
		{
			// With VIOLENT_PIRACY the roll is short-circuited away, so no random number is drawn.
			// That changes which values later calls on the same Random receive.
			if (docks_case.hasMarkerQuirk(CaseQuirks.VIOLENT_PIRACY) || random.Next(0, 2) == 1)
			{
				// Only a living role at the new position is picked, so a tile holding a dead role
				// or a location kills nothing.
				Maybe<RoleData> to_kill = CaseHelper.getRoleAtBoardPosition(_new_pos, _board, (RoleData _r) => !_r.getIsDead());

				// Kill my target
				if (to_kill.is_some)
				{
					// The kill is credited to this Pirate, and the victim's address is recorded
					// for saving and the truth box.
					case_ref.killAddress(to_kill.value.getAddress(), ((RoleData)this).maybe());
					killed_targets.Add(to_kill.value.getAddress());
				}
			}
		}

		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}

	public override string getUniqueSaveData() {
		return killed_targets.toStringCommaSeperated();
	}

	// Truth Box related.
	public override string getTruthString()
	{
		// The kill list is put before the base truth text only when at least one kill happened.
		return (killed_targets.Count == 0 ? "" : TextHelper.killedManyLocalised(killed_targets) + "\n") + base.getTruthString();
	}
	public override bool has_truth_hover_focus => (killed_targets.Count > 0);
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		return _occupent.is_a && killed_targets.Contains(_occupent.maybe_a.value.getAddress());
	}
}
