/*
 * Builds a text listing each role classification with its count, bakes it into the label, plays it
 * with DialogueTextWriter, and unbakes the label once writing ends.
 */
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.TextAnimation;
using TMPro;
using UnityEngine;

namespace Visual
{
	public class RatioVisualManager : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private TMP_Text class_ratio_text = null;
		
		[Header("Settings")]
		[SerializeField]
		private bool extra_line = false;

		public void setUp(Dictionary<RoleClassifications, int> _ratio)
		{
			TextHelper.bakeText(class_ratio_text, getClassRatioString(_ratio, extra_line));
			CoroutineLibrary.start(
				CoroutineLibrary.addCallback(
					DialogueTextWriter.writeDialogueToTextNoFade(class_ratio_text, 0.12f), () => {
						TextAnimationHelper.unbake(class_ratio_text);
					}), this);
		}

		public static string getClassRatioString(Dictionary<RoleClassifications, int> _ratio, bool _extra_line = false)
		{
			string ratio_string = "";
			List<RoleClassifications> all_classes = CollectionsExtension.addAll(new List<RoleClassifications>());
			for (int i = 0; i < all_classes.Count; i++)
			{
				// Every classification in the list built by addAll must be a key in _ratio, or the
				// indexer throws. Counts of 3 and 1 give "Name: 3\n" and "Name: 1\n", with an
				// extra "\n" after each when _extra_line is set.
				ratio_string += $"{TextHelper.toString(all_classes[i])}: {_ratio[all_classes[i]]}\n";
				if (_extra_line)
				{
					ratio_string += "\n";
				}
			}

			return ratio_string;
		}
	}
}
