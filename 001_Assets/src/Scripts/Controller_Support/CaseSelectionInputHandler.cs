/*
 * Adds a fallback focus target to AdvancedInputHandler for case selection. When the inherited
 * reselect fails, backup_selectable is selected instead, giving the gamepad focus loop somewhere
 * to land.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ControllerSupport{
    public class CaseSelectionInputHandler : AdvancedInputHandler
    {
		protected List<System.Action<PlayerInput>> on_device_gamepad = new List<System.Action<PlayerInput>>();
		protected List<System.Action<PlayerInput>> on_device_keyboard = new List<System.Action<PlayerInput>>();

		public Maybe<Selectable> backup_selectable = new Maybe<Selectable>();

		public PlayerInput getPlayerInput(){
			return player_input;
		}

		public void setBackupSelectable(Selectable _selectable){
			backup_selectable = _selectable.maybe();
		}

		/// <summary>
		/// Called each frame that the focus loop finds nothing selected under a gamepad.
		/// </summary>
		public override bool trySelectSomething(){
			if(base.trySelectSomething())
				return true;
			if(backup_selectable.is_some){
				backup_selectable.value.Select();
				return true;
			}
			return false;
		}

		protected override void onSouthButton(InputAction.CallbackContext _context){
			// Passes through to AdvancedInputHandler, so south presses reach callbacks registered
			// for ControllerActions.SOUTH.
			base.onSouthButton(_context);
		}
	}
}
