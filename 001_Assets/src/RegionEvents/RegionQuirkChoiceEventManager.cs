/*
 * Fills two quirk choice panels from the navigator's last actioned node, which must be a
 * quirk-addition node. That node supplies a pair of quirks. For each quirk, its data is created
 * and its name is coloured, bolded and resized above its description. The result goes to a
 * QuirkChoiceManager along with the quirk's icon and onChoice, and the panel opens by default.
 */
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using Nodes.Logic;
using Quirks;
using System.Collections.Generic;
using UnityEngine;

namespace RegionEvents
{
    public class RegionQuirkChoiceEventManager : RegionEventBaseManager
    {
        [SerializeField] private CaseQuirksVisualDataSO quirks_visuals;

        [Header("References")]
        [SerializeField] private QuirkChoiceManager quirk_choice_1;
        [SerializeField] private QuirkChoiceManager quirk_choice_2;

        public override void setUp(RegionDataGraphNavigator _navigator)
        {
            QuirkAdditionRegionNodeBase addition_node = _navigator.getLastActioned() as QuirkAdditionRegionNodeBase;
            // Any other node type makes the cast yield null, so setup logs an error and returns
            // with both panels left unset.
            if (addition_node == null) {
                Debug.LogError("Last actionned role is not SetsRoleNode!!! This is not allowed!!!");
                return;
            }

            (CaseQuirks, CaseQuirks) quirk_choice = addition_node.getChoice(_navigator, new List<CaseQuirks>());

            const int text_size_full_width = 150;

            // The two quirks are formatted the same way, and quirks_visuals indexed by the quirk
            // gives the icon sprite.
            Quirks.CaseQuirkData data_1 = CaseQuirkHelper.createQuirk(quirk_choice.Item1);
            quirk_choice_1.setUpChoice(quirks_visuals[quirk_choice.Item1], 
                data_1.name.colour(quirks_visuals.text_colour).bold().sizeRelative(text_size_full_width) + "\n" + 
                data_1.description_white,
                quirk_choice.Item1, onChoice);

            Quirks.CaseQuirkData data_2 = CaseQuirkHelper.createQuirk(quirk_choice.Item2);
            quirk_choice_2.setUpChoice(quirks_visuals[quirk_choice.Item2],
                data_2.name.colour(quirks_visuals.text_colour).bold().sizeRelative(text_size_full_width) + "\n" +
                data_2.description_white,
                quirk_choice.Item2, onChoice);
        }

        private void onChoice(CaseQuirks _quirk)
        {
        }
    }
}
