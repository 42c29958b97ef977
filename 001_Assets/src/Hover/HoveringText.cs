/*
 * Starts link checks on its TMP text through GameHandler.Links when the pointer enters and stops
 * them on exit; forceEndCheck stops them without an exit event.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Vector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
namespace Hover
{
    public class HoveringText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("References")]
        [SerializeField]
        private TMP_Text text;
        public TMP_Text getText()
        {
            return text;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            GameHandler.Links.startChecks(text);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            GameHandler.Links.stopChecks(text);
        }
        public void forceEndCheck()
        {
            GameHandler.Links.stopChecks(text);
        }
        /// <summary>
        /// Editor Reset hook: takes the TMP_Text on the same GameObject.
        /// </summary>
        void Reset()
        {
            text = GetComponent<TMP_Text>();
        }
    }
}
