/*
 * Places one footprint image in a UI layout. The first setUp gives it a sprite at native size, a
 * base position with an optional random offset, and a rotation, all drawn from the caller's
 * System.Random. The second setUp copies position and rotation from a Footprint that is already
 * placed, so two images can sit stacked.
 */
using GaldeRex.Extensions.Unity;
using GaldeRex.Generic;
using GaldeRex.Serializable;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LeadSelection
{
    public class Footprint : MonoBehaviour
    {
        /// <summary>
        /// The cast gives null when the object has no RectTransform, so both setUp overloads need
        /// one.
        /// </summary>
        public RectTransform rect_trans => transform as RectTransform;

        [Header("References")]
        [SerializeField]
        private Image image;

        [Header("Settings")]
        [SerializeField]
        private MinMaxFloat rotation = new MinMaxFloat(-5, 5);
        [SerializeField]
        private MinMaxFloat offset_x = new MinMaxFloat(-10f, 10f);
        [SerializeField]
        private MinMaxFloat offset_y = new MinMaxFloat(-2f, 2f);

        public void setUp(Sprite _sprite, System.Random _rng, Vector2 _init_pos, bool _allow_pos_displacement)
        {
            image.sprite = _sprite;
            image.SetNativeSize();

            // When displacement is off the print sits exactly at _init_pos, but a rotation is
            // still drawn for every print.
            rect_trans.anchoredPosition = _init_pos + (_allow_pos_displacement ? new Vector2(offset_x.get(_rng), offset_y.get(_rng)) : Vector2.zero);

            transform.localEulerAngles = new Vector3(0, 0, rotation.get(_rng));
        }

        //Used to set up the actual fillprint foot
        public void setUp(Sprite _sprite, Footprint _print)
        {
            image.sprite = _sprite;
            image.SetNativeSize();

            // Must run after _print has been placed, because its current position and rotation are
            // copied.
            rect_trans.anchoredPosition = _print.rect_trans.anchoredPosition;
            transform.localEulerAngles = _print.transform.localEulerAngles;
        }

        private void Reset()
        {
            image = GetComponent<Image>();
        }

    }
}
