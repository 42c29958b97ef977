/*
 * Shows health as a "current/max" label and as a row of pin images, one per point of maximum
 * health. renew grows or shrinks the pin list to _max, fades filled pins to white and the rest to
 * grey, and after the frame ends asks the animated layout group to update. Each HealthPins wraps
 * one image with its own coroutine runner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
	public class BackAlleysHealthVisualManager : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private TMP_Text health_text = null;
		
		[SerializeField]
		private AnimatedLayoutGroup health_pins_parent = null;
		
		[Header("Prefabs")]
		[SerializeField]
		private Image health_pin_prefab = null;
		
		private class HealthPins
		{
			public Image image = null;
			public CoroutineRunner fade_runner = null;
			/// <summary>
			/// The last colour asked for, so repeated renew calls with the same value start no new
			/// fade.
			/// </summary>
			private Color current_colour;

			public HealthPins(MonoBehaviour _mono, Image _image)
			{
				image = _image;
				fade_runner = new CoroutineRunner(_mono);
				current_colour = _image.color;
			}

			public void fadeToColour(Color _colour)
			{
				if (current_colour == _colour)
				{
					return;
				}

				current_colour = _colour;
				fade_runner.run(CoroutineLibrary.fadeToColour(image, current_colour, 0.35f, CoroutineExtensions.easeInOutFunc));
			}

			public void destroyPin()
			{
				// Fades alpha to 0 over 0.25s and only then destroys the pin's GameObject.
				fade_runner.run(
					CoroutineLibrary.addCallback(
						CoroutineLibrary.fade(image, 0f, 0.25f, CoroutineExtensions.easeInOutFunc), () => {
							UnityEngine.Object.Destroy(image.gameObject);
						}));
			}
		}
		
		private List<HealthPins> health_pins = new List<HealthPins>();

		public void renew(int _current, int _max)
		{
			// set hp counter
			health_text.text = $"{_current}/{_max}";
			// create missing pins and colour them
			for (int i = 0; i < _max; i++)
			{
				if (i >= health_pins.Count)
				{
					Image new_pin = Instantiate(health_pin_prefab, health_pins_parent.transform);
					health_pins.Add(new HealthPins(this, new_pin));
				}

				// With _current 2 and _max 4, pins 0 and 1 go white and pins 2 and 3 go grey.
				health_pins[i].fadeToColour(i < _current ? Color.white : new Color(0.5f, 0.5f, 0.5f));
			}

			if (health_pins.Count > _max)
			{
				for (int i = _max; i < health_pins.Count; i++)
				{
					health_pins[i].destroyPin();
				}
				// Extra pins leave the list at once while their fade-outs are still running.
				health_pins.RemoveRange(_max, health_pins.Count - _max);
			}
			
			StartCoroutine(checkLayoutEndOfFrame());
		}

		private IEnumerator checkLayoutEndOfFrame()
		{
			// Waits for the end of the frame so the layout check runs after this frame's pin
			// changes.
			yield return new WaitForEndOfFrame();
			health_pins_parent.checkUpdate();
		}
	}
}
