/*
 * Fades its canvas group to full alpha over 0.35 seconds when it starts, and shows whatever text
 * setText is given.
 */
using GaldeRex.Coroutines;
using TMPro;
using UnityEngine;

namespace Visual
{
	public class BackAlleysItemInfoCard : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private CanvasGroup group = null;
		
		[SerializeField]
		private TMP_Text text = null;
		
		private void Start()
		{
			CoroutineLibrary.start(CoroutineLibrary.fade(group, 1f, 0.35f, CoroutineExtensions.easeInOutFunc), this);
		}

		public void setText(string _text)
		{
			text.text = _text;
		}
	}
}
