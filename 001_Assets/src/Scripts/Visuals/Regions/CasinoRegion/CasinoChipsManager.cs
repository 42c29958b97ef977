/*
 * Keeps the casino chip display in step with the case. setChips updates every chip stack and
 * writes the amount, or "???" while hidden. When animating, it counts the amount up from the
 * previous value and reports the difference through displayChange. displayChange drives the
 * optional last-change label: it counts from the previous difference to the new one, slides the
 * panel out on the first nonzero change, shakes the label and plays a sound for large changes.
 * previous_chips, previous_hidden and previous_last carry state between calls, so each call's
 * effect depends on the calls before it.
 */
using System.Collections.Generic;
using UnityEngine;
using Audio;
using TMPro;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Coroutines.CoroutineExtensions;
using BraleRo;
using static Localisation.LocalisationHelper;
using GaldeRex.Coroutines;

namespace Visual
{
    public class CasinoChipsManager : MonoBehaviour, IAmLocalised
    {
        [Header("Chip stacks")]
        [SerializeField] private List<ChipStackController> chip_stacks = new List<ChipStackController>();
        // ------------------
        [Header("References")]
        [SerializeField] private TMP_Text chips_text;
        [SerializeField] private TMP_Text money_text;
        [Header("Optional References")]
        [SerializeField] private TMP_Text last_text;
        [SerializeField] private RectTransform last_text_popup;
        [SerializeField] private Vector2 last_text_popup_destination;
        [SerializeField] private Color gain_colour;
        [SerializeField] private Color lose_colour;
        [Header("Prefabs")]
        [SerializeField] private CasinoChipsChangeMarker chips_change_prefab;
        // ------------------
        private int previous_chips;
        private int previous_last;
        private bool previous_hidden;
        private CoroutineRunner countdown_runner;
        private CoroutineRunner last_countdown_runner;
        /// <summary>
        /// Set on the first nonzero change and never cleared in this class, so the popup slides out
        /// only once.
        /// </summary>
        private bool is_poped_up;
        // ------------------
        // ------------------
        private void Awake()
        {
            countdown_runner = new CoroutineRunner(this);
            last_countdown_runner = new CoroutineRunner(this);
        }
        // ------------------
        public void setUp()
        {
            chips_text.text = GameHandler.Text.getKeywordAloneCap(Keywords.CHIPS);
        }
        // ------------------
        public void revealTruth()
        {
            // Sends the stored amount again as visible. When only the hidden flag flips, setChips
            // takes its plain branch and writes "x" plus the value.
            setChips(previous_chips, false);
        }
        public void setChips(int _chips, bool _hidden, bool _animate = true)
        {
            // The same amount and visibility as before counts as a change of 0, which recolours
            // the last-change label white and counts it back toward 0.
            if (_chips == previous_chips && previous_hidden == _hidden)
            {
                displayChange(0);
            }
            previous_hidden = _hidden;
            chip_stacks.ForEach(_c => _c.updateStack(_chips, _hidden));
            if (_hidden)
            {
                money_text.text = "???";
                if (_animate)
                {
                    displayChange(_chips - previous_chips);
                }
                previous_chips = _chips;
            }
            else
            {
                if (_animate && _chips != previous_chips)
                {
                    // The count takes 0.2 s per chip, capped at 1 s: going from 10 to 13 takes 0.6
                    // s, and any change of 5 or more takes the full second.
                    countdown_runner.run(countDown(money_text, "x", "", previous_chips, _chips, Mathf.Min(Mathf.Abs(previous_chips - _chips) * 0.2f, 1), easeInOutFunc));
                    displayChange(_chips - previous_chips);
                    previous_chips = _chips;
                }
                else
                {
                    money_text.text = "x" + _chips.ToString();
                    previous_chips = _chips;
                }
            }
        }
        private void displayChange(int _diff)
        {
            // The last-change label is optional; without it this method shows no change, popup or
            // shake and plays no sound.
            if (last_text == null)
            {
                return;
            }

            last_text.color = _diff > 0 ? gain_colour : _diff == 0 ? Color.white : lose_colour;

            if (_diff != previous_last)
            {
                // The prefix gets "+" only when counting up from a value that isn't negative. When
                // the count starts below zero, the callback adds the "+" after it finishes. The
                // count takes 0.1 s per unit, capped at 0.5 s, so going from -2 to 3 takes 0.5 s.
                string add_in_front = _diff > 0 && previous_last >= 0 ? "+" : "";
                last_countdown_runner.run(addCallback(countDown(last_text, add_in_front, TextHelper.addColourToSpriteLinks(TextHelper.chips_sprite_link_white, last_text.color), previous_last, _diff,
                    Mathf.Min(Mathf.Abs(previous_last - _diff) * 0.1f, 0.5f), f => f), () =>
                                                    {
                                                        if (_diff > 0 && last_text.text.Length > 0 && last_text.text[0] != '+')
                                                        {
                                                            last_text.text = "+" + last_text.text;
                                                        }
                                                    }));

            }
            if (!is_poped_up && _diff != 0)
            {
                is_poped_up = true;
                start(moveTransform(last_text_popup, last_text_popup_destination, 0.45f, getCustomEaseOutBackFunc(1.1f)), this);
            }
            start(shake(last_text.transform, 0.25f, 3f), this);
            previous_last = _diff;
            // Only changes of more than 3 chips play a sound: 4 plays CHIPS_UP, -4 plays
            // CHIPS_DOWN, and 3 is silent.
            if (Mathf.Abs(_diff) > 3)
            {
                if (_diff > 0)
                {
                    AudioHandler.Sfx.playSfx(Sfx.CHIPS_UP, 0.6f);
                }
                else
                {
                    AudioHandler.Sfx.playSfx(Sfx.CHIPS_DOWN, 0.6f);
                }
            }
        }
        // ------------------
        #region IAmLocalised Implementation
        AssetKey IAmLocalised.localisation_asset => general_case_asset;
        #endregion
    }
}
