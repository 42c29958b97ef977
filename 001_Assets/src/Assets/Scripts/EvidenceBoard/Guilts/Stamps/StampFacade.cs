/*
 * Displays a stamp sprite with an optional tinted icon inside a canvas group. Every setUpStamp
 * overload funnels into the four-argument one, filling in no icon, a white tint or the shared
 * static scale. The remaining methods adjust alpha and materials afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

using GaldeRex.Coroutines;

public class StampFacade : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CanvasGroup group;
    [SerializeField] private Image stamp_image;
    [SerializeField] private Image stamp_icon;



    /// <summary>
    /// Static, so changing it affects later default-scale stamps on every instance.
    /// </summary>
    public static float scale = 0.4f;


    public void setUpStamp(Sprite _image)
    {
        setUpStamp(_image, null, Color.white);
    }
    public void setUpStamp(Sprite _image, float _scale)
    {
        setUpStamp(_image, null, Color.white, _scale);
    }
    public void setUpStamp(Sprite _image, Sprite _icon, Color _icon_colour)
    {
        setUpStamp(_image, _icon, _icon_colour, scale);
    }
    public void setUpStamp(Sprite _image, Sprite _icon, Color _icon_colour, float _scale)
    {
        stamp_image.sprite = _image;
        // Resetting to native size first keeps repeated calls from compounding the scale: a
        // 200x100 sprite at 0.4 becomes 80x40 each time.
        stamp_image.SetNativeSize();
        stamp_image.rectTransform.sizeDelta *= _scale;

        if (_icon != null)
        {
            stamp_icon.gameObject.SetActive(true);
            stamp_icon.sprite = _icon;
            stamp_icon.color = _icon_colour;
        }
        else if (stamp_icon != null)
        {
            stamp_icon.gameObject.SetActive(false);
        }
    }

    public void setFaded()
    {
        group.alpha = .4f;
    }

    public void setBackgroundMaterial(Material _mat)
    {
        stamp_image.material = _mat;
    }

    public void removeIconMaterial()
    {
        if (stamp_icon == null) { return; }

        stamp_icon.material = null;
    }
}
