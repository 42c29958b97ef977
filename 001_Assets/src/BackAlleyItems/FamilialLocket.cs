/*
 * Passive lawful item that heals one point at the end of a won case, but only when the pouch holds
 * a single filled slot. It is used at most once per case and stays in the pouch afterwards.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;
using Random = System.Random;


namespace BackAlleyItems {
    public class FamilialLocket : BackAlleysItem {

        public FamilialLocket(Random _rng, int _usages = -1) : base(_rng, _usages) { }

        public override BackAlleysItemType type => BackAlleysItemType.FAMILIAL_LOCKET;

        public override BackAlleysItemColour colour => BackAlleysItemColour.LAWFUL;

        public override BackAlleysItemCost cost => BackAlleysItemCost.CHEAP;

        protected override string english_name => "Familial Locket";

        protected override string english_description => $"If all my other {TextHelper.pockets} are empty when solving a case, regain 1 {TextHelper.toString(Keywords.HEALTH)}.";
        
        public override int uses_per_case => 1;

        public override bool destroy_onced_used => false;

        public override bool is_active => false;
        

        public override void onCaseEnd(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, BackAlleysCase _case, bool _lost) {
            // A lost case skips both the heal and the base end-of-case handling.
            if (_lost) { return; }
            
            // Exactly one filled slot matches the description's "all my other pockets are empty"
            // when that slot is the locket's own.
            if (_case.pouch.nb_slots_filled == 1) {
                _case.addHealth(1);
                // Reports the use to the slot holding this item.
                slot_reference.onItemUsed(type);
            }
            
            base.onCaseEnd(_board, _case, _lost);
        }

        protected override string getUniqueSaveData() => "";
    }

}
