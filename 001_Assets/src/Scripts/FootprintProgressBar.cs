/*
 * Builds a row of footprints on Awake and uses them to show progress. Each slot gets a plain print
 * under footprint_parent and a matching fill print under the fill image that copies its placement.
 * setFill updates the fill amount and the percentage text. It does this at once, or through two
 * eased 1.1 second animations run together on fill_runner. progress keeps the last whole
 * percentage, so the next animated call starts from it.
 */
using Localisation;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

namespace LeadSelection
{
    public class FootprintProgressBar : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private RectTransform footprint_parent;
        [SerializeField]
        private Image fillprint_parent;
        [SerializeField]
        private TMP_Text progress_text;

        [Header("Prefabs")]
        [SerializeField]
        private Footprint footprint_prefab;

        [Header("Settings")]
        [SerializeField]
        private STupple<Sprite, Sprite> left_footprint_sprites;
        [SerializeField]
        private STupple<Sprite, Sprite> right_footprint_sprites;
        [SerializeField]
        private float left_foot_y_pos = 32;
        [SerializeField]
        private float right_foot_y_pos = -32;
        [SerializeField]
        private int footprints = 32;

        private MultiCoroutineRunner fill_runner;

        private int progress;

        private void Awake()
        {
            fill_runner = new MultiCoroutineRunner(this);

            setUpFootPrints(RandomExtensions.freshRandom());
        }

        private void setUpFootPrints(System.Random _rng)
        {
            // The width is split into equal slots with each print centred in its own. For example,
            // a width of 640 and 32 prints gives 20 per slot, so print 0 sits at x 10 and print 31
            // at x 630.
            var per_foot_width = fillprint_parent.rectTransform.sizeDelta.x / footprints;

            for(int i = 0; i < footprints; i++)
            {
                //Alternate between left and right foot
                var is_left_print = (i % 2) == 1;

                // Odd indices are left prints, so index 0 uses the right sprite and
                // right_foot_y_pos.
                var foot = Instantiate(footprint_prefab, footprint_parent);
                var print_foot = Instantiate(footprint_prefab, fillprint_parent.transform);

                //Pick a sprite and y position based off of if this is the right or left print
                foot.setUp(is_left_print ? left_footprint_sprites.Item1 : right_footprint_sprites.Item1, _rng, new Vector2(per_foot_width * (i + 0.5f), is_left_print ? left_foot_y_pos : right_foot_y_pos),
                    //Keep the first and last prints undisplaced
                    i != 0 && i != footprints - 1);

                // This comes after foot.setUp because it copies foot's final, possibly displaced
                // position and rotation.
                print_foot.setUp(is_left_print ? left_footprint_sprites.Item2 : right_footprint_sprites.Item2, foot);
            }
        }

        public void setFill(float _progress, bool _animate = true)
        {
            if (_animate)
            {
                var temp_prog = progress;
                // _progress is a fraction, so 0.456 floors to 45. The old value is saved first so
                // the text animation receives both the previous and the new percentage.
                progress = Mathf.FloorToInt(_progress * 100);
                fill_runner.run(
                     CoroutineLibrary.fill(fillprint_parent, _progress, 1.1f, CoroutineExtensions.easeInOutFunc),
                     CoroutineLibrary.countdownReplace(progress_text, "#%", "#", temp_prog, progress, 1.1f, CoroutineExtensions.easeInOutFunc));
            }
            else
            {
                fillprint_parent.fillAmount = _progress;
                progress = Mathf.FloorToInt(_progress * 100);
                progress_text.text = $"{progress}%";
            }
        }
    }
}
