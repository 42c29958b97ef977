/*
 * Spawns rain images under this object without end, each with a random sprite and a random start
 * inside the configured box. Gaps between spawns are random. Each drop moves linearly by
 * rain_traversal over 1 / rain_speed seconds, then is destroyed.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Vector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class BackgroundRain : MonoBehaviour
    {
        [SerializeField][Header("Prefabs")]
        private Image rain_prefab;
        [SerializeField]
        [Header("Settings")]
        private List<Sprite> rain_sprites;
        [SerializeField]
        private float rain_density;

        [SerializeField]
        private Vector2 min_starting_pos;
        [SerializeField]
        private Vector2 max_starting_pos;
        [SerializeField]
        private Vector2 rain_traversal;
        [SerializeField]
        private float rain_speed;

        void Start()
        {
            CoroutineLibrary.start(rain(RandomExtensions.freshRandom()), this);
        }

        private IEnumerator rain(System.Random _rng)
        {
            while (true)
            {
                // The gap is uniform between 0 and 1 / rain_density seconds; a density of 20 gives
                // gaps of up to 0.05 s.
                yield return CoroutineLibrary.wait(_rng.nextFloat(0, 1 / rain_density));
                var rain_particle = Instantiate(rain_prefab, transform);
                rain_particle.sprite = rain_sprites.getRandomElementFromList(_rng);
                // Resizes the image to the chosen sprite, since the sprites may differ in size.
                rain_particle.SetNativeSize();
                rain_particle.transform.localPosition = _rng.nextVector2(min_starting_pos, max_starting_pos);
                // The target is the drop's randomised start plus rain_traversal, with no easing;
                // the callback destroys the drop when the move ends.
                CoroutineLibrary.start(CoroutineLibrary.addCallback(CoroutineLibrary.moveTransform(rain_particle.transform, 
                    rain_particle.transform.localPosition.addVector2(rain_traversal), 1 / rain_speed, CoroutineExtensions.noEaseFunc), () =>
                {
                    Destroy(rain_particle.gameObject);
                }), this);
            }
        }
    }
}
