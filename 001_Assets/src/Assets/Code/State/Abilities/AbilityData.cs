/*
 * Payloads describing what an ability acts on: an address number, a suspected role, an empty board
 * slot, a location at a position, or a picked casino card. Each subclass holds one such value and
 * renders it as short text through as_debug.
 */
using UnityEngine;

public abstract class AbilityData
{
    public abstract string as_debug { get; }
}

public class AddressAbilityData : AbilityData
{
    public int address;

    public AddressAbilityData(int _address) => address = _address;
    public override string as_debug { get => address.ToString(); }
}

public class SuspectAbilityData : AbilityData
{
    public Roles role;

    public SuspectAbilityData(Roles _role) => role = _role;
    public override string as_debug { get => role.ToString(); }
}

public class EmptySlotAbilityData : AbilityData
{
    public Vector2Int position;

    public EmptySlotAbilityData(Vector2Int _position) => position = _position;
    /// <summary>
    /// Example: a slot at (2, 3) prints "(2, 3)".
    /// </summary>
    public override string as_debug { get => $"({position.x}, {position.y})"; }
}

public class LocationAbilityData : AbilityData
{
    public Vector2Int position;
    public LocationTypes location;

    public LocationAbilityData(Vector2Int _pos, LocationTypes _loc)
    {
        var _position = _pos;
        var _location = _loc;
        position = _position;
        location = _location;
    }

    /// <summary>
    /// Example: a location at (1, 0) prints its location type followed by "at (1, 0)".
    /// </summary>
    public override string as_debug { get => $"{location} at ({position.x}, {position.y})"; }
}

public class CasinoCardAbilityData : AbilityData
{
    public CasinoCard card_picked;

    public CasinoCardAbilityData(CasinoCard _card) => card_picked = _card;
    public override string as_debug { get => card_picked.info.ToString(); }
}
