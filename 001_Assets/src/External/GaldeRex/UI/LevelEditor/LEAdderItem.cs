/*
 * A clickable level-editor entry that stands for a role, a location or a quirk. The setUp overload
 * that is called fills the matching Maybe and sets up the visuals. onClick passes the item to the
 * stored callback, which can check which Maybe is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Maybe;

namespace LevelEditor
{
    public class LEAdderItem : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image icon = null;

        public RectTransform rect_trans => transform as RectTransform;

        /// <summary>
        /// Each setUp overload fills only its own property; the other two stay empty unless another
        /// overload is also called.
        /// </summary>
        public Maybe<Roles> role { get; private set; } = new Maybe<Roles>();
        public Maybe<LocationTypes> location { get; private set; } = new Maybe<LocationTypes>();
        public Maybe<CaseQuirks> quirk { get; private set; } = new Maybe<CaseQuirks>();

        private System.Action<LEAdderItem> on_click;

        public void setUp(Roles _role, RoleVisualDataSO _role_data, System.Action<LEAdderItem> _on_click)
        {
            role = _role.maybe();
            icon.sprite = _role_data[_role];
            icon.color = _role_data[CaseHelper.getClassificationFromRoleType(_role)].class_colour;
            on_click = _on_click;
        }

        public void setUp(LocationTypes _location, LocationVisualDataSO _location_data, System.Action<LEAdderItem> _on_click)
        {
            location = _location.maybe();
            icon.gameObject.SetActive(false);
            // A location shows an instantiated display of an empty location of that type in place
            // of the icon, and the item is enlarged to 400 by 400.
            Instantiate(_location_data[_location], transform).setAsDisplay(CaseHelper.createEmptyLocation(_location));
            rect_trans.sizeDelta = new Vector2(400f, 400f);
            on_click = _on_click;
        }

        public void setUp(CaseQuirks _quirk, System.Action<LEAdderItem> _on_click)
        {
            quirk = _quirk.maybe();
            on_click = _on_click;
        }

        /// <summary>
        /// Before any setUp, on_click is null and this call throws a NullReferenceException.
        /// </summary>
        public void onClick()
        {
            on_click(this);
        }
    }
}
