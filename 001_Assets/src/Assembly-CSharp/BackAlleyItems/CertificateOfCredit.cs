/*
 * Active single-use item that restores 2 health to the case when its ability is used; it takes no
 * targets and reports itself exhausted once its uses reach zero.
 */
using GaldeRex;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;

namespace BackAlleyItems
{
    public class CertificateOfCredit : BackAlleysItem, IHaveAbility
    {
        private const Int32 starting_usages = 1;

        /// <summary>
        /// A count of -1 means none was given, so the certificate starts with 1 use; any other
        /// passed value is kept as it is.
        /// </summary>
        public CertificateOfCredit(System.Random _rng, Int32 _usages = -1) : base(_rng, _usages == -1 ? 1 : _usages) { }

        public override BackAlleysItemType type => BackAlleysItemType.CERTIFICATE_OF_CREDIT;

        public override BackAlleysItemColour colour => BackAlleysItemColour.LAWFUL;

        public override BackAlleysItemCost cost => BackAlleysItemCost.PRICEY;

        protected override System.String english_name => "Certificate of Credit";
        protected override System.String english_description => "Regain 2 " + TextHelper.toString(Keywords.HEALTH) + ". Has " + 1 + " use.";

        public override bool is_active => true;

        public bool abilityExhausted => this.uses_remaining <= 0;

        public Int32 numberTargets => 0;

        public System.String getAbilityPrompt()
        {
            return "";
        }

        public override void useItemAbility(System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Collections.Generic.List<AbilityData> _data, BackAlleysCase _case)
        {
            // Spending the use after healing makes abilityExhausted true, since 1 - 1 = 0.
            _case.addHealth(2);
            this.spendUse(1);
        }

        protected override System.String getUniqueSaveData()
        {
            return "";
        }
    }
}
