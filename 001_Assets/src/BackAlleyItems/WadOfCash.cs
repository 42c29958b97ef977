/*
 * Active item with three uses in total and no target; each use sets health to a random value from
 * 1 up to the case's max health.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using Random = System.Random;


namespace BackAlleyItems {
    public class WadOfCash : BackAlleysItem, IHaveAbility {

        private const int starting_usages = 3;
        
        /// <summary>
        /// -1 marks a new item, which starts with 3 uses; saved counts pass through unchanged.
        /// </summary>
        public WadOfCash(Random _rng, int _usages = -1) : base(_rng, _usages == -1 ? starting_usages : _usages) { }

        
        public override BackAlleysItemType type => BackAlleysItemType.WAD_OF_CASH;

        public override BackAlleysItemColour colour => BackAlleysItemColour.BLACKMARKET;

        public override BackAlleysItemCost cost => BackAlleysItemCost.PRICEY;

        protected override string english_name => "Wad of Cash";

        protected override string english_description => $"Randomise your {TextHelper.toString(Keywords.HEALTH)}. Has {starting_usages} use.";

        public override bool is_active => true;

        public bool abilityExhausted => uses_remaining <= 0;

        public int numberTargets => 0;


        public string getAbilityPrompt() => "";

        public override void useItemAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, BackAlleysCase _case) {
            // Next's upper bound is exclusive, so a max_health of 5 gives 1 to 5 inclusive; this
            // never sets health to 0.
            _case.setHealthExternally(random.Next(1, _case.max_health + 1));
            // Each activation spends one of the uses.
            spendUse(1);
        }

        protected override string getUniqueSaveData() => "";

    }

}
