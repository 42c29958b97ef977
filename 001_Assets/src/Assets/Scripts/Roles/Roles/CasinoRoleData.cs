/*
 * Base class for casino roles, adding a typed case reference plus chip and card event hooks. Each
 * public event first runs the subclass's overridable action. It then forwards the same event to a
 * casino disguise, if one is set. It registers the role change on the board only when this role is
 * its true self. Cost queries defer entirely to a casino disguise when present, and otherwise
 * return the incoming cost unchanged. Info strings are built only from casino snapshots, through a
 * subclass override.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CasinoRoleData : RoleData, IAmCasinoRole {
    #region Constructors
    public CasinoRoleData(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public CasinoRoleData(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }
    #endregion

    #region Properties
    /// <summary>
    /// This is null when the case reference is not a CasinoCase, since it uses an as-cast.
    /// </summary>
    public CasinoCase casino_case {
        get {
            return case_ref as CasinoCase;
        }
    }
    #endregion

    #region Events

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onMoneySpent(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, int _money_diff) {
        _board = onMoneySpentAction(_board, _payload, _money_diff);
        // The disguise receives the board already changed by this role's action, so its edits
        // build on them.
        if (disguise.is_some && disguise.value is IAmCasinoRole dis)
            _board = dis.onMoneySpent(_board, _payload, _money_diff);
        // When is_true_self is false, the board is returned without registering this role at its
        // position.
        if (!is_true_self)
            return _board;
        return CaseHelper.registerRoleChange(_board, board_position, this);
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onMoneySpentAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, int _money_diff) {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCardDrawn(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, List<CasinoCard> _discarded, List<CasinoCard> _new_cards) {
        _board = onCardDrawnAction(_board, _payload, _discarded, _new_cards);
        if (disguise.is_some && disguise.value is IAmCasinoRole dis)
            _board = dis.onCardDrawn(_board, _payload, _discarded, _new_cards);
        if (!is_true_self)
            return _board;
        return CaseHelper.registerRoleChange(_board, board_position, this);
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCardDrawnAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, List<CasinoCard> _discarded, List<CasinoCard> _new_cards) {
        return _board;
    }

    /// <summary>
    /// CasinoCase clamps each returned cost at 0 and passes it to the next role in event order, so
    /// an override sees the cost after earlier roles changed it.
    /// </summary>
    public virtual int fetchInvistigationCost(int _investigating_address, int _cost, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload) {
        if (disguise.is_some && disguise.value is IAmCasinoRole dis)
            return dis.fetchInvistigationCost(_investigating_address, _cost, _board, _payload);
        return _cost;
    }

    public virtual int fetchArrestCost(int _arrest_address, int _cost, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload) {
        if (disguise.is_some && disguise.value is IAmCasinoRole dis)
            return dis.fetchArrestCost(_arrest_address, _cost, _board, _payload);
        return _cost;
    }
    #endregion

    public override string generateInfoString(CaseSnapshot _snap) {
        if (_snap is CasinoCaseSnapshot s)
            return generateCasinoInfoString(s);
        Debug.LogError("Snapshot is not a CasinoCaseSnapshot! Cannot regenerate info string!");
        return "";
    }

    /// <summary>
    /// Subclasses must override this; the base version always throws.
    /// </summary>
    protected virtual string generateCasinoInfoString(CasinoCaseSnapshot _snap) {
        throw new NotImplementedException("Trying to use generateCasinoInfoString but the function is not set up!");
    }
}
