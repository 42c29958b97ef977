/*
 * Base for codex pages, which show or hide themselves through a CanvasGroup's alpha. The timed
 * fades run as coroutines started on the page, over 0.35 seconds with ease-in-out. Fading out
 * destroys the GameObject once the fade ends, while the immediate variants set the alpha or
 * destroy at once.
 */
using GaldeRex.Coroutines;
using UnityEngine;
using static GaldeRex.Coroutines.CoroutineExtensions;
using static GaldeRex.Coroutines.CoroutineLibrary;

namespace Codex {
    public abstract class CodexPage : MonoBehaviour {

        [Header("References")]
        [SerializeField] protected CanvasGroup group;

        public virtual void immidiateFadeIn() {
            group.alpha = 1;
        }

        public virtual void fadeIn() {
            start(fade(group, 1f, 0.35f, easeInOutFunc), this);
        }

        public virtual void fadeOutAndDestroy() {
            start(addCallback(fade(group, 0, 0.35f, easeInOutFunc), () => {
                Destroy(gameObject);
            }), this);
        }

        public virtual void immidiateDestroy() {
            Destroy(gameObject);
        }

    }
}
