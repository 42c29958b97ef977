/*
 * Per-region hook into case selection: setUp stores the input handler and then runs the
 * region-specific setup, where subclasses register callbacks.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using CaseSelection;

namespace ControllerSupport{
	public class CaseSelectionRegionControllerSupport : MonoBehaviour{
    	[Header("References")]
    	[SerializeField]
		protected CaseSelectionHandler selection_handler;
		protected CaseSelectionInputHandler input_handler;
		public void setUp(CaseSelectionInputHandler _input_handler){
			input_handler = _input_handler;
			setUpRegionSpecific(_input_handler);
		}
		protected virtual void setUpRegionSpecific(CaseSelectionInputHandler _input_handler){
			//only used on need to basis
			
		}

		public virtual void setBackupSelectable(List<CaseOption> _case_options){
			// Requires setUp to have run first so that input_handler is set, and needs a non-empty
			// list, since an empty one throws on index 0.
			input_handler.setBackupSelectable(_case_options[0].getSelectable());
		}
	}
}
