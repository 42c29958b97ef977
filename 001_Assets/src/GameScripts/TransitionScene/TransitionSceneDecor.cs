/*
 * Base decor; its empty virtual setUp lets region decors start their animations.
 */
using UnityEngine;

namespace TransitionScene {
    public class TransitionSceneDecor : MonoBehaviour {
        public virtual void setUp() {
        }
    }
}
