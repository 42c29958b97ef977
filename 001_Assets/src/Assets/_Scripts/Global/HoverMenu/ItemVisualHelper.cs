/*
 * Tooltip hover menu for item slots that opens only for a full slot and writes the slot's title,
 * colour and description. With a gamepad it eases to the slot position; otherwise a coroutine
 * places it at the pointer every frame. That follow loop runs while the menu is open and stops in
 * onMenuClosed. Because the loop checks the input device each frame, switching device mid-hover
 * changes how the menu is positioned.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using GaldeRex;
using GaldeRex.Menus;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Unity;
using GaldeRex.Coroutines;
using TMPro;
using System.Collections;

namespace Visual {
  public class ItemVisualHelper: HoverMenu {
    [Header("Reference")]
    [SerializeField] private TMP_Text text;
    private CoroutineRunner movement_runner;
    private CoroutineRunner follow_mouse_runner;
    /// <summary>
    /// Converts the pointer into UI coordinates based on a 3840×2160 reference size.
    /// </summary>
    public Vector2 mouse_pos {get => UnityExtensions.getPositionToUI(new Vector2(3840f, 2160f),Pointer.current.position.ReadValue());}

    private void Start() {
      this.movement_runner = new CoroutineRunner(this);
      this.follow_mouse_runner = new CoroutineRunner(this);
    }

    public void checkDestination(IAmItemVisualised _slot, Vector2 _box_pos) {
      if(!_slot.is_full) {
        return;
      }
      
      this.tryOpen(_slot.mono);
      this.text.text = "<size=125%><b>"+_slot.title+"</b></size>\n"+_slot.colour_name+"<size=30%>\n </size>\n"+_slot.description;
      if(GameHandler.instance.using_gamepad) {
        this.movement_runner.run(CoroutineLibrary.moveTransformGlobal(this.transform, _box_pos, 0.25f, CoroutineExtensions.easeInOutFunc));
      }

      // Ensures only one follow loop runs at a time.
      if(!this.follow_mouse_runner.is_running) {
        this.follow_mouse_runner.run(this.followMouse());
      }
    }

    protected override void onMenuClosed() {
      base.onMenuClosed();
      this.follow_mouse_runner.stop();
    }

    private IEnumerator followMouse() {
      while(true) {
        if(!GameHandler.instance.using_gamepad) {
          // Stops any gamepad move so it does not fight the pointer placement.
          this.movement_runner.stop();
          this.transform.localPosition = this.mouse_pos;
        }
        yield return null;
      }
    }
  }
}
