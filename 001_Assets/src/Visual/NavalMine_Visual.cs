using System;
using System.Collections;
using Audio;
using GaldeRex.Coroutines;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
    /// <summary>
    /// A Visual representation of the Naval Mine.
    /// </summary>
    public class NavalMineVisual : LocationVisual
    {
        [Header("References")]
        [SerializeField] private Image explosion_image;

        private MultiCoroutineRunner explode_runner;

        private bool exploded = false;

        /// <summary>
        /// Sets up the visual manager.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_use_ability"></param>
        public override void setUpLocation(LocationData _data, Action<LocationData> _use_ability)
        {
            base.setUpLocation(_data, _use_ability);

            // setUpLocation must run before renew can reach the explosion, since the runner is
            // created only here.
            explode_runner = new MultiCoroutineRunner(this); 
        }
        /// <summary>
        /// Renews the state of the visual. Happens everytime the case updates.
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_snap"></param>
        /// <param name="_replace_location"></param>
        public override void renew(LocationData _data, CaseSnapshot _snap, Action<LocationData, Vector3> _replace_location)
        {
            base.renew(_data, _snap, _replace_location);

            // On a wrong type the base renew has already run; only the explosion check is skipped.
            if (_data is not NavalMine _mine) { Debug.LogError("Data of visual naval mine is not of NavalMine type!"); return; }

            // renew runs on every case update, so the local flag lets the sound and animation play
            // only once, however many later renews see has_exploded.
            if (exploded || !_mine.has_exploded) { return; }

            exploded = true;

            AudioHandler.Sfx.playSfx(Sfx.NAVAL_MINE_EXPLOSION, 1f);
            // Fade in over 0.125 seconds, scale to 1 over 0.5 seconds, shake for 0.25 seconds.
            explode_runner.run(new IEnumerator[]
            {
                CoroutineLibrary.fade(explosion_image, 1f, 0.125f, CoroutineExtensions.easeOutFunc),
                CoroutineLibrary.scaleTransform(explosion_image.transform, 1f, 0.5f, CoroutineExtensions.easeOutBackFunc),
                CoroutineLibrary.shake(explosion_image.transform, 5f, 0.25f)
            });
        }
    }
}
