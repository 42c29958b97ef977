/*
 * Sets up the casino region: south presses are routed to the lever handle under the key
 * "lever_handle", and the second case option's selectable is passed to the slot machine as well as
 * the usual first-option fallback.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using CaseSelection;

namespace ControllerSupport{
	public class CasinoCaseSelectionControllerSupport : CaseSelectionRegionControllerSupport{
		[SerializeField]
		private LeverHandle lever_handle;
		[SerializeField]
		private CasinoSlotMachine slot_machine;
		protected override void setUpRegionSpecific(CaseSelectionInputHandler _input_handler){
			_input_handler.addActionCallback(ControllerActions.SOUTH,"lever_handle",lever_handle.onSouthButton);
		}
		public override void setBackupSelectable(List<CaseOption> _case_options){
			base.setBackupSelectable(_case_options);
			// Needs at least two case options, or the index throws.
			slot_machine.setUpSelectable(_case_options[1].getSelectable());
		}
	}
}
