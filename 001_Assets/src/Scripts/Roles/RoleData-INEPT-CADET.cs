/*
 * Defines a docks role that pretends to be a suspected innocent and whose truthfulness follows the
 * boat. Each time the boat moves, it works out again whether it is lying, based on whether the
 * boat's new square is on or next to its own square. When that changes the bad-info state of a
 * living cadet, its info is reset. Generation places it next to the docks, and it saves no extra
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using CaseCreation;

public class IneptCadet : DocksRoleData
{
    public IneptCadet(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public IneptCadet(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.INEPT_CADET; } }

    public override string english_name { get { return "Inept Cadet"; } }
    public override string english_description {
        get {
            return TextHelper.ipretendSuspectedInnocent + @". When the " + TextHelper.toString(Keywords.BOAT) + @" is not on or " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT)
                 + @" to me, I " + TextHelper.toString(Keywords.LIE) + @". Otherwise I do not " + TextHelper.toString(Keywords.LIE) + @". I am always " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT)
                 + @" to the " + TextHelper.toString(LocationTypes.DOCKS) + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            var extra = new List<(DescriptionType, string)>();
            extra.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            extra.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", even if I am not " + TextHelper.lying + ", the information I give will be incorrect."));
            return extra;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.SUSPECTED);
    }
    public override RoleGenerationConstraints getGenerationConstraints() {
        // At generation, the role is placed cardinally adjacent to the docks location, using the
        // NEVER_IGNORE disguise constraint type.
        return new RoleGenerationConstraints(new PositionLocationGC(LocationTypes.DOCKS, GCPosition.ADJACENT, DisguiseConstraintType.NEVER_IGNORE));
    }
    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos) {
        // has_bad_info is read before lying is reassigned, so the comparison below resets info
        // only when the state actually flips. For example, a boat moving from one adjacent square
        // to another keeps lying false and skips the reset.
        var older_lying = has_bad_info;
        lying = !CaseHelper.isAdjacentOrOn(_new_pos, board_position);
        // Dead cadets never reset their info, but the base handler still runs for them.
        if (older_lying != has_bad_info && !dead)
            resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
