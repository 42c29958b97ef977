/*
 * Watches ability uses and kills, through case_ref, a surrounding role that looks innocent and has
 * just used an ability, then records its address. Because any recorded kill disables the handler,
 * the Enforcer kills at most once, and this still holds after loading a save, since the list is
 * restored. The killed list drives the truth text and the hover focus and is saved
 * comma-separated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;
using CaseCreation;

public class Enforcer : RoleData
{
    public override Roles role => Roles.ENFORCER;
    public override string english_name => "Enforcer";

    public override string english_description =>
        "The first time a " + TextHelper.toString(Keywords.SURROUNDING) + " " + TextHelper.innocentRole +
        " uses an " + TextHelper.toString(Keywords.ABILITY) + ", I " +
        TextHelper.toString(Keywords.KILL) + " them. " + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();
            
            _ret.Add((DescriptionType.SPECIAL,
                "I am always " + TextHelper.toString(Keywords.SURROUNDING) + " at least 1 " +
                TextHelper.toString(RoleClassifications.INNOCENT) + " " + TextHelper.toString(Keywords.ABILITY) +
                " " + TextHelper.toString(Keywords.ROLE) + "."));

            _ret.Add((DescriptionType.LYING_OR_TAINTED, "If I am " + TextHelper.tainted + ", I do not " + TextHelper.toString(Keywords.KILL) + " any " + TextHelper.toString(Keywords.ROLE) + "."));
            
            return _ret;
        }
    }

    public override string credits => "RustyKettle";

    /// <summary>
    /// Addresses the Enforcer has killed; a non-empty list also means its single kill has been
    /// spent.
    /// </summary>
    private List<int> killed_targets = new List<int>();
    
    public Enforcer(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Enforcer(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Restores the list from getUniqueSaveData, which keeps the spent state across a
            // reload.
            killed_targets = _save.unique_data.fromStringCommaSeperate();
        }
        catch (Exception e)
        {
            Debug.LogError($"Could not load {role}!\nSave: {_save.unique_data}\nError: {e}");
            // A parse failure logs the error and leaves the list empty, which makes the kill
            // available again.
            killed_targets = new List<int>();
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Requires an innocent role with the HAS_ABILITY marker surrounding the Enforcer, which
        // matches the extra description's guarantee.
        return new RoleGenerationConstraints(new PositionRoleGC(RoleClassifications.INNOCENT,
            RoleGenerationMarkers.HAS_ABILITY, GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address,
        List<int> _target_addresses)
    {
        //IF we are tainted, arrested, dead, or already used, we have no effect
        if (tainted || arrested || dead || killed_targets.Count > 0)
            return _board;
        //See if the ability user is one of our surroudning innocent roles
        bool _has_ability_user = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position,
                case_ref.board_size)
            .Any(_r => _r.getAddress() == _ability_user_address &&
                       _r.getVisualClassification() == RoleClassifications.INNOCENT);
        //If they are then kill them
        if (_has_ability_user)
        {
            // The Enforcer is passed as the killer, then the address is recorded, which blocks
            // every later ability use.
            case_ref.killAddress(_ability_user_address, this);
            killed_targets.Add(_ability_user_address);
        }
        // The base handler runs whether or not a kill happened, as long as none of the early exits
        // was taken.
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    public override string getTruthString()
    {
        // The killed line is prefixed only after a kill has happened; otherwise only the base
        // truth text is returned.
        return (killed_targets.Count > 0 ? TextHelper.killedManyLocalised(killed_targets) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => killed_targets.Count > 0;

    /// <summary>
    /// Ends the focus on any role occupant whose address is in the killed list.
    /// </summary>
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position,
        Either<RoleData, LocationData> _occupent) => _occupent.is_a && killed_targets.Contains(_occupent.maybe_a.value.getAddress());

    public override string getUniqueSaveData()
    {
        return killed_targets.toStringCommaSeperated();
    }
}
