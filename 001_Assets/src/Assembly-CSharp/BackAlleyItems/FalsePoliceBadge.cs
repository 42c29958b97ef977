/*
 * Passive item that cancels the reputation loss from arresting a good-aligned role and then
 * destroys itself. onArrest only raises a flag, and the later onHealthChange call acts on it, so
 * the arrest hook must run before the change it is meant to cancel.
 */
using GaldeRex;
using GaldeRex.Maybe;
using System;

namespace BackAlleyItems
{
    public class FalsePoliceBadge : BackAlleysItem
    {
        /// <summary>
        /// Set by onArrest and never cleared in this class, because the item removes itself when it
        /// fires.
        /// </summary>
        private bool triggering = false;

        public FalsePoliceBadge(System.Random _rng, Int32 _usages = -1) : base(_rng, _usages) { }

        public override BackAlleysItemType type => BackAlleysItemType.FALSE_POLICE_BADGE;

        public override BackAlleysItemColour colour => BackAlleysItemColour.BLACKMARKET;

        public override BackAlleysItemCost cost => BackAlleysItemCost.PRICEY;

        protected override System.String english_name => "False Police Badge";
        protected override System.String english_description => "The next time you " + TextHelper.toString(Keywords.ARREST) + " a " + TextHelper.goodRole + ", you do not lose any " + TextHelper.toString(Keywords.REPUTATION) + " and this item is lost.";

        public override bool is_active => false;

        public override void onArrest(System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, Int32 _arresting)
        {
            // _arresting indexes the roles in play, and that role's true alignment decides whether
            // the badge arms.
            if (CaseHelper.getRolesInPlay(_board)[_arresting].getTrueAlignment() == Alignments.GOOD)
            {
                this.triggering = true;
            }
        }

        public override Int32 onHealthChange(System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, Int32 _old_rep, Int32 _current_change)
        {
            // Returning 0 replaces the pending change with no change; when not armed, the base
            // class decides the value.
            if (this.triggering)
            {
                this.slot_reference.destroyFilledItem();
                // The slot is emptied first and then told that an item of this type was used.
                this.slot_reference.onItemUsed(this.type);
                return 0;
            }

            return base.onHealthChange(_board, _case, _old_rep, _current_change);
        }

        protected override System.String getUniqueSaveData()
        {
            return "";
        }
    }
}
