/*
 * Passive lawful item that stops one change from taking the value onHealthChange adjusts to 0 or
 * below, leaving it at 1 instead. It then destroys itself, so it triggers only once.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using Random = System.Random;


namespace BackAlleyItems {

    
    public class StabVest : BackAlleysItem {

        public StabVest(Random _rng, int _usages = -1) : base(_rng, _usages) { }

        
        public override BackAlleysItemType type => BackAlleysItemType.STAB_VEST;

        public override BackAlleysItemColour colour => BackAlleysItemColour.LAWFUL;

        public override BackAlleysItemCost cost => BackAlleysItemCost.EXPENSIVE;

        protected override string english_name => "Stab Vest";

        protected override string english_description => $"The first time your {TextHelper.toString(Keywords.REPUTATION)} would reach 0 or below, it becomes 1 instead and this item is lost.";

        public override bool is_active => false;

        public override int onHealthChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, int _old_rep, int _current_change) {
            // E.g. an old value of 2 with a change of -5 sums to -3 and triggers; returning 1 - 2
            // = -1 makes the new value 2 + -1 = 1.
            if (_old_rep + _current_change <= 0) {
                slot_reference.onItemUsed(type);
                // Removing the item from its slot is what limits it to a single rescue.
                slot_reference.destroyFilledItem();
                return 1 - _old_rep;
            }
            // Changes that stay above 0 go through the base handling.
            return base.onHealthChange(_board, _case, _old_rep, _current_change);
        }

        private string englishComment() => "Detective saved by Stab Vest!";

        protected override string getUniqueSaveData() => "";
        

        // Localisation
        private string loc_comment_key => $"{type} [cmnt]";
    }

}
