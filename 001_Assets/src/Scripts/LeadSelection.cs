/*
 * Holds two UI components for picking a lead. LeadSelection shows a lead on its LeadFacade and
 * hands the facade's current lead to a stored callback when selected. It also sets its button's
 * navigation and highlight colours for controller or mouse input. LeadSelectionClueMarker shows a
 * clue's sprite, a numbered localised label and the clue text, and opens or closes a menu while
 * hovered.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using System;
using Localisation;
using UnityEngine;
using UnityEngine.UI;
using Localisation;

namespace LeadSelection
{
    public class LeadSelection : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private LeadFacade facade;
        [SerializeField]
        private Button facade_selection;
        [SerializeField]
        private Color selected_colour;

        private Action<Leads.Lead> on_selected = null;

        /// <summary>
        /// The callback is stored before the lead is shown. selectLead calls on_selected with no
        /// null check, so this must run before any selection.
        /// </summary>
        public void setUpSelection(Leads.Lead _lead, System.Random _rng, Action<Leads.Lead> _on_selected, string _region_name)
        {
            on_selected = _on_selected;
            facade.setCurrentLead(_lead, _region_name);
        }

        public void selectLead()
        {
            on_selected(facade.current_lead);
        }

        public Leads.Lead getLead()
        {
            return facade.current_lead;
        }

        public Selectable getSelectable()
        {
            return facade_selection;
        }

        public void setUpControllerSupport(bool _using_controller, Selectable _left_selectable, Selectable _right_selectable)
        {
            changeInput(_using_controller);
            facade_selection.setNavigationHorizontal(_left_selectable, _right_selectable);
        }

        public void changeInput(bool _using_controller)
        {
            // Button.colors returns a ColorBlock struct copy, so the copy is edited and then
            // assigned back; editing the copy alone changes nothing. With mouse input the selected
            // colour becomes white with zero alpha, and pressed always matches selected.
            var col_block = facade_selection.colors;

            col_block.selectedColor = _using_controller ? selected_colour : new Color(1, 1, 1, 0);
            col_block.pressedColor = col_block.selectedColor;

            facade_selection.colors = col_block;
        }
    }
}

namespace LeadSelection
{
    public class LeadSelectionClueMarker : MonoBehaviour, BraleRo.IAmLocalised
    {
        [Header("References")]
        [SerializeField]
        private Image image;
        [SerializeField]
        private Button button;
        [SerializeField]
        private MenuBase clue_menu;
        [SerializeField]
        private TMPro.TMP_Text clue_nb_text;
        [SerializeField]
        private TMPro.TMP_Text clue_text;

        private Lineup.LineupClue clue;
        public void setUp(Lineup.LineupClue _clue, int _nb, Sprite _clue_sprite)
        {
            image.sprite = _clue_sprite;
            image.SetNativeSize();

            clue = _clue;

            // The label comes from the misc localisation asset under the "CLUE #" key. englishClue
            // supplies the English form, so "3" becomes "CLUE #3".
            clue_nb_text.text = localisation_asset.checkTranslationWithData(loc_clue_key, englishClue, _nb);
            clue_text.text = _clue.clue_text;
        }

        public void onHover(bool _on)
        {
            if (_on)
            {
                clue_menu.openMenu();
            }
            else
            {
                clue_menu.closeMenu();
            }
        }

        #region Localisation

        private BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.misc_asset;
        private string loc_clue_key => "CLUE #";

        private string englishClue(string _d1)
        {
            return "CLUE #" + _d1;
        }

        #endregion Localisation
    }
}
