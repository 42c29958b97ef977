/*
 * Edits how likely each lead event stamp is at different cases of a lead. The editor is a vertical
 * timeline of StampWeightTimelineElement blocks plus two fixed blocks labelled Last and Default.
 * Opening the menu calls setUpAnew with no vetoed types: this clears the timeline, sets up both
 * fixed blocks with their own extra vetoes, and positions everything. getProgressionData turns the
 * blocks into a map from case number to (event, odd) pairs, using key -1 for Last and key 0 for
 * Default.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using GaldeRex.UI;
using BraleRo;
using Leads;
using Localisation;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MainMenu
{
    public class StampWeightMenu : MenuBase, IAmLocalised
    {
        [Header("References")]
        [SerializeField]
        private RectTransform timeline_parent;
        [SerializeField]

        private StampWeightTimelineElement last_element;
        [SerializeField]
        private StampWeightTimelineElement default_element;
        [SerializeField]
        private RectTransform add_element_trans;
        [Header("Prefab")]

        [SerializeField]
        private StampWeightTimelineElement element_prefab;

        public List<StampWeightTimelineElement> timeline { get; private set; } = new List<StampWeightTimelineElement>();


        /// <summary>
        /// Each timeline block writes its list under every case in its inclusive range. For
        /// example, a range of 3-5 fills keys 3, 4 and 5 with the same list. Blocks later in the
        /// timeline overwrite earlier ones where ranges overlap.
        /// </summary>
        public Dictionary<int, List<(LeadEventBuilderData, int)>> getProgressionData()
        {
            var odds = new Dictionary<int, List<(LeadEventBuilderData, int)>>();

            // -1 = last
            odds[-1] = this.last_element.stamp_odds.Select(_s => (_s.event_data, _s.event_odd)).ToList();

            // 0 = default
            odds[0] = this.default_element.stamp_odds.Select(_s => (_s.event_data, _s.event_odd)).ToList();

            // Loop through elements.
            foreach (var element in this.timeline)
            {
                // Get the stamps set.
                var stamps = element.stamp_odds.Select(_s => (_s.event_data, _s.event_odd)).ToList();

                // For all cases in this range.
                for (int _case = element.range.min; _case <= element.range.max; _case++)
                {
                    // set the odds for this case.
                    odds[_case] = stamps;
                }
            }

            return odds;
        }


        protected override void onMenuOpening()
        {
            base.onMenuOpening();
            this.setUpAnew(new List<LeadEventType>());
        }

        public void setUpAnew(List<LeadEventType> _vetoed)
        {
            // Every earlier timeline block is removed, so the menu always reopens with only the
            // two fixed blocks.
            this.timeline.destroyAllSafe();

            // Create special timeline elements.
            this.last_element.setUpSpecial(LocalisationHelper.checkTranslation(this.localisation_asset, this.englishLast(), this.englishLast), _vetoed.copy().add(LeadEventType.PLUS_ONE_CASE, 1));
            // The Default block also vetoes INCREASE_BOARD_SIZE, in addition to PLUS_ONE_CASE.
            this.default_element.setUpSpecial(LocalisationHelper.checkTranslation(this.localisation_asset, this.englishDefault(), this.englishDefault), _vetoed.copy().add(LeadEventType.PLUS_ONE_CASE, LeadEventType.INCREASE_BOARD_SIZE));

            this.positionTimeline();
        }

        /// <summary>
        /// Stacks everything downward with a gap of 15: the timeline blocks, then the add button,
        /// then Last, then Default below Last. For example, blocks of height 160 and 320 sit at 0
        /// and -175, and the add button sits at -510. If the add button is 40 high, Last sits at
        /// -565.
        /// </summary>
        private void positionTimeline()
        {
            var y_pos = 0.0f;
            for (var i = 0; i < this.timeline.Count; i++)
            {
                this.timeline[i].rect_trans.anchoredPosition = new Vector2(this.timeline[i].rect_trans.anchoredPosition.x, -y_pos);
                y_pos += this.timeline[i].height + 15;

            }
            this.add_element_trans.anchoredPosition = new Vector2(this.add_element_trans.anchoredPosition.x, -y_pos);
            y_pos += this.add_element_trans.sizeDelta.y + 15;

            this.last_element.rect_trans.anchoredPosition = new Vector2(this.last_element.rect_trans.anchoredPosition.x, -y_pos);
            this.default_element.rect_trans.anchoredPosition = new Vector2(this.default_element.rect_trans.anchoredPosition.x, -y_pos - this.last_element.rect_trans.sizeDelta.y - 15);

        }


        #region Localisation

        string englishLast() { return "Last"; }
        string englishDefault() { return "Default"; }


        private AssetKey localisation_asset => LocalisationHelper.misc_asset;
        #endregion
    }
}
