/*
 * A four-slot item pouch laid out as a 2×2 grid keyed by (0,0), (1,0), (0,1) and (1,1), which are
 * slots 1 to 4 in that order. A pouch is built empty, copied from another pouch, or loaded from
 * save data. It sends case events to the item in each filled slot in slot order, and passes a
 * health change through those items one after another. Gaining an item goes through the
 * try_add_item callback, which picks a position and places the item through the continuation it is
 * handed. A list of info strings is kept next to the slots and saved with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class BackAlleysPouch
{
    public const char save_split_marker = '~';
    private Action<BackAlleysItemType> on_used;
    /// <summary>
    /// Gets the item, the forced flag, and a continuation to call with the chosen position, or with
    /// none to drop the item.
    /// </summary>
    private Action<BackAlleysItem, bool, System.Action<GaldeRex.Maybe.Maybe<Vector2Int>>> try_add_item;
    public Dictionary<UnityEngine.Vector2Int, BackAlleySlot> item_slots
    {
        get;
        private set;
    }

    /// <summary>
    /// Free-form info strings, addressed by the index that setItemInfo returns.
    /// </summary>
    public List<string> item_info { get; private set; } = new List<string>();
    public List<BackAlleysItem> waiting_to_be_added { get; private set; }

    /// <summary>
    /// Slot numbering runs along each row: 1 is (0,0), 2 is (1,0), 3 is (0,1), 4 is (1,1). Each
    /// getter reads the dictionary directly and throws if that key is missing.
    /// </summary>
    public BackAlleySlot item_slot_1 { get { return this.item_slots[new Vector2Int(0, 0)]; } }
    public BackAlleySlot item_slot_2 { get { return this.item_slots[new Vector2Int(1, 0)]; } }
    public BackAlleySlot item_slot_3 { get { return this.item_slots[new Vector2Int(0, 1)]; } }
    public BackAlleySlot item_slot_4 { get { return this.item_slots[new Vector2Int(1, 1)]; } }

    public BackAlleysPouch(
        Action<BackAlleysItemType> _use_item,
        Action<BackAlleysItem, bool, System.Action<GaldeRex.Maybe.Maybe<Vector2Int>>> _add_item)
    {
        on_used = _use_item;
        try_add_item = _add_item;
        setUpItemSlotsEmpty();
    }

    /// <summary>
    /// Builds new slots that report to this pouch's callback, but moves the same item instances
    /// into them. fillSlot points each item's slot reference at the new slot, so the source pouch's
    /// slots still hold those items while their use reports reach this copy.
    /// </summary>
    public BackAlleysPouch(
        BackAlleysPouch _pouch,
        Action<BackAlleysItemType> _use_item,
        Action<BackAlleysItem, bool, System.Action<GaldeRex.Maybe.Maybe<Vector2Int>>> _add_item)
    {
        on_used = _use_item;
        try_add_item = _add_item;
        item_slots = new Dictionary<Vector2Int, BackAlleySlot>();
        foreach(KeyValuePair<Vector2Int, BackAlleySlot> pair in _pouch.item_slots)
        {
            BackAlleySlot slot = new BackAlleySlot(pair.Key, on_used);
            if(pair.Value.is_full)
            {
                slot.fillSlot(pair.Value.item.value);
            }
            item_slots[pair.Key] = slot;
        }
        item_info = _pouch.item_info.copy();
    }

    public BackAlleysPouch(
        BackAlleyPouchSaveData _save_data,
        System.Random _rng,
        Action<BackAlleysItemType> _use_item,
        Action<BackAlleysItem, bool, System.Action<GaldeRex.Maybe.Maybe<Vector2Int>>> _add_item)
    {
        on_used = _use_item;
        try_add_item = _add_item;

        try
        {
            item_slots = new Dictionary<Vector2Int, BackAlleySlot>();

            // Save index i goes to (i % 2, i / 2): 0 to (0,0), 1 to (1,0), 2 to (0,1), 3 to (1,1),
            // the same order toSaveData writes.
            for(int i = 0; i < _save_data.item_slots.Count; i++)
            {
                Vector2Int slot_position = new Vector2Int(i % 2, i / 2);
                item_slots[slot_position] = new BackAlleySlot(
                    _save_data.item_slots[i],
                    slot_position,
                    _rng,
                    on_used);
            }

            this.item_info = _save_data.info.copy();
        }
        catch(Exception e)
        {
            Debug.LogError($"Loading Failed! Back Alleys Pouch! ({_save_data}) | Error: {e}");
            setUpItemSlotsEmpty();
            item_info = new List<string>();
        }
    }

    /// <summary>
    /// Always in slot order 1 to 4, so filled_slots, empty_slots and every event broadcast follow
    /// that order too.
    /// </summary>
    public List<BackAlleySlot> all_slots
    {
        get
        {
            List<BackAlleySlot> returning = new List<BackAlleySlot>();

            returning.Add(item_slot_1);
            returning.Add(item_slot_2);
            returning.Add(item_slot_3);
            returning.Add(item_slot_4);

            return returning;
        }
    }

    public List<BackAlleySlot> filled_slots
    {
        get
        {
            return all_slots.Where(_s => _s.is_full).ToList();
        }
    }

    public List<BackAlleySlot> empty_slots
    {
        get
        {
            return all_slots.Where(_s => !_s.is_full).ToList();
        }
    }

    public int nb_slots_filled
    {
        get
        {
            return this.filled_slots.Count;
        }
    }

    private void setUpItemSlotsEmpty()
    {
        Dictionary<UnityEngine.Vector2Int, BackAlleySlot> slots = new Dictionary<UnityEngine.Vector2Int, BackAlleySlot>();

        slots.Add(new Vector2Int(0, 0), new BackAlleySlot(new Vector2Int(0, 0), on_used));
        slots.Add(new Vector2Int(1, 0), new BackAlleySlot(new Vector2Int(1, 0), on_used));
        slots.Add(new Vector2Int(0, 1), new BackAlleySlot(new Vector2Int(0, 1), on_used));
        slots.Add(new Vector2Int(1, 1), new BackAlleySlot(new Vector2Int(1, 1), on_used));

        item_slots = slots;
    }

    /// <summary>
    /// Fills the first empty slot in slot order. With slots 1 and 2 filled, the new item goes to
    /// slot 3 at (0,1). When the pouch is full, it logs an error and returns false without changing
    /// anything.
    /// </summary>
    public bool fillNextItemSlot(BackAlleysItemType _item, System.Random _rng)
    {
        if(this.empty_slots.Count == 0)
        {
            Debug.LogError($"No available Slot to fill with item {_item}!");
            return false;
        }

        this.empty_slots[0].fillSlot(_item.createItem(_rng));
        return true;
    }

    /// <summary>
    /// Overwrites any item already there without calling it, and always returns true.
    /// </summary>
    public bool replaceItemSlot(UnityEngine.Vector2Int _slot, BackAlleysItemType _item, System.Random _rng)
    {
        item_slots[_slot].fillSlot(_item.createItem(_rng));

        return true;
    }

    public void swapItems(UnityEngine.Vector2Int _slot_1, UnityEngine.Vector2Int _slot_2)
    {
        // The inner call puts slot 1's item into slot 2 and returns slot 2's old item, which the
        // outer call puts into slot 1. This works when either slot is empty, and when both
        // positions are the same, nothing changes.
        this.item_slots[_slot_1].exchangeItem(this.item_slots[_slot_2].exchangeItem(this.item_slots[_slot_1].item));
    }

    public void gainItem(BackAlleysItemType _item, System.Random _rng, bool _forced_addition = false)
    {
        gainItem(_item.createItem(_rng), _forced_addition);
    }

    /// <summary>
    /// Placement is left to the callback. If it returns a position, the item there is removed first
    /// and the new item takes its place; if it returns none, the item is not added.
    /// </summary>
    public void gainItem(BackAlleysItem _item, bool _forced_addition = false)
    {
        try_add_item.Invoke(_item, _forced_addition, (GaldeRex.Maybe.Maybe<Vector2Int> _add) =>
        {
            if(!_add.is_some)
            {
                return;
            }
            
            if(this.item_slots[_add.value].is_full)
            {
                this.item_slots[_add.value].destroyFilledItem();
            }
    
            this.item_slots[_add.value].fillSlot(_item);
        });
    }

    /// <summary>
    /// Takes the item out of a random filled slot and returns it, or returns none when every slot
    /// is empty.
    /// </summary>
    public GaldeRex.Maybe.Maybe<BackAlleysItem> stealItem(System.Random _rng)
    {
        List<BackAlleySlot> filled = filled_slots;
        if(filled.Count == 0)
        {
            return new GaldeRex.Maybe.Maybe<BackAlleysItem>();
        }

        BackAlleySlot steal_from = filled.getRandomElementFromList(_rng);

        BackAlleysItem item = steal_from.item.value;
        steal_from.destroyFilledItem();
        
        return item.maybe();
    }

    public void onCaseBegin(Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case)
    {
        this.filled_slots.ForEach(_s => _s.item.value.onCaseBegin(_board, _case));
    }

    /// <summary>
    /// Every other filled item gets onItemUsed before the chosen item's ability runs, so those
    /// reactions see the board as it was before the ability. Returns false with a log when the
    /// chosen slot is empty.
    /// </summary>
    public bool tryUseAbility(UnityEngine.Vector2Int _slot, List<AbilityData> _data, Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case)
    {
        if(!this.item_slots[_slot].is_full)
        {
            Debug.LogError("Trying to use the ability of a none-existing item!");
            return false;
        }
        
        this.filled_slots.ForEach(_s =>
        {
            if(_s.position != _slot)
            {
                _s.item.value.onItemUsed(_board, this.item_slots[_slot], _case);
            }
        });

        this.item_slots[_slot].item.value.useItemAbility(_board, _data, _case);

        
        return true;
    }

    public int onHealthChange(Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, int _health, int _current_change)
    {
        // Each filled item, in slot order, gets the value returned by the one before it, starting
        // from _current_change. Given -3, if the first item returns -2, the second item sees -2.
        // With no items, -3 comes back unchanged. Every item is given the same _health.
        return this.filled_slots.Aggregate(_current_change, (_a, _s) => _s.item.value.onHealthChange(_board, _case, _health, _a));
    }

    public void onArrest(Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, int _arresting)
    {
        this.filled_slots.ForEach(_s => _s.item.value.onArrest(_board, _case, _arresting));
    }

    public void onCaseEnd(Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, bool _case_lost)
    {
        this.filled_slots.ForEach(_s => _s.item.value.onCaseEnd(_board, _case, _case_lost));
    }

    /// <summary>
    /// Returns the new string's position in the list: 0 for the first entry on an empty list.
    /// </summary>
    public int setItemInfo(string _info)
    {
        item_info.Add(_info);
        return item_info.Count - 1;
    }

    public BackAlleyPouchSaveData toSaveData()
    {
        // Written in slot order 1 to 4 so that the loading constructor's i % 2, i / 2 mapping puts
        // each entry back in its own slot.
        return new BackAlleyPouchSaveData(item_slot_1.toSaveData().makeListFromItem()
                                            .add(item_slot_2.toSaveData())
                                            .add(item_slot_3.toSaveData())
                                            .add(item_slot_4.toSaveData()),
                                        item_info.copy());
    }
}
