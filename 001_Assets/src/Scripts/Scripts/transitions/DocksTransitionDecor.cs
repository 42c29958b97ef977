/*
 * When set up, scales the background transform through a coroutine hosted on this component,
 * passing an identity function as the easing.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TransitionScene {
    public class DocksSceneDecor : TransitionSceneDecor {
        [Header("References")]
        [SerializeField]
        private RectTransform background_trans;
        public override void setUp() {
            GaldeRex.Coroutines.CoroutineLibrary.start(GaldeRex.Coroutines.CoroutineLibrary.scaleTransform(background_trans,1f,10f,(_f) => _f),this);
        }
    }
}
