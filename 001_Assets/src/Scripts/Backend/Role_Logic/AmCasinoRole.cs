/*
 * Casino role hooks: the money-spent and card-drawn handlers take the board and payload and return
 * a board, while two queries adjust action costs.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IAmCasinoRole
{
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onMoneySpent(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, int _money_diff);
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCardDrawn(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, List<CasinoCard> _discarded, List<CasinoCard> _new_cards);
    
    /// <summary>
    /// Receives the current cost for the given address and returns the cost to use, so a role can
    /// raise or lower it.
    /// </summary>
    int fetchInvistigationCost(int _investigating_address, int _cost, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload);
    int fetchArrestCost(int _arrest_address, int _cost, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload); 
}
