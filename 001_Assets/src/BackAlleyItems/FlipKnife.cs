/*
 * Active item with no targets: using it kills one random role that is investigated, alive and not
 * arrested. It has one use per case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Random = System.Random;


namespace BackAlleyItems {

    
    public class FlipKnife : BackAlleysItem, IHaveAbility {

        public FlipKnife(Random _rng, int _usages = -1) : base(_rng, _usages) { }

        
        public override BackAlleysItemType type => BackAlleysItemType.FLIP_KNIFE;

        public override BackAlleysItemColour colour => BackAlleysItemColour.ILLEGAL;

        public override BackAlleysItemCost cost => BackAlleysItemCost.CHEAP;

        protected override string english_name => "Flip Knife";

        protected override string english_description => $"{TextHelper.asKeyword("Kill", Keywords.KILL)} a random {TextHelper.investigated}, {TextHelper.aliveAndNotArrested} {TextHelper.toString(Keywords.ROLE)}. Has {uses_per_case} use per Case.";

        public override bool is_active => true;

        public override int uses_per_case => 1;


        /// <summary>
        /// Exhausted once uses_remaining drops to zero or below.
        /// </summary>
        public bool abilityExhausted => uses_remaining <= 0;

        /// <summary>
        /// Zero targets means no role is picked, so useItemAbility does not read _data.
        /// </summary>
        public int numberTargets => 0;


        public string getAbilityPrompt() { return ""; }


        public override void useItemAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, BackAlleysCase _case) {
            // Only investigated roles that are neither dead nor arrested qualify.
            List<RoleData> eligible = CaseHelper.getRolesInPlay(_board).Values.Where(_r => _r.getIsInvestigated() && !_r.getIsDead() && !_r.getIsArrested()).ToList();
            // With no eligible role, nothing happens and the use is not spent.
            if (eligible.Count == 0) { return; }
            
            // Picks using the item's own random from the base class.
            RoleData random_role = eligible.getRandomElementFromList(random);
            // An empty Maybe is passed as the killer.
            _case.killAddress(random_role.getAddress(), new Maybe<RoleData>());
            spendUse(1);
        }

        protected override string getUniqueSaveData() => "";
    }

}
