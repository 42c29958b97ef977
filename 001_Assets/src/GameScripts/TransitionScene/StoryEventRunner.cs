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

        public bool ignoreSpeacher(DialogueSpeachers _speacher) {
            return false;
        }
    }
}
