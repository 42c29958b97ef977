/*
 * Receives input action events and passes each one through a public entry point that drops it
 * while the pause menu is open, otherwise forwarding it to a protected virtual hook for
 * subclasses. It also keeps UI focus usable on a gamepad: a coroutine loop, run through
 * selectable_check_runner, remembers the last selected Selectable and reselects it whenever
 * nothing is selected. Device changes update GameHandler's control scheme, then start or stop that
 * loop and call the matching change hook. Start, and East or Escape while paused, hand the pause
 * menu a callback on release, which for Start and East is onUnpause so that selection is restored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ControllerSupport{
    public class BaseInputHandler : MonoBehaviour{
		[SerializeField] protected PlayerInput player_input;
		[SerializeField] protected PauseMenu pause_menu;
		/// <summary>
		/// Stays empty until the loop first sees a selected object.
		/// </summary>
		protected Maybe<Selectable> last_selectable = new Maybe<Selectable>();
		protected CoroutineRunner selectable_check_runner;

		protected virtual void Awake(){
			// The ??= matters because onDeviceChange can create the runner first, and a second
			// runner must not replace it.
			selectable_check_runner ??= new CoroutineRunner(this);
		}

		protected virtual void Start(){
			// Only a gamepad session starts the loop here; under keyboard and mouse it waits for a
			// device change.
			if(GameHandler.instance.using_gamepad){
				selectable_check_runner.runIfNot(checkForLastSelectable());
			}
		}
		/// <summary>
		/// Runs once per frame and ends when the pause menu is open, transitioning or unfocused, or
		/// when nothing is selected and the input is no longer a gamepad.
		/// </summary>
		IEnumerator checkForLastSelectable(){
			GameObject last_selected = null;
			while(!pause_menu.is_open && !pause_menu.transitioning && !pause_menu.is_unfocused){
				if(!isAnythingSelected()){
					if(player_input.isUsingGamepad()){
						// The result is ignored; if nothing gets selected, the next frame tries
						// again.
						trySelectSomething();
					}
					else{
						yield break;
					}
				}
				else if(EventSystem.current.currentSelectedGameObject != last_selected){
					// Comparing against the previous object means GetComponent runs only when the
					// selection changes, not every frame.
					last_selected = EventSystem.current.currentSelectedGameObject;
					last_selectable = last_selected.GetComponent<Selectable>().maybe();
				}
				yield return null;
			}
		}

		public bool isAnythingSelected(){
			return EventSystem.current.currentSelectedGameObject != null;
		}

		public void logSelectedObject(){
			Debug.Log(isAnythingSelected() ? EventSystem.current.currentSelectedGameObject.name : "null");
		}

		/// <summary>
		/// The loop stops itself while the menu is open, so it is started again here with run after
		/// the remembered selectable is reselected.
		/// </summary>
		public virtual void onUnpause(){
			Debug.Log("Controller Unpause");
			if(last_selectable.is_some)
				last_selectable.value.Select();
			selectable_check_runner.run(checkForLastSelectable());
		}

		/// <summary>
		/// Returns true only when a remembered selectable was selected. A reference that compares
		/// equal to null, as a destroyed Unity object does, is cleared and counts as failure, which
		/// leaves room for subclasses to add a fallback.
		/// </summary>
		public virtual bool trySelectSomething(){
			if(last_selectable.is_some){
				if(last_selectable.value == null){
					last_selectable = new Maybe<Selectable>();
					return false;
				}
				last_selectable.value.Select();
				return true;
			}
			return false;
		}

		public void onDeviceChange(PlayerInput _input){
			selectable_check_runner ??= new CoroutineRunner(this);
			// The control scheme is recorded before the loop and the change hooks run, so they all
			// see the new device.
			GameHandler.instance.setControlScheme(_input.currentControlScheme,false);
			if(_input.isUsingGamepad()){
				selectable_check_runner.runIfNot(checkForLastSelectable());
				onChangeToGamepad(_input);
			}
			else{
				selectable_check_runner.stop();
				onChangeToKBM(_input);
			}
		}
		protected virtual void onChangeToGamepad(PlayerInput _input){}
		protected virtual void onChangeToKBM(PlayerInput _input){}
		/// <summary>
		/// Every controller entry point below follows the same rule: while the pause menu is open
		/// the input is swallowed and the hook never runs.
		/// </summary>
		public void onControllerSouthButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onSouthButton(_context);
		}
		protected virtual void onSouthButton(InputAction.CallbackContext _context){}
		public void onControllerEastButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				// East is the exception: releasing it while paused acts like Start, passing
				// onUnpause to the pause menu.
				if(_context.canceled){
					pause_menu.onStartButton(onUnpause);
				}
				return;
			}
			onEastButton(_context);
		}
		protected virtual void onEastButton(InputAction.CallbackContext _context){}
		public void onControllerWestButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onWestButton(_context);
		}
		protected virtual void onWestButton(InputAction.CallbackContext _context){}
		public void onControllerNorthButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onNorthButton(_context);
		}
		protected virtual void onNorthButton(InputAction.CallbackContext _context){}
		public void onControllerWestShoulder(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onWestShoulder(_context);
		}
		protected virtual void onWestShoulder(InputAction.CallbackContext _context){}
		public void onControllerEastShoulder(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onEastShoulder(_context);
		}
		protected virtual void onEastShoulder(InputAction.CallbackContext _context){}
		public void onControllerWestTrigger(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onWestTrigger(_context);
		}
		protected virtual void onWestTrigger(InputAction.CallbackContext _context){}
		public void onControllerEastTrigger(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onEastTrigger(_context);
		}
		protected virtual void onEastTrigger(InputAction.CallbackContext _context){}
		public void onControllerRightJoystick(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onRightJoystick(_context);
		}
		protected virtual void onRightJoystick(InputAction.CallbackContext _context){}
		public void onControllerLeftJoystick(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onLeftJoystick(_context);
		}
		protected virtual void onLeftJoystick(InputAction.CallbackContext _context){}
		public void onControllerDpad(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onDpad(_context);
		}
		protected virtual void onDpad(InputAction.CallbackContext _context){}


		//start button specific over controller
		public void onStartButton(InputAction.CallbackContext _context){
			// Start is not gated by the pause state and acts only on release, so one press makes
			// exactly one call whether the game is paused or not.
			if(_context.canceled){
				pause_menu.onStartButton(onUnpause);
			}
		}
		public void onControllerSelectButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onSelectButton(_context);
		}
		protected virtual void onSelectButton(InputAction.CallbackContext _context){}
		//keyboard additional controls
		//start, esc as well
		public void onSpaceButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				return;
			}
			onSpace(_context);
		}
		protected virtual void onSpace(InputAction.CallbackContext _context){}

		public void onEscapeButton(InputAction.CallbackContext _context){
			if(pause_menu.is_open){
				if(_context.canceled){
					// Unlike Start and East, Escape passes an empty callback, so closing the menu
					// this way does not reselect anything or restart the loop.
					pause_menu.onStartButton(()=>{});
				}
				return;
			}
			onEscape(_context);
		}
		/// <summary>
		/// Subclasses that override this replace the default pause behaviour of Escape unless they
		/// call base.
		/// </summary>
		protected virtual void onEscape(InputAction.CallbackContext _context){
			if(_context.canceled){
				pause_menu.onStartButton(()=>{});
			}
		}
	}
}
