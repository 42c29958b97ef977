/*
 * Lets a role rewrite an ability use: given the case, board and user address, it returns a new
 * list of target addresses or of ability data.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IChangeAbilityTargets {
    List<int>             changeAbilityTargets(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<int> _targets, int _abil_user_address);
    List<AbilityData>     changeAbilityData (Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, int _abil_user_address);
}
