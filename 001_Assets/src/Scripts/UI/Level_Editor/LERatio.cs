/*
 * Shows the board's ratio of role classes and reports whether it meets the editor's minimum rule.
 * updateRatio writes the ratio string, then opens the error marker for the first class found
 * missing, or closes it when all is well. The returned bool tells the caller whether the board is
 * valid.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Localisation;
using BraleRo;

namespace LevelEditor
{
    public class LERatio : MonoBehaviour, IAmLocalised
    {
        #region References

        [SerializeField, Header("References")] private TMP_Text ratio_text;
        [SerializeField] private LEErrorMarker error_marker;

        #endregion

        #region Updates

        /// <summary>
        /// The dictionary must hold an entry for INNOCENT and for UNDERLING, since both are read by
        /// indexer. Innocents are checked first, so at most one error shows. With 0 innocents and 0
        /// underlings only the innocent message appears.
        /// </summary>
        public bool updateRatio(Dictionary<RoleClassifications, int> _ratio)
        {
            ratio_text.text = Visual.RatioVisualManager.getClassRatioString(_ratio, false);
            if (_ratio[RoleClassifications.INNOCENT] == 0)
            {
                setErrorWarning(LocalisationHelper.checkTranslationWithData(localisation_asset, loc_error_class_key,
                    englishClassMissingError, TextHelper.toStringPlain(RoleClassifications.INNOCENT)));
                return false;
            }
            if (_ratio[RoleClassifications.UNDERLING] == 0)
            {
                setErrorWarning(LocalisationHelper.checkTranslationWithData(localisation_asset, loc_error_class_key,
                    englishClassMissingError, TextHelper.toStringPlain(RoleClassifications.UNDERLING)));
                return false;
            }
            // Closing here clears a stale error once the board becomes valid again.
            error_marker.closeMenu();
            return true;            
        }

        /// <summary>
        /// English fallback, e.g. "Must have at least 1 Innocent on the board."
        /// </summary>
        private string englishClassMissingError(string _data) => "Must have at least 1 " + _data + " on the board.";

        private void setErrorWarning(string _error)
        {
            error_marker.openWithError(_error);
        }

        #endregion

        #region Localisation Handling

        private AssetKey localisation_asset => LocalisationHelper.misc_asset;
        private string loc_error_class_key => "LE_Ratio [er_class]";

        #endregion
    }
}
