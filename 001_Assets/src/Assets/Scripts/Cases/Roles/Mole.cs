/*
 * Reacts to each investigation: while the Mole is untainted, alive, not arrested and not yet
 * investigated, a role that looks good and has just been investigated is killed on a 50% roll.
 * Each kill is recorded, and the list drives the truth text and the hover focus and is saved
 * comma-separated. Unlike the Enforcer, the Mole has no limit on how many times it kills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;
using CaseCreation;

public class Mole : RoleData
{
    public override Roles role => Roles.MOLE;
    public override string english_name => "Mole";

    public override string english_description =>
        "I am " + TextHelper.toString(Keywords.SURROUNDING) + " the " +
        TextHelper.toString(LocationTypes.CRIME_SCENE) + ". While I am " +
        TextHelper.toString(Keywords.UNINVESTIGATED) + ", " + TextHelper.aliveAndNotArrested + ", I might " +
        TextHelper.toString(Keywords.KILL) + " any " + TextHelper.goodRole + " you " +
        TextHelper.toString(Keywords.INVESTIGATE) + ". " + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();
            _ret.Add((DescriptionType.SPECIAL,
                "I have a 50% chance to " + TextHelper.toString(Keywords.KILL) + " each time you " +
                TextHelper.toString(Keywords.INVESTIGATE) + " a " + TextHelper.goodRole + "."));
            return _ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Requires the Mole to be surrounding the crime scene, with the IGNORE_WHEN_LYING disguise
        // setting.
        return new RoleGenerationConstraints(new PositionLocationGC(LocationTypes.CRIME_SCENE, GCPosition.SURROUNDING, DisguiseConstraintType.IGNORE_WHEN_LYING));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    /// <summary>
    /// Addresses killed by the Mole; the list can grow with each investigation.
    /// </summary>
    private List<int> killed = new List<int>();

    public Mole(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(
        _address, _board_position, _random, _true_self)
    {
    }

    public Mole(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            killed = _save.unique_data.fromStringCommaSeperate();
        }
        catch (Exception e)
        {
            // A parse failure logs the error and starts with an empty killed list.
            Debug.LogError($"Could not load {role}!\nSave: {_save.unique_data}\nError: {e}");
            killed = new List<int>();
        }
    }

    public override string getTruthString()
    {
        return (killed.Count > 0 ? TextHelper.killedManyLocalised(killed) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => killed.Count > 0;
    
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position,
        Either<RoleData, LocationData> _occupent) => _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        // Once the Mole itself has been investigated it stops killing, as the description's "while
        // uninvestigated" states.
        if (tainted || dead || arrested || investigated)
            return _board;
        // Looks up the investigated role among the roles in play by the address passed in.
        RoleData _target = CaseHelper.getRolesInPlay(_board)[_investigated_address];
        bool _is_good_target = _target.getVisualAlignment() == Alignments.GOOD;
        // random.Next(0, 2) returns 0 or 1, so the roll succeeds half the time; it is drawn even
        // when the target is not good, so the random stream advances on every investigation that
        // passes the first check.
        bool _is_randomly_triggered = random.Next(0, 2) == 0;
        // Both the good alignment and the roll are needed; when either fails, the board is
        // returned without calling the base handler.
        if (!_is_good_target || !_is_randomly_triggered)
            return _board;
        
        // The Mole is passed as the killer, and the address is recorded after the kill.
        case_ref.killAddress(_target.getAddress(), this);
        killed.Add(_target.getAddress());
        
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    public override string getUniqueSaveData()
    {
        // Comma-separated form that is parsed back in the save constructor.
        return killed.toStringCommaSeperated();
    }
}
