/*
 * A single newspaper card. setUp moves the reputation marker to one of the configured x positions
 * and sets the headline and a gain or loss line. hide covers the marker with an overlay. The
 * change line uses the BraleRo translation when one is needed and found, and fixed English
 * otherwise.
 */
using BraleRo;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Visual
{
    public class Newspaper : MonoBehaviour, IAmLocalised
    {
        [Header("References")]
        [SerializeField] private RectTransform reputation_marker;
        [SerializeField] private TMP_Text headline_text, reputation_change_text;
        [SerializeField] private GameObject hidden_overlay;

        [Header("Settings")]
        [SerializeField] private List<float> marker_positions;

        public void setUp(int _reputation, string _headline, bool _gain)
        {
            // Reputation is clamped to 0 through 6, so marker_positions needs at least seven
            // entries; an input of 9 uses index 6.
            _reputation = Mathf.Clamp(_reputation, 0, 6);

            if (_reputation < 0) _reputation = 0;

            // Only x comes from the list; the marker keeps its current y.
            reputation_marker.localPosition = new Vector3(marker_positions[_reputation], reputation_marker.localPosition.y);

            headline_text.text = _headline;

            reputation_change_text.text = getReputationChangeText(_gain);
        }

        public void hide()
        {
            reputation_marker.gameObject.SetActive(false);
            hidden_overlay.gameObject.SetActive(true);
        }

        private string getReputationChangeText(bool _gain)
        {
            // If translation is needed but translate returns false, the method falls through to
            // the English text.
            if (BraleRoHandler.needs_translation)
            {
                if (BraleRoHandler.instance
                    .translate(localisation_asset, _gain ? loc_gain_key : loc_loss_key,
                    out string translation, true)) return translation;
            }

            if (!_gain) return lose_english;
            else return gain_english;
        }

        private string gain_english => "The famous detective gains reputation!";
        private string lose_english => "The famous detective loses reputation!";

        private string loc_gain_key => "Reputation [gain]";
        private string loc_loss_key => "Reputation [loss]";

        private AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
    }
}
