/*
 * One icon in the case quirk row. The owning manager places it with animateToPosition and
 * configures it with one of two setUp overloads, for a quirk or for a clue. setUp stores the
 * tooltip text and the callbacks that the icon's button and hover handlers invoke. Controller
 * navigation links are set afterwards through setUpSelectables.
 */
using GaldeRex.Coroutines;
using BraleRo;
using System;
using UnityEngine;
using Quirks;
using UnityEngine.UI;

namespace Visual
{
    public class CaseQuirkVisual : MonoBehaviour
    {
        [Header("References"), SerializeField] private CanvasGroup group = null;
        [SerializeField] private Image icon = null;
        [SerializeField] private Button quirk_button = null;

        public string explain_string { get; private set; } = "";

        /// <summary>
        /// Only the quirk overload of setUp sets this field and open_codex, so openCodex depends on
        /// that overload having run.
        /// </summary>
        private CaseQuirks quirk;

        private Action<CaseQuirkVisual> explain_quirk = null;
        private Action<CaseQuirkVisual> stop_explain_quirk = null;

        private Action<CaseQuirks> open_codex = null;

        private CoroutineRunner jiggle_runner = null;

        private void Awake()
        {
            jiggle_runner = new CoroutineRunner(this);
        }

        public void animateToPosition(Vector2 _target) 
        {
            CoroutineLibrary.fade(group, 1, 0.35f, CoroutineExtensions.easeInOutFunc).start(this);
            CoroutineLibrary.anchoredMove(transform as RectTransform, _target, 0.65f, CoroutineExtensions.easeInOutFunc).start(this);
        }

        public void setUp(CaseQuirkData _quirk, Sprite _icon, Action<CaseQuirkVisual> _explain, Action<CaseQuirkVisual> _stop, Action<CaseQuirks> _open_codex) 
        {
            quirk = _quirk.quirk_type;
            icon.sprite = _icon;
            // The tooltip shows the name in bold, with the description on the next line.
            explain_string = $"<b>{_quirk.name}</b>\n{_quirk.description}";
            explain_quirk = _explain;
            stop_explain_quirk = _stop;
            open_codex = _open_codex;
        }

        public void setUp(Leads.Clue _clue, Sprite _icon, Color _icon_colour, Action<CaseQuirkVisual> _explain, Action<CaseQuirkVisual> _stop)
        {
            icon.sprite = _icon;
            icon.color = _icon_colour;
            explain_string = $"<b>{_clue.getName()}</b>\n{_clue.getDescription()}";
            explain_quirk = _explain;
            stop_explain_quirk = _stop;
        }

        public void setUpSelectables(Selectable _left, Selectable _right, Selectable _up) 
        {
            // Navigation is a struct, so it is edited as a copy and then assigned back for the
            // change to take effect.
            var nav = quirk_button.navigation;
            nav.selectOnLeft = _left;
            nav.selectOnRight = _right;
            nav.selectOnUp = _up;

            quirk_button.navigation = nav;
        }

        public Selectable getSelectable() => quirk_button;

        public void explainQuirk() 
        {
            // The shared runner restarts the jiggle on each hover before the explanation opens.
            jiggle_runner.run(Jiggler.jiggle(transform));
            explain_quirk(this);
        }

        public void stopExplainQuirk() 
        {
            stop_explain_quirk(this);
        }

        public void openCodex()
        {
            open_codex(quirk);
        }

        private void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset, and this picks
            // up an Image on the same object.
            icon = GetComponent<Image>();
        }
    }
}
