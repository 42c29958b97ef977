/*
 * Defines a role that, at the start of a round, looks at the roles around its own grid cell and
 * turns evil when a strict majority of them look good, unless it is tainted. The text properties
 * only build the player-facing description. Both constructors just forward to RoleData because the
 * role keeps no extra state, and getUniqueSaveData returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using CaseCreation;

public class Hipster : RoleData
{
    public Hipster(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, 
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public Hipster(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) 
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public override Roles role { get { return Roles.HIPSTER; } }
    public override string english_name { get { return "Hipster"; } }

    public override string english_description
    {
        get
        {
            return "If I am " + TextHelper.toString(Keywords.SURROUNDING) + " more " + TextHelper.goodRoles
                   + " than " + TextHelper.evilRoles + " at the start of the case, I become " + TextHelper.toString(Alignments.EVIL) + ".\n"
                   + TextHelper.otherRolesCannotPretendToBeMe;
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            _out.Add((
                DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmTainted + ", I do not become " +
                TextHelper.toString(Alignments.EVIL) + " even if I am " + TextHelper.toString(Keywords.SURROUNDING) + " more " +
                TextHelper.goodRoles + " than " +
                TextHelper.evilRoles + "."));
            return _out;
        }
    }

    /// <summary>
    /// Uses the surrounding position, the same area that onRoundStartAction reads neighbours from.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(new PositionRoleGC(
                GCPosition.SURROUNDING,
                DisguiseConstraintType.NEVER_IGNORE, 1, true));
    }

    /// <summary>
    /// Returning false stops other roles from taking this one as a disguise, which matches the last
    /// line of english_description.
    /// </summary>
    public override bool can_be_disguise { get { return false; } }
    public override bool hasInfo { get { return false; } }


    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        List<RoleData> _suspects)
    {
        List<RoleData> _neighbours = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size);

        // An empty neighbour list is treated as an impossible board. It is logged, and the board
        // is returned without running the base round-start action.
        if (_neighbours.Count == 0)
        {
            Debug.LogError($"{role} started with no neighbours? This should not be possible!");
            return _board;
        }

        // Neighbours are judged by getVisualAlignment, so disguised roles count as they appear.
        // The test needs a strict majority: with 8 neighbours, 5 good gives 10 > 8 and the role
        // turns evil, while 4 good gives 8, which is not greater, so nothing changes.
        if (!tainted && _neighbours.Count(_r => _r.getVisualAlignment() == Alignments.GOOD) * 2 > _neighbours.Count)
        {
            setAlignment(Alignments.EVIL);
        }
        
        return base.onRoundStartAction(_board, _payload, _suspects);
    }
    
    public override string getUniqueSaveData()
    {
        return "";
    }
}
