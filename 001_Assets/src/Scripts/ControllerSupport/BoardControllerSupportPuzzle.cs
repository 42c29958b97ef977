using GaldeRex.Maybe;
using Visual;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ControllerSupport{
	/// <summary>
	/// Holds the scene references for a board's controller support. setUp is left to subclasses for
	/// each board type.
	/// </summary>
	public class BoardControllerSupportManager : MonoBehaviour{
		[Header("Internal References")]
		[SerializeField]
		protected CanvasGroup support_group;
		[SerializeField]
		protected Image role_selectioner;
		[Header("External References")]
		[SerializeField]
		protected PinsController pins_controller;
		[SerializeField]
		protected PenManager pen_manager;
		[SerializeField]
		protected RubberManager rubber_manager;
		[SerializeField]
		protected StringManager string_manager;
		[SerializeField]
		protected ColourWheel colour_wheel;
		public virtual void setUp(BoardVisualManager _board_manager){
			//implement in children as per specific to their board type structure
		}
		//done on case start / board start / game load for each ruleset
		public virtual void setControllerSupportReferences(CaseControllerSupportHandler _controller_support_handler){
			// References are passed as assigned in the inspector. Any left unassigned arrive as
			// null.
			_controller_support_handler.setReferences(support_group,role_selectioner,pins_controller,pen_manager,rubber_manager,string_manager,colour_wheel);
		}
	}
}
