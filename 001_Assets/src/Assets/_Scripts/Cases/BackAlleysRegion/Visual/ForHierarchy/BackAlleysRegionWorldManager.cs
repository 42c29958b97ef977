/*
 * Back-alleys variant of the world visual manager that connects the pouch, health and new-item
 * menu visuals to the case logic. setUpRegion gives the pouch callbacks that run item abilities
 * and item swaps through the logic calls and pass each resulting snapshot to _renew_world. It then
 * registers pouch controller input under the "alleys_pouch" key and draws the initial snapshot.
 * renewRegionWorld refreshes health and pouch only for a BackAlleysCaseSnapshot. addNewItem opens
 * the new-item menu and renews the world with the snapshot returned once a slot is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tutorial;
using Quirks;
using ControllerSupport;
using UnityEngine;
using UnityEngine.InputSystem;
using GaldeRex.Maybe;

namespace Visual {
  public class BackAlleysRegionWorldManager: WorldVisualManager {
    [SerializeField] private BackAlleysHealthVisualManager health_manager;
    [SerializeField] private BackAlleysPouchVisualManager pouch_manager;
    [SerializeField] private BackAlleysNewItemVisualManager new_item_menu;

    public override TutorialReferences getTutorialReferences() {
      return new TutorialReferences(this.suspect_list.transform as RectTransform, this.ratio_manager.transform as RectTransform, null, 
        this.board_manager.transform as RectTransform, this.suspect_list.explanation_trans, null, this.pen_manager, 
        this.rubber_manager, this.pins_controller);
    }

    protected override void setUpRegion(CaseSnapshot _case_snapshot, List<CaseQuirkData> _active_quirks, Func<CaseSnapshot> _get_snap, 
      PureLogicCalls _logic_calls, Action<CaseSnapshot> _renew_world, PlayerInput _player_input, CaseControllerSupportHandler _controller_handler, 
      AbilityVisualManager _ab_manager) {
      
      // Each result passed to the first callback of attemptAbility is wrapped in an
      // AddressAbilityData. The second callback passes its ability data straight through, and the
      // final callback does nothing. Both paths call do_item_ability with the slot position _p.
      this.pouch_manager.setUp((_p, _a) => {this.board_manager.getAbilityManager().attemptAbility(_a, _ras => {
        _renew_world(_logic_calls.do_item_ability(_p, _ras.Select(_a2 => new AddressAbilityData(_a2) as AbilityData).ToList()));}, 
        _ad => {_renew_world(_logic_calls.do_item_ability(_p, _ad));}, () => { });
      }, (_p1, _p2) => {
        _renew_world(_logic_calls.exchange_items(_p1, _p2));
      }, this.transform as RectTransform, this.board_manager);

      this.new_item_menu.setUp(_player_input);

      // The same key is used for both registrations so the pouch's input and device-change
      // handlers are grouped together.
      _controller_handler.addActionCallback(ControllerActions.SOUTH, "alleys_pouch", this.pouch_manager.onControllerSouth);
      _controller_handler.addDeviceChangeCallback("alleys_pouch", this.pouch_manager.onDeviceChange);

      // Runs after pouch setUp so the slots already have their helper and callbacks when they are
      // first renewed.
      this.renewRegionWorld(_case_snapshot);
    }

    public override void setUpCaseReferences(Case _case) {
      var _back_case = _case as BackAlleysCase;
      if(_back_case == null) {
        Debug.LogError("Case is not a back alleys case!");
        return;
      }
      // Lets the case open the new-item menu through addNewItem whenever it offers an item.
      _back_case.setUpAddNewItemCall(this.addNewItem);
    }

    protected override void renewRegionWorld(CaseSnapshot _snap) {
      var _back_snap = _snap as BackAlleysCaseSnapshot;
      if(_back_snap == null) {
        Debug.LogError("Snapshot is not a BackAlleysCaseSnapshot! Back Alleys Region Visuals Manager can only accept BackAlleysCaseSnapshot!");
        return;
      }
      this.health_manager.renew(_back_snap.back_alleys_payload.current_health, _back_snap.back_alleys_payload.max_health);
      this.pouch_manager.renew(_back_snap);
    }

    /// <summary>
    /// _add_to_slot takes the chosen slot as a Maybe, possibly empty, and returns the resulting
    /// snapshot, which is drawn immediately.
    /// </summary>
    private void addNewItem(BackAlleysItem _item, bool _forced,
      Func<Maybe<Vector2Int>, BackAlleysCaseSnapshot> _add_to_slot) {
      this.new_item_menu.open(_item, _forced, _p => {
        this.renewRegionWorld(_add_to_slot(_p));
      });
    }
  }
}
