/*
 * Casino roles built on the shared role classes, each overriding the board hooks (round start,
 * arrest, kill, ability used, money spent, card drawn) that take the board dictionary and hand it
 * back, usually passing it on to the base hook after acting. Each role has two constructors: one
 * for a fresh case, and one for loading from a save that parses the string getUniqueSaveData
 * wrote. Most hooks do nothing while the role is tainted, dead or arrested; some keep working
 * after death or arrest when the case has the HAUNTED quirk. Roles that change the game record
 * what they did so the truth string and hover focus can show it after the case ends.
 */
using System.Linq;

using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;

/// <summary>
/// Turns one innocent role evil on its first active round start. Once arrested, its ability reports
/// how far a picked role is from that evil role, at a cost in chips.
/// </summary>
public class Devil : CasinoRoleData, IHaveRoleAbility
{
    #region constant values

    /// <summary>
    /// Charged through spendChips each time the ability fires, and also written into the
    /// description in place of loc_marker_1.
    /// </summary>
    private const int ability_cost = 20;

    #endregion
    #region local values

    /// <summary>
    /// Address of the role this Devil made evil; -1 means none yet. The checks on it test &gt; 0,
    /// not != -1.
    /// </summary>
    private int made_evil = -1;
    /// <summary>
    /// Address picked with the ability; -1 until the ability has been used.
    /// </summary>
    private int picked_role = -1;

    #endregion

    public Devil(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        #region parse unique_data

        // Expects the "made_evil,picked_role" form written by getUniqueSaveData, for example
        // "5,-1". A missing comma (index out of range) or a non-number (format error) falls to the
        // catch, which resets both fields to -1.
        try
        {
            string[] data_split = _save.unique_data.Split(',');
            made_evil = int.Parse(data_split[0]);
            picked_role = int.Parse(data_split[1]);
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {e}");

            made_evil = -1;
            picked_role = -1;
        }

        #endregion
    }
    /// <summary>
    /// Fresh-case constructor: both fields keep their -1 defaults until the first round start and
    /// the first ability use.
    /// </summary>
    public Devil(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    #region role properties

    public override Roles role { get { return Roles.DEVIL; } }
    public override string english_name { get { return "Devil"; } }
    public override string english_description { get { return $"I make 1 {TextHelper.goodRole} {TextHelper.toString(Alignments.EVIL)}.\n{TextHelper.ability_with_cost_marker}: Pick a {TextHelper.toString(Keywords.ROLE)}, I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.toString(Keywords.STEPS)} the chosen " +
            $"{TextHelper.toString(Keywords.ROLE)} is from the {TextHelper.toString(Keywords.ROLE)} I made {TextHelper.toString(Alignments.EVIL)}.\nYou must {TextHelper.toString(Keywords.ARREST)} me to use my {TextHelper.toString(Keywords.ABILITY)}. {TextHelper.iLieAndPretendNotInPlay}."; } }
    /// <summary>
    /// Both fill paths only substitute the chip cost, so the snapshot is not read.
    /// </summary>
    protected override string fillDescription(string _description, CaseSnapshot _snapshot) { return _description.Replace(loc_marker_1, ability_cost.ToString()); }
    protected override string defaultFillDescription(string _description) { return _description.Replace(loc_marker_1, ability_cost.ToString()); }
    public override System.Collections.Generic.List<(DescriptionType, string)> english_extra_descriptions { get { return new System.Collections.Generic.List<(DescriptionType, string)>(); } }
    public override string credits { get { return "Fennick"; } }
    /// <summary>
    /// Shows a good disguise drawn from roles not in play.
    /// </summary>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }

    #endregion
    #region interface implementation

    public bool allowSelfTarget { get { return true; } }
    /// <summary>
    /// True only when the base exhaustion flag is set and this Devil is untainted and has already
    /// made a role evil. onArrestAction reads it to decide whether to refresh the ability.
    /// </summary>
    public bool abilityExhausted { get { return ability_exhausted && !tainted && made_evil > 0; } }
    public int numberTargets { get { return 1; } }
    /// <summary>
    /// Every role is accepted, including the Devil itself (allowSelfTarget is true).
    /// </summary>
    public bool validateTarget(RoleData _roll_candidate) { return true; }//can pick anyone
    public string getAbilityPrompt() { return TextHelper.ab_selectRolesLocalised(numberTargets); }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, System.Collections.Generic.List<RoleData> _suspects)
    {
        // Does nothing while tainted, or while dead unless the case is HAUNTED; in those cases
        // base is not called either.
        if (tainted || ((case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) == false) && dead)) { return _board; }
        // After a role has been made evil, including one restored from a save, later rounds only
        // run the base hook, so at most one conversion happens.
        if (made_evil > 0) { return base.onRoundStartAction(_board, _payload, _suspects); }//only ever make 1 evil

        // The local picked_role hides the field of the same name; it is a random innocent role on
        // the board, and the field that stores the ability target is not changed here.
        RoleData picked_role = CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.INNOCENT).getRandomElementFromList(random);
        // The address is stored before the alignment change so the truth string, hover focus and
        // distance info can find this role later.
        made_evil = picked_role.getAddress();
        picked_role.setAlignment(Alignments.EVIL);//direct change as setting alignment is allowed here

        return base.onRoundStartAction(_board, _payload, _suspects);
    }
    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, System.Collections.Generic.List<int> _target_addresses)
    {
        // Reacts only to its own ability, and only while arrested, alive and untainted.
        if ((_ability_user_address != address) || (arrested == false) || tainted || dead) { return _board; }
        if (_target_addresses.Count == 0)
        {
            Debug.LogError($"{role} ability targets list is empty!");
            return _board;
        }

        // Only the first target is used, matching numberTargets of 1.
        picked_role = _target_addresses[0];

        // The chip cost is paid each time the ability resolves.
        casino_case.spendChips(ability_cost);

        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        if (tainted) { return _board; }

        // Arrest removes the disguise, so the Devil shows as itself from now on.
        if (_arrested_address == address)
        {
            setDisguise(new Maybe<RoleData>(), false);//no disguise
            // The exhaustion flag is cleared only when abilityExhausted holds, so an untainted
            // Devil that has made a role evil can use the ability again after each arrest.
            if (abilityExhausted) { ability_exhausted = false; }//ability refreshes on arrest
        }

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    #endregion
    #region information

    /// <summary>
    /// Info exists once the ability has been spent on a picked role.
    /// </summary>
    public override bool hasInfo { get { return ability_exhausted && picked_role > 0; } }
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Logs and returns an empty string if no role was picked.
        if (picked_role == -1) { Debug.LogError($"No picked role but trying to generation info {role}!"); return ""; }

        System.Collections.Generic.Dictionary<int, RoleData> roles_in_play = _snap.address_occupents;
        // Looks up both stored addresses in the snapshot's address map and measures the cardinal
        // distance between their board positions.
        int distance = CaseHelper.cardinalDistance(roles_in_play[picked_role].getBoardPosition(), roles_in_play[made_evil].getBoardPosition());

        // The distance goes through the plural-aware translation helper, and englishInfo is the
        // English fallback.
        return checkTranslationWithPlural(englishInfo, distance);
    }
    /// <summary>
    /// _d1 receives the distance; the {#/s} marker lets the translator choose "step" or "steps".
    /// </summary>
    string englishInfo(string _d1) { return $"You will find what you seek {_d1} step{{#/s}} away."; }

    #endregion
    #region devils truth

    /// <summary>
    /// Names the converted role ahead of the base truth text, but only once a conversion has
    /// happened.
    /// </summary>
    public override string getTruthString()
    {
        return (made_evil > 0 ? TextHelper.madeEvilOneLocalised(made_evil) + "\n" : "") +
        base.getTruthString();
    }
    public override bool has_truth_hover_focus { get { return made_evil > 0; } }
    /// <summary>
    /// Focuses hover only on a role (not a location) whose address is the converted one.
    /// </summary>
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == made_evil;
    }

    #endregion
    #region save and load

    /// <summary>
    /// Comma-separated pair read back by the load constructor, for example "7,3", or "-1,-1" before
    /// anything happened.
    /// </summary>
    public override string getUniqueSaveData() { return $"{made_evil},{picked_role}"; }

    #endregion
}
/// <summary>
/// Adds a surcharge to every chip spend while it is active, and is disguised as a good role not in
/// play.
/// </summary>
public class House : CasinoRoleData
{
    #region constants

    /// <summary>
    /// Used only in the description text; the surcharge itself comes from halving the amount spent
    /// in onMoneySpentAction.
    /// </summary>
    static int cost_increase = 50;

    #endregion

    public House(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }
    public House(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    #region role properties

    public override Roles role { get { return Roles.THE_HOUSE; } }
    public override string english_name { get { return "House"; } }
    public override string english_description { get { return $"All {TextHelper.toString(Keywords.CHIPS)} costs are increased by {cost_increase}% until I am {TextHelper.arrested} or {TextHelper.killed}. {TextHelper.iLieAndPretendNotInPlay}."; } }
    public override string credits { get { return "Brightmoor"; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }

    #endregion
    #region information

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { return ""; }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onMoneySpentAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, int _money_diff)
    {
        // Only negative differences (spending) trigger it; gains and zero are ignored. It stops
        // when tainted, or when dead or arrested unless the case is HAUNTED.
        if ((_money_diff >= 0) || tainted || (((dead || arrested) && (case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) == false)))) { return _board; }

        // Charges half the amount spent, truncated: spending 20 (diff -20) adds 10, a 30 total
        // matching the 50% text; spending 15 adds 7. The silent spend call is used for this extra
        // charge.
        casino_case.spendChipsSilent(-_money_diff / 2);

        // Returns the board without calling base.onMoneySpentAction.
        return _board;
    }

    #endregion
    #region save and load

    /// <summary>
    /// House keeps no state of its own, so nothing is saved.
    /// </summary>
    public override string getUniqueSaveData() { return ""; }

    #endregion
}
/// <summary>
/// Needs a slot machine on the board. Each active round it taints a random subset of the
/// innocent-looking roles around the slot machine.
/// </summary>
public class Investor : CasinoRoleData
{
    /// <summary>
    /// Addresses tainted in the latest round. Rebuilt at each active round start, and read by the
    /// truth string, hover focus, slot info and save data.
    /// </summary>
    System.Collections.Generic.List<int> tainted_roles = new System.Collections.Generic.List<int>();

    public Investor(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    /// <summary>
    /// Loads the comma-separated address list; on any parse error it logs and starts with an empty
    /// list.
    /// </summary>
    public Investor(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        #region parse unique_data

        try
        {
            tainted_roles = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Loading Failed! {role}! Error: {e}");

            tainted_roles = new System.Collections.Generic.List<int>();
        }

        #endregion
    }

    #region role properties

    public override Roles role { get { return Roles.INVESTOR; } }
    public override string english_name { get { return "Investor"; } }
    public override string english_description { get { return $"I add a {TextHelper.toString(LocationTypes.SLOT_MACHINE)} on the {TextHelper.toString(Keywords.BOARD)}. I {TextHelper.toString(Keywords.TAINT)} a random number of {TextHelper.innocentRoles} " +
            $"{TextHelper.toString(Keywords.SURROUNDING)} the {TextHelper.toString(LocationTypes.SLOT_MACHINE)}. {TextHelper.iLieAndPretendNotInPlay}."; } }
    public override System.Collections.Generic.List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            System.Collections.Generic.List<(DescriptionType, string)> ret = new System.Collections.Generic.List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, $"I can {TextHelper.toString(Keywords.TAINT)} any number of {TextHelper.innocentRoles} " +
                $"{TextHelper.toString(Keywords.SURROUNDING)} the {TextHelper.toString(LocationTypes.SLOT_MACHINE)}, including all and none of them."));
            return ret;
        }
    }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }
    /// <summary>
    /// Marks this role as one that taints, and requires a slot machine location in play; that
    /// constraint uses NEVER_IGNORE.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() { return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS, new InPlayLocationGC(LocationTypes.SLOT_MACHINE, DisguiseConstraintType.NEVER_IGNORE)); }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, System.Collections.Generic.List<RoleData> _suspects)
    {
        // Unlike several other roles here, there is no HAUNTED exception: tainted, arrested or
        // dead stops it.
        if (tainted || arrested || dead) { return _board; }

        System.Collections.Generic.Dictionary<LocationTypes, LocationData> locations_in_play = CaseHelper.getLocationsInPlay(_board);
        // Logs and leaves the board unchanged if the slot machine is missing.
        if (locations_in_play.ContainsKey(LocationTypes.SLOT_MACHINE) == false) { Debug.LogError($"{role} with no {LocationTypes.SLOT_MACHINE}! This should not be possible!"); return _board; }


        // Cleared first so the list only ever holds the current round's victims, and stays empty
        // on rounds that taint nobody.
        tainted_roles = new System.Collections.Generic.List<int>();//reset taint data for this round
        // Filters on visual classification, so any role that looks innocent around the slot
        // machine can be picked.
        System.Collections.Generic.List<RoleData> surrounding_roles = CaseHelper.getSurroundingRolesFromGridPos(_board, locations_in_play[LocationTypes.SLOT_MACHINE].getBoardPosition(), case_ref.board_size).
            Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
        // random.Next(0, n + 1) gives 0..n inclusive. With 3 innocent neighbours, 0, 1, 2 or 3
        // roles are tainted, each count equally likely; with no neighbours the count is 0.
        int num_taint = surrounding_roles.Count == 0 ? 0 : random.Next(0, surrounding_roles.Count + 1);
        // A count of zero returns without calling base, leaving tainted_roles empty.
        if (num_taint == 0) { return _board; }

        // Picks num_taint distinct-position entries from the candidate list using the role's own
        // random source.
        System.Collections.Generic.List<RoleData> taint_these = surrounding_roles.getRandomElementsFromList(random, num_taint);
        taint_these.ForEach(_t => { _t.setTainted(true); });//sets taint
        // Only addresses are kept, so saving and hover matching need no role references.
        tainted_roles = taint_these.Select(_r => _r.getAddress()).ToList();//no pun intended

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <summary>
    /// Localisation key for the slot machine's line, built from the role name.
    /// </summary>
    string loc_slot_info_key { get { return $"{role} [slot_info]"; } }
    /// <summary>
    /// Passes the count of tainted roles into the translated line; englishNumberTainted is the
    /// English fallback.
    /// </summary>
    public string getNumberTainted() { return checkTranslationWithData(loc_slot_info_key, englishNumberTainted, tainted_roles.Count); }
    string englishNumberTainted(string _data) { return $"I had {_data} players."; }//for the location

    #endregion
    #region information

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { return ""; }

    #endregion
    #region investor truth

    public override string getTruthString()
    {
        // Lists every tainted address ahead of the base truth text when there were any.
        return (tainted_roles.Count > 0 ? TextHelper.taintedManyLocalised(tainted_roles) + "\n" : "") +
        base.getTruthString();
    }
    public override bool has_truth_hover_focus { get { return tainted_roles.Count > 0; } }
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Hover focuses on any role whose address is in the tainted list.
        return _occupent.is_a && tainted_roles.Contains(_occupent.maybe_a.value.getAddress());
    }

    #endregion
    #region save and load

    /// <summary>
    /// Written in the same comma-separated form the load constructor parses.
    /// </summary>
    public override string getUniqueSaveData() { return StaticHelper.toStringCommaSeperated(tainted_roles); }

    #endregion
}
/// <summary>
/// Watches the first arrest of the case; if that arrest is a good role, it spends all of the
/// player's chips.
/// </summary>
public class Paparazzi : CasinoRoleData
{
    #region local data

    /// <summary>
    /// Set by the first arrest this role sees while active, whatever the outcome; saved as "t" or
    /// "f".
    /// </summary>
    private bool trigerred = false;

    #endregion

    public Paparazzi(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        #region parse unique_data

        try
        {
            // Only the exact string "t" restores the triggered state; any other value means not
            // triggered.
            trigerred = _save.unique_data == "t";
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Failed to load {role}!\nData: {_save.unique_data}\nError: {e}");
            trigerred = false;
        }

        #endregion
    }
    public Paparazzi(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    #region role properties

    public override Roles role { get { return Roles.PAPARAZZI; } }
    public override string english_name { get { return "Paparazzi"; } }
    public override string english_description { get { return $"If your first {TextHelper.toString(Keywords.ARREST)} is a {TextHelper.goodRole}, I bankrupt you. {TextHelper.iLieAndPretendNotInPlay}."; } }
    public override string credits { get { return "Fennick"; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }

    #endregion
    #region information

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { return ""; }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // After the first trigger it never acts again. It also stops while tainted, or while dead
        // or arrested unless the case is HAUNTED.
        if (trigerred || tainted || (((case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) == false) && (dead || arrested)))) { return _board; }//one use per game

        // Set before the alignment checks, so an arrest of an evil role still uses up the one
        // chance.
        trigerred = true;
        // Finds the arrested role in the roles currently on the board by address.
        RoleData roll_in_play = CaseHelper.getRolesInPlay(_board)[_arrested_address];

        // A role that shows as evil protects the player.
        if (roll_in_play.getVisualAlignment() == Alignments.EVIL) { return _board; }//no change for evil roles
        // A role that is truly evil also protects the player, even when it shows as good. Only a
        // role that is neither visually nor truly evil bankrupts the player.
        if (roll_in_play.getTrueAlignment() == Alignments.EVIL) { return _board; }//fail if bluffing evil

        // Spends the full current chip count, leaving zero.
        casino_case.spendChips(casino_case.chips);//bankrupt

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    #endregion
    #region save and load

    public override string getUniqueSaveData()
    {
        // Matches the single-character check in the load constructor.
        return trigerred ? "t" : "f";
    }

    #endregion
}
/// <summary>
/// When cards are discarded, each discarded card's value may name an address whose role this host
/// kills, costing chips per kill.
/// </summary>
public class ViolentHost : CasinoRoleData
{
    #region constants

    /// <summary>
    /// Serves both as the chips charged per kill and as the highest card value that can lead to a
    /// kill; addresses above 10 are never targeted.
    /// </summary>
    private const int kill_cost = 10;

    #endregion
    #region local data

    /// <summary>
    /// Addresses killed by this host, used by the truth string and hover focus.
    /// </summary>
    private System.Collections.Generic.List<int> killed = new System.Collections.Generic.List<int>();

    #endregion

    public ViolentHost(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        #region parse unique_data

        try
        {
            // Loads the killed list; on any parse error it logs and starts empty.
            killed = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Problem loading role {role}! ({_save.unique_data}) Error: {e}");
            killed = new System.Collections.Generic.List<int>();
        }

        #endregion
    }
    public ViolentHost(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    #region role properties

    public override Roles role { get { return Roles.VIOLENT_HOST; } }
    public override string english_name { get { return "Violent Host"; } }
    public override string english_description { get { return $"When a {TextHelper.toString(Keywords.CARD)} is discarded, I might {TextHelper.toString(Keywords.KILL)} the {TextHelper.toString(Keywords.ROLE)} " +
            $"at the {TextHelper.cardsValue} {TextHelper.toString(Keywords.ADDRESS)}. Every {TextHelper.toString(Keywords.KILL)} I make will cost you {kill_cost} {TextHelper.chips_with_link}. {TextHelper.iLieAndPretendNotInPlay}."; } }
    public override System.Collections.Generic.List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            System.Collections.Generic.List<(DescriptionType, string)> ret = new System.Collections.Generic.List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, $"I have a 50% chance to {TextHelper.toString(Keywords.KILL)} when a {TextHelper.toString(Keywords.CARD)} is discarded but I never {TextHelper.toString(Keywords.KILL)} {TextHelper.underlingOrTraitorRoles}."));
            ret.Add((DescriptionType.SPECIAL, $"Jack, Queen and King {TextHelper.cards} have no {TextHelper.toString(Keywords.CARD_VALUE)} so I will never {TextHelper.toString(Keywords.KILL)} when one is discarded."));
            return ret;
        }
    }
    public override string credits { get { return "QuietOtter"; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCardDrawnAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, System.Collections.Generic.List<CasinoCard> _discarded, System.Collections.Generic.List<CasinoCard> _new_cards)
    {
        // Stops when tainted, or when arrested or dead unless the case is HAUNTED.
        if (tainted || ((case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) == false) && (arrested || dead))) { return _board; }

        // Each discarded card is checked on its own, so one draw can cause several kills.
        foreach (CasinoCard c in _discarded)
        {
            int discard_value = c.value;

            // The roles map is fetched again for every card, inside the loop.
            System.Collections.Generic.Dictionary<int, RoleData> roles_in_play = CaseHelper.getRolesInPlay(_board);
            // A kill needs all of these: value at most 10, a role at that address, that role still
            // alive, not shown as underling or traitor, and random.Next(0, 2) returning 1 (0 or 1,
            // so half the time). For example, a discarded 7 may kill the live innocent at address
            // 7.
            if (discard_value <= kill_cost && roles_in_play.ContainsKey(discard_value) && roles_in_play[discard_value].getIsDead() == false && roles_in_play[discard_value].getVisualClassification().equalToAny
                (RoleClassifications.UNDERLING, RoleClassifications.TRAITOR) == false && random.Next(0, 2) == 1)//Magic 50% chance
            {
                // The kill is credited to this host, then 10 chips are spent and the address is
                // recorded.
                casino_case.killAddress(discard_value, ((RoleData)this).maybe());
                casino_case.spendChips(kill_cost);
                killed.Add(discard_value);
            }
        }

        return base.onCardDrawnAction(_board, _payload, _discarded, _new_cards);
    }

    #endregion
    #region information

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { return ""; }

    #endregion
    #region killer truth

    /// <summary>
    /// Lists every killed address ahead of the base truth text when there are any.
    /// </summary>
    public override string getTruthString()
    {
        return (killed.Count > 0 ? TextHelper.killedManyLocalised(killed) + "\n" : "") +
        base.getTruthString();
    }
    public override bool has_truth_hover_focus { get { return killed.Count > 0; } }
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Hover focuses on any role whose address is in the killed list.
        return _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());
    }

    #endregion
    #region save and load

    //no save data used as if we're saving the truth the host is dead
    public override string getUniqueSaveData() { return ""; }

    #endregion
}
/// <summary>
/// Hides the player's chip count while it is alive, unarrested and untainted; it shows a good
/// disguise drawn from suspected roles.
/// </summary>
public class Cashier : CasinoRoleData
{
    /// <summary>
    /// The same id is passed to hideChips and revealChips, so the reveal undoes this role's own
    /// hide.
    /// </summary>
    string hide_id { get { return $"#{role}"; } }

    public Cashier(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public Cashier(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

    #region role properties

    public override Roles role { get { return Roles.CASHIER; } }
    public override string english_name { get { return "Cashier"; } }
    public override string english_description { get { return $"While I am {TextHelper.toString(Keywords.ALIVE)} and {TextHelper.toString(Keywords.UNARRESTED)}, the number of {TextHelper.chips_with_link} you own is hidden. {TextHelper.iLieAndPretendSuspected}."; } }
    public override string credits { get { return "Lanternfish7"; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED); }

    #endregion
    #region information

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { return ""; }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, System.Collections.Generic.List<RoleData> _suspects)
    {
        // Hides again at each active round start.
        if (tainted || arrested || dead) { return _board; }

        casino_case.hideChips(hide_id);

        return base.onRoundStartAction(_board, _payload, _suspects);
    }
    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Its own arrest reveals the chips, unless it is tainted.
        if (_arrested_address != address || tainted) { return _board; }

        casino_case.revealChips(hide_id);

        return base.onArrestAction(_board, _payload, _arrested_address);
    }
    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        // Its own death reveals the chips too, unless it is tainted.
        if (_murdered_address != address || tainted) { return _board; }

        casino_case.revealChips(hide_id);

        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    #endregion
    #region save and load

    /// <summary>
    /// No state of its own to save.
    /// </summary>
    public override string getUniqueSaveData() { return ""; }

    #endregion
}
/// <summary>
/// Evil underling built directly on RoleData, not the casino base. It requires a card shuffler, and
/// force-closes it when the Cheat is arrested or killed.
/// </summary>
public class Cheat : RoleData
{
    public Cheat(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public Cheat(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

    #region role properties

    public override Roles role { get { return Roles.CHEAT; } }
    public override string english_name { get { return "Cheat"; } }
    public override string english_description { get { return $"{TextHelper.iLieAndPretendInPlay}. I add a {TextHelper.toString(LocationTypes.CARD_SHUFFLER)} to the {TextHelper.toString(Keywords.BOARD)}."; } }

    #endregion
    #region generation

    /// <summary>
    /// Requires a card shuffler location in play, with ALWAYS_IGNORE as its disguise constraint
    /// type.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() { return new RoleGenerationConstraints(new InPlayLocationGC(LocationTypes.CARD_SHUFFLER, DisguiseConstraintType.ALWAYS_IGNORE)); }
    /// <summary>
    /// Disguised as a good role that is in play.
    /// </summary>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.IN_PLAY); }

    #endregion
    #region information

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { return ""; }

    #endregion
    #region gameplay

    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // On its own untainted arrest, the card shuffler taken from the board's locations is cast
        // and force-closed.
        if (_arrested_address != address || tainted) { return _board; }

        ((CardShuffler)CaseHelper.getLocationsInPlay(_board)[LocationTypes.CARD_SHUFFLER]).forceCloseShuffler();

        return base.onArrestAction(_board, _payload, _arrested_address);
    }
    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        // On its own untainted death, the card shuffler is force-closed the same way.
        if (_murdered_address != address || tainted) { return _board; }

        ((CardShuffler)CaseHelper.getLocationsInPlay(_board)[LocationTypes.CARD_SHUFFLER]).forceCloseShuffler();

        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    #endregion
    #region cheats alignment

    /// <summary>
    /// Starts evil and classed as an underling; ViolentHost skips underlings, so it never kills a
    /// Cheat that shows this classification.
    /// </summary>
    protected override Alignments getStartingAlignment() { return Alignments.EVIL; }
    protected override RoleClassifications getStartingClassification() { return RoleClassifications.UNDERLING; }

    #endregion
    #region save and load

    /// <summary>
    /// No state of its own to save.
    /// </summary>
    public override string getUniqueSaveData() { return ""; }

    #endregion
}
