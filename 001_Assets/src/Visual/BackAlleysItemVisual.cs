/*
 * Draws one pouch item: its icon, a usage count, and the item data copied in setUp. setUp also
 * creates the drag runner, so it must be called first. Dragging follows the mouse until the left
 * button is released, or with a gamepad waits until controllerReleased is called; either way the
 * caller's callback then runs.
 */
using System.Collections;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Visual
{
	public class BackAlleysItemVisual : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private CanvasGroup group = null;

		[SerializeField]
		private Image item_icon = null;

		[SerializeField]
		private TMPro.TMP_Text item_usages = null;
		
		private int usages_remaining;

		public BackAlleysItemType type { get; private set; }
		public BackAlleysItem item_data { get; private set; }
		public string item_name { get; private set; }
		public BackAlleysItemColour colour { get; private set; }
		public string item_description { get; private set; }
		public bool wait_controller_release { get; private set; } = false;

		private CoroutineRunner drag_runner = null;
		
		/// <summary>
		/// The size passed to getPositionToUI when the pointer position is converted for local
		/// placement.
		/// </summary>
		public static Vector2 canvas_size = new Vector2(3840, 2160);

		public void setUp(BackAlleysItem _item, Sprite _item_icon)
		{
			drag_runner = new CoroutineRunner(this);
			item_data = _item;
			item_icon.sprite = _item_icon;
			type = _item.type;
			item_name = _item.name;
			item_description = _item.description;
			usages_remaining = _item.uses_remaining;
			colour = _item.colour;
			updateItemUsages();
		}

		public void renew(BackAlleysItem _item)
		{
			item_data = _item;
			// The label is only rebuilt when the use count has changed.
			if (usages_remaining != _item.uses_remaining)
			{
				usages_remaining = _item.uses_remaining;
				updateItemUsages();
			}
		}
		
		private void updateItemUsages()
		{
			// A negative count hides the label; zero or more shows it, as "x3" for three uses.
			if (usages_remaining >= 0)
			{
				item_usages.gameObject.SetActive(true);
				item_usages.text = $"x{usages_remaining}";
			}
			else
			{
				item_usages.gameObject.SetActive(false);
			}
		}

		public void destroySelf()
		{
			// Fade and scale self to zero
			CoroutineLibrary.start(CoroutineLibrary.fade(item_icon, 0f, 0.5f, CoroutineExtensions.easeInOutFunc), this);
			// Runs alongside the icon fade, both over 0.5s, and the object is destroyed when the
			// scaling ends.
			CoroutineLibrary.start(
				CoroutineLibrary.addCallback(
					CoroutineLibrary.scaleTransform(transform, 0f, 0.5f,
						CoroutineExtensions.easeInOutBackFunc), () => {
						Destroy(gameObject);
					}), this);
		}

		public void dragItem(System.Action _on_stop)
		{
			// On a gamepad the item is not moved here; the wait ends only when controllerReleased
			// clears the flag.
			if (GameHandler.instance.using_gamepad)
			{
				CoroutineLibrary.start(waitForControllerSouthRelease(_on_stop), this);
				return;
			}
			drag_runner.run(followMouse());
			CoroutineLibrary.start(checkButtonRelease(_on_stop), this);
		}

		public void controllerDragItemToSlot(BackAlleysSlotVisual _slot)
		{
			transform.SetParent(_slot.transform);
			drag_runner.run(CoroutineLibrary.moveTransform(transform, Vector2.zero, 0.35f, CoroutineExtensions.easeInOutFunc));
		}

		private IEnumerator followMouse()
		{
			// Eases toward the moving pointer over 0.35s, then snaps to it every frame until
			// drag_runner is stopped.
			yield return CoroutineLibrary.moveTransformToMovingTarget(transform, () => getMousePosition(),
				0.35f, CoroutineExtensions.easeInOutFunc);
			while (true)
			{
				transform.localPosition = getMousePosition();
				yield return null;
			}
		}

		private IEnumerator checkButtonRelease(System.Action _on_stop)
		{
			while (!Mouse.current.leftButton.wasReleasedThisFrame)
			{
				yield return null;
			}
			// The follow loop never ends by itself, so it is stopped before the callback runs.
			drag_runner.stop();
			_on_stop();
		}

		private IEnumerator waitForControllerSouthRelease(System.Action _on_stop)
		{
			wait_controller_release = true;
			while (wait_controller_release)
			{
				yield return null;
			}
			_on_stop();
		}

		public void controllerReleased()
		{
			wait_controller_release = false;
		}

		private Vector2 getMousePosition()
		{
			return canvas_size.getPositionToUI(Pointer.current.position.ReadValue());
		}
		
		public void setInteractableState(bool _interactable)
		{
			// Turns off both interaction and raycast blocking, so pointer events pass through to
			// whatever lies beneath.
			group.interactable = _interactable;
			group.blocksRaycasts = _interactable;
		}
	}
}
