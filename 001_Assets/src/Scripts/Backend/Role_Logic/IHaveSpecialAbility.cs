/*
 * Special abilities expose the kind of thing they target and act on the board through
 * onSpecialAbility, which returns nothing. The specific variant also validates the ability data a
 * player selects.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IHaveSpecialAbility : IHaveAbility
{
    SpecialAbilityType ability_type { get; }
    
    void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data);
}

public interface IHaveSpecialSpecificAbility : IHaveSpecialAbility
{
    bool validateSelectedSpecialData(AbilityData _data);
}
