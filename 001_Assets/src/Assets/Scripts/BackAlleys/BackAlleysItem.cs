/*
 * Base for every pouch item. Subclasses supply the type, colour, cost, English text and an
 * optional per-case use count. The base class keeps the remaining uses, reports use and removal to
 * the slot that holds it, localises the name and description from keys built from the type, and
 * saves itself as "type|uses|extra". The pouch calls the case hooks: onCaseBegin refills uses
 * before running the subclass hook, the other hooks do nothing by default, and onHealthChange
 * returns the change it is given so the pouch can pass the value from item to item.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public abstract class BackAlleysItem : BraleRo.IAmLocalised
{
    /// <summary>
    /// Separates the fields in an item's save string. load passes on only the third field, so
    /// unique data that itself contains '|' is cut off at its first one.
    /// </summary>
    public const char split_char = '|';
    public abstract BackAlleysItemType type { get; }
    public abstract BackAlleysItemColour colour { get; }
    public abstract BackAlleysItemCost cost { get; }
    protected BackAlleySlot slot_reference;
    protected System.Random random;

    protected abstract string english_name { get; }
    protected abstract string english_description { get; }

    public abstract bool is_active { get; }

    protected abstract string getUniqueSaveData();

    /// <summary>
    /// For example, "5|2|x" gives type value 5, 2 uses and data "x", and "5|2" gives empty data. A
    /// non-numeric field or fewer than two fields throws; BackAlleySlot catches that and leaves the
    /// slot empty.
    /// </summary>
    public static BackAlleysItem load(string _save_data, Action _remove, System.Random _rng)
    {
        string[] split = _save_data.Split(split_char);

        return BackAlleysHelper.fromSave((BackAlleysItemType)int.Parse(split[0]), int.Parse(split[1]), ((split.Length > 2) ? split[2] : ""), _rng);
    }

    /// <summary>
    /// -1 is the default for uses when no count is given, as in the single-argument path that
    /// createItem uses.
    /// </summary>
    public BackAlleysItem(System.Random _rng, int _usages = -1)
    {
        random = _rng;
        uses_remaining = _usages;
    }

    /// <summary>
    /// Must be called before spendUse, which reports through this reference. BackAlleySlot sets it
    /// whenever an item is placed in it.
    /// </summary>
    public void setSlotReference(BackAlleySlot _slot)
    {
        slot_reference = _slot;
    }

    public string name
    {
        get
        {
            // Looks up the key "{type} [name]" in the general case asset, and the lambda supplies
            // the English name as the fallback.
            return Localisation.LocalisationHelper.checkTranslation(
                localisation_asset,
                loc_name_key,
                () => { return english_name; },
                true);
        }
    }
    public string description
    {
        get
        {
            return Localisation.LocalisationHelper.checkTranslation(
                localisation_asset,
                loc_description_key,
                () => { return english_description; },
                true);
        }
    }
    /// <summary>
    /// True exactly when uses_per_case is the default -1. Items that have no per-case refill are
    /// removed when their uses run out; items that refill stay in the slot at zero.
    /// </summary>
    public virtual bool destroy_onced_used
    {
        get
        {
            return uses_per_case == -1;
        }
    }

    public virtual int uses_per_case
    {
        get { return -1; }
    }

    public int uses_remaining
    {
        get;
        private set;
    }

    /// <summary>
    /// Subtracts uses, then reports the item type through the slot to the pouch's callback. The
    /// item is removed only when the count lands exactly on zero: one use left and one spent
    /// empties a one-off item's slot.
    /// </summary>
    public void spendUse(int _usages = 1)
    {
        uses_remaining -= _usages;
        slot_reference.onItemUsed(type);

        if(uses_remaining == 0 && destroy_onced_used)
        {
            slot_reference.destroyFilledItem();
        }
    }

    public void increaseAvailableUsages(int _increase_by = 1)
    {
        uses_remaining += _increase_by;
    }

    /// <summary>
    /// Draws again on every read, so two reads can give different prices inside the cost tier's
    /// range.
    /// </summary>
    public int random_price
    {
        get
        {
            return BackAlleysHelper.toPrice(cost).get(random);
        }
    }

    public void onCaseBegin(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,  BackAlleysCase _case)
    {
        // Only a positive per-case count refills. With -1, uses_remaining carries over from
        // earlier cases.
        if(uses_per_case > 0)
        {
            uses_remaining = uses_per_case;
        }

        caseBegin(_board, _case);    
    }

    protected virtual void caseBegin(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,  BackAlleysCase _case)
    {
    }

    public virtual void onCaseEnd(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,  BackAlleysCase _case, bool _lost)
    {
    }

    public virtual void useItemAbility(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, BackAlleysCase _case)
    {
    }

    public virtual void onItemUsed(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleySlot _used_item_slot, BackAlleysCase _case)
    {
    }

    public virtual void onArrest(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,  BackAlleysCase _case, int _arresting)
    {
    }

    /// <summary>
    /// Gets the health value and the change computed so far, and returns the change to pass on. The
    /// default passes it through unchanged.
    /// </summary>
    public virtual int onHealthChange(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, int _old_rep, int _current_change)
    {
        return _current_change;
    }

    public string toSaveData()
    {
        // Writes the type as its integer value, so "5|2|" is written for type value 5 with 2 uses
        // and no extra data. This is the format that load reads back.
        return $"{(int)type}{split_char}{uses_remaining}{split_char}{getUniqueSaveData()}";
    }

    // Localisation
    protected BraleRo.AssetKey localisation_asset
    {
        get
        {
            return Localisation.LocalisationHelper.general_case_asset;
        }
    }

    private string loc_name_key
    {
        get
        {
            // For example, LIGHTER gives the key "LIGHTER [name]".
            return $"{type} [name]";
        }
    }

    private string loc_description_key
    {
        get
        {
            return $"{type} [desc]";
        }
    }
}
