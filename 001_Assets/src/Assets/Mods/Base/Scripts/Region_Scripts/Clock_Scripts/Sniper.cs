/*
 * Implements a clock-region role that kills when a clock tower triggers, if the sniper is
 * untainted, alive and unarrested: it targets one alive, unarrested role at the greatest cardinal
 * distance from itself, picking randomly among ties. Every trigger appends a result to the killed
 * list. That list is saved as comma-separated text, restored by the save constructor, shown in the
 * truth string and used to highlight victims on hover. Its generation constraints and disguise
 * present it as a suspected good role next to a clock tower.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using CaseCreation;

public class Sniper : ClockRoleData
{
    /// <summary>
    /// Result of each clock tower trigger, in order: the victim's address, or -2 when no valid
    /// target was found.
    /// </summary>
    private List<int> killed = new List<int>();

    public Sniper(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Sniper(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
        // If the saved text cannot be parsed, the error is logged and the role starts with an
        // empty history instead of failing the load.
        try
        {
            killed = _save.unique_data.fromStringCommaSeperate();
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Problem loading role {role}! ({_save.unique_data}) Error: {_e}");
            killed = new List<int>();
        }
    }

    public override Roles role => Roles.SNIPER;

    public override string english_name => "Sniper";
    public override string english_description =>
        $"When the {TextHelper.toString(LocationTypes.CLOCK_TOWER)} rings, I {TextHelper.toString(Keywords.KILL)} the furthest {TextHelper.aliveAndNotArrested} {TextHelper.toString(Keywords.ROLE)} from me. \nI am {TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} to the {TextHelper.toString(LocationTypes.CLOCK_TOWER)}.\n{TextHelper.iLieAndPretendSuspected}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _with = new List<(DescriptionType, string)>();

            _with.Add((DescriptionType.SPECIAL, $"I add a {TextHelper.toString(LocationTypes.CLOCK_TOWER)} to the {TextHelper.toString(Keywords.BOARD)} when I am {TextHelper.toString(Keywords.SUSPECTED)}."));
            _with.Add((DescriptionType.SPECIAL, $"I cannot {TextHelper.toString(Keywords.KILL)} myself."));
            _with.Add((DescriptionType.SPECIAL, $"When I am {TextHelper.arrested}, {TextHelper.toString(Keywords.DEAD)} or {TextHelper.tainted}, I do not {TextHelper.toString(Keywords.KILL)}."));

            return _with;
        }
    }

    public override string credits => "PlayerOne42, QuietFoxRider";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Two constraints: a clock tower tied to the sniper as a suspect location, and an ADJACENT
        // position relative to a clock tower with the ALWAYS_IGNORE disguise setting.
        var _gcs = new List<AdvancedGenerationConstraint>();

        _gcs.Add(new SuspectLocationGC(LocationTypes.CLOCK_TOWER));
        _gcs.Add(new PositionLocationGC(LocationTypes.CLOCK_TOWER, GCPosition.ADJACENT, DisguiseConstraintType.ALWAYS_IGNORE));

        return new RoleGenerationConstraints(_gcs);
    }

    public override bool hasInfo => false;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onLocationTriggeredAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects, LocationData _location)
    {
        // Any other location, or a tainted, dead or arrested sniper, returns the board unchanged
        // and skips the base handler.
        if (_location.location_type != LocationTypes.CLOCK_TOWER || tainted || dead || arrested)
        {
            return _board;
        }

        // Excluding the sniper's own address is what keeps it from ever targeting itself.
        var _roles = _board
            .getRolesInPlay()
            .Where(_r => _r.Key != address && _r.Value.getIsArrested() == false && _r.Value.getIsDead() == false);

        // Folds candidates into (roles at the current maximum distance, that distance). A nearer
        // role is skipped, an equal one is appended, and a farther one, or the first role while
        // the list is empty, starts a new list. Example: distances 3, 5, 5, 2 give ([A],3), then
        // ([B],5), then ([B,C],5), and 2 is skipped. With no candidates the empty seed comes back.
        var (_furthest_roles, _) = _roles.Aggregate((new List<RoleData>(), 0), (_a, _r) =>
        {
            var _dis = CaseHelper.cardinalDistance(_r.Value.getBoardPosition(), board_position);
            if (_a.Item1.Count > 0)
            {
                if (_a.Item2 > _dis)
                {
                    return _a;
                }
                if (_a.Item2 == _dis)
                {
                    return (_a.Item1.add(_r.Value), _a.Item2);
                }
            }
            return (_r.Value.makeListFromItem(), _dis);
        });

        // With no candidate the trigger is still recorded, as -2, and control passes to base
        // without a kill.
        if (_furthest_roles.Count == 0)
        {
            killed.Add(-2);
            Debug.Log($"Sniper found no valid target.");
            return base.onLocationTriggeredAction(_board, _payload, _suspects, _location);
        }

        var _chosen = _furthest_roles.getRandomElementFromList(random);

        // The address is recorded before the kill, and the sniper passes itself as the killer.
        killed.Add(_chosen.getAddress());
        case_ref.killAddress(_chosen.getAddress(), this.maybe<RoleData>());

        return base.onLocationTriggeredAction(_board, _payload, _suspects, _location);
    }

    public override string getUniqueSaveData()
    {
        return killed.toStringCommaSeperated();
    }


    public override string getTruthString()
    {
        return (killed.Count > 0 ? TextHelper.killedManyLocalised(killed) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => killed.Count > 0;

    /// <summary>
    /// Highlights only role occupants whose address appears in the killed list.
    /// </summary>
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());
    }
}
