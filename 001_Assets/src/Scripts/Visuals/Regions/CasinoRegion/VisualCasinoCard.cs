/*
 * Drives one casino card on screen. setUp creates the coroutine runners, picks the face sprite and
 * stores the card, so it must come before any call that uses those runners. setUpCardForSelection
 * arms selection: it stores a callback, enables the selectable and enlarges the card. onClick
 * hands the stored card to that callback. resetSelectionCallback clears the callback and shrinks
 * the card back. The other methods set navigation links, move the card, colour its contour and
 * fade it out before destroying it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Coroutines.CoroutineExtensions;
using static GaldeRex.Maybe.MaybeExtensions;
using static Audio.AudioHandler;
using Audio;

namespace Visual
{
    public class VisualCasinoCard : MonoBehaviour
    {
        [SerializeField] private CasinoCardsVisualDataSO cards_data;
        // ------------
        [Header("References")]
        [SerializeField] private CanvasGroup group;
        [SerializeField] private Image card_image;
        [SerializeField] private Selectable card_selectable;
        [SerializeField] private GameObject face_down_parent;
        [SerializeField] private Image card_contour;
        // ------------
        [Header("Settings")]
        [SerializeField] private Color selected;
        // ------------
        private CoroutineRunner highlight_runner;
        private CoroutineRunner contour_runner;
        // ------------
        // states
        private CasinoCard card;
        // ------------
        public void setUp(CasinoCard _card)
        {
            highlight_runner = new CoroutineRunner(this);
            contour_runner = new CoroutineRunner(this);
            if (_card.face_up)
            {
                // A face-up smudged card shows the joker sprite instead of its own face.
                if (_card.smudged)
                {
                    card_image.sprite = cards_data.getJokerSprite();
                }
                else
                {
                    card_image.sprite = cards_data[_card];
                }
            }
            else
            {
                // A face-down card only gets its face-down layer switched on; the card image
                // sprite stays as it was.
                face_down_parent.SetActive(true);
            }
            card = _card;
        }
        // ------------
        public void setUpSelectables(Selectable _selectable, bool _is_right)
        {
            if (_is_right)
            {
                // Links this card's navigation to the neighbour: on the right when _is_right is
                // true, otherwise on the left.
                card_selectable.setNavigationRight(_selectable);
            }
            else
            {
                card_selectable.setNavigationLeft(_selectable);
            }
        }
        public Selectable getSelectable()
        {
            return card_selectable;
        }
        public void selectCard()
        {
            card_selectable.Select();
        }
        // ------------
        public void moveToPosition(Vector2 _position)
        {
            start(moveTransform(transform, _position, 0.35f, easeInOutFunc), this);
        }
        public void destroyCard()
        {
            // The object is destroyed only after the 0.5 s fade completes.
            start(addCallback(fade(group, 0f, 0.5f, easeInOutFunc),
                                    () => Destroy(gameObject)), this);
        }
        // ------------
        public void setUpCardForSelection(System.Action<CasinoCardAbilityData> _on_selection)
        {
            on_select = _on_selection.maybe();
            card_selectable.enabled = true;
            card_selectable.interactable = true;
            // Both scale calls share highlight_runner: growing to 1.05 takes 0.45 s, and returning
            // to 1 takes 0.15 s.
            highlight_runner.run(scaleTransform(transform, 1.05f, 0.45f, easeInOutFunc));
        }
        public void resetSelectionCallback()
        {
            on_select = new GaldeRex.Maybe.Maybe<System.Action<CasinoCardAbilityData>>();
            card_selectable.interactable = false;
            card_selectable.enabled = false;
            highlight_runner.run(scaleTransform(transform, 1f, 0.15f, easeInOutFunc));
        }
        public void onClick()
        {
            // A click before setUpCardForSelection or after resetSelectionCallback finds an empty
            // Maybe and does nothing.
            if (on_select.is_some)
            {
                on_select.value(new CasinoCardAbilityData(card));
            }
        }
        public void cardContourSelected()
        {
            cardContour(selected);
        }
        public void cardContourUnselected()
        {
            // The unselected state fades the contour to fully transparent white instead of turning
            // the image off.
            cardContour(new Color(1f, 1f, 1f, 0f));
        }
        private void cardContour(Color _colour)
        {
            contour_runner.run(fadeToColour(card_contour, _colour, 0.35f, easeInOutFunc));
        }
        // ------------
        private GaldeRex.Maybe.Maybe<System.Action<CasinoCardAbilityData>> on_select = new GaldeRex.Maybe.Maybe<System.Action<CasinoCardAbilityData>>();
    }
}
