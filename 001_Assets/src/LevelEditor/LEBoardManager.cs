/*
 * Lays out the editor board as a grid of empty slots and places role and location pieces on it
 * through the adder menu. A left click on a slot offers roles and a right click offers locations,
 * each leaving out what the board already holds. The chosen item is spawned at the slot's position
 * and stored in board, and the whole board is then pushed to the manager. Role pieces are
 * renumbered in row order after every role add and every removal. checkBoard runs the manager's
 * validations and marks each role with at most one error.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine.EventSystems;
using GaldeRex.Maybe;

namespace LevelEditor
{
    public class LEBoardManager : MonoBehaviour
    {
        /// <summary>
        /// populateEmpty fills this for every grid position; placing or removing pieces never
        /// changes it.
        /// </summary>
        public Dictionary<Vector2Int, LEBoardSlot> empty_slots = new();
        /// <summary>
        /// Occupied cells only: A is a role piece and B a location piece; placing at a taken key
        /// overwrites the entry.
        /// </summary>
        public Dictionary<Vector2Int, Either<LEBoardRole, LEBoardLocation>> board = new();
        public Vector2Int board_size { get; private set; }

        [Header("Settings")]
        [SerializeField] private Vector2 cell_size = new(-600f, -600);
        [SerializeField] private Vector2 grid_start_position = new(1200, 1200);
        [SerializeField] Vector2 grid_center = new(25, 87.5f);

        [SerializeField] private RoleVisualDataSO role_visual_data;
        [SerializeField] private LocationVisualDataSO location_visual_data;

        [Header("References")]
        [SerializeField] private LevelEditorManager manager;
        [SerializeField] private LERoleInfoMenu role_info_menu;
        [SerializeField] private LEAdderMenu adder_menu;
        [SerializeField] private LEProblemHighlighter problem_highlighter;
        // Char parents
        [SerializeField] private RectTransform characters_parent;
        [SerializeField] private RectTransform empty_slots_parent;

        [Header("Prefabs")]
        [SerializeField] private LEBoardRole character_prefab;
        [SerializeField] private LEBoardLocation location_prefab;
        [SerializeField] private LEBoardSlot empty_slot_prefab;

        public Vector2 getTruePosition(Vector2Int _grid_pos) => grid_start_position + cell_size * _grid_pos;

        // CREATE EMPTY BOARDS -----------------------------------------------------------------------------------------

        public void populateEmpty(Vector2Int _board_size, PlayerInput _input)
        {
            board_size = _board_size;

            int biggest_size = Mathf.Max(board_size.x, board_size.y);

            // A board whose larger side is 4 keeps scale 1, smaller boards grow to 1.15 and larger
            // ones shrink to 0.85. Example: a 3x5 board has a larger side of 5, so its scale is
            // 0.85.
            float scale = biggest_size == 4 ? 1f : (biggest_size < 4 ? 1.15f : 0.85f);
            transform.localScale = new Vector3(scale, scale, 1f);

            // Centres the grid on grid_center. Example with the defaults on a 5x5 board: the
            // offset is 2 * -600 = -1200 per axis, so the start is (1225, 1287.5), and column 4
            // lands at 1225 - 2400 = -1175, symmetric about x = 25.
            grid_start_position = grid_center - new Vector2((board_size.x - 1f) / 2f * cell_size.x, (board_size.y - 1f) / 2f * cell_size.y);
            
            // x is collumn, y is row
            for (int c = 0; c < board_size.x; c++)
            {
                for (int r = 0; r < board_size.y; r++)
                {
                    Vector2Int grid_pos = new Vector2Int(c, r);
                    LEBoardSlot slot = Instantiate(empty_slot_prefab, empty_slots_parent);
                    slot.transform.localPosition = getTruePosition(grid_pos);
                    slot.setUp(grid_pos, onSlotClicked, _input);
                    empty_slots[grid_pos] = slot;
                }
            }
        }

        // Fill from save (Copy)
        public void setUpBoard(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
        {
            foreach (var slot in _board)
            {
                // Empty cells are skipped; existing data is placed as it is instead of being
                // created from a type.
                if (!slot.Value.is_some) continue;

                if(slot.Value.value.is_a)
                {
                    addRoleToBoard(slot.Value.value.maybe_a.value, slot.Key);
                }
                else if(slot.Value.value.is_b)
                {
                    addLocationToBoard(slot.Value.value.maybe_b.value, slot.Key);
                }
            }
        }

        // SLOT SELECTION ----------------------------------------------------------------------------------------------

        public void onSlotClicked(LEBoardSlot _slot, PointerEventData _event_data)
        {
            if (_event_data.button == PointerEventData.InputButton.Left)
            {
                // The callback is set before the menu opens and captures this slot; a choice of
                // the wrong kind only logs an error.
                adder_menu.setUpChoiceCallback((_i) => {
                    if(_i.role.is_some)
                    {
                        addRoleToBoard(_i.role.value, _slot.grid_position);
                    }
                    else Debug.LogError("Choice callback was not of expected type (role)");
                });
                adder_menu.openMenu();
                // Roles already on the board are passed as vetoed, so the menu does not offer them
                // again.
                adder_menu.setUpRoles(manager.creating_case.case_type, board.Values.Where((_e) => _e.is_a).Select((_e) => _e.maybe_a.value.facade.role).ToList());
            }
            else if(_event_data.button == PointerEventData.InputButton.Right)
            {
                adder_menu.setUpChoiceCallback((_i) => {
                    if(_i.location.is_some)
                    {
                        addLocationToBoard(_i.location.value, _slot.grid_position);
                    }
                    else Debug.LogError("Choice callback was not of expected type (location)");
                });
                adder_menu.openMenu();
                // Location types already on the board are likewise left out.
                adder_menu.setUpLocations(manager.creating_case.case_type, board.Values.Where((_e) => _e.is_b).Select((_e) => _e.maybe_b.value.facade.location_type).ToList());
            }
        }

        // BOARD ADDRESSES ---------------------------------------------------------------------------------------------

        private void addRoleToBoard(RoleData _role, Vector2Int _slot) => addRoleToBoard(_role.toEitherB<Roles, RoleData>(), _slot);
        private void addRoleToBoard(Roles _role, Vector2Int _slot) => addRoleToBoard(_role.toEitherA<Roles, RoleData>(), _slot);
        private void addRoleToBoard(Either<Roles, RoleData> _role, Vector2Int _slot)
        {
            LEBoardRole role = Instantiate(character_prefab, characters_parent);
            role.setUpAsRole(_slot, _role, role_visual_data, manager.creating_case, problem_highlighter, removeRoleFromBoard, boardRoleChanged, false, true);
            role.transform.localPosition = getTruePosition(_slot);
            board[_slot] = role.toEitherA<LEBoardRole, LEBoardLocation>();

            // Renumbering happens before the push, so the manager receives a board whose numbering
            // already includes the new role.
            calculateAddresses();

            manager.setBoard(board);
        }

        private void addLocationToBoard(LocationData _location, Vector2Int _slot) => addLocationToBoard(_location.toEitherB<LocationTypes, LocationData>(), _slot);
        private void addLocationToBoard(LocationTypes _location, Vector2Int _slot) => addLocationToBoard(_location.toEitherA<LocationTypes, LocationData>(), _slot);
        private void addLocationToBoard(Either<LocationTypes, LocationData> _location, Vector2Int _slot)
        {
            LEBoardLocation location = Instantiate(location_prefab, characters_parent);
            location.setUp(_slot, _location, location_visual_data, boardLocationChanged, removeLocationFromBoard);
            location.transform.localPosition = getTruePosition(_slot);
            board[_slot] = location.toEitherB<LEBoardRole, LEBoardLocation>();

            // Locations take no address, so no renumbering happens on this path.
            manager.setBoard(board);

            // In a docks case, placing a docks location, given either as a type or as data, also
            // moves the case's boat to this slot.
            if(manager.creating_case is DocksCase docks_case)
            {
                if((_location.is_a && _location.maybe_a.value == LocationTypes.DOCKS) ||
                    (_location.is_b && (_location.maybe_b.value.location_type == LocationTypes.DOCKS)))
                {
                    docks_case.boat.position = _slot;
                }
            }
        }

        // Just being an array like this is bad, but it's also mainly for external use anyway
        private void calculateAddresses()
        {
            // The key y * 10000 + x sorts by row first, then by column, as long as x stays below
            // 10000. Example: (3, 0) scores 3 and (0, 1) scores 10000, so (3, 0) comes first.
            List<KeyValuePair<Vector2Int, Either<LEBoardRole, LEBoardLocation>>> sorted = board.ToList();

            sorted.Sort((_a, _b) => {
                return ((_a.Key.y * 10000) + _a.Key.x).CompareTo(((_b.Key.y * 10000) + _b.Key.x));
            });

            // Numbering starts at 1 and only roles take a number, so locations leave no gaps.
            // Example: a role, a location and then a role in row order get addresses 1 and 2.
            int nxt = 1;
            for(int i = 0;i < sorted.Count;i++)
            {
                if(sorted[i].Value.is_a)
                {
                    sorted[i].Value.maybe_a.value.updateAddress(nxt);
                    nxt++;
                }
            }
        }

        // EVENT CALLBACKS  --------------------------------------------------------------------------------------------

        private void removeRoleFromBoard(LEBoardRole _role)
        {
            // The key is read from the piece's facade position; the empty slot underneath stays in
            // empty_slots, so the cell can be filled again.
            board.Remove(_role.facade.getBoardPosition());

            calculateAddresses();

            manager.setBoard(board);
        }

        private void boardRoleChanged(LEBoardRole _role)
        {
            // The board is pushed again only when the info menu fires its callback.
            role_info_menu.openWithRole(_role, () => {
                manager.setBoard(board);
            });
        }

        private void removeLocationFromBoard(LEBoardLocation _loc)
        {
            board.Remove(_loc.facade.getBoardPosition());

            calculateAddresses();

            manager.setBoard(board);
        }

        private void boardLocationChanged(LEBoardLocation _loc)
        {
            // No change to location is permitted
        }

        // VALIDATION --------------------------------------------------------------------------------------------------

        // FOR EDITOR ONLY
        // Checks alibis and positioning
        // Updates role problem indicators
        // Will return false when there is error
        public bool checkBoard()
        {
            // All three validations run up front, so every role is checked against the complete
            // lists.
            List<CaseCreation.ValidationError> alibi_errors = manager.checkInPlayList();
            List<CaseCreation.ValidationError> pos_errors = manager.checkBoardPositioning();
            List<CaseCreation.ValidationError> disguise_errors = manager.checkDisguiseErrors();

            // Each role shows only its first error, searched in the order positioning, alibi,
            // disguise, and a role with none has its indicator cleared. Location pieces get no
            // indicator.
            foreach (LEBoardRole role in board.Values.Where((_e) => _e.is_a).Select((_e) => _e.maybe_a.value).ToList())
            {
                // Positioning issues
                Maybe<CaseCreation.ValidationError> err = pos_errors.firstIfSome((_e) => _e.related_to.is_some && _e.related_to.value == role.facade.role);
                if (err.is_some)
                {
                    role.setError(err.value.error);
                    continue;
                }

                // Alibi issues
                err = alibi_errors.firstIfSome((_e) => _e.related_to.is_some && _e.related_to.value == role.facade.role);
                if (err.is_some)
                {
                    role.setError(err.value.error);
                    continue;
                }

                err = disguise_errors.firstIfSome((_e) => _e.related_to.is_some && _e.related_to.value == role.facade.role);
                if(err.is_some)
                {
                    role.setError(err.value.error);
                    continue;
                }

                // No problems!
                role.closeError();
            }

            // True only when all three lists are empty, which also counts errors that are not tied
            // to any role on the board.
            return (alibi_errors.Count == 0) && (pos_errors.Count == 0) && (disguise_errors.Count == 0);
        }
    }
}
