/*
 * Runs a back alley case that tracks health and owns a pouch of items. Every constructor builds a
 * pouch wired to onItemUsed and onItemAdded, then builds or loads the board before calling
 * pouch.onCaseBegin. Arrests, case end and health changes all pass through the pouch first. Item
 * use and swaps are delegated to the pouch and answered with a fresh snapshot. A case's health,
 * pouch and item use counts are written as JSON unique save data and read back by the save
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GaldeRex.Extensions;
using GaldeRex.Maybe;
using UnityEngine;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

public class BackAlleysCase : Case
{
    // -- PROPERTIES & FIELDS --
    public static int default_max_health = 6;
    public override CaseType case_type => CaseType.BACK_ALLEYS;
    public int max_health { get; private set; }
    public int current_health { get; private set; }
    public BackAlleysPouch pouch { get; protected set; }
    /// <summary>
    /// Count of uses per item type; it is incremented by onItemUsed, saved with the case and handed
    /// to the region stats.
    /// </summary>
    Dictionary<BackAlleysItemType, int> items_used = new Dictionary<BackAlleysItemType, int>();

    /// <summary>
    /// Set by setUpAddNewItemCall; it must be set before the pouch reports an added item, since
    /// onItemAdded invokes it directly.
    /// </summary>
    Action<BackAlleysItem, bool, Func<Maybe<Vector2Int>, BackAlleysCaseSnapshot>> add_new_item_call;

    public BackAlleysCase (int _health, BackAlleysPouch _pouch, CaseBuildData _case_data, List<Roles> _available_roles) : base(_case_data)
    {
        max_health = default_max_health;
        current_health = _health;
        // A new pouch is built from _pouch with this case's callbacks, so item use and additions
        // are reported to this case.
        pouch = new BackAlleysPouch(_pouch, onItemUsed, onItemAdded);

        // The board must exist before onCaseBegin, which receives it.
        createBoardAndStart(_available_roles, _case_data.case_quirks);
        pouch.onCaseBegin(board, this);
    }

    public BackAlleysCase (Save.CaseSave _case, Maybe<Leads.Lead> _current_lead) : base(_case, _current_lead)
    {
        try
        {
            // Any failure while parsing or rebuilding from this data drops into the catch below.
            Save.BackAlleyCaseUniqueSaveData unique_data = JsonUtility.FromJson<Save.BackAlleyCaseUniqueSaveData>(_case.unique_data);

            current_health = unique_data.health;
            max_health = default_max_health;
            pouch = new BackAlleysPouch(unique_data.pouch, random, onItemUsed, onItemAdded);
            items_used = unique_data.items_used.toDictionary();
        }

        #region HideException
        catch (Exception e)
        #endregion
        {
            Debug.LogError($"Trying to parse in reputation and pouch failed! ({_case.unique_data}) Error below.\n{e}");
            // On failure the case continues with 1 health and a new empty pouch; items_used keeps
            // its initial dictionary because it is assigned last in the try.
            current_health = 1;
            max_health = default_max_health;
            pouch = new BackAlleysPouch(onItemUsed, onItemAdded);
        }

        // Only a case saved before it began gets the begin hook, so an already begun case does not
        // receive it a second time.
        if (!began) { pouch.onCaseBegin(board, this); }
    }

    public BackAlleysCase (int _health, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, Dictionary<RoleClassifications, int> _forced_ratio)
        : base(new Vector2Int(4, 4), _suspect_list, _board_roles, _board_locations, _tutorial, _forced_ratio)
    {
        max_health = default_max_health;
        current_health = _health;
        pouch = new BackAlleysPouch(onItemUsed, onItemAdded);

        startFromPresetBoard();
        pouch.onCaseBegin(board, this);
    }

    public BackAlleysCase(int _health, BackAlleysPouch _pouch, List<Roles> _suspect_list, List<RoleData> _board_roles, List<LocationData> _board_locations, Maybe<int> _tutorial, Dictionary<RoleClassifications, int> _forced_ratio)
        : base(new Vector2Int(4, 4), _suspect_list, _board_roles, _board_locations, _tutorial, _forced_ratio)
    {
        max_health = default_max_health;
        current_health = _health;

        pouch = new BackAlleysPouch(_pouch, onItemUsed, onItemAdded);
        startFromPresetBoard();
        pouch.onCaseBegin(board, this);
    }

    public BackAlleysCase (int _health, List<BackAlleysItemType> _items, float _difficulty_01, List<CaseQuirks> _case_quirks, List<Roles> _forced_roles, int _forced_address_size = -1, int _forced_innocents = -1, int _forced_meddlers = -1, int _forced_underlings = -1, int _forced_traitors = -1, bool _remove_extra_suspects = false)
        : base(new Vector2Int(4, 4), _difficulty_01, _forced_address_size, _forced_innocents, _forced_meddlers, _forced_underlings, _forced_traitors, _remove_extra_suspects)
    {
        current_health = _health;
        max_health = default_max_health;
        pouch = new BackAlleysPouch(onItemUsed, onItemAdded);

        // Items are placed one per call in list order before the board exists, so onCaseBegin
        // below sees them all.
        _items.ForEach(_i => pouch.fillNextItemSlot(_i, random));

        createBoardAndStart(new List<Roles>(), _forced_roles, _case_quirks);
        pouch.onCaseBegin(board, this);
    }

    // -- SAVE DATA --

    public override CaseActionPayload getPayload() => new BackAlleysCaseActionPayload(current_health, max_health, pouch);

    // -- LOGIC --

    protected override void onArrest(RoleData _arrested_role, List<RoleData> _ordered_roles_for_event_calls)
    {
        // The pouch is told of the arrest before any health is lost.
        pouch.onArrest(board, this, _arrested_role.getAddress());
        if (_arrested_role.getTrueAlignment() == Alignments.GOOD)
        {
            // Arresting a GOOD role costs one health directly, without the pouch's onHealthChange
            // hook and with no lower bound.
            current_health -= 1;
        }
    }

    public override CaseSnapshot onCaseOver(bool _won)
    {
        // The pouch receives true when the case was lost.
        pouch.onCaseEnd(board, this, !_won);
        return base.onCaseOver(_won);
    }

    int onHealthChange (int _change)
    {
        // The pouch returns the change it lets through, which may differ from _change.
        return pouch.onHealthChange(board, this, current_health, _change);
    }

    public void setHealthExternally (int _new_rep)
    {
        // Example with max 6: from 4, asking for 2 gives a change of -2 and health 2 if the pouch
        // passes it unchanged; asking for 9 gives +5, and 4+5 is clamped to 6.
        int change = _new_rep - current_health;
        current_health = Mathf.Min(current_health + onHealthChange(change), max_health);
    }

    public void addHealth (int _add)
    {
        current_health = Mathf.Min(current_health + onHealthChange(_add), max_health);
    }

    // -- ITEMS --

    /// <summary>
    /// Called when an item is used from the board.
    /// </summary>
    /// <param name="_item_slot">Slot of the used item</param>
    /// <param name="_data">The target data for the item</param>
    public CaseSnapshot itemAbility (Vector2Int _item_slot, List<AbilityData> _data)
    {
        pouch.tryUseAbility(_item_slot, _data, board, this);
        return snapshot();
    }

    public CaseSnapshot swapItems (Vector2Int _slot_1, Vector2Int _slot_2)
    {
        pouch.swapItems(_slot_1, _slot_2);
        return snapshot();
    }

    void onItemUsed (BackAlleysItemType _item)
    {
        // The first use of a type creates its entry with 1.
        items_used.increaseOrCreate(_item, 1);
    }

    /// <summary>
    /// Sets up the action for when a new item has been added. Sets the hook up for when new items are created.
    /// </summary>
    /// <param name="_try_add_item">Call this function to add a new item.</param>
    public void setUpAddNewItemCall ( Action<BackAlleysItem, bool, Func<Maybe<Vector2Int>, BackAlleysCaseSnapshot>> _try_add_item)
    {
        add_new_item_call = _try_add_item;
    }


    void onItemAdded (BackAlleysItem _item, bool _forced, Action<Maybe<Vector2Int>> _add_item)
    {
        // The caller gets a function that places the item at the chosen slot, or at none, and then
        // returns the updated snapshot.
        add_new_item_call.Invoke (_item, _forced, (Maybe<Vector2Int> _m) => { _add_item(_m); return snapshot() as BackAlleysCaseSnapshot;});
    }


    // -- UTIL --
    protected override CaseSnapshot generateCaseSnapshot(bool _silent = false)
    {
        // A silent snapshot uses the true classification ratio and suspect list instead of the
        // public and visual ones.
        return new BackAlleysCaseSnapshot(getPayload() as BackAlleysCaseActionPayload, case_solved, _silent ? classification_ratio : public_classification_ratio, _silent ? suspect_list : visual_suspect_list, suspect_list, board);
    }

    protected override GameStats.CaseStats setRegionStats()
    {
        return new GameStats.BackAlleyCaseStats()
        {
            items_used = items_used,
        };
    }

    protected override string getUniqueSaveData()
    {
        // max_health is not saved; loading restores it from default_max_health.
        return JsonUtility.ToJson(new Save.BackAlleyCaseUniqueSaveData(current_health, pouch.toSaveData(), items_used));
    }
}
