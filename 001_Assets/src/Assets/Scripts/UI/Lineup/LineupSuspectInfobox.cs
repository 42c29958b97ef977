/*
 * Fills a suspect's info panel. The name is shown as given, the suspect number goes through
 * localisation with an English fallback, and age, height and gender are stacked on three lines of
 * one text field.
 */
using UnityEngine;
using BraleRo;
using Localisation;
using TMPro;

namespace Lineup
{
    public class LineupSuspectInfobox : MonoBehaviour, IAmLocalised
    {
        [SerializeField] private TMP_Text name_text = null;
        [SerializeField] private TMP_Text suspect_number_text = null;
        [SerializeField] private TMP_Text attribute_text = null;

        public void updateText(string _name, int _suspect_number, string _age, string _height, string _gender)
        {
            name_text.text = _name;
            suspect_number_text.text = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_spct_key, englishSPCT, _suspect_number);
            attribute_text.text = _age + "\n" + _height + "\n" + _gender;
        }
        
        private AssetKey localisation_asset => LocalisationHelper.misc_asset;
        /// <summary>
        /// This is the fallback handed to checkTranslationWithData; it puts SPCT# in front of the
        /// data string it receives.
        /// </summary>
        private string englishSPCT(string _data) => "SPCT#" + _data;
        private string loc_spct_key => "SPCT#";
    }
}
