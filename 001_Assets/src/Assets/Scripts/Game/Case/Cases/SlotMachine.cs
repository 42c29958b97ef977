using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;

/// <summary>
/// The casino's slot machine, put on the board by the <see cref="Investor"/>.
/// For a fee, it tells how many players (roles the <see cref="Investor"/> tainted this round) it has had. Usable once.
/// </summary>
public class SlotMachine : LocationData, IHaveAbility
{
    public const int cost = 15;

    public bool ability_used { get; private set; }
    /// <summary>
    /// What the slot machine said when its ability was used (the <see cref="Investor"/>'s count), empty before.
    /// </summary>
    public string info { get; private set; } = "";


    public SlotMachine(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public SlotMachine(Save.LocationDataSave _save, System.Random _random) : base(_save, _random)
    {
        try
        {
            var split = _save.unique_data.Split(',', 2);
            ability_used = split[0] == "t";
            info = split.Length > 1 ? split[1] : "";
        }
        catch (Exception e)
        {
            Debug.LogError($"Loading Failed! {location_type}! Error: {e}");
            ability_used = false;
            info = "";
        }
    }

    public override LocationTypes location_type => LocationTypes.SLOT_MACHINE;
    protected override string english_name => "Slot Machine";
    protected override string english_description => $"Check how many players I have had for {cost} chips!";


    public bool abilityExhausted => ability_used;
    public int numberTargets => 0;
    public string getAbilityPrompt() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.CASINO;

    public override void useAbility(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<AbilityData> _data)
    {
        if (abilityExhausted) return;

        var case_ref = _case as CasinoCase;
        if (case_ref == null)
        {
            Debug.LogError("Trying to use Slot Machine in a none-casino case!");
            return;
        }

        case_ref.spendChips(cost);
        info = CaseHelper.getRolesInPlay(_board).Values.OfType<Investor>().Select(_i => _i.getNumberTainted()).FirstOrDefault() ?? "";
        ability_used = true;
    }

    protected override string getUniqueSaveData() => $"{(ability_used ? "t" : "f")},{info}";
}
