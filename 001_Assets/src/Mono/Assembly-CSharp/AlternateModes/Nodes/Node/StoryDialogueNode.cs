/*
 * Story node that shows one line of dialogue. Its text comes from the first node on the content
 * input and is translated when the localisation handler requires it. The text is passed to the
 * navigator with the attached event nodes and progressNextAction as the continuation. Moving on
 * then checks branches, ends the story when nothing follows, and keeps the text box open only
 * between consecutive dialogue nodes.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using BraleRo;
using Localisation;
using UnityEngine;
using XNode;

namespace Nodes
{
    public class StoryDialogueNode : StoryNodeBase, INodeActionMarker, IAmLocalised
    {
        [SerializeField] [NodeEnum] protected DialogueSpeachers speacher;
        [SerializeField] protected bool can_skip = true;

        public bool narrator => speacher == DialogueSpeachers.NARRATOR;
        /// <summary>
        /// The port names read below, "content" and "events", match these fields.
        /// </summary>
        public StringNodeBase content;
        public StoryEventNodeBase events;
        public StoryNodeBase enter;
        public StoryNodeBase exit;

        /// <summary>
        /// Subclasses can override this to let the text continue without a click.
        /// </summary>
        protected virtual bool wait_for_click => true;

        /// <summary>
        /// Needs at least one content node connected, since index 0 is read unguarded. A found
        /// translation still goes through the content node's replacements and keyword markers; a
        /// missing key is logged and falls back to the untranslated string.
        /// </summary>
        protected string getContent(IStringFetcher _fetcher)
        {
            if (BraleRoHandler.needs_translation)
            {
                if (BraleRoHandler.instance.translate(localisation_asset, loc_node_key, out string content, true))
                {
                    return getInputValues<StringNodeBase>("content")[0].checkForLocalisationReplacements(content, _fetcher, speacher).checkKeywordLocMarkers();
                }
                else
                {
                    Debug.LogError($"Failed to find localisation for story node! (Key: {loc_node_key})");
                }
            }

            return getInputValues<StringNodeBase>("content")[0].fetchString(_fetcher, speacher);
        }

        protected List<StoryEventNodeBase> getEventNodes()
        {
            return getInputValues<StoryEventNodeBase>("events");
        }

        public override void progressImmidiate(IStoryGraphNavigator _navigator)
        {
            getEventNodes().ForEach(_ev => _ev.immidiateEvent(_navigator.events_runner));
        }

        public override void progress(IStoryGraphNavigator _navigator)
        {
            _navigator.writeDialogue(this.speacher, getContent(_navigator.string_fetcher), getEventNodes(), progressNextAction, this.can_skip, this.wait_for_click);
        }
        
        protected override void progressNextAction(IStoryGraphNavigator _navigator)
        {
            // A taken branch handles navigation itself, so nothing else runs here.
            if(checkBranch(_navigator))
            {
                return;
            }

            Maybe<StoryNodeBase> _next = this.getNextNode(_navigator);

            if(!_next.is_some)
            {
                _navigator.onStoryFinish();
                return;
            }

            // The text box is closed only when the next node is not dialogue.
            if(!(_next.value is StoryDialogueNode))
            {
                _navigator.closeText();
            }

            _next.value.progress(_navigator);
        }

        protected AssetKey localisation_asset => LocalisationHelper.stories_asset;

        /// <summary>
        /// For UID 12 the key reads "&lt;graph id&gt; Dialogue [12]", so changing a node's UID
        /// breaks its translation lookup.
        /// </summary>
        protected string loc_node_key => $"{base.story_graph.localisation_graph_id} Dialogue [{UID}]";

    }
}
