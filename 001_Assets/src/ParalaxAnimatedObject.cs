/*
 * Stores named animation targets for one UI element. ParalaxAnimationManager looks them up by key
 * through getParalaxMovement, which returns an empty Maybe for an unknown key. Each
 * AnimationTarget produces a move coroutine and a rotate coroutine. Both share one duration but
 * use separate easings.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using System;
using System.Collections;
using UnityEngine;

public class ParalaxAnimatedObject : MonoBehaviour
{
    [HeaderAttribute("Settings")]
    [SerializeField]
    SerializableDictionary<string, AnimationTarget> paralax_movements;

    /// <summary>
    /// The as cast yields null when the object's transform is not a RectTransform.
    /// </summary>
    public RectTransform rect_trans => transform as RectTransform;

    public Maybe<AnimationTarget> getParalaxMovement(string _key)
    {
        return paralax_movements.tryGet(_key);
    }

    [Serializable]
    public struct AnimationTarget
    {
        public float duration;
        public Vector2 target;
        public float rotation;
        public CoroutineEasing movement_coroutine_easing;
        public CoroutineEasing rotation_coroutine_easing;

        public IEnumerator animateMovement(RectTransform _trans)
        {
            // Eases the anchored position to target; rotation is handled separately by
            // animatedRotation.
            return CoroutineLibrary.anchoredMove(_trans, target, duration, TextHelper.getEaseFunc(movement_coroutine_easing));
        }
        public IEnumerator animatedRotation(RectTransform _trans)
        {
            return CoroutineLibrary.rotateTransformSmart(_trans, rotation, duration, TextHelper.getEaseFunc(rotation_coroutine_easing));
        }
    }
}
