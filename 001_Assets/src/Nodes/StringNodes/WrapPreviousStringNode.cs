/*
 * String node that formats the whole text of a separate chain connected to its target port, rather
 * than content of its own. Its output is that chain's text wrapped by createString, or empty when
 * target is unconnected. Localisation replacements are delegated to the target chain.
 */
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using System;
using UnityEngine;
using XNode;
namespace Nodes
{
    public class WrapPreviousStringNode : StringNodeBase
    {
        #region String Data
        public StringNodeBase target;
        public TextColour colour;
        public bool isBold;
        public bool isItalic;
        [NodeEnum]
        public TextAnimationType animation;

        #endregion
        #region Settings Data
        public int sizePercent = 100;
        [Tooltip("Higher is faster, lower is slower")]
        public float textSpeed = 1;
        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        {
            // The target's fetchString walks that chain's own enter ports, so every node reached
            // that way is wrapped together in one set of tags.
            Maybe<StringNodeBase> _target = this.tryGetInputValue<StringNodeBase>(nameof(target));
            if (_target.is_some)
                return createString(_target.value.fetchString(_fetcher, _speacher), isBold, isItalic, colour, animation, textSpeed, sizePercent);
            return "";
        }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        {
            // Only the target chain's placeholders are replaced, since this node adds none; an
            // unconnected target leaves the text unchanged.
            Maybe<StringNodeBase> _target = this.tryGetInputValue<StringNodeBase>(nameof(target));
            if (_target.is_some)
                return _target.value.checkForLocalisationReplacements(_localised_text, _fetcher, _speacher);
            return _localised_text;
        }
    }
}
