/*
 * Runs the codex menu, which shows one page at a time under page_parent. Each public open method
 * passes a page-building lambda to the private openPage. openPage opens the menu if asked, fades
 * out any current page, builds the new one and fades it in. Selection-mode menus and the shortcuts
 * page set override_close so that close or back runs a callback instead of closing. When the menu
 * closes, the page is destroyed at once, and on gamepad the suspect that was selected at open time
 * is reselected. Gamepad inspect and back input toggle the key search menu.
 */
using GaldeRex;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.Menus;
using GaldeRex.Serializable;
using Hover;
using Localisation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Visual;
using static GaldeRex.Coroutines.CoroutineExtensions;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Maybe.MaybeExtensions;
using static BraleRo.BraleRoHandler;
using ControllerSupport;

namespace Codex {

    public class CodexMenu : MenuBase, BraleRo.IAmLocalised {

        [Header("Referecences")]
        [SerializeField] private RectTransform page_parent;
        [SerializeField] private CaseControllerSupportHandler controller_support;
        [SerializeField] private JiggleButton close_button;
        [SerializeField] private Image close_button_image;
        [SerializeField] private CodexAnimationManager paralax_manager;
        [SerializeField] private ControllerKeySearchHandler key_search;
        [SerializeField] private TemporaryToolTip inspect_tooltip;

        [Header("Settings")]
        [SerializeField] private Sprite close_button_sprite;
        [SerializeField] private Sprite back_button_sprite;

        [Header("Prefabs")]
        [SerializeField] private CodexRoleMenu role_menu_prefab;

        [SerializeField] private CodexRolePage default_role_page_prefab;
        [SerializeField] private SerializableDictionary<Roles, CodexRolePage> specific_role_page_prefabs;
        [SerializeField] private CodexQuirkPage default_quirk_page_prefab;
        [SerializeField] private SerializableDictionary<CaseQuirks, CodexQuirkPage> specific_quirk_page_prefabs;

        [SerializeField] private CodexRoleShortcuts shortcuts_page_prefab;

        /// <summary>
        /// The page now shown, empty before the first page and after the menu closes. openPage
        /// checks it to choose between a cross-fade and an immediate fade-in.
        /// </summary>
        private Maybe<CodexPage> open_page = new Maybe<CodexPage>();
        /// <summary>
        /// Set only when a suspect is selected through controller support as a page opens. It is
        /// cleared only after being reselected on a gamepad close.
        /// </summary>
        private Maybe<SuspectVisual> return_suspect = new Maybe<SuspectVisual>();
        /// <summary>
        /// When set, onCloseOrBack runs this instead of closing the menu and clears it afterwards.
        /// </summary>
        private Maybe<Action> override_close = new Maybe<Action>();


        /// <summary>
        /// Uses INNOCENT as the default classification.
        /// </summary>
        public void openRegionPage(Regions _region, bool _open_codex = true) {
            openRegionPage(_region, RoleClassifications.INNOCENT, _open_codex);
        }

        /// <summary>
        /// Opens the role menu in selection mode. Close or back then reports the selection through
        /// _callback before closing, instead of closing plainly.
        /// </summary>
        public void openRegionPageWithToggle(Regions _region, RoleClassifications _classification, List<Roles> _selected, List<Roles> _locked, Dictionary<RoleClassifications, int> _min_needed, Action<List<Roles>> _callback, bool _open_codex = true) {
            openPage(false, _open_codex, () => {
                CodexRoleMenu page = Instantiate(role_menu_prefab, page_parent);
                page.setUpCodexWithSelection(this, _classification, close_button, _region, _locked, _selected, _min_needed, _callback);
                inspect_tooltip.close();
                // The override reads page.role_selection when it is invoked, so the callback gets
                // the selection as it stands at close time. It closes the menu itself and clears
                // override_close; onCloseOrBack clears it again, which does no harm.
                override_close = new Maybe<Action>(() => {
                    _callback(page.role_selection.value.selected);
                    closeMenu();
                    override_close = new Maybe<Action>();
                });
                return page;
            });
        }
        /// <summary>
        /// Menu pages are not entry pages, so they hide the inspect tooltip whatever the device.
        /// </summary>
        public void openRegionPage(Regions _region, RoleClassifications _class, bool _open_codex = true) {
            openPage(false, _open_codex, () => {
                CodexRoleMenu page = Instantiate(role_menu_prefab, page_parent);
                page.setUpCodex(this, _class, close_button, _region.maybe());
                inspect_tooltip.close();
                return page;
            });
        }

        public void openRoleMenuPage(bool _open_codex = true, RoleClassifications _class = RoleClassifications.INNOCENT) {
            openPage(false, _open_codex, () => {
                CodexRoleMenu page = Instantiate(role_menu_prefab, page_parent);
                page.setUpCodex(this, _class, close_button, new Maybe<Regions>());
                inspect_tooltip.close();
                return page;
            });
        }

        /// <summary>
        /// The quirk counterpart of the role toggle: the override reads page.quirk_selection when
        /// it runs, then closes the menu.
        /// </summary>
        public void openQuirksPageWithToggle(Regions _region, List<CaseQuirks> _selected, List<CaseQuirks> _locked, MinMaxInt _required, Action<List<CaseQuirks>> _callback, bool _open_codex = true) {
            openPage(false, _open_codex, () => {
                CodexRoleMenu page = Instantiate(role_menu_prefab, page_parent);
                page.setUpCodexWithSelection(this, close_button, _region, _locked, _selected, _required, _callback);
                inspect_tooltip.close();
                override_close = new Maybe<Action>(() => {
                    _callback(page.quirk_selection.value.selected);
                    closeMenu();
                    override_close = new Maybe<Action>();
                });
                return page;
            });
        }

        public void openQuirkMenuPage(Maybe<Regions> _region, bool _open_codex = true) {
            openPage(false, _open_codex, () => {
                CodexRoleMenu page = Instantiate(role_menu_prefab, page_parent);
                page.setUpCodexQuirks(this, close_button, _region);
                inspect_tooltip.close();
                return page;
            });
        }

        /// <summary>
        /// Back returns to the region page with the same classification when a region was given,
        /// and to the unfiltered role menu otherwise. Both reopen with _open_codex false because
        /// the menu is already open.
        /// </summary>
        public void openShortcutMenuPage(Maybe<Regions> _current_region, RoleClassifications _current_classification, bool _open_codex = true) {
            openPage(false, _open_codex, () => {
                CodexRoleShortcuts page = Instantiate(shortcuts_page_prefab, page_parent);
                page.setupPage(close_button, input);
                inspect_tooltip.close();

                // The override runs before onCloseOrBack clears it, so the reopened page does not
                // inherit this back action, and the close sprite is restored afterwards.
                changeCloseButtonToBackWithCallback(() => {
                    if (_current_region.is_some) {
                        openRegionPage(_current_region.value, _current_classification, false);
                    } else {
                        openRoleMenuPage(false, _current_classification);
                    }
                });
                return page;
            });
        }

        public void openShortcutMenuPage(Maybe<Regions> _current_region, bool _open_codex = true) {
            openPage(false, _open_codex, () => {
                CodexRoleShortcuts page = Instantiate(shortcuts_page_prefab, page_parent);
                page.setupPage(close_button, input);
                inspect_tooltip.close();
                // Back reopens the quirk menu filtered by the same region, or unfiltered when
                // _current_region is empty.
                changeCloseButtonToBackWithCallback(() => {
                    openQuirkMenuPage(_current_region, false);
                });
                return page;
            });
        }

        /// <summary>
        /// Entry pages pass true so that a gamepad user lands on the close button. _snap is passed
        /// on to the page setup.
        /// </summary>
        public void openPage(Roles _role, Maybe<CaseSnapshot> _snap, bool _open_codex = true) {
            openPage(true, _open_codex, () => {
                CodexRolePage page = createRolePage(_role);
                page.setUpPage(_role, _snap);
                checkInspectTootip();
                return page;
            });
        }

        public void openPage(CaseQuirks _quirk, bool _open_codex = true) {
            openPage(true, _open_codex, () => {
                CodexQuirkPage page = createQuirkPage(_quirk);
                page.setUpPage(_quirk);
                checkInspectTootip();
                return page;
            });
        }


        /// <summary>
        /// The order of steps matters. The return suspect is captured first, then the menu opens if
        /// asked, then the old page starts fading out before the new one is built. open_page is
        /// replaced only after the new page exists. A replacement page uses the timed fadeIn so the
        /// two pages cross-fade, while the first page appears at full alpha at once.
        /// </summary>
        private void openPage(bool _select_button, bool _open_codex, Func<CodexPage> _create_page) {
            // controller_support may be unassigned; in that case return_suspect keeps its earlier
            // value.
            if (controller_support != null && controller_support.selected_suspect.is_some) {
                return_suspect = controller_support.selected_suspect.value.maybe();
            }

            if (_open_codex) {
                openMenu();
            }
            bool overlap = false;
            if (open_page.is_some) {
                overlap = true;
                open_page.value.fadeOutAndDestroy();
            }
            CodexPage new_page = _create_page();
            if (overlap) {
                new_page.fadeIn();
            } else {
                new_page.immidiateFadeIn();
            }
            open_page = new_page.maybe();

            // Only the two entry-page overloads pass true; every menu and shortcut page passes
            // false.
            if (_select_button && GameHandler.instance.using_gamepad) {
                close_button.Select();
            }
        }

        protected override void Awake() {
            base.Awake();
            // Hands the menu's input to the inspect tooltip after base initialisation.
            inspect_tooltip.setUp(input);
        }

        /// <summary>
        /// The page is destroyed immediately, not faded out, so the next openPage finds no page and
        /// uses the immediate fade-in. On keyboard, return_suspect is left set.
        /// </summary>
        protected override void onMenuClosed() {
            base.onMenuClosed();
            if (open_page.is_some) {
                open_page.value.immidiateDestroy();
                open_page = new Maybe<CodexPage>();
            }
            if (GameHandler.instance.using_gamepad && return_suspect.is_some) {
                return_suspect.value.getSelectable().Select();
                return_suspect = new Maybe<SuspectVisual>();
            }
        }

        protected override void onMenuOpening() {
            base.onMenuOpening();
            paralax_manager.openAnimation();
        }

        protected override void onMenuClosing() {
            base.onMenuClosing();
            paralax_manager.closeAnimation();
        }

        /// <summary>
        /// Uses the role-specific prefab when one is registered and the default otherwise. Either
        /// way it is parented under page_parent.
        /// </summary>
        private CodexRolePage createRolePage(Roles _role) {
            return specific_role_page_prefabs.ContainsKey(_role) ?
                Instantiate(specific_role_page_prefabs[_role], page_parent) :
                Instantiate(default_role_page_prefab, page_parent);
        }

        private CodexQuirkPage createQuirkPage(CaseQuirks _quirk) {
            return specific_quirk_page_prefabs.ContainsKey(_quirk) ?
                Instantiate(specific_quirk_page_prefabs[_quirk], page_parent) :
                Instantiate(default_quirk_page_prefab, page_parent);
        }

        public Selectable getCloseSelectable() {
            return close_button;
        }

        /// <summary>
        /// Runs and clears a pending override and restores the close sprite; otherwise it closes
        /// the menu. Both the close button and onBack end up here.
        /// </summary>
        public void onCloseOrBack() {
            if (override_close.is_some) {
                override_close.value();
                override_close = new Maybe<Action>();
                close_button_image.sprite = close_button_sprite;
            } else {
                closeMenu();
            }
        }

        /// <summary>
        /// The only place that swaps in the back sprite, so selection-mode overrides keep the close
        /// sprite.
        /// </summary>
        public void changeCloseButtonToBackWithCallback(Action _on_back) {
            close_button_image.sprite = back_button_sprite;
            override_close = _on_back.maybe();
        }

        /// <summary>
        /// Does nothing while closed. Otherwise base and key search handle the change first, then
        /// the inspect tooltip is shown for gamepad and hidden for other devices.
        /// </summary>
        public override void onDeviceChange(PlayerInput _input) {
            if (is_closed) {
                return;
            }

            base.onDeviceChange(_input);
            key_search.onDeviceChange(_input);

            if (!_input.isUsingGamepad()) {
                inspect_tooltip.close();
            } else {
                inspect_tooltip.open();
            }
        }

        /// <summary>
        /// Acts only in the performed phase, and only when the open page is a CodexEntryPage. It
        /// toggles key search: an open search is closed; otherwise the search opens as a sub-menu
        /// and the page sets up controller inspect on it.
        /// </summary>
        public void onInspect(InputAction.CallbackContext _context) {
            if (_context.canceled || !_context.performed) {
                return;
            }

            if (!open_page.is_some || !(open_page.value is CodexEntryPage page)) {
                return;
            }

            if (key_search.is_open) {
                key_search.closeMenu();
            } else {
                openNewMenu(key_search);
                page.setUpControllerInspect(key_search);
            }
        }

        /// <summary>
        /// An open key search takes priority, so the first back closes it and only a later back
        /// reaches onCloseOrBack.
        /// </summary>
        public void onBack(InputAction.CallbackContext _context) {
            if (_context.canceled || !_context.performed) {
                return;
            }

            if (key_search.is_open) {
                key_search.closeMenu();
            } else {
                onCloseOrBack();
            }
        }

        /// <summary>
        /// Entry pages show the tooltip only on gamepad.
        /// </summary>
        private void checkInspectTootip() {
            if (GameHandler.instance.using_gamepad) {
                inspect_tooltip.open();
            } else {
                inspect_tooltip.close();
            }
        }

        /// <summary>
        /// Returns the translation only when translation is needed and the lookup succeeds;
        /// otherwise it returns the input unchanged, which serves as both English text and key.
        /// </summary>
        private string checkTranslation(string _english_and_key) {
            if (needs_translation && instance.translate(localisation_asset, _english_and_key, out string _translated, true)) {
                return _translated;
            }
            return _english_and_key;
        }

        private BraleRo.AssetKey localisation_asset => LocalisationHelper.ui_asset;

    }

}
