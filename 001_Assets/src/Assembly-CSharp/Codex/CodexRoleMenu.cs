/*
 * Shows one codex section at a time: a single role classification or the quirk list. Each section
 * works in either a browse mode or a selection mode, where the player toggles roles or quirks
 * within count limits. The public set-up methods record the initial classification and region,
 * optionally create a RoleSelectionData or QuirkSelectionData, and hide buttons that mode does not
 * use. They then all pass through the private setUpCodex, which wires navigation and labels and
 * builds the first section. Later section changes go through openPage or openQuirks, which fade
 * section_swap_group out, rebuild, and fade it back in. The toggle methods of the selection
 * objects are handed to codex_role_selection as callbacks and keep codex_class_info's counts
 * current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Coroutines.CoroutineExtensions;
using TMPro;
using System.Linq;
using GaldeRex.Serializable;
using GaldeRex.Maybe;
using static GaldeRex.Maybe.MaybeExtensions;
using static UnityEngine.Rendering.DebugUI;
using System;
using static GaldeRex.Extensions.Collections.CollectionsExtension;
using static GaldeRex.Extensions.Unity.UnityExtensions;
using static TextHelper;
using static CaseHelper;
using GaldeRex.Generic;

namespace Codex
{
    public class CodexRoleMenu : CodexPage
    {
        /// <summary>
        /// Button of the section currently shown; it is disabled while its section is open and
        /// re-enabled when another section is set up, so only the open section's button is
        /// non-interactable.
        /// </summary>
        private Maybe<JiggleButton> previous_section_button = new Maybe<JiggleButton>();
        private CodexMenu parent_menu;
        /// <summary>
        /// Present only after the role selection entry point has run; its presence is what makes
        /// setUpClass build the selection grid instead of the browse grid.
        /// </summary>
        public Maybe<RoleSelectionData> role_selection { get; private set; } = new Maybe<RoleSelectionData>();
        public Maybe<QuirkSelectionData> quirk_selection { get; private set; } = new Maybe<QuirkSelectionData>();

        /// <summary>
        /// setUpCodex indexes the INNOCENT, MEDDLER, UNDERLING and TRAITOR keys directly, so all
        /// four must be filled in the inspector or the dictionary indexer throws.
        /// </summary>
        [SerializeField] private SerializableDictionary<RoleClassifications, STupple<JiggleButton, TMP_Text>> class_buttons;
        [SerializeField]  private JiggleButton quirks_button;
        [SerializeField] private JiggleButton shortcut_button;
        [SerializeField] private CodexSelectionMenu codex_role_selection;
        [SerializeField] private CodexClassInfo codex_class_info;

        [SerializeField] private CanvasGroup section_swap_group;
        /// <summary>
        /// Created in setUpCodex, so one of the public set-up methods must run before openPage,
        /// openQuirks or the destroy overrides use it.
        /// </summary>
        private CoroutineRunner section_swap;

        private JiggleButton close_button;
        /// <summary>
        /// Remembered for openShortcut; the role class is left empty by both quirk entry points,
        /// which makes openShortcut use the overload without a class.
        /// </summary>
        private Maybe<Regions> innit_region;
        private Maybe<RoleClassifications> innit_role_class;


        /// <summary>
        /// The selected list is stored by reference, so toggles mutate the caller's list, and the
        /// same list is later given to selection_callback's consumer.
        /// </summary>
        public class RoleSelectionData
        { 
            public Action<List<Roles>>  selection_callback;
            public Dictionary<RoleClassifications, int> min_required;
            public List<Roles> selected = new List<Roles>();
            public List<Roles> locked = new List<Roles>();
            public CodexClassInfo info;
            public RoleSelectionData(Action<List<Roles>> _callback, Dictionary<RoleClassifications, int> _min, List<Roles> _locked, List<Roles> _selected, CodexClassInfo _info)
            {
                selection_callback = _callback;
                min_required = _min;
                locked = _locked;
                selected = _selected;
                info = _info;
            }

            public bool tryToggleRole(int _role, bool _to) => tryToggleRole((Roles)_role, _to);
            /// <summary>
            /// Adding always succeeds and ignores duplicates. Removing is refused once the role's
            /// classification is at its minimum. Example: with a minimum of 2 and three selected
            /// roles of that class, c is 3, the role is removed and info shows 2 of 2; with only
            /// two selected, it returns false and nothing changes. min_required must contain every
            /// classification that can be toggled.
            /// </summary>
            public bool tryToggleRole(Roles _role, bool _to)
            {
                var classification = _role.getClassificationFromRoleType();
                if (_to)
                { 
                    selected.addIfNotDuplicate(_role);
                    // The count is recomputed after the add, so the info panel reflects the new
                    // total.
                    info.setUpAsSelection(min_required[classification], selected.Count(_r => _r.getClassificationFromRoleType() == classification), true);
                    return true;
                }
                else
                {
                    var c = selected.Count(_r => _r.getClassificationFromRoleType() == classification);
                    if (c <= min_required[classification])
                        return false;
                    selected.Remove(_role);
                    info.setUpAsSelection(min_required[classification], c - 1, true);
                    return true;
                }
            }
        }

        public class QuirkSelectionData
        {
            public Action<List<CaseQuirks>> selection_callback;
            public List<CaseQuirks> selected = new List<CaseQuirks>();
            public List<CaseQuirks> locked = new List<CaseQuirks>();
            public MinMaxInt required_range;
            public CodexClassInfo info;
            public QuirkSelectionData(Action<List<CaseQuirks>> _callback, MinMaxInt _required, List<CaseQuirks> _locked, List<CaseQuirks> _selected, CodexClassInfo _info)
            {
                selection_callback = _callback;
                required_range = _required;
                selected = _selected;
                locked = _locked;
                info = _info;
            }

            public bool tryToggleQuirk(int _quirk, bool _to) => tryToggleQuirk((CaseQuirks)_quirk, _to);
            /// <summary>
            /// Bounded on both sides by required_range. Example with min 1 and max 3: selecting
            /// while three are chosen returns false, and deselecting while one is chosen returns
            /// false. A false return tells the caller not to flip its visual state.
            /// </summary>
            public bool tryToggleQuirk(CaseQuirks _quirk, bool _to)
            {
                if(_to)
                {
                    if (selected.Count >= required_range.max)
                        return false;
                    selected.addIfNotDuplicate(_quirk);
                    setInfoSelectionText();
                    return true;
                }
                else
                { 
                    if(selected.Count <= required_range.min)
                        return false;
                    selected.Remove(_quirk);
                    setInfoSelectionText();
                    return true;
                }
            }

            /// <summary>
            /// A minimum of zero means only the upper bound matters, so the max-style text is used;
            /// otherwise the minimum-based text is shown.
            /// </summary>
            public void setInfoSelectionText()
            { 
                if(required_range.min == 0)
                    info.setUpAsMaxQuirkSelection(required_range.max, selected.Count);
                else
                    info.setUpAsSelection(required_range.min, selected.Count, false);
            }
        }

        /// <summary>
        /// Role selection entry: the quirks and shortcut buttons are hidden because this mode only
        /// picks roles, and the first section shown is _class.
        /// </summary>
        public void setUpCodexWithSelection(CodexMenu _menu, RoleClassifications _class, JiggleButton _close_button, Regions _region, List<Roles> _locked, List<Roles> _selected, Dictionary<RoleClassifications, int> _min_required, Action<List<Roles>> _callback)
        {
            innit_role_class = _class.maybe();
            innit_region = _region.maybe();
            role_selection = new RoleSelectionData(_callback, _min_required, _locked, _selected, codex_class_info).maybe();

            quirks_button.gameObject.SetActive(false);
            shortcut_button.gameObject.SetActive(false);

            setUpCodex(_menu, () => { setUpClass(_class); }, _close_button, _region.maybe());
        }

        public void setUpCodex(CodexMenu _menu, RoleClassifications _class, JiggleButton _close_button, Maybe<Regions> _region)
        {
            innit_role_class = _class.maybe();
            innit_region = _region;
            setUpCodex(_menu, () => { setUpClass(_class); }, _close_button, _region);
        }

        /// <summary>
        /// Quirk selection entry: every class button and the shortcut button are hidden, leaving
        /// only the quirk section reachable.
        /// </summary>
        public void setUpCodexWithSelection(CodexMenu _menu, JiggleButton _close_button, Regions _region, List<CaseQuirks> _locked, List<CaseQuirks> _selected, MinMaxInt _required, Action<List<CaseQuirks>> _callback)
        {
            innit_role_class = new Maybe<RoleClassifications>();
            innit_region = _region.maybe();
            quirk_selection = new QuirkSelectionData(_callback, _required, _locked, _selected, codex_class_info).maybe();

            foreach (var b in class_buttons)
                b.Value.Item1.gameObject.SetActive(false);
            shortcut_button.gameObject.SetActive(false);

            setUpCodex(_menu, setUpQuirks, _close_button, _region.maybe());
        }

        public void setUpCodexQuirks(CodexMenu _menu, JiggleButton _close_button, Maybe<Regions> _region)
        {
            innit_role_class = new Maybe<RoleClassifications>();
            innit_region = _region;
            setUpCodex(_menu, setUpQuirks, _close_button, _region);
        }

        /// <summary>
        /// codex_role_selection is set up before _set_up runs, because the section set-up fills
        /// that grid. close_button is stored so both destroy overrides can undo the up-navigation
        /// added here.
        /// </summary>
        private void setUpCodex(CodexMenu _menu, Action _set_up, JiggleButton _close_button, Maybe<Regions> _region)
        {
            parent_menu = _menu;
            section_swap = new(this);

            codex_role_selection.setUp(_menu, class_buttons[RoleClassifications.INNOCENT].Item1, class_buttons[RoleClassifications.MEDDLER].Item1, _close_button, _region);
            
            _set_up.Invoke();

            class_buttons[RoleClassifications.INNOCENT].Item1.addUpSelectable(_close_button);
            class_buttons[RoleClassifications.MEDDLER].Item1.addUpSelectable(_close_button);

            class_buttons[RoleClassifications.INNOCENT].Item2.text = RoleClassifications.INNOCENT.toStringPlain();
            class_buttons[RoleClassifications.MEDDLER].Item2.text = RoleClassifications.MEDDLER.toStringPlain();
            class_buttons[RoleClassifications.UNDERLING].Item2.text = RoleClassifications.UNDERLING.toStringPlain();
            class_buttons[RoleClassifications.TRAITOR].Item2.text = RoleClassifications.TRAITOR.toStringPlain();

            // From the close button, down navigation reaches the INNOCENT and MEDDLER buttons,
            // matching the up links added to those two buttons above.
            _close_button.addDownSelectables(class_buttons[RoleClassifications.INNOCENT].Item1, class_buttons[RoleClassifications.MEDDLER].Item1);

            close_button = _close_button;
        }

        public void openInnocent()
        {
            openPage(RoleClassifications.INNOCENT);
        }

        public void openMeddler()
        { 
            openPage(RoleClassifications.MEDDLER);
        }

        public void openUnderling()
        { 
            openPage(RoleClassifications.UNDERLING);
        }

        public void openTraitor()
        { 
            openPage(RoleClassifications.TRAITOR);
        }

        public void openShortcut()
        {
            if (innit_role_class.is_some)
                parent_menu.openShortcutMenuPage(innit_region, innit_role_class.value, true);
            else
                parent_menu.openShortcutMenuPage(innit_region, true);
        }

        /// <summary>
        /// Ignored while a swap is running. Otherwise the group fades to 0 over 0.15s, and the
        /// callback rebuilds the section while it is hidden, then fades back to 1 over 0.35s on the
        /// same runner.
        /// </summary>
        private void openPage(RoleClassifications _classification)
        {
            if (section_swap.is_running)
                return;

            section_swap.run(
                fade(section_swap_group, 0, 0.15f, easeInOutFunc).addCallback(() =>
                       {
                           setUpClass(_classification);
                           section_swap.run(fade(section_swap_group, 1, 0.35f, easeInOutFunc));
                       }
                ));
        }
        /// <summary>
        /// Shared by the initial set-up and openPage, so it handles both the selection and browse
        /// branches.
        /// </summary>
        private void setUpClass(RoleClassifications _classification)
        {
            if(previous_section_button.is_some)
                previous_section_button.value.interactable = true;

            previous_section_button = class_buttons[_classification].Item1.maybe();
            
            class_buttons[_classification].Item1.interactable = false;

            //if we are in selesction mode
            List<Roles> buttons;
            if (role_selection.is_some)
            {
                buttons = codex_role_selection.setUpClassForSelection(_classification, role_selection.value.locked, role_selection.value.selected, role_selection.value.tryToggleRole, getButtons());
                
                // The selected count is limited to roles of this classification, so the panel
                // shows progress against that class's own minimum.
                codex_class_info.setUpAsSelection(role_selection.value.min_required[_classification], role_selection.value.selected.Count(_r => _r.getClassificationFromRoleType() == _classification), true);
            }
            else
            {
                buttons = codex_role_selection.setUpClass(_classification, getButtons());
                codex_class_info.setUpClass(_classification, buttons);
            }
        }

        public void openQuirks()
        { 
            if (section_swap.is_running)
                return;
            section_swap.run(
                fade(section_swap_group, 0, 0.15f, easeInOutFunc).addCallback(() =>
                {
                    setUpQuirks();
                    section_swap.run(fade(section_swap_group, 1, 0.35f, easeInOutFunc));
                }
                ));
        }

        private void setUpQuirks()
        {
            if (previous_section_button.is_some)
                previous_section_button.value.interactable = true;

            previous_section_button = quirks_button.maybe();

            quirks_button.interactable = false;

            if (quirk_selection.is_some)//selecting!
            {
                // tryToggleQuirk is passed as the grid's toggle callback; its return value decides
                // whether a cell may change state.
                codex_role_selection.setUpQuirsForSelection(quirk_selection.value.locked, quirk_selection.value.selected, quirk_selection.value.tryToggleQuirk, getButtons());
                
                quirk_selection.value.setInfoSelectionText();
            }
            else
            { 
                var buttons = codex_role_selection.setUpQuirks(getButtons());
                codex_class_info.setUpQuirks(buttons);
            }
        }

        /// <summary>
        /// Pairs each class button with an optional partner: MEDDLER gets INNOCENT, TRAITOR gets
        /// UNDERLING, and the rest get none. The quirks button is then added, with no partner,
        /// through the add extension at position 1. Order otherwise follows the dictionary's
        /// enumeration order.
        /// </summary>
        List<(JiggleButton, Maybe<JiggleButton>)> getButtons() =>
        class_buttons.Select(_b =>
        (_b.Value.Item1, _b.Key == RoleClassifications.MEDDLER ? class_buttons[RoleClassifications.INNOCENT].Item1.maybe() :
        _b.Key == RoleClassifications.TRAITOR ? class_buttons[RoleClassifications.UNDERLING].Item1.maybe() : new Maybe<JiggleButton>()
        )).ToList().add((quirks_button, new Maybe<JiggleButton>()), 1);

        public override void immidiateDestroy()
        {
            // The close button's up-navigation points at this page's buttons, so it is cleared
            // before the page goes away.
            close_button.clearUpSelectable();
            base.immidiateDestroy();
        }

        public override void fadeOutAndDestroy()
        {
            // Stops any running section fade so its callback cannot rebuild the page while it
            // fades out.
            section_swap.stop();
            close_button.clearUpSelectable();
            base.fadeOutAndDestroy();
        }
    }
}
