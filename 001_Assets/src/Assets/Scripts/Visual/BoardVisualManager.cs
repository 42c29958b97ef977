/*
 * Builds and runs the on-screen board for a case. It lays out a grid of empty slots sized from the
 * board dimensions, then runs a coroutine that animates location and character visuals into place
 * and keeps them in step with each new CaseSnapshot through renew calls. Empty slots receive
 * controller input, which tryPressButton routes to whatever the current snapshot holds at that
 * grid cell. Hover and ability highlighting walk the snapshot board and focus or darken visuals
 * using role-supplied predicates. setUp must come first: the slots exist as soon as it returns,
 * but the character and location dictionaries are only filled inside the setup coroutine, and
 * is_set_up blocks input until that coroutine finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Vector;
using GaldeRex.Extensions.Random;
using GaldeRex.Coroutines;
using static GaldeRex.Coroutines.CoroutineLibrary;
using static GaldeRex.Coroutines.CoroutineExtensions;
using ControllerSupport;

namespace Visual {
    public class BoardVisualManager : MonoBehaviour {
        /// <summary>
        /// Location prefabs are looked up by LocationTypes in createLocationAtPosition.
        /// </summary>
        [SerializeField] private LocationVisualDataSO location_prefabs;
        [Header("References")]
        [SerializeField] private SuspectListVisualManager suspect_list_manager;
        [SerializeField] private RectTransform characters_parent;
        [SerializeField] private RectTransform empty_slots_parent;
        [SerializeField] private RevealLinesManager reveal_lines_manager;
        [Header("Prefabs")]
        [SerializeField] private CharacterVisual character_prefab;
        [SerializeField] private EmptySlot empty_slot_prefab;
        [Header("Settings")]
        [SerializeField] private Vector2 cell_size = new Vector2(-600f, -600f);
        /// <summary>
        /// populateEmpty overwrites this during setUp, so the serialized value is replaced by one
        /// centred on grid_center.
        /// </summary>
        [SerializeField] private Vector2 grid_start_position = new Vector2(1200f, 1200f);
        /// <summary>
        /// Local point that the whole grid is centred on; populateEmpty derives grid_start_position
        /// from it.
        /// </summary>
        [SerializeField] private Vector2 grid_center = new Vector2(25f, 87.5f);
        [Header("Region Specific Prefabs")]
        [SerializeField] private RippleEffectAnimator ripple_prefab;

        private CaseControllerSupportHandler controller_support;

        private AbilityVisualManager ability_manager;

        //Visuals
        private Maybe<int> current_hover = new Maybe<int>();
        /// <summary>
        /// renewBoard replaces this snapshot, and every hover, highlight and button lookup reads
        /// the board from it.
        /// </summary>
        public CaseSnapshot current_snapshot { get; private set; }
        /// <summary>
        /// Keyed by grid coordinate and filled once in populateEmpty, one slot per cell.
        /// </summary>
        public Dictionary<Vector2Int, EmptySlot> empty_slots { get; private set; } = new Dictionary<Vector2Int, EmptySlot>();
        /// <summary>
        /// Keyed by role address; created in populateRoles, so it is null until the setup coroutine
        /// reaches that step.
        /// </summary>
        private Dictionary<int, CharacterVisual> characters;
        /// <summary>
        /// Keyed by location type; revealTruth and renewLocations can swap an entry for a freshly
        /// created visual, so do not cache references to its values.
        /// </summary>
        private Dictionary<LocationTypes, LocationVisual> locations;
        private Action<InteractionType, int> interact;
        private Action<int, List<int>> ability;
        private Action<int, List<AbilityData>> special_ability;
        private Action<LocationData, List<AbilityData>> location_ability;

        private System.Random random = RandomExtensions.freshRandom();

        /// <summary>
        /// True between abilityHighlight and abilityHighlightEnd; while set, roleHover and
        /// roleUnhover do nothing so ability highlighting is not overwritten.
        /// </summary>
        private bool ability_hover = false;
        /// <summary>
        /// Set only at the end of setUpAnimation; tryPressButton, roleHover and abilityHighlight
        /// ignore input until then.
        /// </summary>
        private bool is_set_up = false;

        /// <summary>
        /// Slot at the last column of row 0; the indexer throws KeyNotFoundException if
        /// populateEmpty has not run yet.
        /// </summary>
        public EmptySlot right_most_slot => empty_slots[new Vector2Int(board_size.x - 1, 0)];
        /// <summary>
        /// One slot per column taken from the last row, in increasing x order.
        /// </summary>
        public List<EmptySlot> bottom_slots { get; private set; }

        private Vector2Int board_size;

        public Vector3 getPinPositionOfSlot(Vector2Int _pos, Vector3 _pin_offset) => empty_slots[_pos].transform.position + _pin_offset;
        public Vector3 getPositionOfCrimeScene() => locations[LocationTypes.CRIME_SCENE].transform.position;
        /// <summary>
        /// Maps a grid cell to a local position; with cell_size (-600,-600) and start (1200,1200),
        /// cell (1,2) gives (1200-600, 1200-1200) = (600, 0).
        /// </summary>
        public Vector2 getTruePosition(Vector2Int _grid_pos) => grid_start_position + cell_size * (Vector2)_grid_pos;
        //Used for giving point positions of things like bullhorns an ropes to make it look like they are pointing at something
        public Vector2 getPointingPosition(Vector2Int _grid_pos, Vector2Int _from, bool _prioritise_x) {
            // Offsets 0.45 of a cell from the target's centre toward the side facing _from. The
            // same column offsets on y; the same row, or _prioritise_x, offsets on x; any other
            // diagonal falls back to y. Because the offset uses cell_size itself, it points the
            // right way whatever the sign of cell_size. Example: target (2,1) from (2,3) adds (0,
            // cell_size.y*0.45).
            if(_grid_pos.x == _from.x) {
                if(_from.y > _grid_pos.y) return getTruePosition(_grid_pos) + new Vector2(0f, cell_size.y * 0.45f);
                else return getTruePosition(_grid_pos) - new Vector2(0, cell_size.y * 0.45f);
            } else if(_prioritise_x || _from.y == _grid_pos.y) {
                if(_from.x > _grid_pos.x) return getTruePosition(_grid_pos) + new Vector2(cell_size.x * 0.45f, 0f);
                else return getTruePosition(_grid_pos) - new Vector2(cell_size.x * 0.45f, 0);
            } else {
                if(_from.y > _grid_pos.y) return getTruePosition(_grid_pos) + new Vector2(0f, cell_size.y * 0.45f);
                else return getTruePosition(_grid_pos) - new Vector2(0, cell_size.y * 0.45f);
            }
        }
        /// <summary>
        /// Leaves the empty slots in place; only character and location visuals are handed to
        /// destroyAll.
        /// </summary>
        public void resetBoard() {
            characters.destroyAll();
            locations.destroyAll();
        }

        /// <summary>
        /// Stores the callbacks and snapshot, builds the slot grid synchronously, then starts
        /// setUpAnimation on this component and calls _set_up_callback once it finishes. Callers
        /// must wait for that callback before using anything that reads characters or locations.
        /// </summary>
        public void setUp(CaseControllerSupportHandler _con_handler, AbilityVisualManager _ab_manager, CaseSnapshot _snap, Vector2Int _board_size, RoleVisualDataSO _visuals_data, Action<InteractionType, int> _interact, Action<int, List<int>> _ability, Action<int, List<AbilityData>> _spe_ability, Action<LocationData, List<AbilityData>> _on_location_ability, SuspectVisual _top_most, Action _set_up_callback) {
            board_size = _board_size;
            controller_support = _con_handler;
            ability_manager = _ab_manager;

            interact = _interact;
            ability = _ability;
            special_ability = _spe_ability;
            location_ability = _on_location_ability;
            current_snapshot = _snap;

            populateEmpty(_top_most);
            start(setUpAnimation(_snap, _visuals_data).addCallback(_set_up_callback), this);
        }

        /// <summary>
        /// Waits 0.5s, animates the locations in, then spawns characters from a shared point so
        /// they walk out to their cells. Docks cases spawn at the docks location; other cases spawn
        /// at the crime scene or, when a blood trace exists, at either one with equal odds, since
        /// Next(0, 2) yields 0 or 1.
        /// </summary>
        private IEnumerator setUpAnimation(CaseSnapshot _snap, RoleVisualDataSO _visuals_data) {
            yield return wait(0.5f);
            yield return populateLocations(_snap.locations);
            if(_snap is DocksCaseSnapshot) {
                yield return populateRoles(_snap.address_occupents, _snap, _visuals_data, locations[LocationTypes.DOCKS].transform.localPosition);
            } else {
                Vector3 spawn_position = locations[LocationTypes.CRIME_SCENE].transform.localPosition;
                if(locations.ContainsKey(LocationTypes.BLOOD_TRACE) && random.Next(0, 2) == 1) {
                    spawn_position = locations[LocationTypes.BLOOD_TRACE].transform.localPosition;
                }
                yield return populateRoles(_snap.address_occupents, _snap, _visuals_data, spawn_position);
            }

            // Moving locations to the front of the hierarchy makes Unity UI draw them beneath the
            // characters that share characters_parent.
            foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                pair.Value.transform.SetAsFirstSibling();
            }
            // Applies snapshot state to locations once they exist; is_set_up is raised only
            // afterwards so input cannot hit half-built visuals.
            renewLocations(_snap);
            is_set_up = true;
        }

        /// <summary>
        /// For each cell, the x-1 neighbour is passed as the "right" target and the x+1 neighbour
        /// as "left", y-1 as up and y+1 as down. Missing neighbours become null, except a missing
        /// x+1 neighbour, which falls back to _top_most's selectable so navigation can leave the
        /// grid toward the suspect list.
        /// </summary>
        public void setBoardToSuspectNavigation(SuspectVisual _top_most, bool _override_when_null = false) {
            for(int x = 0; x < board_size.x; x++)
                for(int y = 0; y < board_size.y; y++) {
                    Vector2Int p = new Vector2Int(x, y);
                    EmptySlot right = empty_slots.getOrDefault(p + Vector2Int.left, null);
                    EmptySlot left = empty_slots.getOrDefault(p + Vector2Int.right, null);
                    EmptySlot up = empty_slots.getOrDefault(p + Vector2Int.down, null);
                    EmptySlot down = empty_slots.getOrDefault(p + Vector2Int.up, null);

                    //Set it up
                    empty_slots[p].setUpNavigation(
                        right == null ? null : right.getSelectable(),
                        left == null ? _top_most == null ? null : _top_most.getSelectable() : left.getSelectable(),
                        up == null ? null : up.getSelectable(),
                        down == null ? null : down.getSelectable(),
                        _override_when_null
                        );
                }
        }

        #region Populate

        /// <summary>
        /// Picks a scale from the larger board dimension (exactly 4 gives 1, smaller gives 1.15,
        /// larger gives 0.85), so a 5x3 board gets 0.85. It then centres the grid, creates and
        /// wires one slot per cell, and records the bottom row.
        /// </summary>
        private void populateEmpty(SuspectVisual _top_most) {
           
            int max_dim = Mathf.Max(board_size.x, board_size.y);
            float scale = max_dim == 4 ? 1f : max_dim < 4 ? 1.15f : 0.85f;
            controller_support.scaleSelectioner(scale);
            transform.localScale = new Vector3(scale, scale, 1f);
            // Shifts the start back by half the grid's extent so the middle cell lands on
            // grid_center. For example, a 3x3 grid with cell (-600,-600) and centre (25,87.5)
            // gives start (625,687.5), and cell (1,1) then maps to (25,87.5).
            grid_start_position = grid_center - new Vector2((board_size.x - 1) / 2f * cell_size.x, (board_size.y - 1) / 2f * cell_size.y);
            for(int x = 0; x < board_size.x; x++) {
                for(int y = 0; y < board_size.y; y++) {
                    Vector2Int p = new Vector2Int(x, y);
                    EmptySlot _slot = Instantiate(empty_slot_prefab, empty_slots_parent);
                    _slot.transform.localPosition = getTruePosition(p);
                    _slot.setUp(p, onSlotSelected, onSlotDeselected, onSlotSouthDown, onSlotSouthUp, onSlotWestDown, onSlotWestUp, onSelectButton);
                    empty_slots[p] = _slot;
                }
            }
            // Navigation must be wired after every slot exists, because each slot looks up its
            // neighbours in empty_slots.
            setBoardToSuspectNavigation(_top_most, true);
            controller_support.setUpBackupSelection(empty_slots[new Vector2Int(0, 0)]);
            bottom_slots = new List<EmptySlot>();
            for(int x = 0; x < board_size.x; x++) {
                bottom_slots.Add(empty_slots[new Vector2Int(x, board_size.y - 1)]);
            }
        }

        #endregion

        #region Event Callbacks
        /// <summary>
        /// The override only reaches characters already in the dictionary, so it must be applied
        /// after setup has spawned them.
        /// </summary>
        public AbilityVisualManager getAbilityManager() => ability_manager;
        public void setSelectionOverride(Action<RoleData, int> _callback) {
            foreach(KeyValuePair<int, CharacterVisual> pair in characters) {
                pair.Value.setOverrideCallback(_callback);
            }
        }
        public void removeSelectionOverride() {
            foreach(KeyValuePair<int, CharacterVisual> pair in characters) {
                pair.Value.removeOverrideCallback();
            }
        }

        /// <summary>
        /// Reveals each location, waiting 0.15s only when reveal returns true. It then jiggles and
        /// reveals every character 0.15s apart.
        /// </summary>
        public IEnumerator revealTruth() {
            List<(LocationTypes, LocationVisual)> to_modify = new List<(LocationTypes, LocationVisual)>();
            foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                // The callback builds a replacement visual without the drop-in animation and
                // queues it rather than writing into locations directly.
                if(pair.Value.reveal((LocationData _l, Vector3 _p) => {
                    LocationVisual l_visual = createLocationAtPosition(_l, _p, false, false);
                    start(l_visual.transform.jiggle(), this);
                    to_modify.Add((_l.location_type, l_visual));
                })) {
                    yield return wait(0.15f);
                }
            }

            // Replacements are written back only after the loop, since assigning into locations
            // while enumerating it would invalidate the enumerator.
            to_modify.ForEach((_l) => locations[_l.Item1] = _l.Item2);
            foreach(KeyValuePair<int, CharacterVisual> pair in characters) {
                pair.Value.jiggle();
                pair.Value.revealTruth();
                yield return wait(0.15f);
            }
        }

        /// <summary>
        /// Applies to every slot at once, and stays in place until resetEmptySlotCallbackOverride
        /// is called.
        /// </summary>
        public void overrideEmptySlotCallback(Action<EmptySlot, Vector2Int> _on_hover, Action<EmptySlot, Vector2Int> _on_unhover, Action<EmptySlot, Vector2Int> _override_click) {
            foreach(KeyValuePair<Vector2Int, EmptySlot> pair in empty_slots) {
                pair.Value.setUpOverride(_on_hover, _on_unhover, _override_click);
            }
        }

        public void resetEmptySlotCallbackOverride() {
            foreach(KeyValuePair<Vector2Int, EmptySlot> pair in empty_slots) {
                pair.Value.resetOverride();
            }
        }

        public Maybe<EmptySlot> findAlreadyHoveringSlot() {
            // Returns the first slot flagged as hovering in dictionary enumeration order, or none
            // if no slot is.
            return empty_slots.Values.ToList().firstIfSome(_e => _e.is_hovering);
        }

        /// <summary>
        /// Wraps each location's click into a LocationAbilityData and focuses every location so it
        /// stands out as a target.
        /// </summary>
        public void overrideLocationCallback(Action<LocationAbilityData> _override_click) {
            foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                pair.Value.setOverrideClick((_p, _l) => _override_click(new LocationAbilityData(_p, _l)));
                pair.Value.focus(true);
            }
        }

        public void resetLocationCallback() {
            foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                pair.Value.resetOverrideClick();
                pair.Value.resetFocusAndDarken();
            }
        }

        /// <summary>
        /// Does nothing before setup or once the case is solved. Every role on the board except the
        /// one at _address is focused if _validation accepts it and darkened otherwise, and the
        /// caster is left untouched.
        /// </summary>
        public void abilityHighlight(int _address, Func<RoleData, bool> _validation, bool _darken_locations = true ) {
            if(!is_set_up || current_snapshot.case_solved) return;
            foreach(KeyValuePair<Vector2Int, Maybe<Either<RoleData, LocationData>>> pair in current_snapshot.board) {
                // Only cells holding a role (the A side of the Either) are considered here;
                // location cells are handled below.
                if(pair.Value.is_some && pair.Value.value.is_a && pair.Value.value.maybe_a.value.getAddress() != _address) {
                    CharacterVisual c_vis = characters[pair.Value.value.maybe_a.value.getAddress()];
                    if(_validation(pair.Value.value.maybe_a.value))c_vis.focus(true, false);
                    else c_vis.darken(true);
                }
            }

            if(_darken_locations) {
                foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                    pair.Value.darken(true);
                }
            }
            // Blocks ordinary role hover until abilityHighlightEnd clears it.
            ability_hover = true;
        }

        /// <summary>
        /// Resets every character and location, not just those touched by abilityHighlight, and
        /// reopens role hover.
        /// </summary>
        public void abilityHighlightEnd() {
            foreach(KeyValuePair<int, CharacterVisual> pair in characters) {
                pair.Value.undarkenAndUnfocus();
            }
            foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                pair.Value.resetFocusAndDarken();
            }
            ability_hover = false;
        }

        public void roleHover(CharacterVisual _visual, int _address) {
            if(!is_set_up || ability_manager.using_ability || current_snapshot.case_solved || ability_hover) return;
            // Hover rules come from the occupant's visual role, not the underlying role.
            RoleData role = current_snapshot.address_occupents[_address].getVisualRole();

            // Scaling happens before the focus check, so roles with no hover focus still enlarge
            // on big boards.
            checkRoleScale(_visual);

            if(!role.has_hover_focus) return;
            // current_hover records which address owns the current highlight, so a later unhover
            // from another role does not clear it.
            current_hover = _address.maybe();
            checkForHover(_address, role.checkHoverFocus);
        }

        public void roleUnhover(CharacterVisual _visual, int _address) {
            // Ignored while ability highlighting is active or when a different role owns the
            // hover. When nothing owns it, the clear still runs.
            if(ability_hover || (current_hover.is_some && current_hover.value != _address)) return;
            unfocusAndUndarkenAll();
            current_hover = new Maybe<int>();
        }

        private void checkRoleScale(CharacterVisual _visual) {
            // Only boards of 5 or more in either dimension get this, matching the 0.85 scale
            // populateEmpty gives them.
            if(board_size.x >= 5 || board_size.y >= 5) {
                _visual.scaleVisual(true);
            }
        }

        public void endHover(RoleData _role, bool _showing_truth) {
            checkEndHover(_role, _showing_truth);
        }

        /// <summary>
        /// Chooses truth or end-info focus by _showing_truth. The role's own flag is preferred, and
        /// if it is unset the visual role's flag and check function are used instead. It returns
        /// false without touching current_hover when neither has the flag.
        /// </summary>
        public bool checkEndHover(RoleData _role, bool _showing_truth) {
            RoleData role = _role;
            if(_showing_truth) {
                if(!_role.has_truth_hover_focus) {
                    if(!_role.getVisualRole().has_truth_hover_focus) return false;
                    role = _role.getVisualRole();
                }
                // The address recorded is always _role's own, even when the check function came
                // from its visual role.
                current_hover = _role.getAddress().maybe();
                checkForHover(current_hover.value, role.checkEndHoverTruthFocus);
                return true;
            } else {
                if(!_role.has_end_info_hover_focus) {
                    if(!_role.getVisualRole().has_end_info_hover_focus) return false;
                    role = _role.getVisualRole();
                }
                current_hover = _role.getAddress().maybe();
                checkForHover(current_hover.value, role.checkEndInfoHoverFocus);
                return true;
            }
        }

        public void unhoverTruth(RoleData _role) {
            if(current_hover.is_some && current_hover.value != _role.getAddress()) return;
            unfocusAndUndarkenAll();
            current_hover = new Maybe<int>();
        }

        /// <summary>
        /// Clears the current highlight and reapplies it in the requested mode, unless another role
        /// owns the hover.
        /// </summary>
        public void changeTruthHoverType(RoleData _role, bool _showing_truth) {
            if(current_hover.is_some && current_hover.value != _role.getAddress()) return;
            unfocusAndUndarkenAll();
            checkEndHover(_role, _showing_truth);
        }

        /// <summary>
        /// Runs _hover_check on every occupied cell except the hovered role's own. Roles and
        /// locations for which it returns true are focused and the rest are darkened, while empty
        /// cells are skipped.
        /// </summary>
        private void checkForHover(int _address, Func<CaseSnapshot, Vector2Int, Either<RoleData, LocationData>, bool> _hover_check) {
            foreach(KeyValuePair<Vector2Int, Maybe<Either<RoleData, LocationData>>> pair in current_snapshot.board) {
                if(pair.Value.is_some) {
                    // Location cells are always checked; role cells only when the role's address
                    // differs from the hovered one.
                    if(!pair.Value.value.is_a || pair.Value.value.maybe_a.value.getAddress() != _address) {
                        bool focus = _hover_check(current_snapshot, pair.Key, pair.Value.value);
                        if(pair.Value.value.is_a) {
                            CharacterVisual c_vis = characters[pair.Value.value.maybe_a.value.getAddress()];
                            if(focus) c_vis.focus(true, true);
                            else c_vis.darken(true);
                        } else {
                            LocationVisual l_vis = locations[pair.Value.value.maybe_b.value.location_type];
                            if(focus) l_vis.focus(true);
                            else l_vis.darken(true);
                        }
                    }
                }
            }
        }

        private void unfocusAndUndarkenAll() {
            foreach(KeyValuePair<int, CharacterVisual> pair in characters) {
                pair.Value.undarkenAndUnfocus();
            }
            foreach(KeyValuePair<LocationTypes, LocationVisual> pair in locations) {
                pair.Value.resetFocusAndDarken();
            }
        }

        public void abilitySelect(int _address, bool _true) {
            characters[_address].abilityFocus(_true);
        }

        /// <summary>
        /// Removes the override callbacks first, then clears ability focus, and abilityHighlightEnd
        /// finally resets ability_hover.
        /// </summary>
        public void abilityEnd() {
            removeSelectionOverride();
            foreach(KeyValuePair<int, CharacterVisual> pair in characters) {
                pair.Value.abilityFocus(false);
            }
            abilityHighlightEnd();
        }

        /// <summary>
        /// Passed to every character as a callback, so the ripple is placed in characters_parent's
        /// local space.
        /// </summary>
        public void createRippleEffect(Vector2 _position) {
            RippleEffectAnimator ripple = Instantiate(ripple_prefab, characters_parent);
            ripple.transform.localPosition = _position;
            ripple.setUpAndPlay();
        }

        /// <summary>
        /// The snapshot is replaced first so every renew call and later lookup reads the new board.
        /// Roles missing from characters are logged, never created.
        /// </summary>
        public void renewBoard(CaseSnapshot _snapshot, bool _set_up = false) {
            current_snapshot = _snapshot;

            foreach(KeyValuePair<int, RoleData> pair in _snapshot.board.getRolesInPlay()) {
                if(characters.ContainsKey(pair.Key)) {
                    characters[pair.Key].renew(pair.Value, _snapshot, _set_up);
                } else {
                    Debug.LogError($"Trying to renew a role that is not on the board!!! {pair.Key} : {pair.Value.role}");
                }
            }

            renewLocations(_snapshot);
        }

        private void renewLocations(CaseSnapshot _snap) {
            foreach(KeyValuePair<LocationTypes, LocationData> loc in _snap.board.getLocationsInPlay()) {
                if(locations.ContainsKey(loc.Key)) {
                    // If a location visual needs replacing, the callback creates an unanimated
                    // one, jiggles it and swaps it into locations under the same key.
                    locations[loc.Key].renew(loc.Value, _snap, (_l, _p) => {
                        LocationVisual visual = createLocationAtPosition(_l, _p, false, false);
                        start(visual.transform.jiggle(), this);
                        locations[loc.Key] = visual;
                    });
                } else {
                    Debug.LogError($"Trying to renew a location that is not on the board!!! {loc.Key}");
                }
            }
        }

        /// <summary>
        /// Controller focus on a slot acts as a mouse hover on the character there; every slot
        /// action below ignores locations through empty lambdas.
        /// </summary>
        private void onSlotSelected(EmptySlot _slot, Vector2Int _grid_pos) {
            controller_support.onSlotSelect(_slot);
            tryPressButton(_slot, _grid_pos, (CharacterVisual _cr) => _cr.onHover(), (LocationVisual _l) => { });
        }

        private void onSlotDeselected(EmptySlot _slot, Vector2Int _grid_pos) {
            controller_support.onSlotDeselect(_slot);
            tryPressButton(_slot, _grid_pos, (CharacterVisual _cr) => _cr.onUnHover(), (LocationVisual _l) => { });
        }

        private void onSlotSouthDown(EmptySlot _slot, Vector2Int _grid_pos) {
            // The south button tries an investigation or ability on the character, and its release
            // below sends onButtonRelease(true).
            tryPressButton(_slot, _grid_pos, (CharacterVisual _c) => _c.tryInvestigateOrAbility(), (LocationVisual _l) => { });
        }

        private void onSlotSouthUp(EmptySlot _slot, Vector2Int _grid_pos) {
            tryPressButton(_slot, _grid_pos, (CharacterVisual _c) => _c.onButtonRelease(true), (LocationVisual _l) => { });
        }
        private void onSlotWestDown(EmptySlot _slot, Vector2Int _grid_pos) {
            // The west button tries an arrest on the character in the slot.
            tryPressButton(_slot, _grid_pos, (CharacterVisual _c) => _c.tryArrest(), (LocationVisual _l) => { });
        }

        private void onSlotWestUp(EmptySlot _slot, Vector2Int _grid_pos) {
            tryPressButton(_slot, _grid_pos, (CharacterVisual _c) => _c.onButtonRelease(true), (LocationVisual _l) => { });
        }

        /// <summary>
        /// Opens the suspect list entry only for characters already investigated.
        /// </summary>
        private void onSelectButton(EmptySlot _slot, Vector2Int _grid_pos) {
            tryPressButton(_slot, _grid_pos, (CharacterVisual _c) => {
                if(_c.is_investigated) {
                    suspect_list_manager.trySelectRole(_c.visual_role);
                }
            }, (LocationVisual _loc) => { });
        }

        /// <summary>
        /// Resolves the slot's grid cell through the current snapshot and calls the character or
        /// location action for whatever occupies it.
        /// </summary>
        private void tryPressButton(EmptySlot _slot, Vector2Int _grid_pos, Action<CharacterVisual> _on_press_character, Action<LocationVisual> _on_press_location) {
            Maybe<Either<RoleData, LocationData>> maybe = current_snapshot.board.getOrDefault(_grid_pos,
                new Maybe<Either<RoleData, LocationData>>());
            // Cells missing from the board map or holding nothing, and any press before setup
            // completes, do nothing.
            if(!maybe.is_some || !is_set_up) return;
            if(maybe.value.is_a) {
                _on_press_character(characters[maybe.value.maybe_a.value.getAddress()]);
            } else {
                _on_press_location(locations[maybe.value.maybe_b.value.location_type]);
            }
        }
        #endregion

        #region Locations
        /// <summary>
        /// Recreates the location dictionary, dropping each location in with animation 0.1s apart
        /// plus a trailing 0.1s pause.
        /// </summary>
        private IEnumerator populateLocations(Dictionary<LocationTypes, LocationData> _locations) {
            locations = new Dictionary<LocationTypes, LocationVisual>();
            foreach(KeyValuePair<LocationTypes, LocationData> pair in _locations) {
                locations[pair.Key] = createLocationAtPosition(pair.Value, grid_start_position + cell_size * (Vector2)pair.Value.getBoardPosition(), true);
                yield return wait(0.1f);
            }
            yield return wait(0.1f);
        }

        private LocationVisual createLocationAtPosition(LocationData _data, Vector2 _position, bool _animate = true, bool _use_visual_location = true) {
            // The prefab follows the data's visual_location type when _use_visual_location is set,
            // otherwise its own type; replacement visuals from reveal and renew pass false.
            LocationVisual visual_location = Instantiate(location_prefabs[(_use_visual_location ? _data.visual_location : _data).location_type], characters_parent);
            // The animated path starts 300 units above at 1.25 scale, fades in over 0.35s, then
            // moves and shrinks to 1 over 0.5s with ease-out-back.
            if(_animate) {
                visual_location.transform.localScale = new Vector3(1.25f, 1.25f, 1);
                visual_location.transform.localPosition = _position + new Vector2(0f, 300f);
                visual_location.fadeIn(0.35f);
                start(visual_location.transform.moveTransform(_position, 0.5f, CoroutineExtensions.getCustomEaseOutBackFunc(1f)), this);
                start(visual_location.transform.scaleTransform(1f, 0.5f, CoroutineExtensions.easeOutBackFunc), this);
            } else {
                visual_location.transform.localScale = new Vector3(1, 1, 1);
                visual_location.transform.localPosition = _position;
            }

            // Clicking a location asks the ability manager to run its ability. Address results are
            // wrapped as AddressAbilityData before reaching location_ability, while special
            // results are passed through as they are.
            visual_location.setUpLocation(_data, (_l) => {
                ability_manager.attemptAbility(_l as IHaveAbility, (_rls) => {
                    location_ability(_l, _rls.Select((int _a) => (AbilityData)new AddressAbilityData(_a)).toListSafe());
                }, (_sd) => location_ability(_l, _sd), () => { }, -1);
            });

            return visual_location;
        }
        #endregion

        #region Roles
        private IEnumerator populateRoles(Dictionary<int, RoleData> _in_play, CaseSnapshot _snap, RoleVisualDataSO _visuals_data, Vector3 _crime_scene_location) {

            System.Random rng = RandomExtensions.freshRandom();

            characters = new Dictionary<int, CharacterVisual>();
            // Addresses are expected to run contiguously from 1 up to the number of roles in play;
            // one generator is shared by every character created in this pass.
            for(int i = 1; i <= _in_play.Keys.Count; i++) {
                if(_in_play.ContainsKey(i)) {

                    CharacterVisual visual_character = Instantiate(character_prefab, characters_parent);
                    // Each character starts at the spawn point and is given its target cell
                    // position; moveToPosition below walks it there, spaced 0.075s apart.
                    visual_character.transform.localPosition = _crime_scene_location;
                    visual_character.transform.SetAsFirstSibling();
                    // The target uses the same start-plus-cell formula as getTruePosition.
                    visual_character.setUp(_in_play[i], _visuals_data, i, grid_start_position + cell_size * (Vector2)_in_play[i].getBoardPosition(), _snap, rng);
                    visual_character.setUpCallbacks((_a) => interact(InteractionType.INVESTIGATE, _a),
                         (_a) => interact(InteractionType.ARREST, _a),
                         (_r, _a) => {
                             ability_manager.attemptRoleAbility(_r, _a, (_t) => ability(_a, _t), (_sd) => special_ability(_a, _sd), () => { });
                         },
                         roleHover,
                         roleUnhover,
                         endHover,
                         unhoverTruth,
                         changeTruthHoverType,
                         createRippleEffect
                         );
                    characters[i] = visual_character;
                    visual_character.moveToPosition();
                    yield return wait(0.075f);

                } else {
                    Debug.LogError($"In play key {i} was not present in the dictionary even tho _in_play has {_in_play.Keys.Count} keys!\n"
                        + $"In Play key at position {i} is {_in_play.Keys.ElementAt(i)}. Value is a {_in_play[_in_play.Keys.ElementAt(i)].role}");
                }
            }

            // After a 0.5s settle, characters are sorted ascending by y*1000+x and each one is
            // moved to the front of the hierarchy in turn. The one with the largest key ends up
            // drawn furthest back, so higher characters sit behind lower ones.
            yield return wait(0.5f);

            List<CharacterVisual> visual_roles = characters.Values.ToList();
            // The 1000 factor lets one row step (600 units of y) outweigh any x difference on the
            // board.
            visual_roles = visual_roles.OrderBy((_c) => _c.transform.localPosition.y * 1000f + _c.transform.localPosition.x).ToList();
            for(int i = 0; i < visual_roles.Count; i++) {
                visual_roles[i].transform.SetAsFirstSibling();
            }
        }
        #endregion
    }
}
