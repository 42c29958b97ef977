/*
 * Sizes a map extension's button label by input device. With a known input type it shows that
 * device's action prompt in black and narrows the label to make room. With UNKNOWN it clears the
 * prompt and restores the full width.
 */
using TMPro;
using UnityEngine;

public class MapExtension : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CanvasGroup group;
    [SerializeField] private TMP_Text button_text;
    [SerializeField] private TMP_Text input_action;

    [SerializeField] private float normal_button_size = 335;

    [Header("Settings")]
    [SerializeField] private InputAssetPerType controller_input;



    public CanvasGroup getGroup() { return group; }

    public void setInputAction(InputType _input)
    {
        if (_input == InputType.UNKNOWN)
        {
            input_action.text = "";

            button_text.rectTransform.sizeDelta = new Vector2(normal_button_size, button_text.rectTransform.sizeDelta.y);

            return;
        }

        input_action.text = TextHelper.addColourToSpriteLinks(controller_input.getTextAsset(_input), Color.black);

        // The default width of 335 leaves 230 for the label beside the prompt.
        button_text.rectTransform.sizeDelta = new Vector2(normal_button_size - 105, button_text.rectTransform.sizeDelta.y);
    }
}
