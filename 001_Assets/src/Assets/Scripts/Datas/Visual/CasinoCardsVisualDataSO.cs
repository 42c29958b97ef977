/*
 * Asset holding one sprite list per card suit plus a separate joker sprite. Both card indexers
 * resolve through the suit's list.
 */
using System.Collections.Generic;
using UnityEngine;

using GaldeRex.Serializable;

[CreateAssetMenu(menuName = "ScriptableObject/Cards Visual Data SO")]
public class CasinoCardsVisualDataSO : ScriptableObject
{
	#region Getters

	public Sprite this[CasinoCardInfo _info] => getCardSprite(_info);
	public Sprite this[CasinoCard _card] => getCardSprite(_card.info);

	#endregion Getters

	#region Cards

	[Header("Settings")]
	[SerializeField] private SerializableDictionary<CasinoCardInfo.Suit, List<Sprite>> cards;

	[SerializeField] private Sprite joker;

	private Sprite getCardSprite(CasinoCardInfo _info)
	{
		// Values are 1-based: value 1 reads index 0 and value 13 reads index 12. Unlike the icon
		// lookups, no backup sprite applies here.
		return cards[_info.suit][_info.value - 1];
	}

	public Sprite getJokerSprite()
	{
		return joker;
	}
	#endregion Cards
}
