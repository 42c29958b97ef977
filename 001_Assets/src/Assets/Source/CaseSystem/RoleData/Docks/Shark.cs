/*
 * Defines the Shark docks role, which kills the Fisherman the first time the boat lands on the
 * Shark or one cardinal step from it. The triggered flag makes this a single use, and the victim's
 * address is kept in killed, with -1 meaning no kill. Only killed is saved as unique data; it
 * drives the truth text and the hover focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GaldeRex.Maybe;

using CaseCreation;

using Save;

using Random = System.Random;

public class Shark : DocksRoleData
{
	/// <summary>
	/// Set on the first qualifying boat move, even when no living Fisherman is found, so the Shark
	/// never gets a second chance.
	/// </summary>
	bool triggered = false;
	/// <summary>
	/// Address of the Fisherman the Shark killed, or -1 when it has not killed.
	/// </summary>
	int killed = -1;

	public Shark(int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe <RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

	public Shark(RoleDataSave _save, Maybe <RoleInfoSave> _info, Maybe <RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
	{
		try {
			// Unparsable save data is logged, and the value resets to -1 (no kill).
			killed = int.Parse(_save.unique_data);
		}
		catch (Exception _e) {
			Debug.LogError(string.Format("Failed to load {0}! {1} | Error: {2}", role, _save.unique_data, _e));
			killed = -1;
		}
	}

	// Properties
	public override Roles role => Roles.SHARK;
	public override string english_name => "Shark";
	public override string english_description =>
		"The first time the " + TextHelper.toString(Keywords.BOAT) + " moves onto me or " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) +
		" to me, I " + TextHelper.toString(Keywords.KILL) + " the " + TextHelper.toString(Roles.FISHERMAN) + ". " + TextHelper.iLieAndPretendSuspected + ".";
	public override List<(DescriptionType, string)> english_extra_descriptions
	{
		get {
			List<(DescriptionType, string)> dat = new List<(DescriptionType, string)>();
			dat.Add((DescriptionType.SPECIAL, "I am never " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to the " + TextHelper.toString(LocationTypes.DOCKS) + "."));
			return dat;
		}
	}

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
		return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	}

	public override RoleGenerationConstraints getGenerationConstraints()
	{
		List<AdvancedGenerationConstraint> constraints = new List<AdvancedGenerationConstraint>();

		// The Shark is kept off the tiles cardinally next to the DOCKS, and a Fisherman is
		// required in play. Both constraints use IGNORE_WHEN_LYING.
		constraints.Add(
			new PositionLocationGC(LocationTypes.DOCKS, GCPosition.NOT_ADJACENT, DisguiseConstraintType.IGNORE_WHEN_LYING));
		constraints.Add(new InPlayRequireRoleGC(Roles.FISHERMAN, DisguiseConstraintType.IGNORE_WHEN_LYING));
		return new RoleGenerationConstraints(constraints);
	}

	public override bool hasInfo => false;

	// Disable showing on the character board.
	protected override string generateDocksInfoString(DocksCaseSnapshot _snap) { return ""; }

	protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, UnityEngine.Vector2Int _old_pos, UnityEngine.Vector2Int _new_pos)
    {
		// Every path still calls the base handler. These conditions only skip the Shark's own
		// effect.
		if (tainted || dead || arrested || triggered)
			return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);

		// A distance of 0 or 1 counts, so the boat landing on the Shark's tile or one step from it
		// triggers.
		if (CaseHelper.cardinalDistance(_new_pos, board_position) <= 1)
		{
			triggered = true;
			
			// Takes the first role in play whose true role is FISHERMAN. If there is none, or it
			// is already dead, the trigger is spent without a kill.
			RoleData fisherman = CaseHelper.getRolesInPlay(_board).Values.FirstOrDefault(_r => _r.role == Roles.FISHERMAN);

			if (fisherman == null || fisherman.getIsDead())
				return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);

			// The kill is credited to this Shark, and the address is stored for saving and the
			// truth box.
			case_ref.killAddress(fisherman.getAddress(), ((RoleData)this).maybe());
			killed = fisherman.getAddress();
		}

		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}

	public override string getUniqueSaveData() {
		return string.Format("{0}", killed);
	}

	// Truth Box related.
	public override string getTruthString()
	{
		// The killed line appears only when killed is positive, so the -1 default adds nothing.
		return (killed <= 0 ? "" : TextHelper.killedOneLocalised(killed) + "\n") + base.getTruthString();
	}
	public override bool has_truth_hover_focus => (killed > 0);
	// Only focus when what we killed is the hovered item.
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		return _occupent.is_a && _occupent.maybe_a.value.getAddress() == killed;
	}
}
