/*
 * Builds the row of quirk and clue icons for a case and links them for controller navigation.
 * setUp starts a coroutine that creates one visual per entry, 0.1 seconds apart, each sliding from
 * its slot plus animation_offset into place. Once all of them exist, is_set_up turns true and the
 * callback wires left and right links between neighbours and up and down links with the bottom
 * board slots. Each visual calls back here to show or hide the shared explanation panel and, for
 * quirks, to open the codex page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Codex;
using UnityEngine.UI;
using Quirks;
using GaldeRex.Coroutines;

namespace Visual
{
    public class CaseQuirkListVisualManager : MonoBehaviour
    {
        [SerializeField] private CaseQuirksVisualDataSO quirks_data = null;
        [SerializeField] private RoleVisualDataSO roles_data = null;

        [Header("References"), SerializeField] private RectTransform quirk_parents = null;
        [SerializeField] private CaseQuirkExplanation quirk_explanation = null;

        [Header("Prefabs"), SerializeField] private CaseQuirkVisual quirk_visual_prefab = null;
        [SerializeField] private CaseQuirkVisual clue_visual_prefab = null;

        [Header("Settings"), SerializeField] private Vector2 first_quirk_position = new Vector2(0, 0);
        [SerializeField] private Vector2 next_quirk_offset;
        [SerializeField] private Vector2 animation_offset;

        private List<CaseQuirkVisual> quirk_visuals = new List<CaseQuirkVisual>();

        private Codex.CodexMenu codex_menu = null;

        /// <summary>
        /// Stays false while the icons are still being created, which makes setUpSelectables a
        /// no-op until they are all done.
        /// </summary>
        public bool is_set_up { get; private set; } = false;

        /// <summary>
        /// Needs at least one board slot whenever quirks exist, because the first slot becomes
        /// every icon's up target.
        /// </summary>
        private void setUpSelectables(List<EmptySlot> _board_min)
        {
            if (!is_set_up)
                return;

            //If no quirks return!
            if (quirk_visuals.Count == 0)
                return;

            // For example, with three icons the first has no left link, the last has no right
            // link, and the middle one links to both.
            for (int i = 0; i < quirk_visuals.Count; i++)
            {
                quirk_visuals[i].setUpSelectables(i == 0 ? null : quirk_visuals[i - 1].getSelectable(), i == quirk_visuals.Count - 1 ? null : quirk_visuals[i + 1].getSelectable(), _board_min[0].getSelectable());
            }

            // Every bottom board slot navigates down to the first icon.
            _board_min.ForEach((_e)=>_e.setUpDownNavigation(quirk_visuals[0].getSelectable()));
        }

        /// <summary>
        /// Sets up the case quirk manager
        /// </summary>
        /// <param name="_codex"> Reference to the codex menu for opening codex menu</param>
        /// <param name="_quirks_clues"> The quirks and clues for this case.</param>
        /// <param name="_board_min"> The bottom of the board! Used for selecting with controller</param>
        public void setUp(CodexMenu _codex, List<Either<CaseQuirkData, Leads.Clue>> _quirks_clues, List<EmptySlot> _board_min) 
        {
            codex_menu = _codex;

            // Reset here so that navigation is not wired until the new animated set-up has
            // finished.
            is_set_up = false;

            CoroutineLibrary.addCallback(setUpAnimated(_quirks_clues), ()=> setUpSelectables(_board_min)).start(this);
        }

        private IEnumerator setUpAnimated(List<Either<CaseQuirkData, Leads.Clue>> _quirks_clues)
        {
            for (int i = 0; i < _quirks_clues.Count; i++)
            {
                // For example, index 2 sits at first_quirk_position plus twice next_quirk_offset
                // and starts animation_offset away from there.
                var pos = first_quirk_position + next_quirk_offset * i;
                quirk_visuals.Add(createQuirk(_quirks_clues[i], pos + animation_offset, pos));
                yield return CoroutineLibrary.wait(0.1f);
            }

            is_set_up = true;
        }
        private CaseQuirkVisual createQuirk(Either<CaseQuirkData, Leads.Clue> _quirk, Vector2 _starting_pos, Vector2 _target_pos) 
        {
            // Side a of the Either picks the quirk prefab and side b picks the clue prefab.
            CaseQuirkVisual quirk = Instantiate(_quirk.is_a ? quirk_visual_prefab : clue_visual_prefab, quirk_parents);
            (quirk.transform as RectTransform).anchoredPosition = _starting_pos;
            quirk.animateToPosition(_target_pos);

            if (_quirk.is_a)
            {
                quirk.setUp(_quirk.maybe_a.value, quirks_data[_quirk.maybe_a.value.quirk_type], explainQuirk, stopExplaining, openCodexForQuirk);
            }
            else 
            {
                // Only role clues have a set-up path. Other clue types log an error, but their
                // visual is still returned and added to the list.
                var role_clue = _quirk.maybe_b.value as Leads.RoleClue;
                if (role_clue != null)
                {
                    // Clue visuals get no codex callback.
                    quirk.setUp(_quirk.maybe_b.value, roles_data[role_clue.role_in_focus],role_clue.getIconColour(roles_data), explainQuirk, stopExplaining);
                }
                else
                    Debug.LogError($"No set up function made for clue type {_quirk.maybe_b.value.clue_type}!");
            }

            return quirk;
        }

        private void explainQuirk(CaseQuirkVisual _quirk)
        {
            quirk_explanation.explainText(_quirk, _quirk.explain_string);
        }

        private void stopExplaining(CaseQuirkVisual _quirk) 
        {
            quirk_explanation.tryClose(_quirk);
        }

        private void openCodexForQuirk(CaseQuirks _quirk) 
        {
            codex_menu.openPage(_quirk, true);
        }
    }
}
