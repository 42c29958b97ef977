/*
 * Updates a location's visuals from card shuffler data on each renew. If the data reports the
 * shuffler closed, it plays a one-time gate fill and then fades in the closed overlay. Otherwise
 * it animates the cost text from the cost shown last to the new one. The cost sentence comes from
 * localisation when translation is needed and succeeds; in every other case it uses a built-in
 * English string with a {1} placeholder.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BraleRo;
using Localisation;
using GaldeRex.Coroutines;
using System;

namespace Visual
{
    public class CardShufflerVisual : LocationVisual, IAmLocalised
    {
        [HeaderAttribute("References")]
        [SerializeField]
        private TMP_Text shuffle_text = null;

        [SerializeField]
        private CanvasGroup shuffler_closed_group = null;

        [SerializeField]
        private Image shuffler_gates = null;

        private CoroutineRunner shuffler_close_runner;

        private CoroutineRunner shuffler_gates_runner;

        private CoroutineRunner shuffler_text_runner;

        private int last_cost = -1;

        private bool is_shuffler_open = true;

        public override void setUpLocation(LocationData _data, Action<LocationData> _use_ability)
        {
            base.setUpLocation(_data, _use_ability);

            // The runners are created here, so renew depends on setUpLocation having run first.
            shuffler_close_runner = new CoroutineRunner(this);
            shuffler_gates_runner = new CoroutineRunner(this);
            shuffler_text_runner = new CoroutineRunner(this);
        }

        public override void renew(LocationData _data, CaseSnapshot _snap, Action<LocationData, Vector3> _replace_location)
        {
            base.renew(_data, _snap, _replace_location);

            if(_data is CardShuffler card_shuffler)
            {
                onShuffleSpecific(card_shuffler);
                return;
            }

            // Data of any other type is logged, and the shuffler visuals are left untouched.
            Debug.LogError($"Data is not of correct type! Expecting CardShuffler, recieved {_data.location_type}!");
        }

        private void onShuffleSpecific(CardShuffler _shuffler)
        {
            if(_shuffler.is_closed == true)
            {
                // This guard stops repeated closed renewals from replaying the closing animation.
                if(is_shuffler_open == false)
                {
                    return;
                }

                is_shuffler_open = false;

                shuffler_gates_runner.run(CoroutineLibrary.fill(shuffler_gates, 1.0f, 0.4f));
                // The overlay fade starts 0.25 seconds into the 0.4-second gate fill, so the two
                // animations overlap.
                shuffler_close_runner.run(CoroutineLibrary.wait(0.25f, () =>
                {
                    shuffler_close_runner.run(CoroutineLibrary.fade(shuffler_closed_group, 1.0f, 0.2f));
                }));
                return;
            }

            // The count animation is skipped when the cost has not changed. last_cost starts at
            // -1, so the first renewal animates.
            if(_shuffler.cost == last_cost)
            {
                return;
            }

            // The placeholder becomes a split point, giving the text before and after the number.
            // For the English string these are "Redraw a random card for the low price of " and "
            // chips!". text[1] exists only when the sentence contains {1}.
            string[] text = getShuffleText().Replace("{1}", "#").Split('#');
            // Counts from the old cost to the new one over 0.4 seconds; on the first run the
            // starting value is -1.
            shuffler_text_runner.run(CoroutineLibrary.countDown(shuffle_text, text[0], text[1], last_cost, _shuffler.cost, 0.4f));
            last_cost = _shuffler.cost;
        }

        private string getShuffleText()
        {
            // Translation is tried only when it is needed, and a failed translation also falls
            // back to English.
            if (BraleRoHandler.needs_translation == true)
            {
                string text = "";
                bool has_translated = BraleRoHandler.instance.translate(localisation_asset, loc_shuffle_key, out text, true);

                if (has_translated == true)
                {
                    return text;
                }
            }

            return shuffleEnglish();
        }

        private string shuffleEnglish()
        {
            return "Redraw a random card for the low price of {1} chips!";
        }

        private AssetKey localisation_asset { get { return LocalisationHelper.ui_asset; } }

        private string loc_shuffle_key { get { return "CardShuffler [shuffle]"; } }
    }
}
