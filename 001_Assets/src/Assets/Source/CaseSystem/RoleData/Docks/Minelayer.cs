/*
 * Defines the Minelayer docks role, which adds no turn-by-turn behaviour of its own. It supplies
 * its name and rules text, a generation constraint that needs a NAVAL_MINE location in play (with
 * the IGNORE_WHEN_LYING disguise rule), and a good disguise that appears suspected.
 */
using System;


using GaldeRex.Maybe;

using CaseCreation;

using Save;

public class Minelayer : DocksRoleData
{
	public Minelayer(int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe <RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

	public Minelayer(RoleDataSave _save, Maybe <RoleInfoSave> _info, Maybe <RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {}

	// Properties
	public override Roles role => Roles.MINELAYER;
	public override string english_name => "Minelayer";
    /// <summary>
    /// The fuel cost of 4 is written only into this text; nothing in this class charges it.
    /// </summary>
    public override string english_description => "I add a " + TextHelper.toString(LocationTypes.NAVAL_MINE) + " on the " + TextHelper.toString(Keywords.BOARD) +
        ". If the " + TextHelper.toString(Keywords.BOAT) + " is ever on the " + TextHelper.toString(LocationTypes.NAVAL_MINE) +
        ", " + string.Format("it explodes {0} all {1} and costing you {2} {3}. {4}.", TextHelper.killing, TextHelper.adjacentNeighbours, 4, TextHelper.toString(Keywords.FUEL), TextHelper.iLieAndPretendSuspected);

	public override RoleGenerationConstraints getGenerationConstraints()
    {
		return new RoleGenerationConstraints(
		   new InPlayLocationGC(LocationTypes.NAVAL_MINE, DisguiseConstraintType.IGNORE_WHEN_LYING));
	}

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
		return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
	}

	public override bool hasInfo => false;
	/// <summary>
	/// An empty string is saved because this role keeps no state of its own between loads.
	/// </summary>
	public override string getUniqueSaveData() {
		return "";
	}
}
