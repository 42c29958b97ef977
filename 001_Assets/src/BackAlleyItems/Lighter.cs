/*
 * Active item that unobscures one picked role, once per case; only investigated, obscured roles
 * are valid targets.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using Random = System.Random;


namespace BackAlleyItems {
    public class Lighter : BackAlleysItem, IHaveRoleAbility {

        public Lighter(Random _rng, int _usages = -1) : base(_rng, _usages) { }

        
        public override BackAlleysItemType type => BackAlleysItemType.LIGHTER;

        public override BackAlleysItemColour colour => BackAlleysItemColour.MISCHEVIOUS;

        public override BackAlleysItemCost cost => BackAlleysItemCost.NORMAL;

        protected override string english_name => "Lighter";

        protected override string english_description => $"Pick a role. {TextHelper.unobscure} them. Has {uses_per_case} use per Case.";

        public override bool is_active => true;

        public override int uses_per_case => 1;


        public bool abilityExhausted => uses_remaining <= 0;

        public int numberTargets => 1;

        public bool allowSelfTarget => false;


        public string getAbilityPrompt() => "Pick a role.";


        /// <summary>
        /// Rules out roles that are not yet investigated or are already unobscured.
        /// </summary>
        public bool validateTarget(RoleData _roll_candidate) => _roll_candidate.getIsInvestigated() && _roll_candidate.getIsObscured();


        public override void useItemAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, BackAlleysCase _case) {
            // The single target arrives as the first AbilityData, cast to AddressAbilityData; any
            // other kind throws InvalidCastException. The address then indexes the roles in play.
            RoleData target = CaseHelper.getRolesInPlay(_board)[((AddressAbilityData) _data[0]).address];
            target.setObscured(false);
            // With one use per case, the item reports abilityExhausted after this call.
            spendUse(1);
        }
        
        protected override string getUniqueSaveData() => "";
    }
    
}
