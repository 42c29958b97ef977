/*
 * Back-alley role hook: it gets the board, the action payload and the used item slot, and returns
 * a board.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public interface IAmBackAlleyRole {
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onItemUsed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCaseActionPayload _payload, BackAlleySlot _item_slot);
}
