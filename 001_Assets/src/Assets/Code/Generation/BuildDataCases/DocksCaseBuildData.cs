/*
 * Docks build data that adds three fuel ranges, set from difficulty at generation and used to roll
 * a starting fuel from the case's role counts. The ranges are saved through getUniqueData as one
 * invariant-culture string of three "min,max" pairs joined by '#'. The save constructor parses
 * them back and, if parsing fails, recomputes them from difficulty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GaldeRex.Generic;
using Save;
using UnityEngine;

public class DocksCaseBuildData : CaseBuildData
{
    MinMaxFloat base_fuel;
    MinMaxFloat fuel_per_good;
    MinMaxFloat fuel_per_evil;

    public DocksCaseBuildData(GaldeRex.Maybe.Maybe<Vector2Int> _board_size, List<CaseQuirks> _quirks,
        GaldeRex.Maybe.Maybe<CaseQuirks> _new_quirk, CaseRatioBuilderData _ratio_data, float _diff,
        System.Random _rng) : base(CaseType.DOCKS, _board_size, _quirks, _new_quirk, _ratio_data, _diff, _rng)
    {
        // Runs after the base constructor, so board size and ratios are already set.
        setFuelMinMaxes(_diff);
    }

    public DocksCaseBuildData(CaseBuildDataSave _data) : base(_data)
    {
        try
        {
            var data_split = _data.unique_data.Split('#');
            var d1 = data_split[0].Split(',');
            var d2 = data_split[1].Split(',');
            var d3 = data_split[2].Split(',');
            base_fuel = new MinMaxFloat(float.Parse(d1[0], CultureInfo.InvariantCulture),
                float.Parse(d1[1], CultureInfo.InvariantCulture));
            fuel_per_good = new MinMaxFloat(float.Parse(d2[0], CultureInfo.InvariantCulture),
                float.Parse(d2[1], CultureInfo.InvariantCulture));
            fuel_per_evil = new MinMaxFloat(float.Parse(d3[0], CultureInfo.InvariantCulture),
                float.Parse(d3[1], CultureInfo.InvariantCulture));
        }
        catch (Exception e)
        {
            Debug.LogError($"Loading Failed! DocksCaseBuildData! ({_data.unique_data}) Error: {e}");
            // The base constructor has already restored difficulty_01, so the rebuilt ranges match
            // what generation would give.
            setFuelMinMaxes(difficulty_01);
        }
    }

    void setFuelMinMaxes(float _diff)
    {
        // Higher difficulty lowers the base fuel: difficulty 0 gives 7-9, difficulty 1 gives 4-7.
        base_fuel = new MinMaxFloat(7 - (_diff * 3), 9 - (_diff * 2));
        fuel_per_good = new MinMaxFloat(0.01f, 0.23f);
        fuel_per_evil = new MinMaxFloat(1.5f, 2.3f);
    }

    float calculateFuelForRatio(int _ratio, MinMaxFloat _min_max, System.Random _rng)
    {
        float amt = 0f;
        // One independent draw per role; a ratio of 0 or less adds nothing.
        for (int i = 0; i < _ratio; i++) amt += _min_max.get(_rng);
        return amt;
    }

    /// <summary>
    /// The dictionary must hold all four classifications or the lookup throws. Innocents and
    /// meddlers each add a small fuel_per_good draw, underlings and traitors each add a larger
    /// fuel_per_evil draw, and all of this is added to a base draw and rounded.
    /// </summary>
    public int calculateStartingFuel(Dictionary<RoleClassifications, int> _ratio, System.Random _rng) =>
        Mathf.RoundToInt(base_fuel.get(_rng)
                         + calculateFuelForRatio(
                             _ratio[RoleClassifications.INNOCENT] + _ratio[RoleClassifications.MEDDLER], fuel_per_good,
                             _rng)
                         + calculateFuelForRatio(
                             _ratio[RoleClassifications.UNDERLING] + _ratio[RoleClassifications.TRAITOR],
                             fuel_per_evil, _rng));

    protected override string getUniqueData() =>
        FormattableString.Invariant(
            $"{base_fuel.min},{base_fuel.max}#{fuel_per_good.min},{fuel_per_good.max}#{fuel_per_evil.min},{fuel_per_evil.max}");
}
