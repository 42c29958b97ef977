/*
 * Active item with three uses in total that kills a picked role if that role shows evil alignment.
 * A use is spent whether or not the target dies.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using Random = System.Random;


namespace BackAlleyItems {
    public class ThreeShotRevolver : BackAlleysItem, IHaveRoleAbility {

        private const int starting_usages = 3;
        
        /// <summary>
        /// -1 marks a new item, which starts with 3 uses; saved counts pass through unchanged.
        /// </summary>
        public ThreeShotRevolver(Random _rng, int _usages = -1) : base(_rng, _usages == -1 ? starting_usages : _usages) { }

        
        public override BackAlleysItemType type => BackAlleysItemType.THREE_SHOT_REVOLVER;

        public override BackAlleysItemColour colour => BackAlleysItemColour.BLACKMARKET;

        public override BackAlleysItemCost cost => BackAlleysItemCost.EXPENSIVE;

        protected override string english_name => "Three Shot Revolver";

        protected override string english_description => $"Pick a role. If they are {TextHelper.toString(Alignments.EVIL)}, they {TextHelper.die}. Has {starting_usages} uses.";

        public override bool is_active => true;


        public bool abilityExhausted => uses_remaining <= 0;

        public int numberTargets => 1;

        public bool allowSelfTarget => false;



        public string getAbilityPrompt() => "Pick a role.";

        /// <summary>
        /// Only dead roles are excluded, so a pick can be spent on a role that is not evil.
        /// </summary>
        public bool validateTarget(RoleData _roll_candidate) => !_roll_candidate.getIsDead();

        public override void useItemAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, BackAlleysCase _case) {
            int target_addy = ((AddressAbilityData) _data[0]).address;
            // The check reads getVisualAlignment, the alignment the role currently shows.
            if (CaseHelper.getRolesInPlay(_board)[target_addy].getVisualAlignment() == Alignments.EVIL) {
                _case.killAddress(target_addy, new Maybe<RoleData>());
            }
            // Spent even when the target was not killed.
            spendUse(1);
        }

        protected override string getUniqueSaveData() => "";
    }

}
