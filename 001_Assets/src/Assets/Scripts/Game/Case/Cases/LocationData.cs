/*
 * Defines the board locations of a case: an abstract base that holds a grid position, an optional
 * disguise location and the case's random generator, plus the concrete location kinds built on it.
 * Each subclass supplies its type, English name and description, region membership and a string of
 * its own state for saving. Save constructors parse that string back and fall back to default
 * values, with a logged error, when parsing fails. Round hooks run a location's own action and
 * then pass the board on to its disguise. Some locations also react to time passing, boat moves or
 * an ability use, changing the case through calls on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
using GaldeRex.Generic;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using BraleRo;
using Localisation;



/// <summary>
/// Subclasses must provide location_type, english_name, english_description, getUniqueSaveData and
/// isOfRegion. Everything else, including saving, disguises and round hooks, is shared here.
/// </summary>
public abstract class LocationData : IAmLocalised
{
    //The board position. Sometimes needs to be set after the constructor. 
    //For example, some kind of board generation where all roles are created first, then board position afterwards.
    protected Vector2Int board_position = Vector2Int.zero;
    //Sometimes helpful to have the ability to disguise a location as another one. 
    //For example, MC Donuts
    protected Maybe<LocationData> disguise = new Maybe<LocationData>();

    //reference to the case's rng, needed for a bunch of padding I'm afraid..
    protected System.Random random;


    /// <summary>
    /// Used when a location is created fresh. Subclass constructors run after this, so
    /// board_position and random are already set when they execute.
    /// </summary>
    public LocationData(System.Random _random, Vector2Int _board_position)
    {
        random = _random;
        board_position = _board_position;
    }
    /// <summary>
    /// Restore path. The position tuple is read as (x, y). The unique data is parsed by the
    /// subclass constructor. The disguise is not restored here; setDisguiseFromSave has to be
    /// called separately with the record from getDisguiseSave.
    /// </summary>
    public LocationData(Save.LocationDataSave _save, System.Random _random)
    {
        random = _random;
        board_position = new Vector2Int(_save.board_position.Item1, _save.board_position.Item2);
    }


    /// <summary>
    /// This value is written into every save record and is also the default execution_order.
    /// </summary>
    public abstract LocationTypes location_type { get; }
    protected abstract string english_name { get; }
    protected abstract string english_description { get; }

    /// <summary>
    /// The translation key comes from this location. english_name is passed as a lambda, so it is
    /// only evaluated when the lookup needs the fallback.
    /// </summary>
    public string name => LocalisationHelper.checkTranslation(localisation_asset, LocalisationHelper.getLocNameKey(this), () => english_name, true);
    public string description => LocalisationHelper.checkTranslation(localisation_asset, LocalisationHelper.getLocDescriptionKey(this), () => english_description, true);

    public Vector2Int getBoardPosition()
        => board_position;

    
    /// <summary>
    /// The record holds the type, the position and the subclass string only. The disguise is saved
    /// through getDisguiseSave, which returns null when there is no disguise.
    /// </summary>
    public Save.LocationDataSave toSave()
        => new Save.LocationDataSave(location_type, board_position, getUniqueSaveData());
    public Save.LocationDataSave getDisguiseSave()
        => disguise.is_some ? disguise.value.toSave() : null;
    /// <summary>
    /// Builds a brand-new location of the given type at this location's square, using the same
    /// random. Any earlier disguise is replaced.
    /// </summary>
    public void setDisguise(LocationTypes _location_type)
        => disguise = CaseHelper.createLocation(_location_type, board_position, random).maybe();
    public void setDisguiseFromSave(Save.LocationDataSave _disguise)
        => disguise = CaseHelper.fromSave(_disguise, random).maybe();
    /// <summary>
    /// The restore constructor of each subclass must parse exactly the format its override writes
    /// here.
    /// </summary>
    protected abstract string getUniqueSaveData();
    

    /// <summary>
    /// Each subclass answers for itself: some accept a single region, some accept a list, and
    /// CrimeScene accepts everything except one.
    /// </summary>
    public abstract bool isOfRegion(Regions _region);


    public bool is_location_disguised => disguise.is_some;
    /// <summary>
    /// If this location is an undercover another location, 
    /// this function will return the UNDERCOVER locations data.
    /// Otherwise, it will return <c>this</c>
    /// </summary>
    public LocationData visual_location => disguise.is_some ? disguise.value : this;

    /// <summary>
    /// This function controls the ORDER of location uses. Good for controlling when locations kill people always.
    /// 
    /// For example:
    /// In response to Interrogated(), all locations should execute their kill fucntions, but KillRoad should go last always,
    /// as the likelihood is that kill road's kill will off a player that has just passed their interrogation.
    /// 
    /// We want to avoid a player receiving a letter from say, the Door, then being killed actually at the Kill Road, as it doesn't
    /// feel as impactful as if they didn't get a letter at all.
    /// 
    /// Best functionality can be obtained so far by operating off the locaction type enum of each location, plus some exceptions.
    /// in CasePayload. 
    /// </summary>
    public virtual int execution_order => (int)location_type;
    /// <summary>
    /// Decided only by whether the subclass implements IHaveAbility. Overriding useAbility alone
    /// does not make this true.
    /// </summary>
    public bool has_ability => this is IHaveAbility;

    /// <summary>
    /// The default does nothing. Locations with an ability override it and apply their effect
    /// through the case passed in.
    /// </summary>
    public virtual void useAbility(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<AbilityData> _data) { }
    
    /// <summary>
    /// Overrides may return a changed or replaced board. The public hooks below carry that result
    /// forward.
    /// </summary>
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundAwakeAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
        => _board;
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
        => _board;


    /// <summary>
    /// Runs this location's own action first, then the disguise's full onRoundAwake on the updated
    /// board, so a disguise that is itself disguised is also reached. For example, a freshly made
    /// Bomb runs its own action, then the BombThreat it is disguised as runs its action.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundAwake(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        _board = onRoundAwakeAction(_board, _payload, _suspects);
        return disguise.is_some ? disguise.value.onRoundAwake(_board, _payload, _suspects) : _board;
    }
    /// <summary>
    /// Same chaining as onRoundAwake, for the start of a round.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStarted(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        _board = onRoundStartAction(_board, _payload, _suspects);
        return disguise.is_some ? disguise.value.onRoundStarted(_board, _payload, _suspects) : _board;
    }

    /// <summary>
    /// Every location uses the same general case asset for its name and description lookups.
    /// </summary>
    public AssetKey localisation_asset => LocalisationHelper.general_case_asset;
}

/// <summary>
/// Holds no extra state: the save string is empty and the location only belongs to the office
/// region.
/// </summary>
public class BloodTrace : LocationData
{
    public BloodTrace(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public BloodTrace(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }


    public override LocationTypes location_type => LocationTypes.BLOOD_TRACE;

    protected override string english_name => "Blood Trace";

    /// <summary>
    /// The crime scene's display text is built into the description through TextHelper when the
    /// string is read.
    /// </summary>
    protected override string english_description => $"Someone has cleaned up the {TextHelper.toString(LocationTypes.CRIME_SCENE)} but they've missed a spot... Or is this just some blood from another time...";

    protected override string getUniqueSaveData() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.OFFICE;
}

/// <summary>
/// A fresh Bomb starts disguised as a BombThreat. Its only state is whether it has exploded, saved
/// as "t" or an empty string.
/// </summary>
public class Bomb : LocationData
{
    public override LocationTypes location_type => LocationTypes.BOMB;
    protected override string english_name => "Bomb";
    protected override string english_description => "If this blows up, it will take half the neighbourhood with it!";

    bool exploded;

    /// <summary>
    /// The disguise is created at the bomb's own square, because the base constructor has already
    /// set board_position.
    /// </summary>
    public Bomb(System.Random _random, Vector2Int _board_position) : base(_random, _board_position)
        => setDisguise(LocationTypes.BOMB_THREAT);
    /// <summary>
    /// Only exact "t" means exploded; anything else, including an empty string, means not exploded.
    /// The disguise is restored separately by the caller.
    /// </summary>
    public Bomb(Save.LocationDataSave _save, System.Random _random) : base(_save, _random)
        => exploded = _save.unique_data == "t";


    /// <summary>
    /// Clearing the disguise makes visual_location return the bomb itself. It also stops the round
    /// hooks from forwarding to the BombThreat.
    /// </summary>
    public void explode()
    {
        exploded = true;
        disguise = new Maybe<LocationData>();
    }

    protected override string getUniqueSaveData() => (exploded) ? "t" : "";
    public override bool isOfRegion(Regions _region) => _region == Regions.OFFICE;



}

/// <summary>
/// Holds no state; a Bomb uses it as its default disguise.
/// </summary>
public class BombThreat : LocationData
{
    public override LocationTypes location_type => LocationTypes.BOMB_THREAT;
    protected override string english_name => "Bomb Threat";
    protected override string english_description => $"There's been reports of a potential {TextHelper.toString(LocationTypes.BOMB)} here! We must be carefull!";
    public BombThreat(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public BombThreat(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }

    protected override string getUniqueSaveData() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.OFFICE;
}

/// <summary>
/// A casino ability whose cost starts random and doubles after each use. It closes after max_usages
/// uses or when forced closed, and its state is saved as "cost,uses,t|f".
/// </summary>
public class CardShuffler : LocationData, IHaveAbility
{
    /// <summary>
    /// The starting cost is drawn from this range with the case random when a fresh shuffler is
    /// built.
    /// </summary>
    private static MinMaxInt random_cost = new MinMaxInt(1, 5);
    
    private const int cost_increase_multi = 2;
    public int ability_used;
    public const int max_usages = 5;
    private bool force_closed;


    /// <summary>
    /// Stays at -1 only until a constructor assigns it. Both constructors always do.
    /// </summary>
    public int cost { get; private set; } = -1;



    public CardShuffler(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) 
        => cost = random_cost.get(_random);
    /// <summary>
    /// Expects three comma-separated parts. A missing part or a non-number is caught and resets the
    /// shuffler to cost 1, no uses and open, so a bad save yields a usable shuffler.
    /// </summary>
    public CardShuffler(Save.LocationDataSave _save, System.Random _random) : base(_save, _random)
    {
        try
        {
            // First set the basic things
            var split = _save.unique_data.Split(',');
            cost = int.Parse(split[0]);
            ability_used = int.Parse(split[1]);
            force_closed = split[2] == "t";
        }
        catch (Exception e)
        {
            Debug.LogError($"Loading Failed! {location_type}! Error: {e}");
            cost = 1;
            ability_used = 0;
            force_closed = false;
        }
    }

    public override LocationTypes location_type => LocationTypes.CARD_SHUFFLER;
    protected override string english_name => "Card Shuffler";
    protected override string english_description => $"Don't like the {TextHelper.cards} in your hand! Replace them now with the all new Card Shuffler!\n<i>A small processing fee may be charged</i>.";



    /// <summary>
    /// Closed either by reaching the use limit or by forceCloseShuffler. The two causes are kept
    /// apart so that a forced close survives saving.
    /// </summary>
    public bool is_closed => abilityExhausted || force_closed;
    public bool abilityExhausted => ability_used >= max_usages;

    public int numberTargets => 0;
    public string getAbilityPrompt() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.CASINO;

    /// <summary>
    /// Nothing is drawn or paid while closed, or when the case is not a CasinoCase. Next(0, 2)
    /// yields 0 or 1: on 1 the first drawNewCards flag is true, otherwise the second is, so exactly
    /// one flag is set. The chips are spent at the current cost before it doubles, so a starting
    /// cost of 3 charges 3, then 6, then 12. The coin flip uses the location's stored random.
    /// </summary>
    public override void useAbility(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<AbilityData> _data)
    {
        if (is_closed || abilityExhausted) return;


        var case_ref = _case as CasinoCase;
        if (case_ref == null)
        {
            Debug.LogError("Trying to use Card Shuffler in a none-casino case!");
            return;
        }

        bool draw_roulette = random.Next(0, 2) == 1;
        case_ref.drawNewCards(draw_roulette, !draw_roulette);
        case_ref.spendChips(cost);
        cost *= cost_increase_multi;
        ability_used++;
    }
    
    /// <summary>
    /// Same order and "t"/"f" flag that the restore constructor reads.
    /// </summary>
    protected override string getUniqueSaveData() => $"{cost},{ability_used},{(force_closed ? "t" : "f")}";

    /// <summary>
    /// Persists through getUniqueSaveData, so the shuffler stays closed after a reload.
    /// </summary>
    public void forceCloseShuffler() => force_closed = true;

}

/// <summary>
/// A clock location that keeps a sorted schedule of ring times, each tagged with who scheduled it,
/// and a list of times already rung. When time passes a scheduled time, the tower triggers itself
/// on the case. All of this state is saved as JSON.
/// </summary>
public class ClockTower : ClockLocationData
{
    /// <summary>
    /// Marked serializable so JsonUtility can write and read it as the tower's unique save data.
    /// Value tuples passed in are converted to STupple for storage.
    /// </summary>
    [Serializable]
    private struct ClockTowerSaveStruct
    {
        // Track the scheduled times to know what time to ring.
        public List<STupple<int, ClockTowerRingAttribution>> scheduled_rings;
        // Track ring times we have done already, so we dont ring twice!
        public List<int> recorded_rings;

        public ClockTowerSaveStruct(List<(int, ClockTowerRingAttribution)> _schedualed_rings, List<int> _recorded_rings)
        {
            scheduled_rings = _schedualed_rings.Select(_e => _e.toSTupple()).ToList();
            recorded_rings = _recorded_rings;
        }
    }

    /// <summary>
    /// Records who scheduled each ring. This lets the Fearmonger handling remove only the tower's
    /// own rings while keeping the others.
    /// </summary>
    public enum ClockTowerRingAttribution
    {
        CLOCKTOWER,
        GARGOYLE,
        BELFRY,
        FEARMONGER
    }

    private ClockTowerSaveStruct clocktower_data;


    /// <summary>
    /// Next(1, 24) gives a time from 1 to 23, so a fresh tower has one CLOCKTOWER ring in that
    /// range. The add extension is used here so the list can be built inline.
    /// </summary>
    public ClockTower(System.Random _random, Vector2Int _board_position) : base(_random, _board_position)
        => clocktower_data = 
            new ClockTowerSaveStruct(
                new List<(int, ClockTowerRingAttribution)>().add((_random.Next(1, 24), ClockTowerRingAttribution.CLOCKTOWER)), 
                new List<int>()
                ); // Make it a constant of one ring a round!
    /// <summary>
    /// If the JSON cannot be read, both lists start empty, and the tower will not ring until times
    /// are added.
    /// </summary>
    public ClockTower(Save.LocationDataSave _save, System.Random _random) : base(_save, _random)
    {
        try
        {
            clocktower_data = JsonUtility.FromJson<ClockTowerSaveStruct>(_save.unique_data);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to load {location_type}!\nData: {_save.unique_data}\nError: {e}");
            clocktower_data = new ClockTowerSaveStruct(new List<(int, ClockTowerRingAttribution)>(), new List<int>());
        }
    }
    /// <summary>
    /// Lets a caller build a tower with a given schedule and ring history instead of the random
    /// single ring.
    /// </summary>
    public ClockTower(System.Random _random, Vector2Int _board_position, List<(int, ClockTowerRingAttribution)> _ring_times, List<int> _recorded_rings) : base(_random, _board_position)
        => clocktower_data = new ClockTowerSaveStruct(_ring_times, _recorded_rings);


    /// <summary>
    /// Replaces the whole schedule. With _sort false the given order is kept, and onTimePassed only
    /// inspects the front entry, so an earlier time placed behind a later one waits until the later
    /// one is reached.
    /// </summary>
    public void setScheduledRingTimes(List<(int, ClockTowerRingAttribution)> _ring_times, bool _sort = false)
    {
        clocktower_data.scheduled_rings = _ring_times.Select(_e => _e.toSTupple()).ToList();
        if (_sort) // No need to && with count, if count = 0, the loop will just do nothing!
            clocktower_data.scheduled_rings.sort((_a, _b) => _a.Item1.CompareTo(_b.Item1));
    }
    /// <summary>
    /// Re-sorts after every add so the earliest time is always at the front. Duplicate times can be
    /// added; doRing skips any repeat.
    /// </summary>
    public void addNewScheduledRingTime(int _new_time, ClockTowerRingAttribution _source)
    {
        clocktower_data.scheduled_rings.Add(new STupple<int, ClockTowerRingAttribution>(_new_time, _source));
        clocktower_data.scheduled_rings.sort((_a, _b) => _a.Item1.CompareTo(_b.Item1));
    }


    /// <summary>
    /// Goes through the same duplicate check as scheduled rings. It does not remove schedule
    /// entries, so a scheduled ring at a time already rung here is later dropped without
    /// triggering.
    /// </summary>
    public void ringNow(int _time, Case _ref)
        => doRing(_time, _ref);

    // Make this function, called doRing(), seperate, as we want this to happen both for time passing, case changing, ringing now, whatever
    private void doRing(int _time, Case _ref)
    {
        // If we have already rung this ring time, just do not do it.
        if (clocktower_data.recorded_rings.Contains(_time))
            return;

        // recorded_rings is part of the saved struct, so the once-per-time rule still holds after
        // a save and reload.
        clocktower_data.recorded_rings.Add(_time);
        _ref.triggerLocation(this);
    }

    /// <summary>
    /// Pops and rings every front entry whose time has been reached, then defers to the base class.
    /// For example, with a schedule of 3, 7 and 12, a new time of 8 rings 3 and 7 and leaves 12
    /// queued.
    /// </summary>
    public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassed(Case _case_ref, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _new_time)
    {
        while (scheduled_rings.Count > 0 && _new_time >= scheduled_rings[0].Item1)
        {
            doRing(scheduled_rings[0].Item1, _case_ref);
            scheduled_rings.removeAt(0);
        }
        return base.onTimePassed(_case_ref, _board, _new_time);
    }

    /// <summary>
    /// Only acts when a Fearmonger traitor is in play. The tower's own rings are dropped and
    /// Fearmonger rings are added at multiples of ring_gaps; for instance, with a gap of 4 and
    /// three rings that gives 4, 8 and 12. Rings from other sources stay in place.
    /// </summary>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundAwakeAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        if (!CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.TRAITOR).Any(_t => _t.role == Roles.FEARMONGER))
            return _board;

        // Remove the clock tower's own scheduled bells...
        scheduled_rings.removeAll(_e => _e.Item2 == ClockTowerRingAttribution.CLOCKTOWER);
        // Schedule new bells
        for (int i = 0; i < Fearmonger.total_ring_times; i++)
            addNewScheduledRingTime((i + 1) * Fearmonger.ring_gaps, ClockTowerRingAttribution.FEARMONGER);

        return base.onRoundAwakeAction(_board, _payload, _suspects);
    }

    public override LocationTypes location_type => LocationTypes.CLOCK_TOWER;

    protected override string english_name => "Clock Tower";

    protected override string english_description => $"<i>\"One day they'll get it to ring at the right time...\"</i>";

    /// <summary>
    /// Serializes both the schedule and the recorded times, so no ring state is lost across saves.
    /// </summary>
    protected override string getUniqueSaveData()
        => JsonUtility.ToJson(clocktower_data);

    /// <summary>
    /// The tower belongs to the office, demo and three quirk regions, and to no others.
    /// </summary>
    public override bool isOfRegion(Regions _region)
        => _region switch
        {
            Regions.OFFICE => true,
            Regions.DEMO => true,
            Regions.QUIRK_I => true,
            Regions.QUIRK_II => true,
            Regions.QUIRK_III => true,
            _ => false
        };

    /// <summary>
    /// These return the struct's list objects themselves, so changes made through them alter the
    /// state that is saved.
    /// </summary>
    public List<STupple<int, ClockTowerRingAttribution>> scheduled_rings => clocktower_data.scheduled_rings;
    public List<int> recorded_rings => clocktower_data.recorded_rings;
}

/// <summary>
/// Belongs to every region except the docks.
/// </summary>
public class CrimeScene : LocationData
{
    public CrimeScene(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public CrimeScene(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }
    public override LocationTypes location_type => LocationTypes.CRIME_SCENE;
    protected override string english_name => "Crime Scene";
    protected override string english_description => "Where it all started... The syndicate must be stopped!";

    protected override string getUniqueSaveData() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.DOCKS ? false : true;
}

/// <summary>
/// No state of its own and docks-only; its save string is empty.
/// </summary>
public class Docks : LocationData
{
    public Docks(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public Docks(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }

    public override LocationTypes location_type => LocationTypes.DOCKS;
    protected override string english_name => "Docks";
    protected override string english_description => "Capturing evil on the seas is hard work, expecially when you need to keep an eye on your fuel. Make sure to come back to the docks before it's too late.";

    protected override string getUniqueSaveData() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.DOCKS;
}

/// <summary>
/// No state of its own and docks-only.
/// </summary>
public class Lighthouse : LocationData
{
    public Lighthouse(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public Lighthouse(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }

    public override LocationTypes location_type => LocationTypes.LIGHTHOUSE;
    protected override string english_name => "Lighthouse";
    protected override string english_description => "Shines bright for all ships in the docks to see.";
    protected override string getUniqueSaveData() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.DOCKS;

}


/// <summary>
/// Explodes once, the first time the boat lands on its own square or on an optional extra trigger
/// square. The explosion costs fuel and kills every adjacent role. Its state is saved as "t|f,f" or
/// "t|f,x,y".
/// </summary>
public class NavalMine : DocksLocationData
{
    public const int mine_fuel_damage = 4;

    /// <summary>
    /// Saved, so a mine that has exploded stays inert after a reload.
    /// </summary>
    public bool has_exploded;
    /// <summary>
    /// An optional second square that also sets off the mine. Empty means only the mine's own
    /// square counts.
    /// </summary>
    public Maybe<Vector2Int> extra_trigger = new Maybe<Vector2Int>();

    public NavalMine(System.Random _random, Vector2Int _board_position) : base(_random, _board_position)
    {

    }
    /// <summary>
    /// A second part of "f" means there is no extra trigger; otherwise the second and third parts
    /// are parsed as x and y. Any failure leaves an unexploded mine with no extra trigger.
    /// </summary>
    public NavalMine(Save.LocationDataSave _save, System.Random _random) : base(_save, _random)
    {
        try
        {
            var split = _save.unique_data.Split(',');
            has_exploded = split[0] == "t";
            if (split[1] == "f") // No extra triggers
                extra_trigger = new Maybe<Vector2Int>();
            else
                extra_trigger = new Vector2Int(int.Parse(split[1]), int.Parse(split[2])).maybe();
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to load {location_type}!\nSave: {_save.unique_data}\nError: {e}");
            has_exploded = false;
            extra_trigger = new Maybe<Vector2Int>();
        }
    }

    public override LocationTypes location_type => LocationTypes.NAVAL_MINE;

    protected override string english_name => "Naval Mine";

    protected override string english_description => $"If the {TextHelper.toString(Keywords.BOAT)} is ever moved onto this mine, all {TextHelper.adjacentNeighbours} will {TextHelper.die} and you will lose {mine_fuel_damage} {TextHelper.toString(Keywords.FUEL)}.";

    /// <summary>
    /// Writes the exact format the restore constructor reads.
    /// </summary>
    protected override string getUniqueSaveData()
        => (has_exploded ? "t" : "f") + "," + (extra_trigger.is_some ? $"{extra_trigger.value.x},{extra_trigger.value.y}" : "f");

    public override bool isOfRegion(Regions _region) 
        => _region switch
        {
            Regions.DOCKS => true,
            _ => false
        };

    

    /// <summary>
    /// Ignores the move when the mine has already exploded or when the new square matches neither
    /// the mine nor the extra trigger.
    /// </summary>
    public override void onBoatMoved(DocksCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, Vector2Int _new_pos)
    {
        if (has_exploded || !(_new_pos == board_position || (extra_trigger.is_some && extra_trigger.value == _new_pos)))
            return;


        explodeMine(_case, _board);
    }



    /// <summary>
    /// The steps run in order: fuel is lost first, then each role adjacent to the mine's square is
    /// killed by address. Adjacency uses the case's board_size. The flag is set only after that,
    /// and then the sound is queued. The guard catches a second call and logs instead of repeating
    /// the damage.
    /// </summary>
    private void explodeMine(DocksCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        if (has_exploded)
        {
            Debug.LogError("Mine has already exploded? Can't explode twice!");
            return;
        }

        _case.loseFuel(mine_fuel_damage);

        // Adjacency is measured from the mine's own square even when the blast came from the extra
        // trigger square.
        foreach (RoleData _adj in CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, _case.board_size))
            _case.killAddress(_adj.getAddress(), new Maybe<RoleData>());

        has_exploded = true;

        // The gunshot sound is vetoed before the explosion sound is queued.
        Audio.AudioHandler.Sfx.Queuer.addVeto(Audio.Sfx.GUNSHOT);
        Audio.AudioHandler.Sfx.Queuer.queueSfx(Audio.Sfx.NAVAL_MINE_EXPLOSION, 0.7f);
    }

    /// <summary>
    /// Replaces any earlier extra trigger, so at most one extra square is ever active.
    /// </summary>
    public void addExtraTrigger(Vector2Int _trigger)
        => extra_trigger = _trigger.maybe();

}

/// <summary>
/// Holds a store of fuel that the boat collects on its first arrival, after which the platform
/// closes. Its state is saved as "fuel,t|f".
/// </summary>
public class OilPlatform : DocksLocationData
{
    private const int min_starting_fuel = 0;
    private const int max_starting_fuel = 3;

    /// <summary>
    /// Whether this oil platform currently contains any fuel to take.
    /// Only takes fuel once
    /// </summary>
    public bool open { get; private set; } = true;
    /// <summary>
    /// How much fuel this oil platform is holding for the taking.
    /// </summary>
    public int fuel_contained { get; private set; }

    /// <summary>
    /// Next's upper bound is exclusive, so the +1 makes the starting fuel range from 0 to 3
    /// inclusive.
    /// </summary>
    public OilPlatform(System.Random _random, Vector2Int _board_position) : base(_random, _board_position)
    {
        open = true;
        fuel_contained = _random.Next(min_starting_fuel, max_starting_fuel + 1);
    }
    /// <summary>
    /// Expects the fuel amount and then the open flag. A bad save gives an open platform holding no
    /// fuel.
    /// </summary>
    public OilPlatform(Save.LocationDataSave _save, System.Random _random) : base(_save, _random)
    {
        try
        {
            // First set the basic things
            var split = _save.unique_data.Split(',');
            fuel_contained = int.Parse(split[0]);
            open = split[1] == "t";
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to load {location_type}!\nSave: {_save.unique_data}\nError: {e}");
            open = true;
            fuel_contained = 0;
        }
    }

    public override LocationTypes location_type => LocationTypes.OIL_PLATFORM;

    protected override string english_name => "Oil Platform";

    /// <summary>
    /// Uses the localised name, so the description follows the translation of the title.
    /// </summary>
    protected override string english_description => $"The first time the {TextHelper.toString(Keywords.BOAT)} is moved onto the {name}, regain all the {TextHelper.toString(Keywords.FUEL)} that is stored there." +
                                                    $" The {name} starts with {min_starting_fuel} to {max_starting_fuel} {TextHelper.toString(Keywords.FUEL)}.";

    protected override string getUniqueSaveData() => $"{fuel_contained},{(open ? "t" : "f")}";

    public override bool isOfRegion(Regions _region) 
        => _region switch
        {
            Regions.DOCKS => true,
            _ => false
        };

    /// <summary>
    /// The increase is added even when the platform is closed. Fuel added then is never collected,
    /// because onBoatMoved returns early.
    /// </summary>
    public void increaseFuelStored(int _increase)
        => fuel_contained += _increase;

    /// <summary>
    /// Fuel is handed over only on the first arrival at this exact square. fuel_contained is left
    /// unchanged, and it is open = false that stops a second payout. For example, a platform
    /// holding 2 adds 2 once and nothing on later visits.
    /// </summary>
    public override void onBoatMoved(DocksCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, Vector2Int _new_pos)
    {
        if (!open || _new_pos != board_position)
            return;


        open = false;
        _case.addFuel(fuel_contained);
    }
}

/// <summary>
/// No state of its own and casino-only; its save string is empty.
/// </summary>
public class RouletteTable : LocationData
{

    public RouletteTable(System.Random _random, Vector2Int _board_position) : base(_random, _board_position) { }
    public RouletteTable(Save.LocationDataSave _save, System.Random _random) : base(_save, _random) { }


    public override LocationTypes location_type => LocationTypes.ROULETTE_TABLE;

    protected override string english_name => "Roulette Table";

    protected override string english_description => "You feeling lucky?";
    protected override string getUniqueSaveData() => "";
    public override bool isOfRegion(Regions _region) => _region == Regions.CASINO;
}
