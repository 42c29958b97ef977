/*
 * Routes button input to callbacks that other components register at runtime, so each scene can
 * attach its own behaviour without subclassing. Callbacks are stored per ControllerActions value
 * under a caller-chosen string key, and registering again under the same key replaces the earlier
 * callback. Each overridden button hook from BaseInputHandler passes its context to
 * checkSceneActions, which invokes every callback stored for the matching action. Device-change
 * callbacks are kept in a separate keyed map and are invoked for both the switch to gamepad and
 * the switch to keyboard and mouse.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ControllerSupport{
	//like special controls would be used through here
    public class AdvancedInputHandler : BaseInputHandler
    {
		/// <summary>
		/// The outer key is the action and the inner key identifies the registrant, so one
		/// registrant can remove only its own callback. Through these methods an inner map is
		/// created on the first add and dropped when its last callback is removed, so an outer
		/// entry always holds at least one callback.
		/// </summary>
		protected Dictionary<ControllerActions,Dictionary<string,System.Action<InputAction.CallbackContext>>> controller_actions = new Dictionary<ControllerActions, Dictionary<string,System.Action<InputAction.CallbackContext>>>();
		protected Dictionary<string,System.Action<PlayerInput>> on_device_change = new Dictionary<string, Action<PlayerInput>>();
		/// <summary>
		/// Assigning by key overwrites any earlier callback with the same key instead of adding a
		/// second one.
		/// </summary>
		public void addDeviceChangeCallback(string _key,System.Action<PlayerInput> _on_device_change){
			on_device_change[_key] = _on_device_change;
		}
		public void removeDeviceChangeCallback(string _key){
			// Removing a key that was never added does nothing.
			on_device_change.Remove(_key);
		}

		public void addActionCallback(ControllerActions _action,string _key,System.Action<InputAction.CallbackContext> _callback){
			if(!controller_actions.ContainsKey(_action)){
				controller_actions[_action] = new Dictionary<string, System.Action<InputAction.CallbackContext>>();
			}
			controller_actions[_action][_key] = _callback;
		}
		public void removeActionCallback(ControllerActions _action,string _key){
			// An unknown action or key is ignored, so removing twice is harmless.
			if(controller_actions.ContainsKey(_action) && controller_actions[_action].ContainsKey(_key)){
				controller_actions[_action].Remove(_key);
				if(controller_actions[_action].Count == 0){
					controller_actions.Remove(_action);
				}
			}
		}

		/// <summary>
		/// Actions with no registrations are skipped silently, and the callbacks run in the
		/// dictionary's enumeration order.
		/// </summary>
		protected void checkSceneActions(ControllerActions _action,InputAction.CallbackContext _context){
			if(controller_actions.ContainsKey(_action)){
				foreach(KeyValuePair<string,System.Action<InputAction.CallbackContext>> pair in controller_actions[_action]){
					pair.Value(_context);
				}
			}
		}

		/// <summary>
		/// Gamepad and keyboard-and-mouse switches call the same callbacks, so a callback has to
		/// inspect the PlayerInput to tell which device is now active.
		/// </summary>
		protected override void onChangeToGamepad(PlayerInput _input)
		{
			foreach(KeyValuePair<string,System.Action<PlayerInput>> pair in on_device_change){
				pair.Value(_input);
			}
		}

		protected override void onChangeToKBM(PlayerInput _input){
			foreach(KeyValuePair<string,System.Action<PlayerInput>> pair in on_device_change){
				pair.Value(_input);
			}
		}
		/// <summary>
		/// Each hook receives every phase of the action, so registered callbacks must filter on
		/// started, performed or canceled themselves.
		/// </summary>
		protected override void onSouthButton(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.SOUTH,_context);
		}
		protected override void onEastButton(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.EAST,_context);
		}
		protected override void onWestButton(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.WEST,_context);
		}
		protected override void onNorthButton(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.NORTH,_context);
		}
		protected override void onWestShoulder(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.SHOULDER_WEST,_context);
		}
		protected override void onEastShoulder(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.SHOULDER_EAST,_context);
		}
		protected override void onWestTrigger(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.TRIGGER_WEST,_context);
		}
		protected override void onEastTrigger(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.TRIGGER_EAST,_context);
		}
		/// <summary>
		/// The left joystick, d-pad and escape hooks are not overridden here, so those inputs never
		/// reach registered callbacks.
		/// </summary>
		protected override void onRightJoystick(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.RIGHT_JOYSTICK,_context);
		}
		protected override void onSelectButton(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.SELECT,_context);
		}
		protected override void onSpace(InputAction.CallbackContext _context){
			checkSceneActions(ControllerActions.K_SPACE,_context);
		}
	}
}
