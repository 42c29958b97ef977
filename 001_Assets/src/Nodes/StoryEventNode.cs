/*
 * Defines event nodes that change the tutorial scene: a hole effect on the background material,
 * creating, messaging or deleting keyed objects, fading the speaker image, moving the text box,
 * and raising a section through displace. Most nodes cast the events runner to a
 * TutorialEventsRunner and, if the cast fails, log an error or return without doing anything.
 * Nodes that override eventCoroutine animate over time, while immidiateEvent applies the final
 * state at once. Nodes that only override immidiateEvent inherit the base coroutine, which calls
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Generic;
using GaldeRex.Coroutines;
using GaldeRex.PropertyDrawers;


namespace Nodes {

    /// <summary>
    /// Grows a hole in the background image's material to hole_size at hole_position, or shrinks it
    /// to zero and then removes the material.
    /// </summary>
    public class BackgroundHoleTutorialEventNode : StoryEventNodeBase
    {
		[SerializeField] private bool grow = true;
		[SerializeField, ConditionalField(nameof(grow))] private Vector2 hole_size;
		[SerializeField, ConditionalField(nameof(grow))] private Vector2 hole_position;

		public override IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			if (!(_controller is Tutorial.TutorialEventsRunner _event_runner))
			{
				yield break;
			}
			if (grow)
			{
				// If the material is already applied, its _Position eases to hole_position over
				// 0.25 seconds in a coroutine that is started but not awaited, so it runs
				// alongside the size change. Otherwise the material is added and the position is
				// set directly.
				if (_event_runner.tutorial_handler.hasBackgroundMaterial())
				{
					CoroutineLibrary.start(_event_runner.tutorial_references.background_image.material.lerpMaterialProperty
						("_Position", hole_position, 0.25f, CoroutineExtensions.easeInOutFunc),
						_event_runner.coroutine_mono);
				}
				else
				{
					_event_runner.tutorial_handler.addBackgroundMaterial();
					_event_runner.tutorial_references.background_image.material.SetVector("_Position", hole_position);
				}
			}
			// Both grow and shrink ease _Size over 0.25 seconds, and unlike the position change
			// this coroutine is awaited.
			yield return _event_runner.tutorial_references.background_image.material.lerpMaterialProperty
				("_Size", grow ? hole_size : Vector2.zero, 0.25f, CoroutineExtensions.easeInOutFunc);
			
			// Removal waits until the size has reached zero, so the shrink stays visible.
			if (!grow)
			{
				_event_runner.tutorial_handler.removeBackgroundMaterial();
			}
		}

		public override void immidiateEvent(IEventsRunner _controller)
		{

			if (!(_controller is Tutorial.TutorialEventsRunner _event_runner))
			{
				return;
			}
			if (grow)
			{
				_event_runner.tutorial_handler.addBackgroundMaterial();
				_event_runner.tutorial_references.background_image.material.SetVector("_Position", hole_position);
				_event_runner.tutorial_references.background_image.material.SetVector("_Size", hole_size);
			}
			else
			{
				_event_runner.tutorial_references.background_image.material.SetVector("_Size", new Vector2(0, 0));
				_event_runner.tutorial_handler.removeBackgroundMaterial();
			}
		}
	}

    public class CreateObjectOnTutorialEventNode : StoryEventNodeBase
	{
		[SerializeField] private string key;
		[SerializeField] private GameObject prefab;

		public override void immidiateEvent(IEventsRunner _controller)
		{
			if(_controller is Tutorial.TutorialEventsRunner _event_runner)
			{
				// key is the same value DeleteObjectOnTutorialEventNode later passes to the runner
				// to find the object.
				_event_runner.createObject(prefab, key);
			}
			else
			{
				Debug.LogError("Trying to use a tutorial event node without a tutorial event runner!");
			}
		}
	}

	public class CreateToolTipTutorialEventNode : StoryEventNodeBase
	{
		[SerializeField] private string key;
		[SerializeField] private Tutorial.TutorialTooltip prefab;

		public override void immidiateEvent(IEventsRunner _controller)
		{
			if (_controller is Tutorial.TutorialEventsRunner _event_runner)
			{
				// Instantiates the tooltip prefab through the runner under key, then starts it
				// with the handler's player input.
				_event_runner.createObject(prefab.gameObject, key).GetComponent<Tutorial.TutorialTooltip>()
					.setUpAndStart(_event_runner.tutorial_handler.player_input);
			}
			else
			{
				Debug.LogError("Trying to use a tutorial event node without a tutorial event runner!");
			}
		}
	}

	public class DeleteObjectOnTutorialEventNode : StoryEventNodeBase
	{
		[SerializeField] private string key;
		[SerializeField] private bool use_message_call;
		[SerializeField, ConditionalField(nameof(use_message_call))] private string message;

		public override void immidiateEvent(IEventsRunner _controller)
		{
			if (_controller is Tutorial.TutorialEventsRunner _event_runner)
			{
				// With use_message_call set, the object under key is sent message through
				// messageObjectForRemoval instead of being deleted directly.
				if (use_message_call)
				{
					_event_runner.messageObjectForRemoval(key, message);
				}
				else
				{
					_event_runner.deleteObject(key);
				}
			}
			else
			{
				Debug.LogError("Trying to use a tutorial event node without a tutorial event runner!");
			}
		}
	}

	public class FadeSpeakerTutorialEventNode : StoryEventNodeBase
	{
		[SerializeField] private float target;
        [SerializeField] private float duration = 0.5f;

		public override void immidiateEvent(IEventsRunner _controller)
		{
			if (!(_controller is Tutorial.TutorialEventsRunner _event_runner))
			{
				Debug.LogError("Trying to use a tutorial event node without a tutorial event runner!");
				return;
			}
			// A target alpha below 1 adds NARRATOR to to_ignore, and 1 or more removes it. For
			// example, target 0.5 ignores the narrator and target 1 restores it.
			if (this.target < 1)
			{
				_event_runner.to_ignore.Add(DialogueSpeachers.NARRATOR);
			}
			else
			{
				_event_runner.to_ignore.Remove(DialogueSpeachers.NARRATOR);
			}
			// Sets the alpha to target and resets the tint to white.
			_event_runner.tutorial_handler.getLieutenantImage().color = new Color(1f, 1f, 1f, target);
		}

		public override IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			if (!(_controller is Tutorial.TutorialEventsRunner _event_runner))
			{
				Debug.LogError("Trying to use a tutorial event node without a tutorial event runner!");
				yield break;
			}
			if (this.target < 1)
			{
				_event_runner.to_ignore.Add(DialogueSpeachers.NARRATOR);
			}
			else
			{
				_event_runner.to_ignore.Remove(DialogueSpeachers.NARRATOR);
			}
			// Applies the same to_ignore rule as the immediate path, then fades the image to
			// target over duration seconds.
			yield return CoroutineLibrary.fade(_event_runner.tutorial_handler.getLieutenantImage(),
				target, duration, CoroutineExtensions.easeInOutFunc);
		}
	}

	public class FlashLightningTransition : StoryEventNodeBase
	{
		public override IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			return base.eventCoroutine(_controller);
		}

		public override void immidiateEvent(IEventsRunner _controller)
		{
			if (!(_controller is TransitionScene.StoryEventRunner _transition_runner))
			{
				Debug.LogError("Cannot flash Lightning when not in the Transition scene");
				return;
			}
		}
	}

	/// <summary>
	/// Moves the tutorial text box's anchored position to target_position, either eased over
	/// duration seconds or set at once.
	/// </summary>
	public class MoveTutorialBoxEventNode : StoryEventNodeBase
	{
		[SerializeField] private Vector2 target_position;
		[SerializeField] private float duration;
		public override IEnumerator eventCoroutine(IEventsRunner _controller)
		{
			if(_controller is Tutorial.TutorialEventsRunner _event_runner)
			{
				yield return CoroutineLibrary.anchoredMove(_event_runner.tutorial_handler.getTextBoxTransform(),
					target_position, duration, CoroutineExtensions.easeInOutFunc);
				yield break;
			}
			Debug.LogError("Cannot move tutorial box without a tutorial events runner!");
		}

		public override void immidiateEvent(IEventsRunner _controller)
		{
			if (_controller is Tutorial.TutorialEventsRunner _event_runner)
			{
				_event_runner.tutorial_handler.getTextBoxTransform().anchoredPosition = target_position;
				return;
			}
			Debug.LogError("Cannot move tutorial box without a tutorial events runner!");
		}
	}

	public class PutSectionAboveTutorialEventNode : StoryEventNodeBase
	{
        enum TransformType {
			RATIO = 0,
			SUSPECT_LIST = 1,
			BOARD = 2,
			CLOCK = 3,
			MAGNIFYING_GLASS = 4,
			NEWSPAPER = 5,
			BOAT_LEVER = 101,
			DOCK_FINISH_BUTTON = 102,
			COST_MULTI = 201,
			CARDS = 202
		}
		[SerializeField, NodeEnum] private TransformType transform;
		[SerializeField] private bool reset_to_initial;
		[SerializeField, ConditionalField(nameof(reset_to_initial), false, false)] private bool above_all;
		public override void immidiateEvent(IEventsRunner _controller)
		{
			if(_controller is Tutorial.TutorialEventsRunner _event_runner)
			{
				RectTransform _target;
				// Each TransformType maps to one RectTransform on tutorial_references. A stored
				// value outside these cases throws an ArgumentException rather than logging.
				switch (transform)
				{
					case TransformType.RATIO:
						_target = _event_runner.tutorial_references.ratio;
						break;
					case TransformType.SUSPECT_LIST:
						_target = _event_runner.tutorial_references.suspect_list;
						break;
					case TransformType.BOARD:
						_target = _event_runner.tutorial_references.board;
						break;
					case TransformType.CLOCK:
						_target = _event_runner.tutorial_references.clock;
						break;
					case TransformType.MAGNIFYING_GLASS:
						_target = _event_runner.tutorial_references.magnifying_glass;
						break;
					case TransformType.NEWSPAPER:
						_target = _event_runner.tutorial_references.newspaper;
						break;
					case TransformType.BOAT_LEVER:
						_target = _event_runner.tutorial_references.dock_lever;
						break;
					case TransformType.DOCK_FINISH_BUTTON:
						_target = _event_runner.tutorial_references.dock_finish;
						break;
					case TransformType.COST_MULTI:
						_target = _event_runner.tutorial_references.cost_multi_parent;
						break;
					case TransformType.CARDS:
						_target = _event_runner.tutorial_references.cards_parent;
						break;
					default:
						throw new System.ArgumentException($"No transform set up for type {transform}!");
				}
				// reset_to_initial and above_all are passed unchanged to the runner's displace.
				_event_runner.displace(_target, reset_to_initial, above_all);
				return;
			}
			Debug.LogError("Trying to use a tutorial event node without a tutorial event runner!");
		}
	}
}
