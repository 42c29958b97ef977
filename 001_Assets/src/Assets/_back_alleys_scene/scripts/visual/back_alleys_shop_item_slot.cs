/*
 * Holds one shop slot. setItem spawns a shop item under item_parent and keeps it as an optional
 * value. tryBuyItem asks the supplied purchase callback whether the sale succeeds. Hover events go
 * to a shared ItemVisualHelper, which reads this slot's title, colour name and description; all
 * three are empty strings while the slot is empty.
 */
using System;

using static GameHandler;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Menus;
using UnityEngine;
using UnityEngine.UI;
using Visual;

namespace CaseSelection
{
	public class BackAlleyShopItemSlot : MonoBehaviour, IAmItemVisualised
	{
		[SerializeField] BackAlleysItemVisualDataSO items_data;
		[Header("References")]
		[SerializeField] RectTransform item_parent;

		[Header("Prefabs")]
		[SerializeField] BackAlleyShopItem item_prefab;

		Maybe<BackAlleyShopItem> item = new Maybe<BackAlleyShopItem>();
		Func<BackAlleysItemType, int, bool> try_buy_item;

		ItemVisualHelper visualiser;

		public MonoBehaviour mono => this;
		public bool is_full => item.is_some;
		public string title => is_full ? item.value.title : "";
		public string colour_name => is_full ? item.value.colour.toString() : "";
		public string description => is_full ? item.value.description : "";



		public void setItem(BackAlleysItemType _item, Func<BackAlleysItemType, int, bool> _try_buy, ItemVisualHelper _visualiser)
		{
			visualiser = _visualiser;

			try_buy_item = _try_buy;

			var _new_item = Instantiate(item_prefab, item_parent);
			_new_item.transform.localPosition = new Vector3(0,0,0);
			// Each spawned item gets a fresh random source, so its generated data and price are
			// independent of other slots.
			_new_item.setUp(_item, items_data[_item], GaldeRex.Extensions.Random.RandomExtensions.freshRandom());
			item = _new_item.maybe();
		}

		public void tryBuyItem()
		{
			// An empty slot ignores clicks, including repeat clicks after a purchase.
			if(!item.is_some)
			{ return; }

			// The callback receives the item type and its price and decides the sale. On false the
			// item stays in the slot untouched.
			if(try_buy_item(item.value.item_type, item.value.price))
			{ 
				item.value.onBuy();
				// Clearing the optional value makes is_full false, so the text getters return
				// empty strings and later tryBuyItem calls return early while the item's shrink
				// animation is still running.
				item = new Maybe<BackAlleyShopItem>();
			}
		}

		public void onHover()
		{ visualiser.checkDestination(this, transform.position); }

		public void onUnhover()
		{ visualiser.tryClose(this); }
	}
}
