/*
 * A menu that announces a gained item and lets the player keep or discard it. open shows the item
 * and stores a callback that receives the chosen pouch slot. onKeep passes the first free slot;
 * when the pouch is full, it lifts the pouch slots into this menu and waits for
 * onSelectSlotReplace to empty a picked slot and pass its position. The callback is cleared once
 * used, and onDiscard clears it without calling it.
 */
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using GaldeRex.UI;
using GaldeRex.Extensions.Unity;
using BraleRo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Visual
{
	public class BackAlleysNewItemVisualManager : MenuBase, IAmLocalised
	{
		Maybe<System.Action<Maybe<Vector2Int>>> add_to_slot = new Maybe<System.Action<Maybe<Vector2Int>>>();
		Maybe<Transform> previous_parent = new Maybe<Transform>();
		
		[SerializeField]
		private BackAlleysItemVisualDataSO items_data = null;
		
		[Header("References")]
		[SerializeField]
		private BackAlleysPouchVisualManager pouch_manager = null;
		
		[SerializeField]
		private RectTransform temporary_slots_parent = null;
		
		[SerializeField]
		private Image item_icon = null;

		[SerializeField]
		private CurveText item_name = null;
		
		[SerializeField]
		private Button discard_button = null;
		
		[SerializeField]
		private CanvasGroup initial_group = null;
		
		private CoroutineRunner init_group_runner;
		
		protected override void Awake()
		{
			base.Awake();
			init_group_runner = new CoroutineRunner(this);
		}
		
		public void setUp(PlayerInput _player_input)
		{
			input = _player_input;
		}

		public void open(BackAlleysItem _item, bool _forced, System.Action<Maybe<Vector2Int>> _add_to_slot)
		{
			// A forced item cannot be discarded.
			discard_button.interactable = !_forced;
			item_icon.sprite = items_data[_item.type];
			item_icon.SetNativeSize();
			item_name.setText(getGainText(_item));
			add_to_slot = _add_to_slot.maybe();
			openMenu();
		}

		public void onKeep()
		{
			// Guards against a second keep after the callback has already been used or discarded.
			if (!add_to_slot.is_some) return;
			Maybe<Vector2Int> pos = pouch_manager.getFirstFreeSlot();
			if (pos.is_some)
			{
				add_to_slot.value(pos);
				add_to_slot = new Maybe<System.Action<Maybe<Vector2Int>>>();
				closeMenu();
				return;
			}
			
			// Place self over the back alleys pouch
			RectTransform slots_parent = pouch_manager.getSlotsParent();
			// The slots' old parent is kept so that onSelectSlotReplace can put them back.
			previous_parent = slots_parent.parent.maybe();
			slots_parent.SetParent(temporary_slots_parent);
			pouch_manager.setOnClickCallbacks(onSelectSlotReplace);
			initial_group.interactable = false;
			init_group_runner.run(CoroutineLibrary.fade(initial_group, 0f, 0.35f, CoroutineExtensions.easeInOutFunc));
			if (GameHandler.instance.using_gamepad)
			{
				pouch_manager.selectFirstSlot();
			}
		}

		private void onSelectSlotReplace(BackAlleysSlotVisual _slot)
		{
			if (!add_to_slot.is_some) return;
			// The old item is removed before the callback receives this slot's position.
			_slot.removeItem();
			if (previous_parent.is_some)
			{
				pouch_manager.getSlotsParent().SetParent(previous_parent.value);
				previous_parent = new Maybe<Transform>();
			}
			add_to_slot.value(_slot.slot_position.maybe());
			add_to_slot = new Maybe<System.Action<Maybe<Vector2Int>>>();
			pouch_manager.resetClickCallbacks();
			closeMenu();
		}

		public void onDiscard()
		{
			add_to_slot = new Maybe<System.Action<Maybe<Vector2Int>>>();
			closeMenu();
		}

		protected override void onMenuClosed()
		{
			base.onMenuClosed();
			// Applied on every close, whether by keep, replace or discard.
			initial_group.putOn(true);
		}

		private string getGainText(BackAlleysItem _item)
		{
			// Uses the translated "gain_item" text with the item name substituted when a
			// translation is needed and found; otherwise falls back to English, e.g. "Gained
			// Rope!".
			if (BraleRoHandler.needs_translation &&
			    BraleRoHandler.instance.translateAndReplace(localisation_asset,
				    loc_key, out string text_loc, _item.name))
			{
				return text_loc;
			}

			return englishGainText(_item.name);
		}
		
		private string englishGainText(string _data)
		{
			return "Gained " + _data + "!";
		}
        
        private AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
        private string loc_key => "gain_item";
	}
}
