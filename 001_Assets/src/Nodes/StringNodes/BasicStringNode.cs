/*
 * Simplest string node: it returns its content wrapped in a colour tag unless the colour is
 * DEFAULT, and passes localised text through unchanged.
 */
using GaldeRex.Extensions.String;
using UnityEngine;
using XNode;
namespace Nodes
{
    public class BasicStringNode : StringNodeBase
    {
        #region Content
        [TextArea(8,8)]
        public string content;
        [NodeEnum]
        public TextColour colour;
        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return getString(); }
        protected string getString()
        {
            // DEFAULT returns the content untouched and skips the colour lookup entirely.
            if (colour == TextColour.DEFAULT) return content;
            return content.sandwichWithColour(TextHelper.get(colour));
        }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return _localised_text; }
    }
}
