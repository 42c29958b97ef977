/*
 * Preview component that sets one role image's sprite and tint colour in a single setIcon call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace RegionEvents
{
    public class RoleSetChoiceRolePreshow : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image role_icon;

        public void setIcon(Sprite _icon, Color _colour)
        {
            role_icon.sprite = _icon;
            role_icon.color = _colour;
        }
    }
}
