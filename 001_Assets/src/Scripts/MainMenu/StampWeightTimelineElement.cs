/*
 * One block of the stamp timeline: it holds a range of case numbers and a stack of
 * StampOddVisualiser rows. Each row chooses a different event type that is not on the veto list.
 * setUp or setUpSpecial must run first to set the vetoes and create three rows; special blocks
 * show fixed text instead of an editable range. When a row changes type or is removed, every
 * dropdown is rebuilt from the types still unused, so no two rows can pick the same type. Rows
 * send removal requests to tryStampRemoval, which keeps a minimum number of rows and may remove
 * the whole block.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using Leads;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class StampWeightTimelineElement : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private RectTransform stamp_odds_parent;
        [SerializeField]
        private TMP_InputField range_input;
        [SerializeField]
        private UnityEngine.UI.Button add_stamp_button;

        [Header("Prefabs")]
        [SerializeField]
        private StampOddVisualiser odd_visualiser_prefab;

        /// <summary>
        /// Types in this list are never offered to any row in this block.
        /// </summary>
        private List<LeadEventType> vetoed = new List<LeadEventType>();

        System.Func<StampWeightTimelineElement, bool> try_remove_self;

        private CoroutineRunner add_shake_runner;


        public RectTransform rect_trans => this.transform as RectTransform;
        public float height => this.rect_trans.sizeDelta.y;
        public MinMaxInt range { get; private set; }
        public List<StampOddVisualiser> stamp_odds { get; private set; } = new List<StampOddVisualiser>();
        /// <summary>
        /// Only setUpSpecial sets this flag. It locks the range field and raises the minimum row
        /// count from one to three.
        /// </summary>
        public bool is_special { get; private set; }

        public void setUp(List<LeadEventType> _vetoed)
        {
            this.vetoed = _vetoed;

            // Rows are created one at a time, and each new row takes the first unused type. As a
            // result, the three rows start with three different types.
            for(int i = 0; i < 3; i++)
            {
                createNewStampOdd(new List<LeadEventType>());
            }

            this.resetStampDropdowns();
        }

        public void setUpSpecial(string _special_text, List<LeadEventType> _vetoed)
        {
            this.is_special = true;

            this.range_input.SetTextWithoutNotify(_special_text);
            this.range_input.interactable = false;

            this.vetoed = _vetoed;
            // Existing rows are destroyed first, so calling this again resets the block to exactly
            // three rows.
            this.stamp_odds.destroyAllSafe();

            for (int i = 0; i < 3; i++)
            {
                createNewStampOdd(new List<LeadEventType>());
            }
            
            this.resetStampDropdowns();
        }

        private StampOddVisualiser createNewStampOdd(List<LeadEventType> _events)
        {
            if(_events.Count == 0)
            {
                _events = this.getAllAvailableEvents();
            }

            var new_odd = Instantiate(this.odd_visualiser_prefab, this.stamp_odds_parent);
            new_odd.setUp(this.getAllAvailableEvents(), this.onStampChange, this.tryStampRemoval);
            // Row i is placed at y = -i * 160 - 36. For example, the third row, with two rows
            // already present, sits at -356. The block's height then becomes count * 160, so three
            // rows give 480.
            new_odd.rect_trans.anchoredPosition = new Vector2(new_odd.rect_trans.anchoredPosition.x, -this.stamp_odds.Count * 160 - 36);
            this.stamp_odds.Add(new_odd);

            this.rect_trans.sizeDelta = new Vector2(this.rect_trans.sizeDelta.x, this.stamp_odds.Count * 160);

            return new_odd;
        }

        private List<LeadEventType> getAllAvailableEvents()
        {
            // A candidate type is kept only if it is not vetoed and no row in this block has
            // already chosen it.
            return new List<LeadEventType>().addAll((_et) => !this.vetoed.Contains(_et) && !this.stamp_odds.Any(_s => _s.event_type == _et));
        }




        /// <summary>
        /// "3-7" gives cases 3 to 7, and "4" gives 4 to 4. Text after a second dash is ignored.
        /// Input such as "x" or "-2" (which has an empty first part) throws, is logged, and leaves
        /// the previous range unchanged. Special blocks ignore all input.
        /// </summary>
        public void onRangeChange(string _input)
        {
            if(this.is_special) { return; }

            try
            {
                var split = _input.Split('-');
                if(split.Length == 1)
                {
                    var single = int.Parse(split[0]);
                    range = new MinMaxInt(single, single);
                }
                else
                {
                    this.range = new MinMaxInt(int.Parse(split[0]), int.Parse(split[1]));
                }
            }
            catch(Exception _e)
            {
                Debug.LogError(string.Format("Failed to parse range data {0}.\nError: {1}", _input, _e));
            }
        }

        public void onAddStamp()
        {
            // Check if there are any available spawn event types remaining.
            var remaining = this.getAllAvailableEvents();
            // When every type is taken or vetoed, the add button shakes instead of adding a row;
            // its coroutine runner is created on first use.
            if (remaining.Count == 0)
            {
                if (this.add_shake_runner == null)
                {
                    this.add_shake_runner = new CoroutineRunner(this);
                }
                this.add_shake_runner.run(CoroutineLibrary.shake(this.add_stamp_button.transform, 0.25f, 2.5f));
            }
            else
            {
                this.createNewStampOdd(remaining);
            }
        }

        private void onStampChange(StampOddVisualiser _stamp)
        {
            // Update all dropdowns.
            this.resetStampDropdowns();
        }

        /// <summary>
        /// A normal block removes the row if more than one remains. If only one row is left, it
        /// asks its owner to remove the whole block and destroys itself if allowed. A special block
        /// removes rows only while more than three remain. A true result tells the row to destroy
        /// its own object.
        /// </summary>
        private bool tryStampRemoval(StampOddVisualiser _stamp)
        {
            if(!this.is_special)
            {
                if(this.stamp_odds.Count > 1)
                {
                    this.onStampRemoval(_stamp);
                    return true;
                }
                else if (this.try_remove_self.Invoke(this))
                {
                    Destroy(this.gameObject);

                    // Don't bother with the below, since the object is destroyed anyway.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
            if(this.stamp_odds.Count > 3)
            {
                this.onStampRemoval(_stamp);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The row's object is destroyed by the row itself. Here the remaining rows are restacked
        /// with the same 160 spacing, the block shrinks, and the dropdowns are refreshed so the
        /// freed type can be chosen again.
        /// </summary>
        private void onStampRemoval(StampOddVisualiser _stamp)
        {
            this.stamp_odds.Remove(_stamp);

            for(int i = 0; i < this.stamp_odds.Count; i++)
            {
                this.stamp_odds[i].rect_trans.anchoredPosition = new Vector2(this.stamp_odds[i].rect_trans.anchoredPosition.x, -i * 160 -36);
            }

            this.rect_trans.sizeDelta = new Vector2(this.rect_trans.sizeDelta.x, this.stamp_odds.Count * 160);

            this.resetStampDropdowns();
        }

        /// <summary>
        /// Every row receives the same free-type list, and each row puts its own current type in
        /// front of it.
        /// </summary>
        private void resetStampDropdowns()
        {
            var av_ev = this.getAllAvailableEvents();
            this.stamp_odds.ForEach(_s => _s.resetDropdownOptions(av_ev));
        }




    }
}
