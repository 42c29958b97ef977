/*
 * Forwards pointer enter and exit on an image to GameHandler.Links, which shows or removes a hover
 * for that image using a stored title and description. Every setUp overload ends in the string
 * version. asPointerEnter and asPointerExit let non-pointer code trigger the same calls with null
 * event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Hover
{
    public class HoveringImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("References")]
        [SerializeField]
        private Image image;

        private string title;
        private string description;

        /// <summary>
        /// Builds the quirk's data with CaseQuirkHelper.createQuirk, passing false, then keeps its
        /// name and description.
        /// </summary>
        public void setUp(CaseQuirks _quirk)
        {
            setUp(CaseQuirkHelper.createQuirk(_quirk, false));
        }
        public void setUp(Quirks.CaseQuirkData _quirk)
        {
            setUp(_quirk.name, _quirk.description);
        }
        public void setUp(string _title, string _description)
        {
            (string, string)_vars = (_title, _description);
            (title, description) = _vars;
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            GameHandler.Links.createImageHover(image, title, description);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            GameHandler.Links.deleteImageHover(image);
        }
        public void asPointerEnter()
        {
            OnPointerEnter(null);
        }
        public void asPointerExit()
        {
            OnPointerExit(null);
        }
        /// <summary>
        /// Removes the hover directly, whether or not the pointer has left.
        /// </summary>
        public void forceEndCheck()
        {
            GameHandler.Links.deleteImageHover(image);
        }
        /// <summary>
        /// Editor Reset hook: takes the Image on the same GameObject.
        /// </summary>
        void Reset()
        {
            image = GetComponent<Image>();
        }
    }
}
