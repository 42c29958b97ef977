/*
 * Shows one clue as a name box above a text box. setUp fills both labels, and scaleUp sets both
 * boxes to the same height while keeping their current widths.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeadClueFacade : MonoBehaviour
{
    [Header("References")]
    [SerializeField] RectTransform name_box;
    [SerializeField] TMP_Text clue_name;
    [SerializeField] RectTransform text_box;
    [SerializeField] TMP_Text clue_text;

    public void setUp(string _name, string _text)
    {
        clue_name.text = _name;
        clue_text.text = _text;
    }

    public void scaleUp(float _height = 140f)
    {
        name_box.sizeDelta = new Vector2(name_box.sizeDelta.x, _height);
        text_box.sizeDelta = new Vector2(text_box.sizeDelta.x, _height);
    }
}
