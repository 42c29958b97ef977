/*
 * Runs a docks-case role that announces the fuel stored on the Oil Platform and, while the
 * platform is open and the role is truthful, alive and free, may add fuel to it as fuel is spent.
 * Spent fuel builds up in a counter, and each full block of three gives one coin flip for +1 fuel.
 * Cached info is then reset so the announcement is rebuilt. With bad info, an offset chosen once
 * is added to the true count, and the counter and offset are saved as a comma-separated pair.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using Localisation;
using Save;

public class FuelMerchant : DocksRoleData {

    /// <summary>
    /// Block size: each 3 fuel spent earns one 50% roll to add 1 fuel to the platform.
    /// </summary>
    private const int fuel_for_increase = 3;

    /// <summary>
    /// Spent fuel not yet turned into a roll; after each counted fuel event it stays below
    /// fuel_for_increase.
    /// </summary>
    private int fuel_since_increase;
    /// <summary>
    /// Cache for the platform lookup; once found, it is never cleared.
    /// </summary>
    private Maybe<OilPlatform> oil_platform = new Maybe<OilPlatform>();
    /// <summary>
    /// Empty until the first lie, then kept so every later wrong announcement is shifted by the
    /// same amount.
    /// </summary>
    private Maybe<int> lying_offset = new Maybe<int>();



    public FuelMerchant(int _address, Vector2Int _board_position, System.Random _random , Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self ) {
    }


    public FuelMerchant(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // Expects data written by getUniqueSaveData, such as "2,-1" or "0,f"; any parse
            // failure or missing field logs the error and falls back to a zero counter and no
            // offset.
            var data = _save.unique_data.Split(',');
            this.fuel_since_increase = int.Parse(data[0]);
            if(data[1] == "f") {
                this.lying_offset = new Maybe<int>();
            }
            else {
                this.lying_offset = int.Parse(data[1]).maybe();
            }
        }
        catch(System.Exception _e) {
            Debug.LogError(string.Format("Failed to load {0}!\nSave: {1}\nError: {2}", this.role, _save.unique_data, _e));
            this.fuel_since_increase = 0;
            this.lying_offset = new Maybe<int>();
        }
    }


    public override Roles role => Roles.FUEL_MERCHANT;
    public override string english_name => "Fuel Merchant";
    public override string english_description => "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how much " + TextHelper.toString(Keywords.FUEL) + " the " + TextHelper.toString(LocationTypes.OIL_PLATFORM) + " contains. I might add 1 " + TextHelper.toString(Keywords.FUEL) + " to the " + TextHelper.toString(LocationTypes.OIL_PLATFORM) + " " + string.Format("every {0} {1} spent. I add a {2} when I am {3}.", FuelMerchant.fuel_for_increase, TextHelper.toString(Keywords.FUEL), TextHelper.toString(LocationTypes.OIL_PLATFORM), TextHelper.toString(Keywords.SUSPECTED));
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>() {
        (DescriptionType.SPECIAL, string.Format("I have a 50% chance to add {0} to the {1} every {2} spent.", TextHelper.toString(Keywords.FUEL), TextHelper.toString(LocationTypes.OIL_PLATFORM), FuelMerchant.fuel_for_increase)),
        (DescriptionType.SPECIAL, "Once the " + TextHelper.toString(LocationTypes.OIL_PLATFORM) + " is closed, I " + TextHelper.toString(Keywords.ANNOUNCE) + " \"" + loc_marker_1 + "\""),
        (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I do not increase the " + TextHelper.toString(Keywords.FUEL) + " contained in the " + TextHelper.toString(LocationTypes.OIL_PLATFORM) + " and " + TextHelper.toString(Keywords.ANNOUNCE) + " an incorrect amount of " + TextHelper.toString(Keywords.FUEL) + "."),
    };


    /// <summary>
    /// Only SPECIAL texts hold loc_marker_1, which is replaced with the closed-platform message.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type) {
        if(_type == DescriptionType.SPECIAL) {
            return _description.Replace(RoleData.loc_marker_1, checkTranslation(this.loc_no_info_key, englishNoInfo));
        }
        
        return _description;
    }


    public override RoleGenerationConstraints getGenerationConstraints() {
        var list = new RoleGenerationConstraints(new SuspectLocationGC(LocationTypes.OIL_PLATFORM));
        return list;
    }

    /// <summary>
    /// Searches again only while the cache is empty, so a failed search is retried on the next
    /// call.
    /// </summary>
    private Maybe<OilPlatform> tryGetOilPlatform(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board ) {
        if(!this.oil_platform.is_some) {
            this.oil_platform = StaticHelper.firstIfSome(CaseHelper.getLocationsInPlay(_board).Values.ToList(), _l => _l is OilPlatform).fmap( _l => _l as OilPlatform);
        }
        return this.oil_platform;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onFuelUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, int _fuel_used) {
        if(this.has_bad_info || this.dead || this.arrested) {
            return _board;
        }
        var oil_platform = this.tryGetOilPlatform(_board);
        if(!oil_platform.is_some) {
            Debug.LogError(string.Format("{0} could not find the Oil Platform!", this.role));
            return _board;
        }
        // Fuel spent while the platform is closed is never added to the counter.
        if(!oil_platform.value.open) {
            return _board;
        }
        // Example: counter 2 plus 5 spent gives 7; the loop runs twice (7→4→1), rolling each time,
        // and leaves 1.
        this.fuel_since_increase += _fuel_used;
        while(this.fuel_since_increase >= FuelMerchant.fuel_for_increase ) {
            this.fuel_since_increase -= FuelMerchant.fuel_for_increase;
            if(this.random.Next(0, 2) == 1) {
                oil_platform.value.increaseFuelStored(1);
            }
        }
        this.resetInfo();
        return base.onFuelUsedAction(_board, _payload, _fuel_used);
    }

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) {
        var oil_platform = this.tryGetOilPlatform(_snap.board);
        if(!oil_platform.is_some) {
            Debug.LogError(string.Format("{0} cannot generate info without the Oil Platform!", this.role));
            return "";
        }
        if(!oil_platform.value.open) {
            return this.checkTranslation(this.loc_no_info_key, this.englishNoInfo);
        }
        var num = oil_platform.value.fuel_contained;
        if(this.has_bad_info) {
            if(!this.lying_offset.is_some ) {
                // The offset size is 1 or 2 because the upper bound of Next is exclusive. If it
                // exceeds the stored fuel it is made positive so the total cannot drop below zero;
                // otherwise a coin flip picks the sign. Example: with 1 stored and 2 drawn, the
                // role announces 3.
                var temp = this.random.Next(1, FuelMerchant.fuel_for_increase);
                if(temp > num || this.random.Next(0, 2) == 1 ) {
                    this.lying_offset = temp.maybe();
                }
                else {
                    this.lying_offset = (-temp).maybe();
                }
            }
            num += this.lying_offset.value;
        }
        return this.checkTranslationWithData(this.englishInfo, num);
    }

    private string englishInfo( string _data ) {
        return "The Oil Platform has " + _data + " fuel stored.";
    }

    private string englishNoInfo() {
        return "The Oil Platform is closed.";
    }

    /// <summary>
    /// Writes "counter,offset", or "counter,f" when no offset has been chosen.
    /// </summary>
    public override string getUniqueSaveData() {
        return string.Format("{0},{1}", this.fuel_since_increase, this.lying_offset.is_some ? this.lying_offset.value.ToString() : "f");
    }

    private string loc_no_info_key => string.Format("{0} [info_no]", this.role);
}
