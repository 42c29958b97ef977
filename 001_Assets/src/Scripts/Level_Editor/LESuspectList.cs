/*
 * Keeps the level editor's suspect entries in step with the board. The shown set is wanted_roles
 * (roles the user added or that were loaded) plus each in-play role and its disguise role, minus
 * vetoed roles. updateList rebuilds current_suspects from that set, destroying stale entries and
 * creating missing ones. Additions come from the adder menu and removals from right clicks, and
 * both report the new list to the manager through setSuspectList. checkForErrors marks entries
 * with the manager's validation errors.
 */
using CaseCreation;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LevelEditor
{
    public class LESuspectList : MonoBehaviour
    {
        [SerializeField]
        private RoleVisualDataSO role_data;
        [Header("References")]
        [SerializeField]
        private LevelEditorManager manager;
        [SerializeField]
        private AnimatedLayoutGroup layout_group;
        [SerializeField]
        private LESuspect add_suspect;
        [SerializeField]
        private LEErrorMarker error_marker;
        [SerializeField]
        private LEAdderMenu adder;
        [SerializeField]
        private LEProblemHighlighter problem_highlighter;

        [Header("Prefabs")]
        [SerializeField]
        private LESuspect suspect_prefab;

        public List<Roles> suspect_list => current_suspects.Keys.ToList();
        public List<Roles> adder_menu_vetoes => suspect_list.addRange(vetoed);

        private List<Roles> vetoed = new();
        private HashSet<Roles> wanted_roles = new();
        private List<RoleData> in_play = new();

        private Dictionary<Roles, LESuspect> current_suspects = new();

        /// <summary>
        /// An entry is created and wired only on the first request, so repeated calls for a role
        /// reuse the same object.
        /// </summary>
        private LESuspect getSuspect(Roles _role)
        {
            if(!current_suspects.ContainsKey(_role))
            {
                var suspect = Instantiate(suspect_prefab, layout_group.transform);

                suspect.setUp(_role, role_data, false, tryRemove);
                suspect.setUpHover(onHoverStart, onHoverEnd);

                current_suspects[_role] = suspect;
            }

            return current_suspects[_role];
        }

        #region Set Up

        public void setUpFromExisting(HashSet<RoleData> _suspects)
        {
            setUp();

            // Every loaded suspect becomes wanted. With no in-play roles or vetoes yet, the first
            // rebuild shows exactly these.
            wanted_roles = _suspects.Select(_r => _r.role).toHashSet();
            updateList(new List<RoleData>(), new List<Roles>());
        }

        public void setUp()
        {
            add_suspect.setUpAdding(_s =>
            {
                adder.openMenu();
                adder.setUpRoles(manager.creating_case.case_type, adder_menu_vetoes);
                adder.setUpChoiceCallback(_i => addRoleToSuspectList(_i.role.value));
            });

            add_suspect.setUpHover(_e => { }, _e => { });
        }

        #endregion Set Up

        public void updateList(List<RoleData> _in_play_roles, List<Roles> _vetoed)
        {
            vetoed = _vetoed;
            // Copied so that later edits to the caller's list leave in_play alone.
            in_play = _in_play_roles.ToList();

            // Works on a copy so board roles and disguises never enter wanted_roles; only
            // user-chosen roles persist between rebuilds. For example, wanted {A} with B in play
            // disguised as C and vetoes [C] gives {A, B}.
            var copied_list = wanted_roles.copy();

            foreach (var role_data in in_play)
            {
                copied_list.Add(role_data.role);
                if (role_data.getDisguise().is_some)
                {
                    copied_list.add(role_data.getDisguise().value.role);
                }
            }

            if(vetoed.Count > 0)
            {
                copied_list.RemoveWhere(_r => vetoed.Contains(_r));
            }

            var new_list = copied_list.ToList();

            // Removals are gathered first and applied after the loop, because removing from a
            // dictionary while enumerating it throws.
            var to_remove = new List<Roles>();
            //Delete any roles that are no longer present
            foreach (var role in current_suspects)
            {
                if (!new_list.Contains(role.Key))
                {
                    to_remove.Add(role.Key);
                }
            }
            to_remove.ForEach(_tr =>
            {
                Destroy(current_suspects[_tr].gameObject);
                current_suspects.Remove(_tr);
            });

            //Alphabetical sorting
            new_list.Sort();
            //We iterate backwards here to ensure correct set order
            for(int i = new_list.Count - 1; i >= 0; i--)
            {
                // Walking backwards and moving each entry to the front leaves the siblings in list
                // order. For [A, B, C], C moves first, then B goes ahead of C, then A goes ahead
                // of B.
                getSuspect(new_list[i]).transform.SetAsFirstSibling();
            }

            add_suspect.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Refuses any role placed on the board. Otherwise it drops the role from both the entry
        /// map and wanted_roles, tells the manager, and returns true so the entry destroys itself.
        /// </summary>
        public bool tryRemove(LESuspect _suspect)
        {
            //If an actual role in play
            if(in_play.Any(_r => _r.role == _suspect.role))
            {
                return false;
            }

            current_suspects.Remove(_suspect.role);
            wanted_roles.Remove(_suspect.role);

            manager.setSuspectList(suspect_list);
            return true;
        }

        public void addRoleToSuspectList(Roles _role)
        {
            wanted_roles.Add(_role);
            // The rebuild comes before the manager call so suspect_list already includes the new
            // entry.
            updateList(in_play, vetoed);
            manager.setSuspectList(suspect_list);
        }

        public bool checkForErrors()
        {
            var errors = manager.checkSuspectList(suspect_list);
            // All marks are cleared first so fixed problems lose theirs. An error tied to a role
            // goes on that entry, and any other error opens error_marker, which closes only when
            // no such general error occurred. The result is true only when there are no errors at
            // all.
            bool close_error_marker = true;

            foreach (var sus in current_suspects.Values)
            {
                sus.clearError();
            }

            errors.ForEach(_e =>
            {
                if (_e.related_to.is_some)
                {
                    current_suspects[_e.related_to.value].setError(_e.error);
                }
                else
                {
                    error_marker.openWithError(_e.error);
                    close_error_marker = false;
                }
            });

            if (close_error_marker) error_marker.closeMenu();

            return errors.Count == 0;
        }

        #region Highlighter Wrappers

        private void onHoverStart(LESuspect _sus)
        {
            problem_highlighter.openFromSuspect(_sus);
        }

        private void onHoverEnd(LESuspect _sus)
        {
            problem_highlighter.tryClose(_sus);
        }

        #endregion Highlighter Wrappers
    }
}
