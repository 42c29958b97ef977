/*
 * Plays a one-shot ripple: two images cycle through the same sprite frames, with the outer one
 * starting 0.3 seconds after the inner one, while the whole group fades in over 0.5 seconds. The
 * object destroys itself when the outer image's sequence ends, which is the later of the two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;

public class RippleEffectAnimator : MonoBehaviour
{

    // -- REFERENCES --
    [Header("References")]
        [SerializeField] CanvasGroup group;
        [SerializeField] Image inner;
        [SerializeField] Image outter;

    // -- PROPERTIES --
    [Header("Settings")]
        [SerializeField] List<Sprite> animation_sprites;
    CoroutineRunner inner_image_runner;
    CoroutineRunner outter_image_runner;


    // -- FUNCTIONS --
    public void setUpAndPlay ()
    {
        inner_image_runner = new CoroutineRunner(this);
        outter_image_runner = new CoroutineRunner(this);

        inner_image_runner.run(changeFrameAndFade(inner, 0f));
        outter_image_runner.run(changeFrameAndFade(outter, 0.3f).addCallback(() => Destroy(gameObject)));
        CoroutineLibrary.start(CoroutineLibrary.fade(group, 1f, 0.5f), this);
    }

    IEnumerator changeFrameAndFade (Image _image, float _wait_start)
    {
        // Each image starts fully transparent so nothing shows during its start delay.
        _image.color = new Color(1f, 1f, 1f, 0f);
        yield return CoroutineLibrary.wait(_wait_start);
        CoroutineLibrary.start(CoroutineLibrary.fade(_image, 1f, 0.15f, CoroutineExtensions.easeInOutFunc), this);

        // Each frame lasts 0.1 seconds; SetNativeSize resizes the image to each frame's sprite, so
        // frames of different sizes show at their own size.
        for (int i = 0; i < animation_sprites.Count; i++)
        {
            _image.transform.localScale = new Vector3(1f, 1f, 1f);
            _image.sprite = animation_sprites[i];
            _image.SetNativeSize();
            yield return CoroutineLibrary.wait(0.1f);
        }

        yield return CoroutineLibrary.fade(_image, 0f, 0.25f, CoroutineExtensions.easeInOutFunc);
    }
}
