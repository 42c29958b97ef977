/*
 * Through IChangeAbilityTargets, replaces the roles that abilities select with random in-play
 * addresses. Both interface methods act only when the Scrambler is untainted and either alive and
 * not arrested, or in a case with the HAUNTED quirk; otherwise they return their input unchanged.
 * changeAbilityTargets swaps the whole target list for a random selection sized by the original
 * target count. changeAbilityData rewrites the address of each AddressAbilityData entry in place.
 * Generation keeps the Accountant out of play and requires an in-play role with an ability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using GaldeRex.Extensions.Random;

public class Scrambler : RoleData, IChangeAbilityTargets
{
    public Scrambler(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Scrambler(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.SCRAMBLER;



    public override RoleGenerationConstraints getGenerationConstraints()
    {
        List<AdvancedGenerationConstraint> _constraints = new List<AdvancedGenerationConstraint>();

        // Keeps Roles.ACCOUNTANT out of play, with disguises ignored.
        _constraints.Add(new AvoidInPlayRoleGC(DisguiseConstraintType.ALWAYS_IGNORE, Roles.ACCOUNTANT));
        // Requires at least 1 in-play role with an ability, under the IGNORE_WHEN_LYING disguise
        // rule.
        _constraints.Add(new InPlayRequireRoleGC(RoleGenerationMarkers.HAS_ABILITY, 1, DisguiseConstraintType.IGNORE_WHEN_LYING, true));

        return new RoleGenerationConstraints(_constraints);
    }

    public override string english_name => "Scrambler";

    public override string english_description => $"While I am not {TextHelper.toString(Keywords.DEAD)} or {TextHelper.arrested}, {TextHelper.asKeyword("abilities", Keywords.ABILITY)} that ask you to select {TextHelper.roles} will now select {TextHelper.roles} at random instead.\n{TextHelper.iLieAndPretendSuspected}";

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public List<int> changeAbilityTargets(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<int> _targets, int _abil_user_address)
    {
        // HAUNTED lets a dead or arrested Scrambler keep scrambling, while being tainted always
        // turns it off.
        if (!tainted && (case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) || (!dead && !arrested)))
        {
            // The pool is every in-play address, which can include the ability user and the
            // original targets. For example, 2 original targets yield 2 addresses drawn from these
            // keys.
            List<int> _addresses = CaseHelper.getRolesInPlay(_board).Keys.ToList();
            return _addresses.getRandomElementsFromList(random, _targets.Count);
        }
        else
        {
            return _targets;
        }
    }

    public List<AbilityData> changeAbilityData(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, int _abil_user_address)
    {
        if (!tainted && (case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) || (!dead && !arrested)))
        {
            // Check if I care about this ability
            if (!_data.Any(_d => _d is AddressAbilityData))
            {
                return _data;
            }

            // The pool is a list copy, and each chosen address is removed from it, so two
            // AddressAbilityData entries never receive the same address within one call.
            List<int> _addresses = CaseHelper.getRolesInPlay(_board).Keys.ToList();
            foreach (AbilityData _d in _data)
            {
                // Entries of other types are left as they are. The address object is changed in
                // place, so the caller's list sees the new value.
                if (_d is AddressAbilityData)
                {
                    (_d as AddressAbilityData).address = _addresses.getRandomElementFromList(random);
                    _addresses.Remove((_d as AddressAbilityData).address);
                }
            }
        }

        // Returns the same list instance whether or not anything was changed.
        return _data;
    }

    public override string getUniqueSaveData()
    {
        // No state to save.
        return "";
    }
}
