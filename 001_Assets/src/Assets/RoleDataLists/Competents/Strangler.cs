/*
 * Defines a role that pretends to be suspected with an ability. Whenever its own ability is used,
 * it kills each chosen target with an independent 50% chance. Killed addresses build up in a list
 * that is saved as comma-separated text. On load it is restored, falling back to an empty list
 * after logging an error. The list feeds the truth text and hover focus. Its disguise is drawn
 * from innocent then meddler classifications, restricted by a filter to roles that have an
 * ability.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using System;
using UnityEngine;

public class Strangler : RoleData
{
    /// <summary>
    /// Addresses killed through this Strangler's ability, appended in the order the kills happen.
    /// </summary>
    List<int> killed = new List<int>();
    public Strangler(int _address,
                     Vector2Int _board_position,
                     System.Random _random,
                     Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Strangler(RoleDataSave _save,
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
        // Bad save text is logged with the role and raw data and replaced with an empty list,
        // rather than stopping the load.
        try
        {
            killed = _save.unique_data.fromStringCommaSeperate();
        }
        catch(Exception _e)
        {
            Debug.LogError(string.Format("Could not load {0}!\nSave: {1}\nError: {2}", role, _save.unique_data, _e));
            killed = new List<int>();
        }
    }

    public override Roles role => Roles.STRANGLER;

    public override string english_name => "Strangler";
    protected override bool getEnglishNamePrefixOption() => false;

    public override string english_description => TextHelper.iLieAndPretendSuspected + " with an " + TextHelper.toString(Keywords.ABILITY) + ". I might " + TextHelper.toString(Keywords.KILL) + " any " + TextHelper.toString(Keywords.ROLE) + " you pick with my " + TextHelper.toString(Keywords.ABILITY) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, "I have a 50% chance to " + TextHelper.toString(Keywords.KILL) + " each " + TextHelper.toString(Keywords.ROLE) + " you pick."));
            return ret;
        }
    }

    public override bool hasInfo => false;

    /// <summary>
    /// Requires a suspected role whose type classifies as innocent and whose empty instance has an
    /// ability, tagged with the HAS_ABILITY marker.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints()
    => new RoleGenerationConstraints(new SuspectRequireRoleGC(_r => CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.INNOCENT && CaseHelper.createEmptyRole(_r).getHasRoleAbility(), new RequirementEEB(RoleGenerationMarkers.HAS_ABILITY), 1));

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // The integer is cast directly to DisguiseTarget. The filter lambda below admits only
        // roles reporting an ability, in line with pretending to have one.
        int max_evil = 3;
        List<RoleClassifications> level_order = new List<RoleClassifications>();
        level_order.Add(RoleClassifications.INNOCENT);
        level_order.Add(RoleClassifications.MEDDLER);
        return new DisguiseCharacteristics((DisguiseTarget)max_evil, level_order, _r => _r.getHasRoleAbility(), new List<Roles>(), true);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // Abilities used by any other role are ignored; no path through this method calls the base
        // handler.
        if(_ability_user_address != address)
        {
            return _board;
        }
        // This loop variable shadows the address field, so inside the loop address means the
        // current target, not the Strangler.
        foreach(int address in _target_addresses)
        {
            // random.Next(0, 2) returns 0 or 1, and a target dies on 1. With two targets there is
            // a 25% chance both die, 50% that exactly one does, and 25% that neither does.
            if(random.Next(0, 2) == 1)
            {
                case_ref.killAddress(address, this.maybe<RoleData>());
                killed.Add(address);
            }
        }
        return _board;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    public override string getTruthString()
    => (killed.Count > 0 ? TextHelper.killedManyLocalised(killed) + "\n" : "") + base.getTruthString();

    public override bool has_truth_hover_focus => killed.Count > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    => _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());

    public override string getUniqueSaveData()
    => killed.toStringCommaSeperated();
}
