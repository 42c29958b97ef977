/*
 * Holds how a reveal line is drawn: a colour plus two functions that work out its endpoints from a
 * board manager when called, with each end pointing toward the other.
 */
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Extensions.Unity;
using System;
using Visual;

public class RevealLineSettings
{
    public Func<BoardVisualManager, Vector2> get_from;
    public Func<BoardVisualManager, Vector2> get_to;
    public RevealLineColour colour;

    public RevealLineSettings(Vector2Int _from, Vector2Int _to, RevealLineColour _colour)
    {
        get_from = (_b) => { return _b.getPointingPosition(_from, _to, false); };
        get_to = (_b) => { return _b.getPointingPosition(_to, _from, true); };
        colour = _colour;
    }

    /// <summary>
    /// Looks up the target's board position from the snapshot's occupant at that address.
    /// </summary>
    public RevealLineSettings(Vector2Int _from, int _target_address, RevealLineColour _colour, CaseSnapshot _snapshot) : this(_from, _snapshot.address_occupents[_target_address].getBoardPosition(), _colour) {}
 }
