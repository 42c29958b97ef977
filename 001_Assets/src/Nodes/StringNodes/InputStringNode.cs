/*
 * String node that shows the text for a player input. It works fully only when the fetcher is a
 * TutorialGraphStringFetcher, which supplies the player's input and the default text colour. In
 * localised text it replaces the placeholder {I_<UID>} with that input text.
 */
using Tutorial;
using UnityEngine;

using XNode;

namespace Nodes
{
    public class InputStringNode : StringNodeBase
    {
        #region Input Data
        public InputAssetPerType input_assets;
        public bool capital_first = false;
        public bool italics = false;

        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        {
            // Tutorial fetchers get the input text, possibly italic and with a capitalised first
            // letter. Any other fetcher logs an error and falls back to the text for
            // input_assets.kbm, without tags.
            if (_fetcher is TutorialGraphStringFetcher _tuto)
                return createString(getString(_tuto), false, italics, TextColour.DEFAULT, TextAnimationType.NONE);
            Debug.LogError($"Fetcher is not tutorial graph string fetcher! This nodes doesnt work!!!");
            return InputsHelper.getInputTextAsset(input_assets.kbm);
        }
        private string getString(TutorialGraphStringFetcher _tuto)
        {
            Color _default_colour = _tuto.default_text_colour;
            // A white default colour uses the getText overload without a colour; any other colour
            // is passed through.
            if (_default_colour == Color.white)
                return input_assets.getText(_tuto.player_input, capital_first);
            return input_assets.getText(_tuto.player_input, _default_colour, capital_first);
        }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return _localised_text.Replace(getStringKey(), fetchNodeString(_fetcher, _speacher)); }
        /// <summary>
        /// Doubled braces are escapes inside the interpolated string, so UID 7 gives the key {I_7}.
        /// </summary>
        private string getStringKey()
        { return $"{{I_{UID}}}"; }
    }
}
