using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions;
using System;
using System.Globalization;
using GaldeRex.Maybe;
using LevelEditor;
using static LevelEditor.LevelEditorManager;
using static Roles;
using static CasinoCardInfo;
using static RoleClassifications;
using static StaticHelper;
using Quirks;
using static SteamHelper;
using GameStats;
using GaldeRex;
using GaldeRex.Extensions.Random;

/// <summary>
/// A case where investigations and arrests cost chips. Two face-up cards sit in the left and right
/// slots, and drawn holds the cards that have been dealt.
/// </summary>
public class CasinoCase : Case {
    #region --SET UP--
    /// <summary>
    /// These are shared by every casino case, so changing them changes costs in all cases.
    /// </summary>
    public static int base_investigation_cost = 2;
    public static int base_arrest_cost = 30;

    #region Properties

    /// <summary>
    /// Gets the left card
    /// </summary>
    public CasinoCard left_card { get; private set; }
    /// <summary>
    /// Gets the right card
    /// </summary>
    public CasinoCard right_card { get; private set; }
    /// <summary>
    /// Gets the amount of chips
    /// </summary>
    public int chips { get; private set; }
    /// <summary>
    /// Gets whether the chips are hidden or not
    /// </summary>
    public bool chips_hidden { get { return wants_chips_hidden != ""; } }
    /// <summary>
    /// Gets the cost multiplyer
    /// </summary>
    public float cost_multiplyer { get; private set; } = 1;
    /// <summary>
    /// Gets the cost of every investigation
    /// </summary>
    public int investigation_cost {
        get {
            // Mathf.RoundToInt rounds halves to even. A multiplier of 1.25 gives 2.5, which
            // becomes 2; a multiplier of 1.75 gives 3.5, which becomes 4.
            return Mathf.RoundToInt(base_investigation_cost * cost_multiplyer);
        }
    }
    /// <summary>
    /// Gets the cost of every arrest that arrests an innocent
    /// </summary>
    public int arrest_cost {
        get {
            // 30 × 1.5 = 45. 30 × 0.25 = 7.5, which rounds to 8.
            return Mathf.RoundToInt(base_arrest_cost * cost_multiplyer);
        }
    }
    /// <summary>
    /// Gets the case type
    /// </summary>
    public override CaseType case_type { get { return CaseType.CASINO; } }
    #endregion

    public List<CasinoCard> drawn = new List<CasinoCard>();
    /// <summary>
    /// Concatenated ids of everything hiding the chips. The chips stay hidden while this string is
    /// non-empty.
    /// </summary>
    string wants_chips_hidden = "";
    GameStats.CasinoCaseStats region_stats = new CasinoCaseStats();

    /// <summary>
    /// The full constructor
    /// </summary>
    /// <param name="_chips">The amount of chips the player should begin the case with</param>
    /// <param name="_chips_multi">The cost multiplier</param>
    /// <param name="_case_data">The case build data (read only)</param>
    /// <param name="_available_roles">The roles available for this case</param>
    public CasinoCase(int _chips, float _chips_multi, CaseBuildData _case_data, List<Roles> _available_roles) : base(_case_data) {
        chips = _chips;
        cost_multiplyer = _chips_multi;
        // Cards are dealt before the board is built.
        drawNewCards(true, true);
        createBoardAndStart(_available_roles, _case_data.case_quirks);
    }

    /// <summary>
    /// Creates a new casino case using an already set lead
    /// </summary>
    /// <param name="_lead">The lead that is used to generate the board</param>
    /// <param name="_chips">The amount of chips the player should begin the case with</param>
    /// <param name="_chips_multi">The cost multiplier</param>
    /// <param name="_diff">The difficulty of the case generated</param>
    /// <param name="_ratio_data">The ratio data used to build the case</param>
    public CasinoCase(Leads.Lead _lead, int _chips, float _chips_multi, float _diff, CaseRatioBuilderData _ratio_data) : base(_lead, _diff, _ratio_data) {
        chips = _chips;
        cost_multiplyer = _chips_multi;
        drawNewCards(true, true);
        createBoardAndStart(_lead, ratio_builder_data);
    }

    /// <summary>
    /// Creates a new casino case using a case save (also sets the board)
    /// </summary>
    /// <param name="_case">The casesave info to set up the case with</param>
    public CasinoCase(Save.CaseSave _case, Maybe<Leads.Lead> _current_lead) : base(_case, _current_lead) {
        try {
            // Field order is chips, multiplier, left card, right card, chips spent, chips gained,
            // then optional hider ids. It must match getUniqueSaveData. A save with only six
            // fields leaves the chips visible.
            string[] split = _case.unique_data.Split(',');
            chips = int.Parse(split[0]);
            // Invariant culture makes a multiplier saved as 1.5 read back the same on every
            // locale.
            cost_multiplyer = float.Parse(split[1], CultureInfo.InvariantCulture);
            left_card = CasinoCard.parse(split[2]);
            right_card = CasinoCard.parse(split[3]);
            region_stats.chips_spent = int.Parse(split[4]);
            region_stats.chips_gained = int.Parse(split[5]);
            if (split.Length > 6)
                wants_chips_hidden = split[6];
        } catch(Exception e) {
            // Any bad field resets to 50 chips, multiplier 1 and a fresh deal. Stats already
            // parsed before the failing field are kept.
            Debug.LogError($"Something went wrong trying to parse save data ('{_case.unique_data}')! \nError: {e}");
            chips = 50;
            cost_multiplyer = 1;
            drawNewCards(true, true);
        }
        onCaseLoadEnd();
    }


    /// <summary>
    /// Creates a case using all provided information
    /// </summary>
    /// <param name="_size">The address size of the case</param>
    /// <param name="_chips">The starting amount of chips</param>
    /// <param name="_cards">The preset cards that will be used</param>
    /// <param name="_suspect_list">The list of roles that can be used for the case</param>
    /// <param name="_board_roles">The list of roles and respective positions</param>
    /// <param name="_board_locations">The list of locations and respective positions</param>
    /// <param name="_tutorial">The tier of the tutorial</param>
    public CasinoCase(Vector2Int _size, int _chips, float _chips_multi, Maybe<(CasinoCard, CasinoCard)> _cards, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, List<CaseQuirks> _case_quirks = null) : base(_size, _suspect_list, _board_roles, _board_locations, _tutorial, _case_quirks) {
        chips = _chips;
        cost_multiplyer = _chips_multi;

        if (_cards.is_some) {
            left_card = _cards.value.Item1;
            right_card = _cards.value.Item2;
        } else {
            drawNewCards(true, true);
        }
        startFromPresetBoard();
    }

    /// <summary>
    /// Creates a case using limited information
    /// </summary>
    /// <param name="_size">The address size of the case</param>
    /// <param name="_chips">The starting amount of chips</param>
    /// <param name="_suspect_list">The list of roles that can be used for the case</param>
    /// <param name="_board_roles">The list of roles and respective positions</param>
    /// <param name="_board_locations">The list of locations and respective positions</param>
    /// <param name="_tutorial">The tier of the tutorial</param>
    public CasinoCase(Vector2Int _size, int _chips, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, List<CaseQuirks> _case_quirks = null) : this(_size, _chips, 1, new Maybe<(CasinoCard, CasinoCard)>(), _suspect_list, _board_roles, _board_locations, _tutorial, _case_quirks) {
        chips = _chips;
        cost_multiplyer = 1;
    }

    /// <summary>
    /// Creates a blank case to be used in the Level Editor
    /// </summary>
    /// <param name="_manager">The manager that is used to track roles / locations (but isn't used in this constructor)</param>
    /// <param name="_board_size">The size of the board (can be changed later with LevelEditorCase.resizeBoard)</param>
    public CasinoCase(LevelEditorManager _manager, Vector2Int _board_size) : base(_manager, _board_size) {
        chips = 50;
        cost_multiplyer = 1;
        drawNewCards(true, true);
    }

    /// <summary>
    /// Copy Constructor
    /// </summary>
    /// <param name="_editor_case">The case we want to copy</param>
    public CasinoCase(CasinoCase _editor_case) : base(_editor_case) {
        chips = _editor_case.chips;
        // The copy always starts with multiplier 1, whatever the source case had.
        cost_multiplyer = 1;
        left_card = _editor_case.left_card;
        right_card = _editor_case.right_card;
        startFromPresetBoard();
    }

    /// <summary>
    /// A constructor for making Random Casino Cases
    /// </summary>
    /// <param name="_chips">The amount of chips to start with</param>
    /// <param name="_chips_multi">The chip cost multiplier</param>
    /// <param name="_difficulty_01">The amount that represents the difficulty of the case [0,1]</param>
    /// <param name="_case_quirks">The list of all QUIRKS that are allowed for this case generation (NULL == all)</param>
    /// <param name="_forced_roles">The roles that are forcably added to the case (must have more than 0 things in it)</param>
    /// <param name="_forced_address_size">The forced size of the address [-1 == address is randomly generated via difficulty]</param>
    /// <param name="_forced_innocents">The forced amount of innocents [-1 == determined by difficulty]</param>
    /// <param name="_forced_meddlers">The forced amount of meddlers [-1 == determined by difficulty]</param>
    /// <param name="_forced_underlings">The forced amount of underlings [-1 == determined by difficulty]</param>
    /// <param name="_forced_traitors">The forced amount of traitors [-1 == determined by difficulty]</param>
    /// <param name="_remove_extra_suspects">Whether or not we should remove unused roles from the list of suspects</param>
    public CasinoCase(int _chips, float _chips_multi, float _difficulty_01, List<CaseQuirks> _case_quirks, List<Roles> _forced_roles, int _forced_address_size = -1, int _forced_innocents = -1, int _forced_meddlers = -1, int _forced_underlings = -1, int _forced_traitors = -1, bool _remove_extra_suspects = false) : base(new Vector2Int(4, 4), _difficulty_01, _forced_address_size, _forced_innocents, _forced_meddlers, _forced_underlings, _forced_traitors, _remove_extra_suspects) {
        chips = _chips;
        cost_multiplyer = _chips_multi;
        drawNewCards(true, true);
        createBoardAndStart(new List<Roles>(), _forced_roles, _case_quirks);
    }

    #endregion

    /// <summary>
    /// Built fresh on each call, so callers see chips and cards as they are at that moment.
    /// </summary>
    public override CaseActionPayload getPayload() {
        return new CasinoCaseActionPayload(chips, chips_hidden, cost_multiplyer, left_card, right_card);
    }

    #region Events - Investigate

    /// <summary>
    /// Called when a case investigates an address    (NOTE: Do NOT send an updated role data list from these functions. You will forget about the internal changes that happened with Investigate and Murder events)
    /// </summary>
    /// <param name="_address">The address that is investigated</param>
    protected override void onInvestigate(int _address, List<RoleData> _ordered_roles_for_event_calls) {
        // Base handling runs before any chips are spent.
        base.onInvestigate(_address, _ordered_roles_for_event_calls);
        int cost = investigation_cost;
        // Each casino role, or each role disguised as one, can change the running cost in event
        // order. The cost is floored at 0 after every step: base 2, then +3 gives 5, then -10
        // gives 0.
        for(int i = 0; i < _ordered_roles_for_event_calls.Count; ++i) {
            if (_ordered_roles_for_event_calls[i] is IAmCasinoRole r)
                cost = Mathf.Max(0, r.fetchInvistigationCost(_address, cost, board, getPayload() as CasinoCaseActionPayload));
            else if (_ordered_roles_for_event_calls[i].getIsDisguised() && _ordered_roles_for_event_calls[i].getDisguise().value is IAmCasinoRole r0)
                cost = Mathf.Max(0, r0.fetchInvistigationCost(_address, cost, board, getPayload() as CasinoCaseActionPayload));
        }
        spendChips(cost, _ordered_roles_for_event_calls);
    }

    #endregion

    #region Events - Arrest

    /// <summary>
    /// Called when an address has been arrested
    /// </summary>
    /// <param name="_arrested_role">The role that was arrested</param>
    /// <param name="_ordered_roles_for_event_calls">The case board sorted by priority for Event Calls</param>
    protected override void onArrest(RoleData _arrested_role, List<RoleData> _ordered_roles_for_event_calls) {
        // Arresting a truly good role starts at arrest_cost. Arresting an evil one starts at 0,
        // though roles can still raise the cost in the loop.
        int costs = _arrested_role.getTrueAlignment() == Alignments.GOOD ? arrest_cost : 0;
        for (int i = 0; i < _ordered_roles_for_event_calls.Count; ++i) {
            if (_ordered_roles_for_event_calls[i] is IAmCasinoRole r)
                costs = Mathf.Max(0, r.fetchArrestCost(_arrested_role.getAddress(), costs, board, getPayload() as CasinoCaseActionPayload));
            else if (_ordered_roles_for_event_calls[i].getIsDisguised() && _ordered_roles_for_event_calls[i].getDisguise().value is IAmCasinoRole r0)
                costs = Mathf.Max(0, r0.fetchArrestCost(_arrested_role.getAddress(), costs, board, getPayload() as CasinoCaseActionPayload));
        }
        spendChips(costs, _ordered_roles_for_event_calls);
    }

    #endregion

    #region Case Functions

    /// <summary>
    /// Overwrites chips directly, with no stats or events.
    /// </summary>
    public void updateChipsFromRegion(_dep_CasinoRegionState _casino_region) {
        chips = _casino_region.chips;
    }

    /// <summary>
    /// Changes chips and the spent stat only. It adds no achievement stat and fires no events.
    /// </summary>
    public void spendChipsSilent(int _to_remove) {
        // Chips never drop below 0, but the full amount still counts as spent. With 5 chips,
        // spending 30 leaves 0 and adds 30 to spent.
        chips = Mathf.Max(chips - _to_remove, 0);
        region_stats.chips_spent += _to_remove;
    }

    public void spendChips(int _to_remove) {
        spendChips(_to_remove, CaseHelper.getOrderdRolesForEventCalls(board));
    }

    public void spendChips(int _to_remove, List<RoleData> _ordered_roles_for_event_calls, bool _silent = false) {
        chips = Mathf.Max(chips - _to_remove, 0);
        region_stats.chips_spent += _to_remove;
        // Silent spends still count toward the achievement stat; only role and quirk events are
        // skipped.
        addToStats(AchiementStats.CHIPS_SPENT, _to_remove, true);
        if (_silent)
            return;
        // A spend is reported as a negative difference and a gain as a positive one.
        onMoneySpent(-_to_remove, _ordered_roles_for_event_calls);
    }

    public void gainChipsSilent(int _to_add) {
        // Chips have no upper cap.
        chips += _to_add;
        region_stats.chips_gained += _to_add;
    }

    public void gainChips(int _to_add) {
        gainChips(_to_add, CaseHelper.getOrderdRolesForEventCalls(board));
    }

    public void gainChips(int _to_add, List<RoleData> _ordered_roles_for_event_calls, bool _silent = false) {
        chips += _to_add;
        region_stats.chips_gained += _to_add;
        if (_silent)
            return;
        onMoneySpent(_to_add, _ordered_roles_for_event_calls);
    }

    /// <summary>
    /// Ids are appended, so an id added twice is still cleared by a single reveal. Ids must not
    /// contain commas, or only the part before the first comma survives a save and reload.
    /// </summary>
    public void hideChips(string _hider_id) {
        wants_chips_hidden += _hider_id;
    }

    /// <summary>
    /// Replace removes every occurrence of the id. An empty id throws from string.Replace.
    /// </summary>
    public void revealChips(string _hider_id) {
        wants_chips_hidden = wants_chips_hidden.Replace(_hider_id, "");
    }

    void onMoneySpent(int _money_diff, List<RoleData> _ordered_roles_for_event_calls) {
        // Roles are called in event order, before quirks.
        callRoleFunction<IAmCasinoRole>(_ordered_roles_for_event_calls, (_c, _b) => {
            return _c.onMoneySpent(_b, getPayload() as CasinoCaseActionPayload, _money_diff);
        });
        active_quirks.ForEach(_q => _q.onChipsSpent(this, _money_diff, random));
    }

    #region Cards
    /// <summary>
    /// Draws new cards of any suit
    /// </summary>
    /// <returns></returns>
    List<CasinoCard> drawCards(bool _left_card = true, bool _right_card = true) {
        return drawCards(new Maybe<Suit>(), _left_card, _right_card);
    }

    /// <summary>
    /// Draws new cards of the given suit
    /// </summary>
    /// <param name="_suit">The suit to draw</param>
    /// <param name="_left_card">Whether to switch the first card</param>
    /// <param name="_right_card">Whether to switch the second card</param>
    /// <returns>The changed card</returns>
    List<CasinoCard> drawCards(Suit _suit, bool _left_card = true, bool _right_card = true) {
        return drawCards(_suit.maybe(), _left_card, _right_card);
    }

    /// <summary>
    /// Draws cards based on the 2 bools. If _draw_suit is not none then it forces a the drawn card to be of that suit
    /// </summary>
    /// <param name="_draw_suit">The suit to force. If none then no suit is forced</param>
    /// <param name="_left_card">Whether or not to give a new left card</param>
    /// <param name="_right_card">Whether or not to give a new right card</param>
    /// <returns>A list of 0, 1, or 2 cards that were changed. It will always return in (old, new) order</returns>
    List<CasinoCard> drawCards(Maybe<Suit> _draw_suit, bool _left_card = true, bool _right_card = true) {
        List<CasinoCard> old_cards = new List<CasinoCard>();
        List<CasinoCard> new_cards = new List<CasinoCard>();
        // The pool comes from drawn, filtered by suit when a suit is forced.
        List<CasinoCard> available = drawn.getCards(_draw_suit);

        if (_left_card) {
            available = checkCards(available, _draw_suit);
            CasinoCard new_left = available.getRandomElementFromList(random);
            // When both cards are drawn, the new left card is removed from the pool so the right
            // card cannot be the same one.
            if (_right_card)
                available.Remove(new_left);
            drawn.Add(new_left);
            // An old card is collected only when its slot was filled, so the first deal reports no
            // discards.
            if (left_card != null)
                old_cards.Add(left_card);
            left_card = new_left;
            new_cards.Add(new_left);
        }

        if (_right_card) {
            available = checkCards(available, _draw_suit);
            CasinoCard new_right = available.getRandomElementFromList(random);
            drawn.Add(new_right);
            if (right_card != null)
                old_cards.Add(right_card);
            right_card = new_right;
            new_cards.Add(new_right);
        }
        // Listeners fire once per call, with both lists in [left, right] order.
        onCardDrawn(old_cards, new_cards);
        return new_cards;
    }

    /// <summary>
    /// Checks all provided cards to see if any are left. If not then it resets drawn then re-checks to draw random cards. The returned list has at most 1 element if this happens
    /// </summary>
    /// <param name="_cards">The cards to check. This list will be reset to only contain the current cards of the suit if run out</param>
    /// <param name="_draw_suit">The suit to draw</param>
    /// <returns></returns>
    List<CasinoCard> checkCards(List<CasinoCard> _cards, Maybe<Suit> _draw_suit) {
        if (_cards.Count == 0) {
            // If a forced suit has nothing left, the pool first falls back to drawn.getCards()
            // with no suit filter.
            if (_draw_suit.is_some)
                _cards = drawn.getCards();
            if (_cards.Count == 0) {
                // Only when that is also empty is drawn reset, keeping the two cards currently in
                // the slots.
                drawn.Clear();
                drawn.Add(left_card);
                drawn.Add(right_card);
                _cards = drawn.getCards(_draw_suit);
            }
        }
        return _cards;
    }

    public List<CasinoCard> drawNewCards(Maybe<Suit> _suit, bool _left_card = true, bool _right_card = true) {
        return drawCards(_suit, _left_card, _right_card);
    }

    public List<CasinoCard> drawNewCards(Suit _suit, bool _left_card = true, bool _right_card = true) {
        return drawCards(_suit, _left_card, _right_card);
    }

    public List<CasinoCard> drawNewCards(bool _left_card = true, bool _right_card = true) {
        return drawCards(_left_card, _right_card);
    }

    /// <summary>
    /// Replaces the card with a new card of the given suit
    /// </summary>
    /// <param name="_card">The card to replace</param>
    /// <param name="_suit">The suit to roll</param>
    /// <returns></returns>
    public Maybe<CasinoCard> replaceCard(CasinoCard _card, Suit _suit) {
        return replaceCard(_card, _suit.maybe());
    }

    /// <summary>
    /// Replaces the card with a new card of random suits
    /// </summary>
    /// <param name="_card">The card to replace</param>
    /// <returns></returns>
    public Maybe<CasinoCard> replaceCard(CasinoCard _card) {
        return replaceCard(_card, new Maybe<Suit>());
    }

    /// <summary>
    /// Replaces the card with a new card of the given suit
    /// </summary>
    /// <param name="_card">The card to replace</param>
    /// <param name="_suit">The suit to roll</param>
    /// <returns></returns>
    public Maybe<CasinoCard> replaceCard(CasinoCard _card, Maybe<Suit> _suit) {
        // The left slot is checked first, so if both slots hold the same card only the left one is
        // replaced. A card in neither slot is logged and returns none.
        if (left_card == _card)
            return drawNewCards(_suit, true, false).firstIfSome(_c => true);
        else if (right_card == _card)
            return drawNewCards(_suit, false, true).firstIfSome(_c => true);
        Debug.LogError($"Could not replace card {_card} as it is not part of the 2 drawn cards!");
        return new Maybe<CasinoCard>();
    }

    /// <summary>
    /// Fires when a new card is drawn / created
    /// </summary>
    void onCardDrawn(List<CasinoCard> _discarded, List<CasinoCard> _new_cards) {
        onCardDrawn(_discarded, _new_cards, CaseHelper.getOrderdRolesForEventCalls(board));
    }

    /// <summary>
    /// Fires when a new card is drawn / created
    /// </summary>
    /// <param name="_discarded">The old cards (if replace). Ordered ['left', 'right']</param>
    /// <param name="_new_cards">The new cards ordered Ordered ['left', 'right']</param>
    /// <param name="_ordered_roles_for_event_calls">The case board sorted by priority for Event Calls</param>
    void onCardDrawn(List<CasinoCard> _discarded, List<CasinoCard> _new_cards, List<RoleData> _ordered_roles_for_event_calls) {
        callRoleFunction<IAmCasinoRole>(_ordered_roles_for_event_calls, (_c, _b) => {
            return _c.onCardDrawn(_b, getPayload() as CasinoCaseActionPayload, _discarded, _new_cards);
        });
        active_quirks.ForEach(_q => _q.onCardChange(board, this, _discarded, _new_cards, random));

        // This runs after every draw, so it fires whenever both slots show value 1.
        if (shouldCheckFor(Achiements.POCKET_ROCKETS) && left_card.value == 1 && right_card.value == 1) {
            tryAchieve(Achiements.POCKET_ROCKETS);
        }
    }

    #endregion

    protected override CaseSnapshot generateCaseSnapshot(bool _silent = false) {
        // Silent snapshots use the true ratio and the real suspect list. Other snapshots use the
        // public ratio and the visual suspect list.
        if (_silent)
            return new CasinoCaseSnapshot(getPayload() as CasinoCaseActionPayload, case_solved, classification_ratio, suspect_list, suspect_list, board);
        else
            return new CasinoCaseSnapshot(getPayload() as CasinoCaseActionPayload, case_solved, public_classification_ratio, visual_suspect_list, suspect_list, board);
    }

    /// <summary>
    /// Checks for all achievements relating to the end of the day
    /// </summary>
    protected override void checkForAchievements(bool _won) {
        base.checkForAchievements(_won);
        if (!_won)
            return;

        // This needs strictly more than 400 chips on a win; exactly 400 does not count.
        if (chips > 400)
            tryAchieve(Achiements.MONEY_MAKER);
    }

    /// <summary>
    /// Passes the current RegionStats to the global GameStats class that will handle them for the region type
    /// </summary>
    protected override CaseStats setRegionStats() {
        // Returns the live stats object that this case keeps updating.
        return region_stats;
    }

    protected override string getUniqueSaveData() {
        // Field order must match the load constructor. The multiplier uses invariant culture so a
        // comma decimal cannot split into an extra field.
        return $"{chips},{cost_multiplyer.ToString(CultureInfo.InvariantCulture)},{CasinoCard.toData(left_card)},{CasinoCard.toData(right_card)},{region_stats.chips_spent},{region_stats.chips_gained},{wants_chips_hidden}";
    }

    public void setChipsFromLevelEditor(LevelEditorManager _manager, int _chips) {
        // Acts only when a manager is passed in; a null manager is silently ignored.
        if (_manager == null)
            return;
        chips = _chips;
    }

    public void setChipsFromCBCLead(Leads.CaseToCaseLead _cbc_lead, int _chips) {
        // Acts only when a lead is passed in; a null lead is silently ignored.
        if (_cbc_lead == null)
            return;
        chips = _chips;
    }
    #endregion
}
