/*
 * Represents one pouch slot that holds at most one item visual, mirrors a BackAlleySlot through
 * renew, and turns pointer or controller input into clicks, drags and swaps. A press starts a 0.35
 * s timer: releasing before it finishes counts as a click, which uses the item's ability unless
 * overridden, and letting it finish starts a drag. During a drag the manager routes other slots'
 * hover events to setExchanger and removeExchanger on the dragged slot. On release the dragged
 * slot swaps item visuals with the recorded exchanger, animates both back and reports the position
 * pair to on_drag_end. While a hover, unhover or click override is set, the default tooltip or
 * ability behaviour is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Unity;
using GaldeRex.Coroutines;
using System;
using UnityEngine.InputSystem;

namespace Visual {
  public class BackAlleysSlotVisual: MonoBehaviour, IAmItemVisualised {
    [SerializeField] private BackAlleysItemVisualDataSO item_visuals_so;
    [Header("References")]
    [SerializeField] private RectTransform item_parent;
    [SerializeField] private Button selectable;
    [Header("Prefabs")]
    [SerializeField] private BackAlleysItemVisual item_prefab;

    private ItemVisualHelper v_helper;
    private Action<Vector2Int, IHaveAbility> attempt_ability;
    /// <summary>
    /// Runs the press timer; whether it is still running is what separates a click from a drag.
    /// </summary>
    private CoroutineRunner test_drag;
    private RectTransform drag_parent;
    private Action<BackAlleysSlotVisual> on_drag;
    private Action<Maybe<(Vector2Int, Vector2Int)>> on_drag_end;

    /// <summary>
    /// Empty except while some slot is being dragged, when the manager points these at the dragged
    /// slot.
    /// </summary>
    private Maybe<Action<BackAlleysSlotVisual>> on_hover_override = new Maybe<Action<BackAlleysSlotVisual>>();
    private Maybe<Action<BackAlleysSlotVisual>> on_unhover_override = new Maybe<Action<BackAlleysSlotVisual>>();
    private Maybe<Action<BackAlleysSlotVisual>> on_click_override = new Maybe<Action<BackAlleysSlotVisual>>();
    private Maybe<BackAlleysItemVisual> item_in_slot = new Maybe<BackAlleysItemVisual>();
    /// <summary>
    /// The slot the dragged item would be swapped with; only meaningful on the slot being dragged.
    /// </summary>
    private Maybe<BackAlleysSlotVisual> exchanger = new Maybe<BackAlleysSlotVisual>();
    /// <summary>
    /// Only updated on the default hover path, so it keeps its value while overrides are active.
    /// </summary>
    private bool is_hovering = false;
    /// <summary>
    /// False in selection mode, where a click never triggers an ability.
    /// </summary>
    private bool can_be_used = true;
    public Vector2Int slot_position {get; private set;}
    public MonoBehaviour mono {get => this;}
    public bool is_full {get => this.item_in_slot.is_some;}
    /// <summary>
    /// Tooltip text properties return empty strings when the slot has no item.
    /// </summary>
    public string title {get => this.is_full ? this.item_in_slot.value.item_name : "";}
    public string colour_name {get => this.is_full ? this.item_in_slot.value.colour.toString() : "";}
    public string description {get => this.is_full ? this.item_in_slot.value.item_description : "";}

    public Button getButton() {
      return this.selectable;
    }

    public void setUp(Vector2Int _pos, ItemVisualHelper _item_vhelp,
      RectTransform _drag_parent, Action<Vector2Int, IHaveAbility> _attempt_ability, Action<BackAlleysSlotVisual> _on_drag,
      Action<Maybe<(Vector2Int, Vector2Int)>> _end_drag, bool _useable=true) {
      
      this.test_drag = new CoroutineRunner(this);
      this.drag_parent = _drag_parent;
      this.slot_position = _pos;
      this.attempt_ability = _attempt_ability;
      this.v_helper = _item_vhelp;
      this.on_drag = _on_drag;
      this.on_drag_end = _end_drag;
      this.can_be_used = _useable;
    }

    /// <summary>
    /// Reuses the existing visual when the item type is unchanged. If the type differs, the old
    /// visual is destroyed and the method recurses into the empty branch to build a fresh one. For
    /// example, a visual of type A receiving type B is destroyed, and the recursive call
    /// instantiates a B visual.
    /// </summary>
    public void renew(BackAlleySlot _slot) {
      if(_slot.is_full) {
        if(!this.item_in_slot.is_some) {
          this.item_in_slot = Instantiate(this.item_prefab, this.item_parent).maybe();
          this.item_in_slot.value.setUp(_slot.item.value, this.item_visuals_so[_slot.item.value.type]);
        }
        else {
          if(this.item_in_slot.value.type == _slot.item.value.type) {
            this.item_in_slot.value.renew(_slot.item.value);
          }
          else {
            this.item_in_slot.value.destroySelf();
            this.item_in_slot = new Maybe<BackAlleysItemVisual>();
            this.renew(_slot);
          }
        }
      }
      else {
        if(this.item_in_slot.is_some) {
          // The tooltip is closed before the item it describes is destroyed.
          this.v_helper.tryClose(this);
          this.item_in_slot.value.destroySelf();
          this.item_in_slot = new Maybe<BackAlleysItemVisual>();
        }
      }
    }

    public void setHoverCallbacks(Action<BackAlleysSlotVisual> _on_hover, Action<BackAlleysSlotVisual> _leave_hover) {
      this.on_hover_override = _on_hover.maybe();
      this.on_unhover_override = _leave_hover.maybe();
      // If the pointer is already over this slot when a drag starts, its tooltip is closed and
      // hover is reported at once. For the dragged slot itself, this makes setExchanger clear the
      // target.
      if(this.is_hovering) {
        this.v_helper.tryClose(this);
        this.on_hover_override.value(this);
      }
    }

    public void resetHoverCallbacks() {
      this.on_hover_override = new Maybe<Action<BackAlleysSlotVisual>>();
      this.on_unhover_override = new Maybe<Action<BackAlleysSlotVisual>>();
    }

    public void setClickCallback(Action<BackAlleysSlotVisual> _on_click) {
      this.on_click_override = _on_click.maybe();
    }

    public void resetClickCallback() {
      this.on_click_override = new Maybe<Action<BackAlleysSlotVisual>>();
    }

    public void onHover() {
      if(this.on_hover_override.is_some) {
        this.on_hover_override.value(this);
        return;
      }
      this.is_hovering = true;
      this.v_helper.checkDestination(this, this.transform.position);
    }

    public void onUnhover() {
      if(this.on_unhover_override.is_some) {
        this.on_unhover_override.value(this);
        return;
      }
      this.is_hovering = false;
      this.v_helper.tryClose(this);
    }

    private void onClick() {
      if(this.on_click_override.is_some) {
        this.on_click_override.value(this);
        return;
      }
      // An ability fires only when the slot is usable, holds an item whose data implements
      // IHaveAbility, and that ability is not exhausted.
      if(this.can_be_used && this.item_in_slot.is_some && this.item_in_slot.value.item_data is IHaveAbility _action) {
        if(_action.abilityExhausted) {
          return;
        }
        this.attempt_ability(this.slot_position, _action);
      }
    }

    public void onDrag() {
      if(!this.is_full) {
        return;
      }

      // The item is reparented so it can move outside the slot and is made non-interactable while
      // dragged; dragItem calls onDragEnd when the drag finishes.
      this.item_in_slot.value.transform.SetParent(this.drag_parent);
      this.item_in_slot.value.setInteractableState(false);
      item_in_slot.value.dragItem(this.onDragEnd);

      this.on_drag(this);
    }

    private void onDragEnd() {
      // The exchanger takes this slot's item and returns its previous one, possibly empty, which
      // becomes this slot's item. For example, dragging a sword from (0,0) onto an empty (1,1)
      // leaves (0,0) empty and reports ((0,0),(1,1)).
      if(this.exchanger.is_some) {
        this.item_in_slot = this.exchanger.value.tryExchangeItems(this.item_in_slot);
      }
      this.moveItemBackToBase();
      this.on_drag_end(this.exchanger.is_some ? (this.slot_position, this.exchanger.value.slot_position).maybe() : new Maybe<(Vector2Int, Vector2Int)>());
      // Cleared only after the report, because the reported pair reads the exchanger's position.
      this.exchanger = new Maybe<BackAlleysSlotVisual>();
    }

    public void setExchanger(BackAlleysSlotVisual _slot) {
      // With a gamepad the dragged item visual is moved to the hovered slot, even when that slot
      // is this one.
      if(GameHandler.instance.using_gamepad) {
        this.item_in_slot.value.controllerDragItemToSlot(_slot);
      }
      // Hovering the dragged slot itself means no swap.
      if(_slot == this) {
        this.exchanger = new Maybe<BackAlleysSlotVisual>();
        return;
      }
      this.exchanger = _slot.maybe();
    }

    public void removeExchanger(BackAlleysSlotVisual _slot) {
      // Clears only when the slot being left is the current target, so a late leave from an
      // earlier slot does not erase a newer target.
      if(this.exchanger.is_some && this.exchanger.value == _slot) {
        this.exchanger = new Maybe<BackAlleysSlotVisual>();
      }
    }

    /// <summary>
    /// Returns the previous contents without destroying them; the caller takes ownership of that
    /// visual.
    /// </summary>
    public Maybe<BackAlleysItemVisual> tryExchangeItems(Maybe<BackAlleysItemVisual> _item) {
      Maybe<BackAlleysItemVisual> _exchanged_item = this.item_in_slot;
      this.item_in_slot = _item;
      this.moveItemBackToBase();
      return _exchanged_item;
    }

    public void removeItem() {
      if(!this.is_full) {
        return;
      }
      this.item_in_slot.value.destroySelf();
      this.item_in_slot = new Maybe<BackAlleysItemVisual>();
    }

    private void moveItemBackToBase() {
      if(this.item_in_slot.is_some) {
        this.item_in_slot.value.transform.SetParent(this.item_parent);
        this.item_in_slot.value.setInteractableState(true);
        // Animates the item to the local origin of item_parent over 0.45 s.
        CoroutineLibrary.start(CoroutineLibrary.moveTransform(this.item_in_slot.value.transform, new Vector3(0f,0f), 
          0.45f, CoroutineExtensions.easeInOutFunc), this);
      }
    }

    public void onPointerDown() {
      this.test_drag.run(CoroutineLibrary.wait(0.35f, this.onDrag));
    }

    /// <summary>
    /// If the timer has already finished, the drag started, so release is left to the item's drag
    /// handling.
    /// </summary>
    public void onPointerUp() {
      if(this.test_drag.is_running) {
        this.test_drag.stop();
        this.onClick();
      }
    }

    public void onControllerSouth(InputAction.CallbackContext _context) {
      // A controller release during a controller drag goes to the item first, whether or not this
      // slot is hovered.
      if(this.item_in_slot.is_some && this.item_in_slot.value.wait_controller_release && _context.canceled) {
        this.item_in_slot.value.controllerReleased();
        return;
      }

      // Remaining south-button events apply only to the hovered slot.
      if(!this.is_hovering) {
        return;
      }

      if(_context.canceled && this.test_drag.is_running) {
        this.test_drag.stop();
        this.onClick();
      }
      if(_context.performed) {
        this.test_drag.run(CoroutineLibrary.wait(0.35f, this.onDrag));
      }
    }

    public void onDeviceChange(bool _using_controller) {
      // Colour tint is enabled only for controllers, so focus is visible without a pointer.
      this.selectable.transition = _using_controller ? Selectable.Transition.ColorTint : Selectable.Transition.None;
    }
  }
}
