/*
 * Mirrors another suspect's display. setUp copies the name, the icon sprite and the icon colour
 * once, while the outline colour is copied from the source image every frame so it follows that
 * image's changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Visual
{
    public class FakeSuspectVisual : MonoBehaviour
    {
        [HeaderAttribute("References")]
        [SerializeField]
        private TMP_Text name_text = null;

        [SerializeField]
        private Image icon = null;

        [SerializeField]
        private Image outline = null;

        private Image outline_to_copy = null;

        public void setUp(string _name, Image _icon, Image _outline)
        {
            name_text.text = _name;

            icon.sprite = _icon.sprite;

            icon.color = _icon.color;

            outline_to_copy = _outline;
        }

        private void Update()
        {
            // Update does nothing until setUp supplies a source outline.
            if(outline_to_copy == null)
            {
                return;
            }

            outline.color = outline_to_copy.color;
        }
    }
}
