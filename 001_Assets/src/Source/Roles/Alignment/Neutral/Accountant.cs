/*
 * The Accountant is a role that, while it is not tainted, arrested or dead, moves every address an
 * ability selects one address along, wrapping from the highest back to 1. It implements
 * IChangeAbilityTargets, and both hooks apply the same shift using the count of roles in play.
 * changeAbilityTargets returns a new list of target addresses, while changeAbilityData rewrites
 * AddressAbilityData entries in place. Generation keeps the SCRAMBLER out of play and requires at
 * least one role marked HAS_ABILITY.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Accountant : RoleData, IChangeAbilityTargets
{
    public Accountant(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Accountant(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.ACCOUNTANT;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        List<AdvancedGenerationConstraint> con = new List<AdvancedGenerationConstraint>
        {
            new AvoidInPlayRoleGC(DisguiseConstraintType.ALWAYS_IGNORE, Roles.SCRAMBLER),
            new InPlayRequireRoleGC(RoleGenerationMarkers.HAS_ABILITY, 1, DisguiseConstraintType.ALWAYS_IGNORE, true)
        };
        return new RoleGenerationConstraints(con);
    }

    public override string english_name => "Accountant";

    protected override bool getEnglishNamePrefixOption()
    {
        return false;
    }

    public override string english_description => "While I am not " + TextHelper.toString(Keywords.DEAD) + " or " + TextHelper.arrested + ", " + TextHelper.asKeyword("abilities", Keywords.ABILITY) + " that ask you to select " + TextHelper.roles + " will now select " + TextHelper.roles + " one " + TextHelper.toString(Keywords.ADDRESS) + " along from your selections.\n" + TextHelper.iLieAndPretendSuspected + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> l = new List<(DescriptionType, string)>
            {
                (DescriptionType.SPECIAL, "With an " + TextHelper.toString(Roles.ACCOUNTANT) + " " + TextHelper.toString(Keywords.IN_PLAY) + ", if you tried to use an " + TextHelper.toString(Keywords.ABILITY) + " on the #3 " + TextHelper.toString(Keywords.ROLE) + ", the ability would instead trigger on the #4 " + TextHelper.toString(Keywords.ROLE) + ". If you picked the highest " + TextHelper.toString(Keywords.ADDRESS) + ", the lowest " + TextHelper.toString(Keywords.ADDRESS) + " will be selected instead.")
            };
            return l;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    public List<int> changeAbilityTargets(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<int> _targets, int _abil_user_address)
    {
        // An inactive Accountant returns the caller's list untouched.
        if (tainted || arrested || dead)
            return _targets;
        int roles = CaseHelper.getRolesInPlay(_board).Count;
        // Addresses are 1-based. With 8 roles in play, 3 becomes 3 % 8 + 1 = 4, and 8 becomes 8 %
        // 8 + 1 = 1, so the highest address wraps to the lowest. If no roles are in play, the
        // modulo divides by zero.
        return _targets.Select((_i) => (_i % roles) + 1).ToList();
    }

    public List<AbilityData> changeAbilityData(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, int _abil_user_address)
    {
        if (arrested || dead || tainted)
            return _data;
        int roles = CaseHelper.getRolesInPlay(_board).Count;
        // The AddressAbilityData objects are modified in place, so the caller's entries change
        // with the same wrap. Any other AbilityData passes through unchanged.
        foreach (var cur in _data)
        {
            if (cur is AddressAbilityData add)
                add.address = (add.address % roles) + 1;
        }
        return _data; ;
    }

    public override string getUniqueSaveData()
    {
        // This role has no state of its own to save.
        return "";
    }
}
