/*
 * Defines an evil, suspected-looking role that reacts whenever an ability is used. An untainted,
 * unarrested, living Raider checks whether any surrounding neighbour other than itself is among
 * the ability's targets. If one is, it kills the role that used the ability and records that
 * role's address. The recorded addresses are saved as a comma-separated list and restored on load,
 * and they drive the truth text and hover focus. Its generation constraint asks for an in-play
 * role whose empty instance reports having an ability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Raider : RoleData
{
    /// <summary>
    /// Addresses of the roles this Raider has killed, in kill order; Add does not check for
    /// duplicates.
    /// </summary>
    List<int> killed_targets = new List<int>();

    public Raider(int _address,
                  Vector2Int _board_position,
                  System.Random _random,
                  Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Raider(RoleDataSave _save,
                  Maybe<RoleInfoSave> _info,
                  Maybe<RoleDataSave> _disguise,
                  System.Random _random,
                  Func<RoleDataSave, RoleData> _from_save)
    : base(_save,
           _info,
           _disguise,
           _random,
           _from_save)
    {
        // A malformed save string is logged with the role and raw data and replaced by an empty
        // list, so loading continues with no recorded kills.
        try
        {
            killed_targets = _save.unique_data.fromStringCommaSeperate();
        }
        catch(Exception _e)
        {
            Debug.LogError(string.Format("Could not load {0}!\nSave: {1}\nError: {2}", role, _save.unique_data, _e));
            killed_targets = new List<int>();
        }
    }

    public override Roles role => Roles.RAIDER;

    public override string english_name => "King";

    public override string english_description => "While I am " + TextHelper.aliveAndNotArrested + ", if any of my " + TextHelper.surroundingNeighbours + " are selected with an " + TextHelper.toString(Keywords.ABILITY) + ", I " + TextHelper.toString(Keywords.KILL) + " the " + TextHelper.toString(Keywords.ROLE) + " with the " + TextHelper.toString(Keywords.ABILITY) + " being used. " + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.LYING_OR_TAINTED, "If I am " + TextHelper.tainted + ", I do not " + TextHelper.toString(Keywords.KILL) + " any " + TextHelper.toString(Keywords.ROLE) + "."));
            return ret;
        }
    }

    public override string credits => "Community Designer One";

    public override RoleGenerationConstraints getGenerationConstraints()
    => new RoleGenerationConstraints(new InPlayRequireRoleGC(_r => CaseHelper.createEmptyRole(_r).getHasRoleAbility(), new RequirementEEB(RoleGenerationMarkers.HAS_ABILITY), 1, DisguiseConstraintType.ALWAYS_IGNORE));

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // A tainted, arrested or dead Raider returns the board straight away, without calling the
        // base handler.
        if(tainted || arrested || dead)
        {
            return _board;
        }

        // Example: if the ability targets addresses 4 and 9 and 9 is a surrounding neighbour, the
        // check passes. The Raider's own address is excluded, so an ability aimed only at the
        // Raider triggers nothing.
        if(CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size).Any(_r => _r.getAddress() != address && _target_addresses.Contains(_r.getAddress())))
        {
            // One kill per ability use, however many targeted neighbours matched.
            case_ref.killAddress(_ability_user_address, this);
            killed_targets.Add(_ability_user_address);
        }
        // The base handler runs here whether or not a kill happened.
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    public override string getTruthString()
    => (killed_targets.Count > 0 ? TextHelper.killedManyLocalised(killed_targets) + "\n" : "") + base.getTruthString();

    public override bool has_truth_hover_focus => killed_targets.Count > 0;

    /// <summary>
    /// Highlights any occupant that is a role whose address is in the killed list.
    /// </summary>
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    => _occupent.is_a && killed_targets.Contains(_occupent.maybe_a.value.getAddress());

    public override string getUniqueSaveData()
    => killed_targets.toStringCommaSeperated();
}
