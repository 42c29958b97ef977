/*
 * String node that renders a keyword from its builder, followed by additional_content. The keyword
 * appears in its own wording or, when override_string is set, as keyword_override. The combined
 * text gets italic, animation, speed and size tags, and localised text passes through unchanged.
 */
using GaldeRex.PropertyDrawers;
using UnityEngine;
using XNode;
namespace Nodes
{
    public class KeywordStringNode : StringNodeBase
    {
        #region Keyword Data
        public KeywordInfoBuilder keyword;
        public bool override_string = false;
        [ConditionalField(nameof(override_string))]
        public string keyword_override;
        [Space]
        public string additional_content = "";

        #endregion
        #region Display Data
        public int sizePercent = 100;
        public bool isItalic;
        [NodeEnum]
        public TextAnimationType animation;
        [Tooltip("Higher is faster, lower is slower")]
        public float textSpeed = 1;

        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        {
            return getString();
        }
        private string getString()
        {
            // additional_content is appended before wrapping, so it gets the same italic,
            // animation and size tags as the keyword. Bold is always off here and colour is always
            // DEFAULT.
            return createString((override_string
                ? keyword.getKeyword().asKeyword(keyword_override)
                : keyword.getKeyword().toString())
                + additional_content, false, isItalic, TextColour.DEFAULT, animation, textSpeed, sizePercent);
        }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return _localised_text; }
    }
}
