/*
 * One place on the pouch grid that may hold an item. Whenever an item is put here, through a
 * constructor, fillSlot or exchangeItem, its slot reference is pointed at this slot, so the item's
 * spendUse reports to this slot and can empty it. on_item_use passes those reports on to the
 * owner. A slot saves as its item's save string, or as "e" when empty.
 */
using System;
using GaldeRex.Maybe;
using UnityEngine;

public class BackAlleySlot
{
    /// <summary>
    /// Stands for an empty slot in save data. An item's save string starts with a number, so the
    /// two cannot be mixed up.
    /// </summary>
    public const string empty_slot_save_marker = "e";
    public readonly UnityEngine.Vector2Int position;
    private Action<BackAlleysItemType> on_item_use;

    public Maybe<BackAlleysItem> item
    {
        get;
        private set;
    }

    public bool is_full
    {
        get
        {
            return this.item.is_some;
        }
    }

    public BackAlleySlot(
        UnityEngine.Vector2Int _position,
        Action<BackAlleysItemType> _use_item)
    {
        position = _position;
        item = new Maybe<BackAlleysItem>();
        on_item_use = _use_item;
    }

    public BackAlleySlot(
        UnityEngine.Vector2Int _position,
        BackAlleysItem _item,
        Action<BackAlleysItemType> _use_item)
    {
        position = _position;
        item = _item.maybe();
        _item.setSlotReference(this);
        on_item_use = _use_item;
    }

    /// <summary>
    /// Rebuilds a slot from one saved entry. Any parse or construction error is logged and leaves
    /// the slot empty, so one bad entry does not stop the rest of the pouch from loading.
    /// </summary>
    public BackAlleySlot(
        string _save_data,
        UnityEngine.Vector2Int _position,
        System.Random _rng,
        Action<BackAlleysItemType> _use_item)
    {
        on_item_use = _use_item;
        position = _position;

        if(_save_data == empty_slot_save_marker)
        {
            item = new Maybe<BackAlleysItem>();
            return;
        }
        
        try
        {
            item = BackAlleysItem.load(_save_data, destroyFilledItem, _rng).maybe();
            item.value.setSlotReference(this);
        }
        catch(Exception e)
        {
            Debug.LogError($"Loading Failed! Item! ({_save_data})\nError: {e}");
            item = new Maybe<BackAlleysItem>();
        }
    }

    public void fillSlot(BackAlleysItem _item)
    {
        _item.setSlotReference(this);
        this.item = _item.maybe();
    }

    /// <summary>
    /// Puts the given content in, which may be empty, and returns what was there before.
    /// BackAlleysPouch.swapItems chains two of these calls.
    /// </summary>
    public Maybe<BackAlleysItem> exchangeItem(Maybe<BackAlleysItem> _item)
    {
        Maybe<BackAlleysItem> returning = this.item;
        this.item = _item;

        if(this.item.is_some)
        {
            this.item.value.setSlotReference(this);
        }

        return returning;
    }

    /// <summary>
    /// Only empties the slot; the item itself is not told. spendUse calls this when a one-off item
    /// runs out.
    /// </summary>
    public void destroyFilledItem()
    {
        this.item = new Maybe<BackAlleysItem>();
    }

    public void onItemUsed(BackAlleysItemType _item)
    {
        on_item_use.Invoke(_item);
    }

    public string toSaveData()
    {
        if(this.is_full)
        {
            return item.value.toSaveData();
        }
        else
        {
            return empty_slot_save_marker;
        }
    }
}
