/*
 * Shows a clue's text in a menu and animates its card in and out. setUp writes the clue text. The
 * MenuBase open and close overrides each hand a move coroutine and a rotation coroutine together
 * to one shared runner, so both play over the same 0.75 seconds.
 */
using GaldeRex.Coroutines;
using UnityEngine;
using TMPro;
using Lineup;

namespace Visual
{
    public class ClueObtainedMenu : MenuBase
    {
        [Header("References")]
        [SerializeField]
        private RectTransform clue_trans = null;

        [SerializeField]
        private TMP_Text clue_text = null;

        private MultiCoroutineRunner advanced_menuing_runner;

        protected override void Awake()
        {
            base.Awake();

            // The runner is bound to this component, so it is built here once the object exists.
            advanced_menuing_runner = new MultiCoroutineRunner(this);
        }

        public void setUp(LineupClue _clue)
        {
            clue_text.text = _clue.clue_text;
        }

        protected override void onMenuOpening()
        {
            base.onMenuOpening();

            // Opening moves the card toward (0, 100) with an overshooting ease while turning it
            // back to 0 degrees.
            advanced_menuing_runner.run(
                CoroutineLibrary.moveTransform(clue_trans, new Vector3(0, 100.0f, 0.0f), 0.75f, CoroutineExtensions.easeOutBackFunc),
                CoroutineLibrary.rotateTransformSmart(clue_trans, 0, 0.75f, CoroutineExtensions.easeInOutFunc)
            );
        }

        protected override void onMenuClosing()
        {
            base.onMenuClosing();

            // Closing sends the card up and to the left toward (-500, 1500) with an ease that
            // pulls back first, and tilts it to 10 degrees.
            advanced_menuing_runner.run(
                CoroutineLibrary.moveTransform(clue_trans, new Vector3(-500.0f, 1500.0f, 0.0f), 0.75f, CoroutineExtensions.easeInBackFunc),
                CoroutineLibrary.rotateTransformSmart(clue_trans, 10.0f, 0.75f, CoroutineExtensions.easeInOutFunc)
            );
        }
    }
}
