/*
 * Runs story event nodes for the transition scene on a shared MonoBehaviour, which also exposes
 * the random source and the decor the events use. startEvent launches one node's coroutine and
 * tracks it until it ends. doEvents runs a list of nodes under an EventTrigger policy and calls
 * the given callback once that policy is met.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using Nodes;
using UnityEngine;

namespace TransitionScene {
    public class StoryEventRunner : IEventsRunner {
        public MonoBehaviour coroutine_mono { get; private set; }
        public System.Random random { get; private set; }
        public TransitionSceneDecor decor { get; private set; }
        /// <summary>
        /// One entry per running node. Starting the same node again replaces its entry, and the
        /// callback removes the entry when the coroutine ends.
        /// </summary>
        private Dictionary<StoryEventNodeBase, Coroutine> running_coroutine =
            new Dictionary<StoryEventNodeBase, Coroutine>();

        public StoryEventRunner(MonoBehaviour _mono, System.Random _rng, TransitionSceneDecor _decor) {
            coroutine_mono = _mono;
            random = _rng;
            decor = _decor;
        }

        public void startEvent(StoryEventNodeBase _node, IEnumerator _coroutine) {
            running_coroutine[_node] = CoroutineLibrary.start(_coroutine.addCallback(() => {
                running_coroutine.Remove(_node);
            }), coroutine_mono);
        }

        public void doEvents(List<StoryEventNodeBase> _nodes, EventTrigger _trigger, System.Action _callback) {
            CoroutineLibrary.start(doEvents(_nodes, _trigger).addCallback(_callback), coroutine_mono);
        }

        private IEnumerator doEvents(List<StoryEventNodeBase> _nodes, EventTrigger _trigger) {
            switch (_trigger) {
                case EventTrigger.ALL_IMMIDIATE:
                    _nodes.ForEach(_e => _e.immidiateEvent(this));
                    break;
                case EventTrigger.ALL_NO_WAIT:
                    _nodes.ForEach(_e => _e.doEvent(this));
                    break;
                case EventTrigger.SEQUENTIAL:
                    foreach (StoryEventNodeBase _e in _nodes) {
                        yield return CoroutineLibrary.start(_e.eventCoroutine(this), coroutine_mono);
                    }
                    break;
                case EventTrigger.ALL_WAIT_FIRST_FINISH:
                    // An empty list counts as already finished, so the wait cannot spin forever.
                    // The other events keep running after the first one ends.
                    bool _first_done = _nodes.Count == 0;
                    _nodes.ForEach(_e => startEvent(_e, _e.eventCoroutine(this).addCallback(() => _first_done = true)));
                    while (!_first_done) {
                        yield return null;
                    }
                    break;
                case EventTrigger.ALL_WAIT_ALL_FINISH:
                    // Each finished event lowers the counter. With three nodes, for example, this
                    // coroutine resumes only after all three have finished.
                    int _left = _nodes.Count;
                    _nodes.ForEach(_e => startEvent(_e, _e.eventCoroutine(this).addCallback(() => _left--)));
                    while (_left > 0) {
                        yield return null;
                    }
                    break;
                default:
                    // Unknown triggers only log, and the doEvents callback still runs because the
                    // coroutine ends normally.
                    Debug.LogError($"No doEvents function set up for trigger type {_trigger}!");
                    break;
            }
        }

        /// <summary>
        /// No speaker is ignored in this scene.
        /// </summary>
        public bool ignoreSpeacher(DialogueSpeachers _speacher) {
            return false;
        }
    }
}
