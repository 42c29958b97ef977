/*
 * Base for hover panels that can be locked. The lock state decides whether the panel takes pointer
 * input and whether its hover checks run, and a lock image fills or empties to show that state.
 * destroySelf fades out and destroys panels that are not locked. Subclasses supply is_locked, and
 * displayLock reapplies it.
 */
using GaldeRex.Coroutines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hover
{
    public abstract class BaseHover : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        protected TMP_Text text;
        [SerializeField]
        protected HoveringText hovering;
        [SerializeField]
        protected CanvasGroup group;
        [SerializeField]
        protected Image lock_image;

        protected CoroutineRunner fade_runner;
        protected CoroutineRunner lock_runner;

        public RectTransform rect_trans => transform as RectTransform;

        public abstract bool is_locked { get; }

        protected virtual void Awake()
        {
            fade_runner = new CoroutineRunner(this);
            lock_runner = new CoroutineRunner(this);

            // Hover checks start enabled only when the panel is locked.
            hovering.enabled = is_locked;
        }
        public void destroySelf(bool _force = false)
        {
            if (is_locked && !_force)
            {
                return;
            }
            // A locked panel survives unless forced. onDestroySelf runs at once, before the 0.2 s
            // fade finishes and the GameObject is destroyed.
            fade_runner.run(CoroutineLibrary.fade(group, 0, 0.2f).addCallback(() => { Destroy(this.gameObject); }));
            onDestroySelf();
        }
        protected virtual void onDestroySelf()
        { }
        protected virtual void displayLock()
        {
            hovering.enabled = is_locked;
            group.blocksRaycasts = is_locked;
            group.interactable = is_locked;
            // Unlocking also ends any running link check on the text.
            if (!is_locked)
            {
                hovering.forceEndCheck();
            }
            // Fills the lock image to 1 over 0.2 s when locked, or empties it over 0.15 s when
            // not.
            lock_runner.run(CoroutineLibrary.fill(lock_image, is_locked ? 1 : 0, is_locked ? 0.2f : 0.15f));
        }
    }
}
