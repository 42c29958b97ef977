/*
 * Drives the lineup screen from input: West blames the current suspect, and the left stick or
 * d-pad steps between suspects. The convict prompt gets a device-specific prefix from
 * convict_asset on a gamepad and shows plain text on keyboard and mouse.
 */
using CaseSelection;
using GaldeRex.Maybe;
using Lineup;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

namespace ControllerSupport{
    public class LineupInputHandler : BaseInputHandler
    {

		[Header("References")]
		[SerializeField]
		private LineupController lineup_controller;
		[SerializeField]
		private TMP_Text convict_text;
		[Header("Settings")]
		[SerializeField]
		private InputAssetPerType convict_asset;

		private bool allow_switch = true;

		/// <summary>
		/// The change hooks only fire on later device switches, so Start sets the prompt once for
		/// the device in use at load.
		/// </summary>
		protected override void Start(){
			base.Start();
			if(GameHandler.instance.using_gamepad){
				onChangeToGamepad(player_input);
			}
			else{
				onChangeToKBM(player_input);
			}
		}

		protected override void onChangeToGamepad(PlayerInput _input){
			base.onChangeToGamepad(_input);
			convict_text.text = convict_asset.getTextAsset(_input) + " " + lineup_controller.getConvictString();
		}
		protected override void onChangeToKBM(PlayerInput _input){
			base.onChangeToKBM(_input);
			convict_text.text = lineup_controller.getConvictString();
		}

		protected override void onWestButton(InputAction.CallbackContext _context){
			// Acting only in the performed phase means one press calls onBlame once rather than
			// once per phase.
			if(_context.performed){
				lineup_controller.onBlame();
			}
		}

		/// <summary>
		/// Edge-triggered: after a switch, allow_switch stays false until x returns inside (-0.1,
		/// 0.1). For example, x = 0.8 steps forward, x = 0.5 then does nothing, and x = 0.05
		/// re-arms the stick.
		/// </summary>
		protected override void onLeftJoystick(InputAction.CallbackContext _context){
			Vector2 value = _context.ReadValue<Vector2>();
			if(!allow_switch){
				if(value.x < 0.1f && value.x > -0.1f){
					allow_switch = true;
				}
				return;
			}
			if(value.x > 0.65f){
				lineup_controller.nextSuspect(true);
				allow_switch = false;
			}
			else if(value.x < -0.65f){
				lineup_controller.nextSuspect(false);
				allow_switch = false;
			}
		}

		protected override void onDpad(InputAction.CallbackContext _context){
			// The d-pad needs no re-arm because it reacts only to performed events, with a 0.7
			// threshold on x.
			if(_context.performed){
				Vector2 value = _context.ReadValue<Vector2>();
				if(value.x > 0.7f ){
					lineup_controller.nextSuspect(true);
				}
				else if(value.x < -0.7f){
					lineup_controller.nextSuspect(false);
				}
			}
		}
    }
}
