/*
 * Shows a searchable, capped list of pickable items in the level editor, either roles or
 * locations, and reports the chosen one through a callback before closing. A caller sets the
 * choice callback, opens the menu, then calls setUpRoles or setUpLocations. Each of these builds a
 * nested section object whose constructor configures or hides the dropdown and spawns one item per
 * entry of its fresh list. The section handles vetoing, name caching, sorting and prefix
 * filtering, while the menu owns the spawned items, the dropdown callback and the last search
 * text. Typing filters the existing items; changing the role classification rebuilds them and then
 * re-applies that search text.
 */
using UnityEngine;
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using CaseCreation;
using BraleRo;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Menus;
using GaldeRex.UI;
using Localisation;

namespace LevelEditor
{
    public class LEAdderMenu : MenuBase, IAmLocalised
    {
        /// <summary>
        /// Chooses which nested section filterList and resetList dispatch to; QUIRK has no section
        /// class here, so filtering while in it only logs an error.
        /// </summary>
        public enum AdderSection
        {
            ROLE = 0,
            LOCATION = 1,
            QUIRK = 2
        }

        /// <summary>
        /// Generic section over a key type (roles or location types). Subclasses supply the
        /// starting list, the display name for a key, and how to read that key back from a spawned
        /// item.
        /// </summary>
        private abstract class AdderMenuSection<T>
        {
            protected LEAdderMenu adder;

            /// <summary>
            /// Keys removed from every fresh list, so pieces the board already holds are not
            /// offered again.
            /// </summary>
            protected List<T> vetoed = new();
            /// <summary>
            /// Lazily filled cache of display names, so sorting and filtering do not rebuild a name
            /// on every comparison.
            /// </summary>
            protected Dictionary<T, string> names = new(); 

            protected abstract string createNameFromKey(T _key);
            protected abstract string getName(LEAdderItem _item);
            protected abstract List<T> getInitialList();

            public AdderMenuSection(LEAdderMenu _menu, List<T> _vetoed)
            {
                adder = _menu;
                vetoed = _vetoed;
            }

            protected string getName(T _el)
            {
                if (!names.ContainsKey(_el))
                    names[_el] = createNameFromKey(_el);

                return names[_el];
            }

            /// <summary>
            /// Default order is a plain string comparison of cached names; the role section
            /// replaces it when no classification is picked.
            /// </summary>
            protected virtual List<T> sortList(List<T> _items)
            {
                _items.Sort((_a, _b) => { return getName(_a).CompareTo(getName(_b)); });
                return _items;
            }

            /// <summary>
            /// Starting list minus vetoed keys, then sorted; the menu spawns items in exactly this
            /// order, and filterItems later walks them in that order.
            /// </summary>
            public List<T> getFreshList()
            {
                List<T> roles = getInitialList();
                roles.removeRange(vetoed);
                return sortList(roles);
            }

            /// <summary>
            /// Shows items whose lowercased name starts with the input, stops after max_items
            /// matches, and hides everything else. The input must already be lowercase, which
            /// filterList ensures; an empty input matches every name, so it only re-applies the
            /// cap. Example: if 60 items all match, the first 54 in list order stay visible and the
            /// last 6 are hidden.
            /// </summary>
            public void filterItems(List<LEAdderItem> _all_items, string _input)
            {
                int shown = 0;
                for (int i = 0; i < _all_items.Count; i++)
                {
                    if (shown < max_items && getName(_all_items[i]).ToLower().StartsWith(_input))
                    {
                        shown++;
                        _all_items[i].gameObject.SetActive(true);
                    }
                    else _all_items[i].gameObject.SetActive(false);
                }
            }
        }

        private class AdderRoleSection : AdderMenuSection<Roles>
        {
            private List<Roles> allowed_roles = new();
            private List<RoleClassifications> allowed_class = new();
            /// <summary>
            /// None stands for the All option; some holds the classification the role list is
            /// narrowed to.
            /// </summary>
            private Maybe<RoleClassifications> classification = new();
            public AdderRoleSection(LEAdderMenu _adder, List<Roles> _base_roles, List<RoleClassifications> _class, List<Roles> _vetoed) : base(_adder, _vetoed)
            {
                allowed_roles = _base_roles;
                // An empty classification list is replaced by one populated through addAll, so the
                // dropdown is not left with only the All entry.
                allowed_class = _class.Count == 0 ? new List<RoleClassifications>().addAll() : _class;

                // The constructor builds the dropdown and the first items itself, so setUpRoles
                // needs no further call before content appears.
                setUpDropdown(_adder.all_localised);
                _adder.createRoleItems(getFreshList());
            }

            public void setUpDropdown(string _all)
            {
                // Option 0 is the localised All entry, and option i maps to allowed_class[i - 1],
                // which onClassificationChange relies on.
                adder.setUpDropdown(new List<string>(){_all}.addRange(allowed_class.Select((_rc) => TextHelper.toString(_rc))),
                    onClassificationChange, (int)classification.value);
            }

            /// <summary>
            /// Returns early when the pick matches the current state; otherwise it stores the new
            /// filter and rebuilds every item. Example: with allowed_class [A, B], option 2 selects
            /// B, and picking 2 again does nothing.
            /// </summary>
            private void onClassificationChange(int _option)
            {
                if(_option == 0)
                {
                    if (!classification.is_some)
                        return;
                    classification = new();
                }
                else
                {
                    RoleClassifications new_class = allowed_class[_option - 1];
                    if (classification.is_some && (classification.value == new_class))
                        return;
                    classification = new_class.maybe();
                }

                // Items are destroyed and recreated rather than toggled, because the fresh list
                // changes in both membership and order.
                adder.all_items.destroyAll();
                adder.createRoleItems(getFreshList());
            }

            protected override string createNameFromKey(Roles _key) => TextHelper.toStringPlain(_key);
            protected override string getName(LEAdderItem _item) => getName(_item.role.value);
            protected override List<Roles> getInitialList()
            {
                // An empty allowed list falls back to the role list for the menu's current case
                // type.
                List<Roles> roles = allowed_roles.Count > 0 ? allowed_roles : RoleHelper.getRoleList(adder.case_type, false, true);
                if (classification.is_some)
                    roles = roles.getClassification(classification.value);
                return roles;
            }
            /// <summary>
            /// With a classification chosen, every entry shares it, so name order alone is enough.
            /// With All, roles are grouped by classification and sorted by name within each group.
            /// </summary>
            protected override List<Roles> sortList(List<Roles> _items)
            {
                if (classification.is_some)
                    return base.sortList(_items);

                _items.Sort((_a, _b) =>
                {
                    // Compare by classification first
                    int comp = _a.getClassificationFromRoleType().CompareTo(_b.getClassificationFromRoleType());
                    if (comp != 0)
                        return comp;

                    // Then by name
                    return getName(_a).CompareTo(getName(_b));
                });

                return _items;
            }
        }

        /// <summary>
        /// Location section without a dropdown; it offers each location type that is not scrapped
        /// and belongs to the current case type, minus the vetoed ones.
        /// </summary>
        private class AdderLocationSection : AdderMenuSection<LocationTypes>
        {
            public AdderLocationSection(LEAdderMenu _adder, List<LocationTypes> _vetoed) : base(_adder, _vetoed)
            {
                _adder.hideDropdown();
                _adder.createLocationItems(getFreshList());
            }

            protected override string createNameFromKey(LocationTypes _key) => TextHelper.toString(_key);
            protected override string getName(LEAdderItem _item) => getName(_item.location.value);

            protected override List<LocationTypes> getInitialList() => new List<LocationTypes>().addAll((_l) => !_l.isScrapped() && _l.isLocationOfCaseType(adder.case_type));
        }

        /// <summary>
        /// Cap on visible items, applied both when items are spawned and on every filter pass.
        /// </summary>
        public const int max_items = 54;

        [SerializeField] private RoleVisualDataSO role_data;
        [SerializeField] private LocationVisualDataSO location_data;

        [Header("References")]
        [SerializeField] private RectTransform items_parent;
        [SerializeField] private AnimatedLayoutGroup layout_group;
        [SerializeField] private TMP_InputField input_field;
        [SerializeField] private TMP_Dropdown dropdown;

        [Header("Prefabs")]
        [SerializeField] private LEAdderItem item_prefab;

        /// <summary>
        /// Text for dropdown option 0, falling back to plain All when no translation is found.
        /// </summary>
        public string all_localised =>
            localisation_asset.checkTranslation("All", () => { return "All"; }, true);

        BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;

        private CaseType case_type;
        private AdderSection section;
        /// <summary>
        /// Must be set before any item can be clicked, since onSelection invokes it directly.
        /// </summary>
        private Action<LEAdderItem> on_choice;
        private Action<int> on_dropdown;

        /// <summary>
        /// Kept so that a dropdown-driven rebuild can re-apply the same search to the new items.
        /// </summary>
        private string last_string = "";
        /// <summary>
        /// Every spawned item of the current section, in creation order, which filterItems relies
        /// on.
        /// </summary>
        private List<LEAdderItem> all_items = new();
        private Maybe<AdderRoleSection> role_selection = new();
        private Maybe<AdderLocationSection> location_selection = new();

        public void setUpChoiceCallback(Action<LEAdderItem> _on_choice)
        {
            on_choice = _on_choice;
        }

        /// <summary>
        /// Clears the search in both the field and last_string without firing the input callback,
        /// so each session starts unfiltered.
        /// </summary>
        private void setUp(CaseType _case_type)
        {
            case_type = _case_type;
            last_string = "";
            input_field.SetTextWithoutNotify("");
        }

        /// <summary>
        /// Shortcut that offers the full role list for the case type and every classification.
        /// </summary>
        public void setUpRoles(CaseType _case_type, List<Roles> _vetoed) => setUpRoles(_case_type, RoleHelper.getRoleList(_case_type, false, true), new List<RoleClassifications>().addAll(), _vetoed);
        /// <summary>
        /// Order matters: old items are destroyed before the section constructor spawns new ones
        /// into all_items.
        /// </summary>
        public void setUpRoles(CaseType _case_type, List<Roles> _available, List<RoleClassifications> _allowed, List<Roles> _vetoed)
        {
            setUp(_case_type);
            all_items.destroyAll();
            role_selection = new AdderRoleSection(this, _available, _allowed, _vetoed).maybe();
            section = AdderSection.ROLE;
            checkLayout();
        }

        public void setUpLocations(CaseType _case_type, List<LocationTypes> _vetoed)
        {
            setUp(_case_type);
            all_items.destroyAll();
            section = AdderSection.LOCATION;
            location_selection = new AdderLocationSection(this, _vetoed).maybe();
            checkLayout();
        }

        // Dropdown

        private void hideDropdown()
        {
            // The location section hides the dropdown; the role section shows it again through
            // setUpDropdown.
            dropdown.gameObject.SetActive(false);
        }

        /// <summary>
        /// New options replace the old ones, and the starting value is set without notification, so
        /// set-up does not trigger on_dropdown.
        /// </summary>
        private void setUpDropdown(List<string> _options, Action<int> _callback, int _default_value)
        {
            dropdown.gameObject.SetActive(true);

            dropdown.ClearOptions();
            dropdown.AddOptions(_options);
            dropdown.SetValueWithoutNotify(_default_value);
            on_dropdown = _callback;
        }

        /// <summary>
        /// The callback respawns items with only the first max_items active, so a non-empty search
        /// has to be applied again to hide the items that do not match.
        /// </summary>
        public void onDropdownChange(int _option)
        {
            // Update sorting
            on_dropdown.Invoke(_option);
            // Update items present
            if (last_string != "")
                filterList(last_string);
            checkLayout();
        }

        // Input search

        public void onInput(string _input)
        {
            filterList(_input);
            last_string = _input;
            checkLayout();
        }

        /// <summary>
        /// Spawns items from a fresh list of the active section; if that section is not set up, it
        /// logs an error and spawns nothing.
        /// </summary>
        private void resetList()
        {
            switch(section)
            {
                case AdderSection.ROLE:
                    if(!role_selection.is_some)
                    {
                        Debug.LogError("Adder menu is in role section but role selection is not set up (resetList)!");
                        return;
                    }

                    createRoleItems(role_selection.value.getFreshList());
                    break;

                case AdderSection.LOCATION:
                    if (!location_selection.is_some)
                    {
                        Debug.LogError("Adder menu is in location section but location selection is not set up (resetList)!");
                        return;
                    }

                    createLocationItems(location_selection.value.getFreshList());
                    break;
            }
        }

        /// <summary>
        /// Lowercases the input to match the lowercase name comparison in filterItems; a section
        /// without a filter only logs an error.
        /// </summary>
        private void filterList(string _input)
        {
            switch(section)
            {
                case AdderSection.ROLE:
                    if(!role_selection.is_some)
                    {
                        Debug.LogError("Adder menu is in role section but role selection is not set up (filterList)!");
                        return;
                    }

                    role_selection.value.filterItems(all_items, _input.ToLower());
                    break;

                case AdderSection.LOCATION:
                    if (!location_selection.is_some)
                    {
                        Debug.LogError("Adder menu is in location section but location selection is not set up (filterList)!");
                        return;
                    }

                    location_selection.value.filterItems(all_items, _input.ToLower());
                    break;

                default:
                    Debug.LogError($"No filter set up for adder section {section}!");
                    break;
            }
        }

        private void checkLayout()
        {
            // Defers the layout group update by 0.01 seconds instead of running it in the same
            // call, with the coroutine started on this menu.
            CoroutineLibrary.start(CoroutineLibrary.wait(0.01f, () => layout_group.checkUpdateWithOrder()), this);
        }

        // Item creation

        private void createRoleItems(List<Roles> _roles)
        {
            for(int i = 0;i < _roles.Count;i++)
            {
                LEAdderItem ah = Instantiate(item_prefab, items_parent);
                ah.setUp(_roles[i], role_data, onSelection);
                // Items past the first max_items are spawned inactive, so a later search can
                // reveal them without spawning anything.
                if (i >= max_items) ah.gameObject.SetActive(false);
                all_items.Add(ah);
            }
        }

        private void createLocationItems(List<LocationTypes> _locations)
        {
            for(int i = 0;i < _locations.Count;i++)
            {
                LEAdderItem ah = Instantiate(item_prefab, items_parent);
                ah.setUp(_locations[i], location_data, onSelection);
                if (i >= max_items) ah.gameObject.SetActive(false);
                all_items.Add(ah);
            }
        }

        // Selection

        private void onSelection(LEAdderItem _item)
        {
            // Clicks that arrive while the menu is closed are ignored; otherwise the choice is
            // reported and then the menu closes.
            if (!is_open) return;

            on_choice.Invoke(_item);
            closeMenu();
        }
    }
}
