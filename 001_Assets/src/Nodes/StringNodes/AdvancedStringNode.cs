/*
 * String node that emits its content wrapped in rich text tags for colour, bold, italics,
 * animation, speed and size, all built by StringNodeBase.createString. It has no placeholder of
 * its own, so localised text passes through unchanged.
 */
using UnityEngine;
using XNode;

namespace Nodes
{
    public class AdvancedStringNode : StringNodeBase
    {
        #region Content
        [TextArea(8,8)]
        public string content = "";
        public TextColour colour;
        public bool isBold;
        public bool isItalic;
        [NodeEnum]
        public TextAnimationType animation;

        #endregion
        #region String Node
        public int sizePercent = 100;
        [Tooltip("Higher is faster, lower is slower")]
        public float textSpeed = 1;

        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        {
            return getString();
        }
        private string getString()
        {
            return createString(content, isBold, isItalic, colour, animation, textSpeed, sizePercent);
        }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return _localised_text; }
    }
}
