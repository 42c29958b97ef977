/*
 * Active single-use item that removes the disguise from one randomly chosen role that is
 * disguised, alive and not arrested, picked with the item's own random source. It takes no
 * targets, and a use is spent only when a role was actually revealed.
 */
using GaldeRex;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Linq;

namespace BackAlleyItems
{
    public class EvilMonocle : BackAlleysItem, IHaveAbility
    {
        private static int starting_usages = 1;

        /// <summary>
        /// -1 stands for no count given and becomes starting_usages, which is also the number
        /// quoted in the description.
        /// </summary>
        public EvilMonocle(System.Random _rng, Int32 _usages = -1) : base(_rng, _usages == -1 ? EvilMonocle.starting_usages : _usages) { }

        public override BackAlleysItemType type => BackAlleysItemType.EVIL_MONOCLE;

        public override BackAlleysItemColour colour => BackAlleysItemColour.ILLEGAL;

        public override BackAlleysItemCost cost => BackAlleysItemCost.NORMAL;

        protected override System.String english_name => "Evil Monocle";
        protected override System.String english_description => "" + TextHelper.asKeyword("Reveal", Keywords.REVEAL) + " a random " + TextHelper.aliveAndNotArrested + " "
                                                              + TextHelper.pretendingRole + ". Has " + EvilMonocle.starting_usages + " use.";

        public override bool is_active => true;

        public bool abilityExhausted => this.uses_remaining <= 0;

        public Int32 numberTargets => 0;

        public System.String getAbilityPrompt()
        {
            return "";
        }

        public override void useItemAbility(System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Collections.Generic.List<AbilityData> _data, BackAlleysCase _case)
        {
            var options = CaseHelper.getRolesInPlay(_board).Values.Where(_r => _r.getIsDisguised() && !_r.getIsDead() && !_r.getIsArrested()).ToList();
            // With no eligible role the method returns before spendUse, so the use is kept for a
            // later try.
            if (options.Count == 0)
            {
                return;
            }

            // Passing an empty Maybe as the new disguise is what reveals the role.
            options.getRandomElementFromList(this.random).setDisguise(new Maybe<RoleData>(), false);

            this.spendUse(1);
        }

        protected override System.String getUniqueSaveData()
        {
            return "";
        }
    }
}
