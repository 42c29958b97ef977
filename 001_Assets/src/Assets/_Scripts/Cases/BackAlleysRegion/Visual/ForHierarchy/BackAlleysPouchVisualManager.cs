/*
 * Drives a grid of pouch slot visuals keyed by grid position, wiring every slot to shared drag,
 * ability and navigation callbacks and refreshing them from pouch data. setUp stores the exchange
 * callback, configures each slot, links controller navigation with the board and applies the
 * current input device. setUpSelection instead installs no-op ability and exchange callbacks and
 * marks slots unusable. While one slot is dragged, every slot's hover events go to that slot's
 * exchanger methods. When the drag ends, hover behaviour is restored and a completed swap is
 * forwarded through exchange_items.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Unity;
using System.Linq;

using System;
using UnityEngine.InputSystem;
using GaldeRex.Serializable;

namespace Visual {
  public class BackAlleysPouchVisualManager: MonoBehaviour {
    [Header("References")]
    [SerializeField] private ItemVisualHelper item_visual_helper;
    [SerializeField] private RectTransform slots_parent;
    /// <summary>
    /// Each key is used to index the pouch's item_slots in renew. selectFirstSlot and
    /// setUpSelectables also look up the keys (0,0), (1,0) and (1,1) directly.
    /// </summary>
    [SerializeField] private SerializableDictionary<Vector2Int, BackAlleysSlotVisual> slots;
    [SerializeField] private BackAlleysItemInfoVisualManager item_info_manager;

    /// <summary>
    /// Receives the dragged slot's position first and the target slot's position second, once a
    /// drag ends over another slot.
    /// </summary>
    private System.Action<Vector2Int, Vector2Int> exchange_items;


    public void setUp(System.Action<Vector2Int, IHaveAbility> _ability, System.Action<Vector2Int, Vector2Int> _exchange_items,
      RectTransform _drag_parent, BoardVisualManager _board_manager) {

      this.exchange_items = _exchange_items;
      foreach(var _p in this.slots) {
        _p.Value.setUp(_p.Key, this.item_visual_helper, _drag_parent, _ability, this.onSlotDrag, this.onSlotDragEnd);
      }
      setUpSelectables(_board_manager);
      this.onDeviceChange(GameHandler.instance.using_gamepad);
    }

    private void setUpSelectables(BoardVisualManager _board) {
      // Board slots in column 0 with y of 0 or 1 navigate left to pouch slot (1,0), and every
      // other y goes to (1,1); for example, board slot (0,3) leads to (1,1).
      _board.empty_slots.Where(_s => _s.Key.x == 0).ToList().ForEach(_s => {
        _s.Value.setUpLeftNavigation((_s.Key.y < 2 ? this.slots[new Vector2Int(1,0)] : this.slots[new Vector2Int(1,1)]).getButton());
      });
      // These are the reverse links: pouch slot (1,0) goes right to board slot (0,1), and (1,1)
      // goes right to board slot (0,2).
      this.slots[new Vector2Int(1,0)].getButton().setNavigationRight(_board.empty_slots[new Vector2Int(0,1)].getSelectable());
      this.slots[new Vector2Int(1,1)].getButton().setNavigationRight(_board.empty_slots[new Vector2Int(0,2)].getSelectable());
    }

    public void setUpSelection(RectTransform _drag_parent, _dep_BackAlleysRegionState _state) {
      // With a no-op here, a finished drag in selection mode still swaps the slot visuals but
      // reaches no game logic.
      this.exchange_items = (_a, _b) => {};
      foreach(var _p in this.slots) {
        _p.Value.setUp(_p.Key, this.item_visual_helper, _drag_parent, (_a, _b) => {}, this.onSlotDrag, this.onSlotDragEnd, false);
      }
      this.renew(_state.pouch);
    }

    public void renew(BackAlleysCaseSnapshot _snap) {
      this.renew(_snap.back_alleys_payload.pouch);
      this.item_info_manager.renew(_snap.back_alleys_payload.pouch.item_info);
    }

    public void renew(BackAlleysPouch _pouch) {
      foreach(var _p in this.slots) {
        _p.Value.renew(_pouch.item_slots[_p.Key]);
      }
    }

    /// <summary>
    /// Checks the visual state rather than pouch data, in dictionary enumeration order, and returns
    /// an empty Maybe when every slot holds an item.
    /// </summary>
    public Maybe<Vector2Int> getFirstFreeSlot() {
      foreach(var _slot in this.slots) {
        if(!_slot.Value.is_full) {
          return _slot.Key.maybe();
        }
      }
      return new Maybe<Vector2Int>();
    }

    public RectTransform getSlotsParent() {
      return this.slots_parent;
    }

    public void selectFirstSlot() {
      this.slots[new Vector2Int(0,0)].getButton().Select();
    }

    /// <summary>
    /// Every slot, the dragged one included, reports hover enter and leave to the dragged slot,
    /// which records the hovered slot as its exchange target.
    /// </summary>
    private void onSlotDrag(BackAlleysSlotVisual _slot) {
      foreach(var _s in this.slots) {
        _s.Value.setHoverCallbacks(_slot.setExchanger, _slot.removeExchanger);
      }
    }

    /// <summary>
    /// Hover overrides are cleared before the swap is forwarded, so hover reverts to tooltip
    /// behaviour even if the exchange callback renews the world.
    /// </summary>
    private void onSlotDragEnd(Maybe<(Vector2Int,Vector2Int)> _exchange) {
      foreach(var _s in this.slots) {
        _s.Value.resetHoverCallbacks();
      }
      if(_exchange.is_some) {
        this.exchange_items(_exchange.value.Item1, _exchange.value.Item2);
      }
    }

    public void setOnClickCallbacks(System.Action<BackAlleysSlotVisual> _on_click) {
      foreach(var _s in this.slots) {
        _s.Value.setClickCallback(_on_click);
      }
    }

    public void resetClickCallbacks() {
      foreach(var _s in this.slots) {
        _s.Value.resetClickCallback();
      }
    }

    /// <summary>
    /// Forwarded to every slot; each slot uses its own hover and drag state to decide whether to
    /// react.
    /// </summary>
    public void onControllerSouth(InputAction.CallbackContext _context) {
      foreach(var _s in this.slots) {
        _s.Value.onControllerSouth(_context);
      }
    }

    public void onDeviceChange(PlayerInput _player_input) {
      this.onDeviceChange(_player_input.isUsingGamepad());
    }

    private void onDeviceChange(bool _using_controller) {
      foreach(var _p in this.slots) {
        _p.Value.onDeviceChange(_using_controller);
      }
    }
  }
}
