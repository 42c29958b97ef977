/*
 * Drives a story graph through the transition scene's text box. Graph nodes call writeDialogue and
 * waitForClick to show text and park callbacks, and TransitionSceneHandler forwards player clicks
 * to onClick, which releases them. It also stores string variables for the graph, and it owns a
 * StoryEventRunner so dialogue events start at character positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using Nodes;
using UnityEngine;

namespace TransitionScene {
    public class StoryGraphNavigator : IStoryGraphNavigator {
        public IStringFetcher string_fetcher { get; private set; }
        public IEventsRunner events_runner { get; private set; }
        public Visual.TextBox text_box;
        private MonoBehaviour coroutine_mono;
        private bool can_skip;
        private System.Action on_story_finish;
        private Maybe<System.Action> on_click = new Maybe<System.Action>();
        private Maybe<System.Action<IStoryGraphNavigator>> continue_story = new Maybe<System.Action<IStoryGraphNavigator>>();
        private Dictionary<string, string> variables = new Dictionary<string, string>();

        public StoryGraphNavigator(MonoBehaviour _mono, System.Random _rng, Visual.TextBox _text_box,
            TransitionSceneDecor _decor, System.Action _on_finish) {
            coroutine_mono = _mono;
            text_box = _text_box;
            on_story_finish = _on_finish;
            string_fetcher = new StoryStringFetcher();
            events_runner = new StoryEventRunner(_mono, _rng, _decor);
        }

        /// <summary>
        /// Clicks are spent in priority order: a pending waitForClick callback first, then skipping
        /// text still being written, then continuing the story. Returns false when a click did
        /// nothing. Each Maybe is cleared before its callback runs, so a callback that registers a
        /// new one keeps it.
        /// </summary>
        public bool onClick() {
            if (on_click.is_some) {
                System.Action click_callback = on_click.value;
                on_click = new Maybe<System.Action>();
                click_callback();
                return true;
            }

            if (text_box.is_writing) {
                // A click during unskippable text is swallowed without advancing.
                if (!can_skip) {
                    return false;
                }

                text_box.forceEnd();
                return true;
            }

            if (continue_story.is_some) {
                System.Action<IStoryGraphNavigator> callback = continue_story.value;
                continue_story = new Maybe<System.Action<IStoryGraphNavigator>>();
                callback(this);
                return true;
            }

            return false;
        }

        public void closeText() {
            text_box.close();
        }

        public void debugProgress(StoryNodeBase _node) {
        }

        public void onStoryFinish() {
            Debug.Log("STORY FINISHED!");
            on_story_finish();
        }

        /// <summary>
        /// Clears variables and any parked callbacks, so a stale click cannot continue an abandoned
        /// story.
        /// </summary>
        public void resetStory() {
            variables.Clear();
            on_click = new Maybe<System.Action>();
            continue_story = new Maybe<System.Action<IStoryGraphNavigator>>();
            closeText();
        }

        public void setVariable(string _key, string _value) {
            variables[_key] = _value;
        }

        /// <summary>
        /// A missing key returns an empty Maybe rather than throwing.
        /// </summary>
        public Maybe<string> getVariable(string _key) {
            return variables.TryGetValue(_key, out string _value) ? _value.maybe() : new Maybe<string>();
        }

        public void waitForClick(System.Action _callback) {
            on_click = _callback.maybe();
        }

        public void writeDialogue(DialogueSpeachers _speacher, string _content, List<StoryEventNodeBase> _events,
            System.Action<IStoryGraphNavigator> _callback, bool _can_skip, bool _wait_for_click) { 
            text_box.setDialogue("");
            // Each event is paired with its at_char, so the text box can start it through
            // events_runner when writing reaches that character.
            text_box.writeDialogue(_content, _events.Select(_e => {
                return (_e.at_char, new System.Action(() => {
                    events_runner.startEvent(_e, _e.eventCoroutine(events_runner));
                }));
            }).ToList());
            can_skip = _can_skip;
            // With _wait_for_click, the callback waits for a click, which onClick only honours
            // after writing has ended or been skipped. Otherwise the callback fires by itself when
            // writing ends.
            if (_wait_for_click) {
                continue_story = _callback.maybe();
            }
            else {
                CoroutineLibrary.start(waitForTextEnd(() => {
                    _callback(this);
                }), coroutine_mono);
            }
        }

        /// <summary>
        /// Polls once per frame until the text box stops writing.
        /// </summary>
        private IEnumerator waitForTextEnd(System.Action _callback) {
            while (text_box.is_writing) {
                yield return null;
            }
            
            _callback();
        }
    }

    public class StoryStringFetcher : IStringFetcher {
    }

}
