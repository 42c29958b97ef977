/*
 * Implements a clock-region role that advances the clock by one hour whenever an ability is used,
 * as long as the watchmaker is untainted, alive and unarrested. Generation is constrained on roles
 * marked as having an ability, and the disguise is a suspected innocent or meddler role that has
 * an ability.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using System.Collections.Generic;
using UnityEngine;

public class Watchmaker : ClockRoleData
{
    public Watchmaker(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Watchmaker(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.WATCHMAKER;

    public override string english_name => "Watchmaker";
    public override string english_description => $"Whenever you use a {TextHelper.toString(Keywords.ROLE)}'s {TextHelper.toString(Keywords.ABILITY)}, an extra hour passes. {TextHelper.iLieAndPretendSuspected} with an {TextHelper.toString(Keywords.ABILITY)}.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _with = new List<(DescriptionType, string)>();

            // Lists only dead or arrested, while the handler below also stays silent when tainted.
            _with.Add((DescriptionType.SPECIAL, $"I do not make extra time pass if I am {TextHelper.deadOrArrested}."));

            return _with;
        }
    }

    public override string credits => "Lanternwick";

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Built from the HAS_ABILITY marker with a count of 1 and the ALWAYS_IGNORE disguise
        // setting.
        return new RoleGenerationConstraints(new InPlayRequireRoleGC(RoleGenerationMarkers.HAS_ABILITY, 1, DisguiseConstraintType.ALWAYS_IGNORE, true));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        // Disguise candidates are limited to the INNOCENT and MEDDLER classifications and to roles
        // for which getHasAnyAbility holds, with no specific roles listed.
        return new DisguiseCharacteristics(DisguiseTarget.SUSPECTED, new List<RoleClassifications> { RoleClassifications.INNOCENT, RoleClassifications.MEDDLER }, _r => _r.getHasAnyAbility(), new List<Roles>(), true);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // The ability user's address is never checked, so any ability use counts; only the
        // watchmaker's own state suppresses the hour.
        if (tainted || dead || arrested)
        {
            return _board;
        }

        // Advances the clock one hour, while the board handed to base is the one received.
        clock_case.waitTime(1);

        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    public override bool hasInfo => false;

    public override string getUniqueSaveData()
    {
        return "";
    }
}
