/*
 * Represents one item for sale in the back-alleys shop. setUp fills the icon, name, description,
 * colour and price from item data that BackAlleysHelper generates with the given random source.
 * onBuy shrinks the item's transform to zero scale over 0.35 seconds and then destroys its game
 * object.
 */
using System;

using static GameHandler;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.UI;
using Visual;

namespace CaseSelection
{
	public class BackAlleyShopItem : MonoBehaviour
	{
		[Header("References")]
		[SerializeField] Image item_icon;
		[SerializeField] TMPro.TMP_Text item_name;
		[SerializeField] TMPro.TMP_Text item_price;

		public BackAlleysItemType item_type { get; private set; }
		/// <summary>
		/// Reads the label text directly, so it returns whatever name setUp last wrote.
		/// </summary>
		public string title => item_name.text;
		public BackAlleysItemColour colour { get; private set; }
		public string description { get; private set; }
		public int price { get; private set; }
		
		public void setUp(BackAlleysItemType _item, Sprite _icon, System.Random _rng)
		{
			item_type = _item;
			item_icon.sprite = _icon;

			var _item_data = BackAlleysHelper.createItem(_item, _rng);
			item_name.text = _item_data.name;
			description = _item_data.description;
			// Generated from the supplied random source, so two items of the same type can have
			// different prices. The price label shows this number followed by the credits sprite
			// link.
			price = _item_data.random_price;
			item_price.text = $"{price}{TextHelper.credits_sprite_link}";
			colour = _item_data.colour;
		}

		public void onBuy()
		{
			Debug.Log("Item bought");
			CoroutineLibrary.start<BackAlleyShopItem>(CoroutineLibrary.scaleTransform(transform, 0, 0.35f, CoroutineExtensions.easeInOutFunc).addCallback(()=>Destroy(gameObject)), this);
		}
	}
}
