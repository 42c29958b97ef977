/*
 * Wobbles a TextMeshPro text with a single WobbleTextAnimationManager, created in Start and given
 * to the TextAnimation base class as a one-item list.
 */
using GaldeRex.Extensions.Vector;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Coroutines;

using System.Collections.Generic;


using UnityEngine;
using TMPro;

namespace GaldeRex
{
namespace TextAnimation
{
    [AddComponentMenu("GaldeRex/TextAnimations/WobblyText")]
    public class WobblyText : TextAnimation
    {
        [SerializeField] float speed = 4;
        [SerializeField] float strength = 0.03f;

        [SerializeField] bool allow_random_offset = true;

        WobbleTextAnimationManager manager;

        int last_index;

        protected override List<TextAnimationManager> animation_manager {
            get {
                return ((TextAnimationManager)manager).makeListFromItem();
            }
        }

        /// <summary>
        /// True only when the wobble stage differs from the one seen on the previous read. Reading
        /// it records the new stage, so a second read in the same frame returns false.
        /// </summary>
        protected override bool update_this_frame {
            get {
                int offset = manager.getOffsetModulos();
                if(last_index == offset)
                    return false;
                last_index = offset;
                return true;
            }
        }

        void Start(){
            // Turning allow_random_offset off sets _no_offset, so the wobble starts at phase 0.
            manager = new WobbleTextAnimationManager(text_base, RandomExtensions.freshRandom(), speed, strength, allow_random_offset == false, 0, -1);            
        }
    }
}
}
