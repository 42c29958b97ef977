/*
 * Passive item that, once per case, gives one use back to the item in the slot directly to its
 * right whenever that item is used. Each time it does so, it has an even chance of destroying
 * itself. All of its behaviour runs from onItemUsed, when a neighbouring item's use is reported to
 * it.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;

namespace BackAlleyItems
{
    public class BundleOfString : BackAlleysItem
    {
        public BundleOfString(System.Random _rng, Int32 _usages = -1) : base(_rng, _usages) { }

        public override BackAlleysItemType type => BackAlleysItemType.BUNDLE_OF_STRING;

        public override BackAlleysItemColour colour => BackAlleysItemColour.MISCHEVIOUS;

        public override BackAlleysItemCost cost => BackAlleysItemCost.PRICEY;

        protected override System.String english_name => "Bundle of String";
        protected override System.String english_description => "Once per case, when a multi-use item to my right is used, it does not reduce it's usage. " +
                                                                 "Everytime this item triggers, it might be lost.";

        public override Int32 uses_per_case => 1;

        public override bool destroy_onced_used => false;

        public override bool is_active => false;

        public override void onItemUsed(System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleySlot _item_slot, BackAlleysCase _case)
        {
            // Ignores every item except the one at its own position plus (1, 0), and does nothing
            // once its single per-case use is spent.
            if (this.uses_remaining <= 0 || _item_slot.position != this.slot_reference.position + new UnityEngine.Vector2Int(1, 0))
            {
                return;
            }

            if (!_item_slot.is_full)
            {
                UnityEngine.Debug.LogError("Using an item that does not exist!!");
                return;
            }

            // Only neighbours whose remaining count is zero or more get a use back; a negative
            // count is left alone and costs this item nothing.
            if (_item_slot.item.value.uses_remaining >= 0)
            {
                _item_slot.item.value.increaseAvailableUsages(1);
                this.spendUse(1);

                // Next(0, 2) returns 0 or 1, so the slot is emptied on half of all triggers.
                if (this.random.Next(0, 2) == 1)
                {
                    this.slot_reference.destroyFilledItem();
                }
            }
        }

        protected override System.String getUniqueSaveData()
        {
            return "";
        }
    }
}
