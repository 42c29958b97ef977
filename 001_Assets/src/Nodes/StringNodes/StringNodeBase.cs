/*
 * Base for dialogue string nodes chained through the enter port. fetchString walks back along
 * enter and places each earlier node's text before this node's text.
 * checkForLocalisationReplacements likewise applies the earlier nodes' placeholder replacements
 * first. Subclasses supply their own text and replacements, and the createString overloads and
 * getData build rich text wrappers in a fixed nesting order.
 */
using UnityEngine;
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using XNode;
namespace Nodes
{
    public abstract class StringNodeBase : NodeBase, INodeStringMarker
    {
        public StringNodeBase enter;
        public NodeBase exit;


        protected abstract string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher);

        /// <summary>
        /// Recurses on whatever node feeds enter, so for a chain A→B→C, calling this on C yields
        /// the text of A, then B, then C; an unconnected enter gives just this node's text.
        /// </summary>
        public string fetchString(IStringFetcher _fetcher,DialogueSpeachers _speacher)
        {
            Maybe<StringNodeBase> _next = this.tryGetInputValue<StringNodeBase>(nameof(enter));
            if (_next.is_some)
                return _next.value.fetchString(_fetcher,_speacher) + fetchNodeString(_fetcher, _speacher);
            return fetchNodeString(_fetcher, _speacher);
        }
        protected string buildLink(TextAnimationType _animation,float _speed)
        {
            string _tag = TextHelper.toTag(_animation);
            string _speed_tag = getSpeedTag(_speed);
            // The '\"' characters put literal quotes around the value, giving for example
            // <link="…T{0.5}"> when the speed is 2.
            return $"<link={'\"'}{_tag}{_speed_tag}{'\"'}>";
        }
        /// <summary>
        /// Speed 1 adds no tag. Otherwise the inverse is stored, so 2 gives T{0.5} and 0.5 gives
        /// T{2}. Zero or negative speed gives T{100} rather than dividing by zero.
        /// </summary>
        private string getSpeedTag(float _speed)
        {
            if (_speed == 1)
                return "";
            return $"T{{{(_speed <= 0 ? 100 : 1 / _speed)}}}";
        }
        /// <summary>
        /// DEFAULT maps to an empty Maybe, so no color tag is added; any other colour is resolved
        /// through TextHelper.
        /// </summary>
        protected string createString(string _content, bool _bold,bool _italic,TextColour _colour,TextAnimationType _animation, float _speed = 1f, int _size = 100)
        {
            return createString(_content, _bold, _italic,
                _colour == TextColour.DEFAULT
                ? new Maybe<Color>()
                : TextHelper.get(_colour).maybe(),
                _animation, _speed, _size);
        }
        protected string createString(string _content,bool _bold,bool _italic,Maybe<Color> _colour,TextAnimationType _animation, float _speed = 1f, int _size = 100)
        {
            (string _start, string _end) = getData(_bold, _italic, _colour, _animation, _speed, _size);
            return _content.sandwichString((_start, _end));
        }
        /// <summary>
        /// Each enabled tag is prepended to the opening string and appended to the closing one, so
        /// the tags nest correctly. Colour is outermost, then size, link and italic, with bold
        /// innermost. For example, bold, italic and size 80 give &lt;size=80%&gt;&lt;i&gt;&lt;b&gt;
        /// … &lt;/b&gt;&lt;/i&gt;&lt;/size&gt;.
        /// </summary>
        protected (string,string) getData(bool _bold,bool _italic,Maybe<Color> _colour,TextAnimationType _animation=TextAnimationType.NONE, float _speed = 1f, int _size = 100)
        {
            string _starting = "";
            string _ending  ="";
            if (_bold)
            {
                _starting = "<b>" + _starting;
                _ending += "</b>";
            }
            if (_italic)
            {
                _starting = "<i>" + _starting;
                _ending += "</i>";
            }
            // A link is added for any animation other than NONE, and also for any speed other than
            // 1 even when animation is NONE.
            if(_animation != TextAnimationType.NONE || _speed != 1)
            {
                _starting = buildLink(_animation, _speed) + _starting;
                _ending += "</link>";
            }
            if(_size != 100)
            {
                _starting = $"<size={_size}%>" + _starting;
                _ending += "</size>";
            }
            if (_colour.is_some)
            {
                // The colour is written as RGBA hex, so opaque red gives #FF0000FF.
                _starting = $"<color=#{ColorUtility.ToHtmlStringRGBA(_colour.value)}>" + _starting;
                _ending += "</color>";
            }
            return (_starting, _ending);
        }
        protected abstract string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher);
        /// <summary>
        /// Earlier nodes' replacements run first, and then this node's replacements run on the
        /// result.
        /// </summary>
        public string checkForLocalisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        {
            Maybe<StringNodeBase> _previous = this.tryGetInputValue<StringNodeBase>(nameof(enter));
            if (_previous.is_some)
                return localisationReplacements(_previous.value.checkForLocalisationReplacements(_localised_text, _fetcher, _speacher), _fetcher, _speacher);
            return localisationReplacements(_localised_text, _fetcher, _speacher);
        }
    }
}
