/*
 * Static lookups that turn item enums into objects and prices. createItem builds a fresh item of a
 * type, and fromSave rebuilds one with a stored use count; BackAlleysItem.load calls fromSave when
 * it reads a saved item. toPrice maps a cost tier to a min/max range, which
 * BackAlleysItem.random_price samples. Any enum value that has no case here throws, so each new
 * item type or cost tier needs an entry in the matching switch.
 */
using System;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public static class BackAlleysHelper
{
    /// <summary>
    /// An extension on the item type. Each case calls the item's constructor with only the random
    /// source, so the starting use count is left to that constructor. BackAlleysPouch uses this
    /// when it fills, replaces or gains an item by type.
    /// </summary>
    public static BackAlleysItem createItem(this BackAlleysItemType _item, System.Random _rng)
    {
        switch(_item)
        {
            case BackAlleysItemType.STAB_VEST :
                return new BackAlleyItems.StabVest(_rng);
            case BackAlleysItemType.FALSE_POLICE_BADGE :
                return new BackAlleyItems.FalsePoliceBadge(_rng);
            case BackAlleysItemType.BUNDLE_OF_STRING :
                return new BackAlleyItems.BundleOfString(_rng);
            case BackAlleysItemType.FAMILIAL_LOCKET :
                return new BackAlleyItems.FamilialLocket(_rng);
            case BackAlleysItemType.LIGHTER :
                return new BackAlleyItems.Lighter(_rng);
            case BackAlleysItemType.FLIP_KNIFE :
                return new BackAlleyItems.FlipKnife(_rng);
            case BackAlleysItemType.CERTIFICATE_OF_CREDIT :
                return new BackAlleyItems.CertificateOfCredit(_rng);
            case BackAlleysItemType.WAD_OF_CASH :
                return new BackAlleyItems.WadOfCash(_rng);
            case BackAlleysItemType.THREE_SHOT_REVOLVER :
                return new BackAlleyItems.ThreeShotRevolver(_rng);
            case BackAlleysItemType.EVIL_MONOCLE :
                return new BackAlleyItems.EvilMonocle(_rng);
            case BackAlleysItemType.SKEPTIC_LOOP :
                return new BackAlleyItems.SkepticLoop(_rng);
        }

        // Reached only for a type that has no case above. Every new BackAlleysItemType needs a
        // case both here and in fromSave.
        throw new System.NotImplementedException($"Item case: '{_item}' not implimented");
    }

    /// <summary>
    /// Rebuilds an item from fields already parsed out of save data, passing the stored
    /// remaining-use count to the two-argument constructor. Each type must stay in step with
    /// createItem.
    /// </summary>
    public static BackAlleysItem fromSave(BackAlleysItemType _item, int _uses, string _data, System.Random _rng)
    {
        switch(_item)
        {
            case BackAlleysItemType.STAB_VEST :
                return new BackAlleyItems.StabVest(_rng, _uses);
            case BackAlleysItemType.FALSE_POLICE_BADGE :
                return new BackAlleyItems.FalsePoliceBadge(_rng, _uses);
            case BackAlleysItemType.BUNDLE_OF_STRING :
                return new BackAlleyItems.BundleOfString(_rng, _uses);
            case BackAlleysItemType.FAMILIAL_LOCKET :
                return new BackAlleyItems.FamilialLocket(_rng, _uses);
            case BackAlleysItemType.LIGHTER :
                return new BackAlleyItems.Lighter(_rng, _uses);
            case BackAlleysItemType.FLIP_KNIFE :
                return new BackAlleyItems.FlipKnife(_rng, _uses);
            case BackAlleysItemType.CERTIFICATE_OF_CREDIT :
                return new BackAlleyItems.CertificateOfCredit(_rng, _uses);
            case BackAlleysItemType.WAD_OF_CASH :
                return new BackAlleyItems.WadOfCash(_rng, _uses);
            case BackAlleysItemType.THREE_SHOT_REVOLVER :
                return new BackAlleyItems.ThreeShotRevolver(_rng, _uses);
            case BackAlleysItemType.EVIL_MONOCLE :
                return new BackAlleyItems.EvilMonocle(_rng, _uses);
            case BackAlleysItemType.SKEPTIC_LOOP :
                return new BackAlleyItems.SkepticLoop(_rng, _uses);
        }

        // Throwing here lets BackAlleySlot's load constructor catch the error and leave the slot
        // empty instead.
        throw new System.NotImplementedException($"Item case: '{_item}' not implimented");
    }

    /// <summary>
    /// Each tier widens and rises, and neighbouring tiers overlap: CHEAP 8–13 and NORMAL 12–18
    /// share 12 and 13, so a price alone does not always show the tier.
    /// </summary>
    public static MinMaxInt toPrice(this BackAlleysItemCost _cost)
    {
        switch(_cost)
        {
            case BackAlleysItemCost.VERY_CHEAP:
                return new MinMaxInt(5, 9);
            case BackAlleysItemCost.CHEAP:
                return new MinMaxInt(8, 13);
            case BackAlleysItemCost.NORMAL:
                return new MinMaxInt(12, 18);
            case BackAlleysItemCost.PRICEY:
                return new MinMaxInt(17, 24);
            case BackAlleysItemCost.EXPENSIVE:
                return new MinMaxInt(22, 31);
            case BackAlleysItemCost.ULTRA_EXPENSIVE:
                return new MinMaxInt(29, 40);
        }

        // A new BackAlleysItemCost value needs a range here, or random_price throws for any item
        // of that cost.
        throw new ArgumentException($"No price set up for enum value {_cost}!");
    }
}
