/*
 * Draws one role card in the level editor and keeps a role record (the facade) in step with what
 * the card shows. A setup call comes first: setUpAsRole builds or adopts the record, fills icon,
 * colour and title, works out the disguise line and stores the callbacks, while setUpAsUnknown
 * only shows a placeholder. Clicks after that go to the stored callbacks, and the disguise methods
 * change both the record and the description text. The error marker shows problems for this card
 * in the shared problem highlighter.
 */
using System;
using GaldeRex.Maybe;
using BraleRo;
using LevelEditor;
using Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LevelEditor
{
    public class LEBoardRole : MonoBehaviour, IAmLocalised
    // Role that can be added to board
    {
        #region References

        [SerializeField, Header("References")] private Image icon;
        [SerializeField] private TMP_Text address;
        [SerializeField] private TMP_Text title;
        [SerializeField] private TMP_Text description;
        [SerializeField] private LEErrorMarker error_marker;
        /// <summary>
        /// Called on right click; must be set by one of the setUp methods before any click arrives.
        /// </summary>
        private Action<LEBoardRole> on_remove;
        /// <summary>
        /// Called on left click with this card, so the owner can open details or a chooser.
        /// </summary>
        private Action<LEBoardRole> on_change;

        #endregion

        #region Properties

        public RoleData facade { get; private set; }
        /// <summary>
        /// When false, right click only reports removal and the card object stays alive.
        /// </summary>
        private bool can_destroy_self = true;

        #endregion

        #region Remove Set Up

        /// <summary>
        /// A Roles value (the A side of the Either) becomes a fresh empty role, while a RoleData
        /// (the B side) is used as given. With _force_blank set, the description is left empty
        /// whatever the disguise state.
        /// </summary>
        public void setUpAsRole(Vector2Int _pos, Either<Roles, RoleData> _role, RoleVisualDataSO _visual_data,
            Case _empty_case, LEProblemHighlighter _ph, Action<LEBoardRole> _remove,
            Action<LEBoardRole> _on_change, bool _force_blank = false, bool _can_destroy_self = true)
        {
            error_marker.setReference(_ph);
            // Row 0 puts the popup 190 below the marker and any other row puts it 190 above.
            error_marker.highlighter_offset = new Vector2(0, _pos.y == 0 ? -190 : 190);
            facade = _role.is_a ? CaseHelper.createEmptyRole(_role.maybe_a.value) : _role.maybe_b.value;
            icon.sprite = _visual_data[facade.role];
            icon.color = _visual_data[CaseHelper.getClassificationFromRoleType(facade.role)].class_colour;
            // Writes the grid position into the record itself, not only into the visuals.
            facade.setBoardPosition(_pos);
            title.text = facade.name_coloured;
            // An existing disguise wins. Otherwise a role that can disguise shows its fixed
            // disguise_as if it has one, or "???" while none is chosen. Any other role gets an
            // empty line.
            if (!_force_blank && facade.getDisguise().is_some)
                setDescriptionText(facade.getDisguise().value.name_coloured,
                    facade.getDisguise().value.getNamePrefixOption());
            else if (!_force_blank && facade.getDisguiseCharacteristics(_empty_case).disguises)
            {
                DisguiseCharacteristics chars = facade.getDisguiseCharacteristics(_empty_case);
                // setDisguise also stores the disguise on the facade and marks it forced, so a
                // fixed disguise is saved as well as shown.
                if (chars.disguise_as.is_some) setDisguise(chars.disguise_as.value);
                else setDescriptionText("???", false);
            }
            else description.text = "";

            on_remove = _remove;
            on_change = _on_change;
            this.can_destroy_self = _can_destroy_self;
        }

        /// <summary>
        /// The placeholder never destroys itself and leaves the description and error marker as
        /// they were.
        /// </summary>
        public void setUpAsUnknown(RoleVisualDataSO _visual_data, Action<LEBoardRole> _on_change, Action<LEBoardRole> _on_remove)
        {
            icon.sprite = _visual_data.getUnknownRoleIcon();
            title.text = "???";
            on_change = _on_change;
            on_remove = _on_remove;
            can_destroy_self = false;
        }

        #endregion

        #region Interactions   

        /// <summary>
        /// Keeps the shown label and the record's address equal; call this whenever the board is
        /// renumbered.
        /// </summary>
        public void updateAddress(int _address)
        {
            address.text = _address.ToString();
            facade.setAddress(_address);
        }

        public void setError(string _error)
        {
            error_marker.openWithError(_error);
        }

        public void closeError()
        {
            error_marker.closeMenu();
        }

        #endregion

        #region Clicks

        /// <summary>
        /// Only the left and right buttons do anything; a middle click is ignored.
        /// </summary>
        public void onClick(PointerEventData _event_data)
        {
            if (_event_data.button == PointerEventData.InputButton.Left)
            {
                trySetInfo();
                return;
            }
            if (_event_data.button == PointerEventData.InputButton.Right)
            {
                tryRemove();
            }
        }

        private void trySetInfo()
        {
            on_change(this);
        }

        /// <summary>
        /// The owner hears of the removal before the object is destroyed, so it can still read this
        /// card in the callback.
        /// </summary>
        private void tryRemove()
        {
            on_remove(this);
            if (can_destroy_self) Destroy(gameObject);
        }        

        #endregion

        #region Disguising setDisguise

        /// <summary>
        /// Builds a throwaway role only to borrow its data, stores it as the disguise and flags it
        /// forced, then shows its coloured name.
        /// </summary>
        public void setDisguise(Roles _role)
        {
            RoleData temp = CaseHelper.createEmptyRole(_role);
            facade.setDisguise(temp.maybe(), false);
            facade.setForcedDisguised(true);
            setDescriptionText(temp.name_coloured, temp.getNamePrefixOption());
        }

        /// <summary>
        /// Clears the disguise and the forced flag, and shows "???" because a role that can
        /// disguise has no choice yet.
        /// </summary>
        public void resetDisguise()
        {
            facade.setDisguise(new Maybe<RoleData>(), false);
            facade.setForcedDisguised(false);
            setDescriptionText("???", false);
        }

        /// <summary>
        /// Fills the translated "pretending to be" phrase with the name, then applies the name
        /// prefix option to the result.
        /// </summary>
        private void setDescriptionText(string _name, bool _option) => description.text = LocalisationHelper.checkOption(LocalisationHelper.checkTranslationWithData(localisation_asset, loc_disg_as_key, englishDisguisesAs, _name), _option);

        /// <summary>
        /// English fallback used when no translation exists for the key below.
        /// </summary>
        private string englishDisguisesAs(string _data) => "pretending to be a{#/n} " + _data + ".";

        #endregion

        #region Localisation Handling

        private AssetKey localisation_asset => LocalisationHelper.misc_asset;
        private string loc_disg_as_key => "LE_BR [pr_as]";

        #endregion
    }
}
