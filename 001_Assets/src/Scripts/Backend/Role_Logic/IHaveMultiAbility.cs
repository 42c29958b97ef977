/*
 * A special ability made of several sub-abilities; `new` hides the base onSpecialAbility with an
 * identical signature.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IHaveMultiAbility : IHaveSpecialAbility
{
    List<IHaveAbility> abilities { get; }

    new void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data);
}
