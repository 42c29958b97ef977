/*
 * Builds a grid of codex entries for one role classification or for case quirks, either as
 * read-only codex entries or as pickable toggles. setUp must run first, because it stores the
 * parent codex menu, the edge selectables and the optional region that every later step reads.
 * Each public setUp* method clears the old entries and picks its list from the region's current
 * tier, the level editor's case or the full list. It then creates one prefab per item and wires
 * gamepad navigation around the grid. Clicking an entry opens its page in the parent menu and
 * turns the close button into a back button that returns here.
 */
using Audio;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using GaldeRex.Maybe;
using GaldeRex.UI;
using Localisation;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Codex
{
    public class CodexSelectionMenu : MonoBehaviour, BraleRo.IAmLocalised
    {
        /// <summary>
        /// Localisation asset used to translate the quirk list title.
        /// </summary>
        private BraleRo.AssetKey localisation_asset => LocalisationHelper.ui_asset;
        /// <summary>
        /// Serves as both the translation key and the fallback text for the quirk list title.
        /// </summary>
        private string loc_quirks_english => "Quirks";

        [SerializeField]
        private RoleVisualDataSO visual_data;
        [SerializeField]
        private CaseQuirksVisualDataSO quirks_data;
        [SerializeField]
        private RegionsSO region_data;

        [SerializeField][Header("References")]
        private CanvasGroup group;
        [SerializeField]
        private AnimatedLayoutGroup layout_group;
        [SerializeField]
        private TMP_Text title;

        [SerializeField][Header("Prefabs")]
        private CodexSelection codex_selection_prefab;

        [SerializeField]
        private Color greyed_colour;
        [SerializeField]
        private Color quirks_greyed_colour;

        /// <summary>
        /// Navigation treats each run of this many entries as one grid row; a value of zero would
        /// make the modulo in setUpSelectables throw.
        /// </summary>
        [SerializeField][Header("Settings")]
        private int roles_per_row = 6;

        private CodexMenu codex;
        private List<CodexSelection> selections = new();
        /// <summary>
        /// When empty, lists come from the level editor case or the global lists, and back
        /// navigation returns to the role or quirk menu; when set, lists come from that region's
        /// tier.
        /// </summary>
        private Maybe<Regions> region = new();
        /// <summary>
        /// Remembered so the back callback can reopen the same classification.
        /// </summary>
        private RoleClassifications current_classification;
        /// <summary>
        /// Edge target for the right and bottom edges of the grid: Item1 for most lists, Item2 for
        /// the INNOCENT list.
        /// </summary>
        private (Selectable, Selectable) top_selectables_right;
        private Selectable close_selectable;

        /// <summary>
        /// Must be called before any setUp* method, since those read close_selectable,
        /// top_selectables_right, region and codex.
        /// </summary>
        public void setUp(CodexMenu _menu, Selectable _top_selectable, Selectable _backup_selectable, Selectable _close, Maybe<Regions> _region)
        {
            codex = _menu;
            top_selectables_right = (_top_selectable, _backup_selectable);
            close_selectable = _close;
            region = _region;
        }

        /// <summary>
        /// Shared first half of the role setups: destroys previous entries, sets the title and
        /// returns the roles in grid order. It checks the region first, then the level editor case,
        /// then falls back to the fixed list per classification.
        /// </summary>
        private List<Roles> setUpClassBase(RoleClassifications _classification)
        {
            selections.destroyAll();
            title.text = TextHelper.toStringPlain(_classification);
            current_classification = _classification;

            if (!region.is_some)
            {
                // In the level editor without a region, the roles come from the edited case's
                // type, filtered to this classification.
                if(GameHandler.instance.current_scene == "LevelEditorScene" && GameHandler.instance.level_editor_case.is_some)
                {
                    return RoleHelper.getRoleList(GameHandler.instance.level_editor_case.value.case_type).Where(_r => CaseHelper.getClassificationFromRoleType(_r) == _classification).ToList();
                }

                // Any classification without a matching list throws.
                return _classification switch
                {
                    RoleClassifications.INNOCENT => RoleHelper.getInnocentRoleList(false),
                    RoleClassifications.MEDDLER => RoleHelper.getMeddlerRoleList(false),
                    RoleClassifications.UNDERLING => RoleHelper.getUnderlingRoleList(false),
                    RoleClassifications.TRAITOR => RoleHelper.getTraitorRoleList(false),
                    _ => throw new System.ArgumentException($"No list found for classification {_classification}! (CodexSelectionMenu.setUpClass)")
                };
            }

            // With a region, only the roles that region offers at its current tier are shown,
            // filtered to the classification.
            return region_data[region.value].getAvailableRoles(GameHandler.MetaData.getTierOfRegion(region.value)).Where(_r => CaseHelper.getClassificationFromRoleType(_r) == _classification).ToList();
        }

        /// <summary>
        /// Creates toggle-style entries, marking each role found in _selected or _locked and
        /// passing _callback on with the role id. The returned list matches entry order, so index i
        /// is entry i.
        /// </summary>
        public List<Roles> setUpClassForSelection(RoleClassifications _class, List<Roles> _locked, List<Roles> _selected, System.Func<int, bool, bool> _callback,
            List<(JiggleButton, Maybe<JiggleButton>)> _buttons)
        {
            var roles = setUpClassBase(_class);

            for (int i = 0; i < roles.Count; i++)
            {
                var new_selection = Instantiate(codex_selection_prefab, layout_group.transform);
                new_selection.setUpAsSelection((int)roles[i], visual_data[_class].class_colour, visual_data[roles[i]], openRoleSelection, _callback,
                    _selected.Contains(roles[i]), _locked.Contains(roles[i]));
                selections.Add(new_selection);
            }

            // The INNOCENT list sends edge navigation to the backup selectable; other
            // classifications use the top one.
            var priority_select = _class == RoleClassifications.INNOCENT ? top_selectables_right.Item2 : top_selectables_right.Item1;
            setUpSelectables(priority_select, _buttons);

            return roles;
        }

        public List<Roles> setUpClass(RoleClassifications _classification, List<(JiggleButton, Maybe<JiggleButton>)> _buttons)
        {
            var roles = setUpClassBase(_classification);

            for (int i = 0; i < roles.Count; i++)
            {
                var new_selection = Instantiate(codex_selection_prefab, layout_group.transform);
                // Roles missing from the discovered stats get the greyed colour and are set up as
                // undiscovered.
                bool discovered = GameHandler.StatsData.roles_discovered.Contains(roles[i]);
                var colour = discovered ? visual_data[_classification].class_colour : greyed_colour;

                new_selection.setUp((int)roles[i], colour, discovered, visual_data[roles[i]], openRoleSelection);
                selections.Add(new_selection);
            }

            var priority_select = _classification == RoleClassifications.INNOCENT ? top_selectables_right.Item2 : top_selectables_right.Item1;
            setUpSelectables(priority_select, _buttons);

            return roles;
        }

        private List<CaseQuirks> setUpBaseQuirks()
        {
            selections.destroyAll();
            title.text = LocalisationHelper.checkTranslation(localisation_asset, loc_quirks_english, () => loc_quirks_english);
            // Casts -1 to the enum so no real classification stays current while quirks are shown.
            current_classification = (RoleClassifications)(-1);

            if (!region.is_some)
            {
                if (GameHandler.instance.current_scene == "LevelEditorScene" && GameHandler.instance.level_editor_case.is_some)
                {
                    var type = GameHandler.instance.level_editor_case.value.case_type;
                    // In the level editor, only quirks whose freshly created instance reports
                    // compatibility with the edited case type are listed.
                    return CaseQuirkHelper.getAllQuirks(_q => CaseQuirkHelper.createQuirk(_q, false).isCompatible(type));
                }
                return CaseQuirkHelper.getAllQuirks();
            }

            return region_data[region.value].getAvailableQuirks(GameHandler.MetaData.getTierOfRegion(region.value));
        }

        public List<CaseQuirks> setUpQuirsForSelection(List<CaseQuirks> _locked, List<CaseQuirks> _selected, 
            System.Func<int, bool, bool> _callback, List<(JiggleButton, Maybe<JiggleButton>)> _buttons)
        {
            var quirks = setUpBaseQuirks();

            for (int i = 0; i < quirks.Count; i++)
            {
                var new_selection = Instantiate(codex_selection_prefab, layout_group.transform);
                // Quirks use white as their colour and pass an extra 0.93f argument that role
                // entries do not pass.
                new_selection.setUpAsSelection((int)quirks[i], Color.white, quirks_data[quirks[i]], openQuirkSelection,
                    _callback, _selected.Contains(quirks[i]), _locked.Contains(quirks[i]), 0.93f);
                selections.Add(new_selection);
            }

            // Quirk lists always send edge navigation to Item1.
            setUpSelectables(top_selectables_right.Item1, _buttons);

            return quirks;
        }

        public List<CaseQuirks> setUpQuirks(List<(JiggleButton, Maybe<JiggleButton>)> _buttons)
        {
            var quirks = setUpBaseQuirks();

            for (int i = 0; i < quirks.Count; i++)
            {
                var new_selection = Instantiate(codex_selection_prefab, layout_group.transform);
                bool discovered = GameHandler.StatsData.played_case_quirks.Contains(quirks[i]);
                var colour = discovered ? Color.white : quirks_greyed_colour;

                new_selection.setUp((int)quirks[i], colour, discovered, quirks_data[quirks[i]], openQuirkSelection, 0.93f);
                selections.Add(new_selection);
            }

            setUpSelectables(top_selectables_right.Item1, _buttons);

            return quirks;
        }

        /// <summary>
        /// Wires grid navigation by index. For example, with 6 per row and 8 entries: entry 5 has
        /// no right neighbour (5 % 6 == 5) and goes up to the close button. Entry 7 is last, so
        /// both its right and down go to _top_select. Entry 6 starts a row, so it has no left
        /// neighbour.
        /// </summary>
        private void setUpSelectables(Selectable _top_select, List<(JiggleButton, Maybe<JiggleButton>)> _buttons)
        {
            for (int i = 0; i < selections.Count; i++)
            {
                // A negative up index means the top row, which goes up to the close button
                // instead.
                int up = i - roles_per_row;
                int down = i + roles_per_row;
                int right = ((i % roles_per_row == roles_per_row - 1) || i + 1 >= selections.Count) ? -1 : i + 1;
                int left = (i % roles_per_row == 0) ? -1 : i - 1;

                selections[i].setUpNavigation(up < 0 ? close_selectable : getSelectableFromId(up), getSelectableFromId(down),
                    getSelectableFromId(left), getSelectableFromId(right));
                if (right == -1)
                {
                    selections[i].setSpecialRightNavigation(_top_select);
                }

                if(down >= selections.Count)
                {
                    selections[i].setSpecialDownNavigation(_top_select);
                }
            }

            // For each external button, resets its left targets, adds its paired button if
            // present, then adds the last grid entry.
            foreach (var button in _buttons)
            {
                button.Item1.clearLeftSelectable();
                if (button.Item2.is_some)
                {
                    button.Item1.addLeftSelectable(button.Item2.value);
                }
                if (selections.Count > 0)
                {
                    button.Item1.addLeftSelectable(selections[^1].getSelectable());
                }
            }

            if (selections.Count > 0)
            {
                // The close button's left goes to the last entry of the first row. With 8 entries
                // at 6 per row that is index 5; with 4 entries it is index 3.
                close_selectable.setNavigationLeft(selections[roles_per_row <= selections.Count ? roles_per_row - 1 : selections.Count - 1].getSelectable());
            }

            // Layout refresh runs after a 0.01 s wait, using the final entry count.
            CoroutineLibrary.start(CoroutineLibrary.wait(0.01f, () =>
            {
                layout_group.forceUpdate(selections.Count, false);
            }), this);
            // Only gamepad users get the first entry focused automatically.
            if (GameHandler.instance.using_gamepad && selections.Count > 0)
            {
                selections[0].getSelectable().Select();
            }
        }

        /// <summary>
        /// Returns null for indices off the grid, so missing neighbours are passed as null.
        /// </summary>
        private Selectable getSelectableFromId(int _id)
        {
            if (_id < 0 || _id >= selections.Count)
            {
                return null;
            }

            return selections[_id].getSelectable();
        }

        private void openRoleSelection(int _role)
        {
            openSelection((Roles)_role);
        }

        /// <summary>
        /// Opens the role page with no case snapshot. Back returns to the region page at this
        /// classification if a region is set, otherwise to the role menu page.
        /// </summary>
        private void openSelection(Roles _role)
        {
            codex.openPage(_role, new Maybe<CaseSnapshot>(), false);
            codex.changeCloseButtonToBackWithCallback(() =>
            {
                if (region.is_some)
                {
                    codex.openRegionPage(region.value, current_classification, false);
                    return;
                }

                codex.openRoleMenuPage(false, current_classification);
            });
        }

        private void openQuirkSelection(int _quirk)
        {
            openSelection((CaseQuirks)_quirk);
        }

        /// <summary>
        /// Back reopens the quirk menu with the same optional region.
        /// </summary>
        private void openSelection(CaseQuirks _quirk)
        {
            codex.openPage(_quirk, false);
            codex.changeCloseButtonToBackWithCallback(() =>
            {
                codex.openQuirkMenuPage(region, false);
            });
        }
    }
}
