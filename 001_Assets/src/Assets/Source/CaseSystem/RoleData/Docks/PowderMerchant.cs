/*
 * Defines the Powder Merchant docks role, which turns a role next to the naval mine into an extra
 * trigger for it. Its generation constraints put the NAVAL_MINE around the merchant and require an
 * INNOCENT or MEDDLER role adjacent to the mine. At each round start it finds the mine, picks a
 * random adjacent role that appears INNOCENT or MEDDLER, and adds that role's board position to
 * the mine's triggers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions;

using CaseCreation;

using Save;

public class PowderMerchant : DocksRoleData
{
	public PowderMerchant(int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe <RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

	public PowderMerchant(RoleDataSave _save, Maybe <RoleInfoSave> _info, Maybe <RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {}

	// Properties
	public override Roles role => Roles.POWDER_MERCHANT;
	public override string english_name => "Powder Merchant";
	public override string english_description =>
		"I add a " + TextHelper.toString(LocationTypes.NAVAL_MINE) +
		" on the " + TextHelper.toString(Keywords.BOARD) +
		". I am " + TextHelper.toString(Keywords.SURROUNDING) +
		" the " + TextHelper.toString(LocationTypes.NAVAL_MINE) +
		". A random " + TextHelper.innocentOrMeddlerRole + " that is " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) +
		" to the " + TextHelper.toString(LocationTypes.NAVAL_MINE) +
		" becomes a trap. If the " + TextHelper.toString(Keywords.BOAT) +
		" is moved on them, the " + TextHelper.toString(LocationTypes.NAVAL_MINE) +
		" will explode. " + TextHelper.iLieAndPretendSuspected + ".";

	public override RoleGenerationConstraints getGenerationConstraints() {

		// Both constraints ignore disguises. The second one attaches the mine-adjacent placement
		// to an INNOCENT or MEDDLER role, with false as its flag.
		List<AdvancedGenerationConstraint> constraints = new List<AdvancedGenerationConstraint>();
		constraints.Add(new PositionLocationGC(LocationTypes.NAVAL_MINE, GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE));
		constraints.Add(new AddPositionalConstraintToRoleGC(new List<RoleClassifications>() {RoleClassifications.INNOCENT, RoleClassifications.MEDDLER},
			new PositionLocationGC(LocationTypes.NAVAL_MINE, GCPosition.ADJACENT, DisguiseConstraintType.ALWAYS_IGNORE), false, DisguiseConstraintType.ALWAYS_IGNORE));
		return new RoleGenerationConstraints(constraints);
	}

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
		return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	}

	// Add a (possibly innocent) to the list of potential explosion targets.
	protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction
	(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects
	)
    {
		// Only taint stops the trap. Being dead or arrested is not checked here.
		if (tainted)
			return _board;

        Dictionary<LocationTypes, LocationData> loc_in_play = CaseHelper.getLocationsInPlay(_board);

        // If no naval mine is in play, an error is logged and the base handler is skipped.
        if (!loc_in_play.ContainsKey(LocationTypes.NAVAL_MINE))
        {
			UnityEngine.Debug.LogError("Could not find the naval mine! " + role);
            return _board;
        }

        NavalMine mine = loc_in_play[LocationTypes.NAVAL_MINE] as NavalMine;

        // The roles are filtered by visual classification, so a role disguised as innocent or
        // meddler can also become the trap.
        List<RoleData> adj_role = CaseHelper.getAdjacentRolesFromGridPos(_board, mine.getBoardPosition(), case_ref.board_size);

        // Filter our roles
        adj_role = adj_role.Where(_r => _r.getVisualClassification().equalToAny(RoleClassifications.INNOCENT, RoleClassifications.MEDDLER)).ToList();

        // If no adjacent role qualifies, an error is logged and the base handler is skipped for
        // this round.
        if (adj_role.Count == 0)
        {
			UnityEngine.Debug.LogError(string.Format("{0} could not find a valid role to make as explody guy.", role));
            return _board;
        }

        // Choose our target.
        mine.addExtraTrigger(adj_role.getRandomElementFromList(random).getBoardPosition());
		// This runs every round start, so each round passes one more position to addExtraTrigger.
		// Nothing here stops the same position from being passed again.
		return base.onRoundStartAction(_board, _payload, _suspects);
	}

	public override bool hasInfo => false;
	public override string getUniqueSaveData()
	{
		return "";
	}
}
