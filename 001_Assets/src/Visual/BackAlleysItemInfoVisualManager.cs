/*
 * Lays out one info card per string in renew's list inside an animated layout group.
 */
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.UI;
using UnityEngine;

namespace Visual
{
	public class BackAlleysItemInfoVisualManager : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private AnimatedLayoutGroup layout_group = null;
		
		[Header("Prefabs")]
		[SerializeField]
		private BackAlleysItemInfoCard info_card_prefab = null;
		
		List<BackAlleysItemInfoCard> info_cards = new List<BackAlleysItemInfoCard>();
		
		public void renew(List<string> _info)
		{
			for (int i = 0; i < _info.Count; i++)
			{
				// Only indices past the current card count get a new card; cards that already
				// exist keep their text, and none are removed.
				if (info_cards.Count <= i)
				{
					BackAlleysItemInfoCard new_card = Instantiate(info_card_prefab, layout_group.transform);
					new_card.setText(_info[i]);
					info_cards.Add(new_card);
				}
			}
			layout_group.checkUpdate();
		}		
	}
}
