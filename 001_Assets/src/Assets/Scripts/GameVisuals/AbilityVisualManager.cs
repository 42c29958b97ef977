using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Visual {
    /// <summary>
    /// A class for visual management of ability
    /// </summary>
    public class AbilityVisualManager : MonoBehaviour {
        [Header("References")]
        [SerializeField] private SpecialAbilityVisualManager special_ability_manager = null;
        private GameInstructionsManager instructions_manager = null;
        private BoardVisualManager board_manager = null;
        
        /// <summary>
        /// Wether using ability
        /// </summary>
        public bool using_ability {get; private set;} = false;
        
        private CoroutineRunner selection_runner = null;
        
        private List<int> selected_addresses = new List<int>();
        
        private int unpickable_address = -1;
        
        private Maybe<Action> cancel_callback;
        
        private Maybe<IHaveAbility> selecting_role = new Maybe<IHaveAbility>();
        
        /// <summary>
        /// Created here so that a selection can be started any time after Awake. setUpReferences
        /// must also run before any attempt, since the board and instructions managers start null.
        /// </summary>
        void Awake() {
            selection_runner = new CoroutineRunner(this);
        }
        
        /// <summary>
        /// Sets up all references
        /// </summary>
        /// <param name="_instruction_manager">Game Instruction Manager</param>
        /// <param name="_board_manager">Board Visual Manager</param>
        /// <param name="_world">World Visual Manager</param>
        /// <param name="_suspect_list">Suspect List Visual Manager</param>
        public void setUpReferences(GameInstructionsManager _instruction_manager, BoardVisualManager _board_manager, WorldVisualManager _world, SuspectListVisualManager _suspect_list) {
            this.instructions_manager = _instruction_manager;
            this.board_manager = _board_manager;
            special_ability_manager.setUpReferences(_world, _board_manager, _suspect_list);
        }
        
        /// <summary>
        /// Attempts to use ability
        /// </summary>
        /// <param name="_role">Role completing ability</param>
        /// <param name="_address">Address role is at</param>
        /// <param name="_on_role_selection_complete">Callback for when all have selected the target(s)</param>
        /// <param name="_on_special_selection_complete">Callback for when all have selected special effect(s)</param>
        /// <param name="_on_cancel">Callback for when player cancels</param>
        public void attemptRoleAbility(RoleData _role, int _address, Action<List<int>> _on_role_selection_complete, Action<List<AbilityData>> _on_special_selection_complete, Action _on_cancel) {
            if (_role.getVisualRole() is IHaveAbility _ab_role) {
                attemptAbility(_ab_role, _on_role_selection_complete, _on_special_selection_complete, _on_cancel, _address);
            } else {
                Debug.LogError("Trying to use ability of role that does not have one!");
                _on_cancel();
            }
        }
        
        /// <summary>
        /// Attempts to use ability
        /// </summary>
        /// <param name="_ability_user">Ability user</param>
        /// <param name="_on_role_selection_complete">Callback for when all have selected the target(s)</param>
        /// <param name="_on_special_selection_complete">Callback for when all have selected special effect(s)</param>
        /// <param name="_on_cancel">Callback for when player cancels</param>
        /// <param name="_address">Address of role if it has one</param>
        public void attemptAbility(IHaveAbility _ability_user, Action<List<int>> _on_role_selection_complete, Action<List<AbilityData>> _on_special_selection_complete, Action _on_cancel, int _address = -1) {
            if (_ability_user is IHaveMultiAbility _ab_role) {
                attemptMultiAbility(_ab_role, _address, _on_special_selection_complete, _on_cancel);
            } else if (_ability_user is IHaveRoleAbility _ab_role_2) {
                attemptSimpleAbility(_ab_role_2, _address, _on_role_selection_complete, _on_cancel);
            } else if (_ability_user is IHaveSpecialAbility _ab_role_3) {
                attemptSpecialAbility(_ab_role_3, _address, _on_special_selection_complete, _on_cancel);
            } else {
                // A user with none of the known ability kinds finishes at once with no targets.
                // Nothing is set up and nothing is shown.
                _on_role_selection_complete(new List<int>());
            }
        }
        
        private void setUpAbility(IHaveAbility _ability, Action _on_cancel) {
            this.cancel_callback = _on_cancel.maybe();
            this.using_ability = true;
            this.selecting_role = _ability.maybe();
            this.instructions_manager.setInstructions(_ability.getAbilityPrompt());
        }
        
        /// <summary>
        /// Attempts multi ability
        /// </summary>
        /// <param name="_ab_role">Ability user</param>
        /// <param name="_address">Address at</param>
        /// <param name="_on_selection_complete">Callback for when all specials selected</param>
        /// <param name="_on_cancel">Callback for when player cancels</param>
        private void attemptMultiAbility(IHaveMultiAbility _ab_role, int _address, Action<List<AbilityData>> _on_selection_complete, Action _on_cancel) {
            // Only the multi ability as a whole is checked here. Each step is checked again as it
            // starts, and an exhausted step cancels the whole chain.
            if (_ab_role.abilityExhausted) {
                Debug.LogError($"Trying to use ability that is exhausted! (Address: {_address})");
                _on_cancel();
                return;
            }
            doNextAbility(_ab_role, _address, _on_selection_complete, _on_cancel, new List<AbilityData>(), 0);
        }
        
        /// <summary>
        /// Runs the sub-abilities one after another by starting the next from the previous one's
        /// completion callback. Results build up in _data, with picked addresses wrapped as
        /// AddressAbilityData. For example, a first step picking addresses 3 and 5 and a second
        /// step returning one special entry gives three entries in the final list. abilities must
        /// not be empty, because index 0 is read without a check. A cancel at any step calls
        /// _on_cancel, and the data gathered so far is not passed on.
        /// </summary>
        private void doNextAbility(IHaveMultiAbility _ab_role, int _address, Action<List<AbilityData>> _on_selection_complete, Action _on_cancel, List<AbilityData> _data, int _current) {
            IHaveAbility _ability = _ab_role.abilities[_current];
            attemptAbility(
                _ability,
                _add => {
                    _data.AddRange(_add.Select(_a => new AddressAbilityData(_a)));
                    if (_ab_role.abilities.Count > _current + 1) {
                        doNextAbility(_ab_role, _address, _on_selection_complete, _on_cancel, _data, _current + 1);
                    } else {
                        _on_selection_complete(_data);
                    }
                }, _ab_data => {
                    _data.AddRange(_ab_data);
                    if (_ab_role.abilities.Count > _current + 1) {
                        doNextAbility(_ab_role, _address, _on_selection_complete, _on_cancel, _data, _current + 1);
                    } else {
                        _on_selection_complete(_data);
                    }
                }, _on_cancel, _address);
        }
        
        /// <summary>
        /// Simple Ability uses a single action that has a single input to set off, and does not have any special effects
        /// </summary>
        /// <param name="_ab_role">Ability Role</param>
        /// <param name="_address">Address of role</param>
        /// <param name="_on_selection_complete">Callback for when all have selected the target(s)</param>
        /// <param name="_on_cancel">Callback for when player cancels</param>
        private void attemptSimpleAbility(IHaveRoleAbility _ab_role, int _address, Action<List<int>> _on_selection_complete, Action _on_cancel) {
            if (_ab_role.abilityExhausted) {
                Debug.LogError($"Trying to use ability that is exhausted! (Address: {_address})");
                _on_cancel();
                return;
            }
            setUpAbility(_ab_role, _on_cancel);
            board_manager.setSelectionOverride(toggleAddress);
            board_manager.abilityHighlight(_address, _ab_role.validateTarget, true);
            // -1 means no address is blocked, and it is also the default when the user has no
            // address.
            unpickable_address = _ab_role.allowSelfTarget ? -1 : _address;
            selection_runner.run(waitForSelection(_ab_role.numberTargets, _on_selection_complete));
        }
        
        /// <summary>
        /// Advanced Ability uses a single action that has a single input to set off, and has any number of special effects
        /// </summary>
        /// <param name="_ab_role">Ability Role</param>
        /// <param name="_address">Address of role</param>
        /// <param name="_on_selection_complete">Callback for when special data is selected</param>
        /// <param name="_on_cancel">Callback for when player cancels</param>
        private void attemptSpecialAbility(IHaveSpecialAbility _ab_role, int _address, Action<List<AbilityData>> _on_selection_complete, Action _on_cancel) {
            if (_ab_role.abilityExhausted) {
                Debug.LogError($"Trying to use ability that is exhausted! (Address: {_address})");
                _on_cancel();
                return;
            }
            // If setup fails, the request is cancelled before any selection state is touched.
            if (!special_ability_manager.setUpForSelection(_ab_role.ability_type, _ab_role)) {
                _on_cancel();
                return;
            }
            setUpAbility(_ab_role, _on_cancel);
            // Board clicks are ignored here, because special abilities are selected through the
            // special ability manager instead of toggleAddress.
            board_manager.setSelectionOverride((_r, _a) => {});
            // The validator always returns false, so no board role is marked as a valid target.
            // The last flag is false only for LOCATION abilities.
            board_manager.abilityHighlight(_address, _r => false, _ab_role.ability_type != SpecialAbilityType.LOCATION);
            selection_runner.run(special_ability_manager.waitForSpecialAbilitySelection(_ab_role, _data => {
                onAbilityUse();
                _on_selection_complete(_data);
            }));
        }
        
        /// <summary>
        /// Coroutine for waiting for selection
        /// </summary>
        /// <param name="_targets">Number of targets</param>
        /// <param name="_on_complete">Callback for when complete</param>
        /// <returns>Realtime IEnumerator for Coroutine</returns>
        private IEnumerator waitForSelection(int _targets, Action<List<int>> _on_complete) {
            // A fresh list is used rather than clearing the old one, because the previous list was
            // handed to an earlier completion callback. With _targets of zero or less, the
            // selection finishes without waiting for any click.
            selected_addresses = new List<int>();
            // The count can also go down, because toggleAddress removes an address that is picked
            // a second time.
            while (selected_addresses.Count < _targets) {
                yield return null;
            }
            // State is reset before the callback runs. A multi ability's callback sets up its next
            // step at once, so resetting afterwards would wipe that new step's state.
            onAbilityUse();
            _on_complete(selected_addresses);
        }
        
        private void onAbilityUse() {
            board_manager.abilityEnd();
            instructions_manager.closeMenu();
            selecting_role = new Maybe<IHaveAbility>();
            using_ability = false;
            cancel_callback = new Maybe<Action>();
        }

        /// <summary>
        /// Toggles address in selected for use
        /// </summary>
        /// <param name="_role">Role at address</param>
        /// <param name="_address">Address to target</param>
        public void toggleAddress(RoleData _role, int _address) {
            // Only simple role abilities pick addresses. Clicks during a special or multi
            // selection are ignored.
            if (!(selecting_role.value is IHaveRoleAbility _ab_role)) {
                return;
            }
            if (!_ab_role.validateTarget(_role) || _address == unpickable_address) {
                return;
            }
            // The highlight is set before the list changes, so the flag is true exactly when the
            // address is being added.
            board_manager.abilitySelect(_address, !selected_addresses.Contains(_address));
            if (selected_addresses.Contains(_address)) {
                selected_addresses.Remove(_address);
            } else {
                selected_addresses.Add(_address);
            }
        }
        
        /// <summary>
        /// Cancels ability
        /// </summary>
        public void cancelSelection() {
            board_manager.abilityEnd();
            special_ability_manager.cancelAbility(selecting_role);
            selecting_role = new Maybe<IHaveAbility>();
            selection_runner.stop();
            instructions_manager.closeMenu();
            using_ability = false;
            // The cancel callback runs only after all selection state has been cleared.
            if (this.cancel_callback.is_some) {
                this.cancel_callback.value();
            }
            cancel_callback = new Maybe<Action>();
        }
        
        /// <summary>
        /// Cancels ability if selection process is happening
        /// </summary>
        public void cancelIfSelectionExists() {
            // selecting_role is set only by setUpAbility, so this checks whether a selection has
            // been started and not yet finished.
            if (!selecting_role.is_some) {
                return;
            }
            cancelSelection();
        }
        
        /// <summary>
        /// Tries to cancel ability
        /// </summary>
        /// <param name="_context">Input Context</param>
        public void tryCancel(InputAction.CallbackContext _context) {
            // Only the canceled phase of the input action counts, and only while an ability is in
            // use.
            if (!using_ability || !_context.canceled) {
                return;
            }
            cancelSelection();
        }
    }
}
