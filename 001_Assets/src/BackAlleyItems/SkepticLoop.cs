/*
 * Active item with three uses in total that reveals the classification of a picked role that is
 * not dead. The result is written to the pouch as localised info text built from the role's
 * address and visual classification.
 */
using System.Collections.Generic;
using UnityEngine;
using Localisation;
using GaldeRex.Maybe;
using Random = System.Random;


namespace BackAlleyItems {
    public class SkepticLoop : BackAlleysItem, IHaveRoleAbility {

        private const int starting_usages = 3;
        
        /// <summary>
        /// -1 marks a new item, which starts with 3 uses; any other value, such as a saved count,
        /// is kept.
        /// </summary>
        public SkepticLoop(Random _rng, int _usages = -1) : base(_rng, _usages == -1 ? starting_usages : _usages) { }

        
        public override BackAlleysItemType type => BackAlleysItemType.SKEPTIC_LOOP;

        public override BackAlleysItemColour colour => BackAlleysItemColour.MISCHEVIOUS;

        public override BackAlleysItemCost cost => BackAlleysItemCost.NORMAL;

        protected override string english_name => "Skeptic Loop";

        protected override string english_description => $"Pick a role. Learn their {TextHelper.toString(Keywords.CLASSIFICATION)}. Has {starting_usages} uses.";

        public override bool is_active => true;

        
        public bool abilityExhausted => uses_remaining <= 0;

        public int numberTargets => 1;

        public bool allowSelfTarget => false;


        public string getAbilityPrompt() => TextHelper.ab_selectRolesLocalised(1);


        /// <summary>
        /// Only dead roles are excluded; any living role can be picked, investigated or not.
        /// </summary>
        public bool validateTarget(RoleData _roll_candidate) => !_roll_candidate.getIsDead();


        public override void useItemAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, BackAlleysCase _case) {
            int address = ((AddressAbilityData) _data[0]).address;
            // Reports the visual classification, which is what the player is shown.
            _case.pouch.setItemInfo(getInfo(address, CaseHelper.getRolesInPlay(_board)[address].getVisualClassification()));
            spendUse(1);
        }

        protected override string getUniqueSaveData() => "";


        /// <summary>
        /// Translates loc_info_key with the address and classification as replacements, then lets
        /// checkOption resolve the option marker using TextHelper.getPrefixOption for that
        /// classification.
        /// </summary>
        private string getInfo(int _address, RoleClassifications _class) =>
            LocalisationHelper.checkOption(LocalisationHelper.checkTranslationWithReplace(localisation_asset, loc_info_key, () => englishInfo(_address.ToString(), TextHelper.toString(_class)), true, _address.ToString(), TextHelper.toString(_class)), TextHelper.getPrefixOption(_class));

        /// <summary>
        /// The doubled braces produce a literal "{#/n}" marker, e.g. address 4 gives "#4 is a{#/n}
        /// " followed by the classification text.
        /// </summary>
        private string englishInfo(string _data_1, string _data_2) => $"#{_data_1} is a{{#/n}} {_data_2}";


        // localisation
        private string loc_info_key => $"{type} [info]";

        private string loc_ability_key => $"{type} [abi]";
    }

}
