/*
 * Runs the detail menu for one role on the editor board, showing its true self and, for roles that
 * can disguise, a disguise slot. openWithRole remembers the board card, and later the disguise
 * chooser and remove actions change that card, which updates its facade and description.
 * chooseDisguise builds the allowed list of roles from the disguise rules and opens the adder
 * menu, whose choice comes back through a callback. removeDisguise clears a chosen disguise but
 * refuses one that is fixed.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using BraleRo;
using Localisation;
using TMPro;
using UnityEngine;

namespace LevelEditor
{
    public class LERoleInfoMenu : MenuBase, IAmLocalised
    {
        #region References

        [SerializeField] private RoleVisualDataSO roles_data;

        [SerializeField, Header("References")] private LevelEditorManager manager;
        [SerializeField] private TMP_Text title_text;
        [SerializeField] private RectTransform true_self_group;
        [SerializeField] private LEBoardRole true_self_role;
        [SerializeField] private RectTransform disguise_group;
        [SerializeField] private LEBoardRole disguise_role;
        [SerializeField] private LEAdderMenu adder;
        CoroutineRunner shake_runner;

        #endregion

        #region Properties

        /// <summary>
        /// Reads through to the selected card's record, so it is only valid after openWithRole.
        /// </summary>
        private RoleData role => selected_board_role.facade;

        #endregion

        #region Lifetime Logic

        protected override void Awake()
        {
            base.Awake();
            shake_runner = new CoroutineRunner(this);
        }

        #endregion

        #region Parameters

        private LEBoardRole selected_board_role;

        #endregion

        #region Opening

        /// <summary>
        /// For a disguising role the true self takes the left half and the disguise slot shows.
        /// Otherwise the true self fills the width. The true self card is forced blank and given
        /// no-op callbacks, so clicks on it do nothing.
        /// </summary>
        public void openWithRole(LEBoardRole _role, System.Action _close_callback)
        {
            selected_board_role = _role;
            
            title_text.text = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_info_key, englishInfo, role.name_coloured);

            if (role.getDisguiseCharacteristics(manager.creating_case).disguises)
            {
                true_self_group.anchorMax = new Vector2(0.5f, 1f);
                disguise_group.gameObject.SetActive(true);
                if (role.getDisguise().is_some)
                {
                    // The disguise card may not destroy itself: right click goes to removeDisguise
                    // and left click reopens the chooser.
                    disguise_role.setUpAsRole(role.getBoardPosition(), EitherExtensions.toEitherB<Roles, RoleData>(role.getDisguise().value), roles_data, manager.creating_case, null, removeDisguise, (_e) => { chooseDisguise(); }, false, false);
                }
                else
                {
                    disguise_role.setUpAsUnknown(roles_data, (_e) => { chooseDisguise(); }, removeDisguise);
                }
            }
            else
            {
                true_self_group.anchorMax = new Vector2(1f, 1f);
                disguise_group.gameObject.SetActive(false);
            }
            true_self_role.setUpAsRole(role.getBoardPosition(), EitherExtensions.toEitherB<Roles, RoleData>(role), roles_data, manager.creating_case, null, (_e) => { return; }, (_e) => { return; }, true, false);
            base.openMenu(_close_callback, true);
        }

        #endregion

        #region Disguises

        /// <summary>
        /// Items that are not roles are rejected. After setting the disguise on the board card, the
        /// slot is rebuilt from the stored disguise so both views agree.
        /// </summary>
        public void chooseDisguise() => chooseDisguise(_i =>
        {
            if (!_i.role.is_some)
            {
                Debug.LogError("Cannot set disguise to not a role!");
                return;
            }
            selected_board_role.setDisguise(_i.role.value);
            disguise_role.setUpAsRole(role.getBoardPosition(), EitherExtensions.toEitherB<Roles, RoleData>(role.getDisguise().value), roles_data, manager.creating_case, null, removeDisguise, (_e) => { chooseDisguise(); }, false, false);            
        });        

        /// <summary>
        /// Returns without opening anything when the role can't disguise, when its disguise is
        /// fixed, or when the target is NOT_SET, SPECIFIC_ROLE or unknown. Each list is limited to
        /// the allowed classes.
        /// </summary>
        public void chooseDisguise(System.Action<LEAdderItem> _on_choice)
        {
            DisguiseCharacteristics disguise_char = role.getDisguiseCharacteristics(manager.creating_case);
            if (!disguise_char.disguises) return;
            if (disguise_char.disguise_as.is_some) return;
            List<RoleClassifications> dis_class = disguise_char.can_disguise_as_classification;
            List<Roles> roles = new List<Roles>();
            switch (disguise_char.pretend_target)
            {
                default:
                case DisguiseTarget.NOT_SET:
                    return;
                // Any role of this case type in an allowed class, minus the blacklist and roles
                // rejected by canRoleBeDisguise.
                case DisguiseTarget.SUSPECTED:
                case DisguiseTarget.CUSTOM_SUSPECTED:
                    roles = RoleHelper.getRoleList(manager.creating_case.case_type, false, true)
                        .Where(_r => dis_class.Contains(CaseHelper.getClassificationFromRoleType(_r)) &&
                        !disguise_char.disguise_blacklist.Contains(_r) && canRoleBeDisguise(_r))
                        .ToList();
                    break;
                // Only roles already on the pregame board, filtered by class and
                // canRoleBeDisguise.
                case DisguiseTarget.IN_PLAY:
                case DisguiseTarget.CUSTOM_IN_PLAY:
                    roles = CaseHelper.getRolesInPlayOfClass(manager.creating_case.pregameSnap().board, dis_class.ToArray())
                        .Where(canRoleBeDisguise).Select(_r => _r.role)
                        .ToList();
                    break;
                // Like the suspected list, but leaving out every role type found on the pregame
                // board in those classes.
                case DisguiseTarget.NOT_IN_PLAY:
                case DisguiseTarget.CUSTOM_NOT_IN_PLAY:
                    List<Roles> in_play = CaseHelper.getRolesInPlayOfClass(manager.creating_case.pregameSnap().board, dis_class.ToArray())
                        .Select(_r => _r.role).ToList();
                    roles = RoleHelper.getRoleList(manager.creating_case.case_type, false, true)
                        .Where(_r => dis_class.Contains(CaseHelper.getClassificationFromRoleType(_r)) &&
                        !disguise_char.disguise_blacklist.Contains(_r) && !in_play.Contains(_r) && canRoleBeDisguise(_r))
                        .ToList();
                    break;
                case DisguiseTarget.SPECIFIC_ROLE:
                    return;
            }

            // The adder opens first and then receives the callback and the roles, with an empty
            // list as its last argument.
            openNewMenu(adder);
            adder.setUpChoiceCallback(_on_choice);
            adder.setUpRoles(manager.creating_case.case_type, roles, dis_class, new List<Roles> {});
        }

        private bool canRoleBeDisguise(Roles _role) => canRoleBeDisguise(CaseHelper.createEmptyRole(_role));

        /// <summary>
        /// A candidate must allow being a disguise. For a WANNABE that is enough. For any other
        /// role the candidate must not disguise itself and must differ from the role's own type, so
        /// a role can't pretend to be itself.
        /// </summary>
        private bool canRoleBeDisguise(RoleData _role) => _role.can_be_disguise && (role.role == Roles.WANNABE || (!_role.getDisguiseCharacteristics(manager.creating_case).disguises && _role.role != this.role.role));

        /// <summary>
        /// A fixed disguise_as can't be removed, so the slot shakes (0.2 and 2.5 passed to the
        /// shake) and nothing changes. Otherwise the disguise is cleared and the slot goes back to
        /// the unknown placeholder.
        /// </summary>
        public void removeDisguise(LEBoardRole _disguise)
        {
            if(selected_board_role.facade.getDisguiseCharacteristics(manager.creating_case).disguise_as.is_some)
            {
                shake_runner.run(CoroutineLibrary.shake(_disguise.transform, 0.2f, 2.5f));
                return;
            }
            selected_board_role.resetDisguise();
            _disguise.setUpAsUnknown(roles_data, (_e) => { chooseDisguise(); }, removeDisguise);
        }

        #endregion

        #region Localisation Handling

        /// <summary>
        /// English fallback: the coloured role name followed by " info".
        /// </summary>
        private string englishInfo(string _d1) => _d1 + " info";

        private AssetKey localisation_asset => LocalisationHelper.ui_asset;
        private string loc_info_key => "LERIM [r_info]";

        #endregion
    }
}
