/*
 * Tracks a boat's position and fuel and saves them as six '#'-separated fields. Visible fuel and
 * visible maximum both add an optional offset. The real cost of a move adds 1, the cardinal
 * distance and every registered cost change, while the estimates leave the changes out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

public class DocksBoat
{
    public Vector2Int position;
    public int fuel;
    public int max_fuel;
    public bool fuel_hidden;
    /// <summary>
    /// With fuel 3 and offset 2, visual_fuel shows 5.
    /// </summary>
    public Maybe<int> fuel_offset = new Maybe<int>();

    public List<Func<DocksBoat, Vector2Int, int>> fuel_cost_changes = new List<Func<DocksBoat, Vector2Int, int>>();

    public int visual_fuel => fuel + (fuel_offset.is_some ? fuel_offset.value : 0);
    public int visual_max_fuel => max_fuel + (fuel_offset.is_some ? fuel_offset.value : 0);


    public DocksBoat(int _starting_fuel, Vector2Int _start_position)
    {
        position = _start_position;
        fuel = _starting_fuel;
        max_fuel = _starting_fuel;
    }
    /// <summary>
    /// Any parse failure logs an error and falls back to the origin, fuel 1 and max 10.
    /// </summary>
    public DocksBoat(string _save)
    {
        try
        {
            string[] split_save = _save.Split('#');
            position = new Vector2Int(int.Parse(split_save[0]), int.Parse(split_save[1]));
            fuel = int.Parse(split_save[2]);
            max_fuel = int.Parse(split_save[3]);
            fuel_hidden = split_save[4] == "t";
            // "f" means no offset; anything else is parsed as the offset number.
            fuel_offset = split_save[5] == "f" ? new Maybe<int>() : int.Parse(split_save[5]).maybe();
        }
        catch (Exception e)
        {
            Debug.LogError($"Loading failed! DocksBoat! Error: {e}");
            position = new Vector2Int(0, 0);
            fuel = 1;
            max_fuel = 10;
            fuel_hidden = false;
            fuel_offset = new Maybe<int>();
        }
    }

    /// <summary>
    /// Each registered change adds its value for this target; with none registered, the result
    /// equals estimateFuelCostToPosition.
    /// </summary>
    public int fuelCostToPosition(Vector2Int _pos) => 1 + CaseHelper.cardinalDistance(position, _pos) + fuel_cost_changes.Aggregate(0, (int _a, Func<DocksBoat, Vector2Int, int> _f) => _a + _f(this, _pos));
    public int estimateFuelCostToPosition(Vector2Int _pos) => 1 + CaseHelper.cardinalDistance(position, _pos);
    public int estimateFuelCostToPosition(Vector2Int _from, Vector2Int _to) => 1 + CaseHelper.cardinalDistance(_from, _to);

    /// <summary>
    /// Position (1,2), fuel 3, max 5, hidden fuel and no offset save as "1#2#3#5#t#f".
    /// </summary>
    public string toSave() => $"{position.x}#{position.y}#{fuel}#{max_fuel}#" +
        $"{(fuel_hidden ? "t" : "f")}#{(fuel_offset.is_some ? fuel_offset.value.ToString() : "f")}";
}
