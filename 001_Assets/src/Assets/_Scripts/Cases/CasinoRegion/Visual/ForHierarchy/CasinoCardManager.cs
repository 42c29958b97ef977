/*
 * Shows the left and right casino cards as VisualCasinoCard prefabs with configured positions and
 * rotations and keeps them in step with the logic's current cards. setUp must run first.
 * checkRenew compares the incoming cards with the stored ones using != and plays the card sound
 * once if either differs. It then replaces only the visuals that changed. After any replacement,
 * both cards' selectables are relinked, because each card's navigation points at the other card's
 * selectable.
 */
using System;
using Audio;
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Visual {
  public class CasinoCardManager: MonoBehaviour {
    [Header("References")]
    [SerializeField] private RectTransform card_parent;
    [Header("Prefabs")]
    [SerializeField] private VisualCasinoCard card_prefab;
    [Header("Settings")]
    [SerializeField] private Vector2 card_left_position;
    [SerializeField] private Vector2 card_right_position;
    [SerializeField] private float card_left_rotation = 2.5f;
    [SerializeField] private float card_right_rotation = 2.5f;

    private CasinoCard left;
    private CasinoCard right;
    private VisualCasinoCard left_visual;
    private VisualCasinoCard right_visual;

    public void setUp(CasinoCard _left, CasinoCard _right) {
      this.left = _left;
      this.right = _right;
      this.left_visual = this.createCard(this.left, this.card_left_position, this.card_left_rotation);
      this.right_visual = this.createCard(this.right, this.card_right_position, this.card_right_rotation);
      // The boolean is true for the left card and false for the right.
      this.left_visual.setUpSelectables(this.right_visual.getSelectable(), true);
      this.right_visual.setUpSelectables(this.left_visual.getSelectable(), false);
    }

    public void checkRenew(CasinoCard _left, CasinoCard _right) {
      // Played once even when both cards change.
      if(_left != this.left || _right != this.right) {
        AudioHandler.Sfx.playSfx(Sfx.CARD_DECK);
      }
      if(_left != this.left) {
        this.left = _left;
        this.left_visual = this.replaceCard(this.left_visual, this.left, this.card_left_position);
        this.left_visual.setUpSelectables(this.right_visual.getSelectable(), true);
        this.right_visual.setUpSelectables(this.left_visual.getSelectable(), false);
      }
      if(_right != this.right) {
        this.right = _right;
        this.right_visual = this.replaceCard(this.right_visual, this.right, this.card_right_position);
        this.left_visual.setUpSelectables(this.right_visual.getSelectable(), true);
        this.right_visual.setUpSelectables(this.left_visual.getSelectable(), false);
      }
    }

    private VisualCasinoCard replaceCard(VisualCasinoCard _visual, CasinoCard _card, Vector2 _position) {
      _visual.destroyCard();
      // The replacement keeps the replaced visual's z rotation instead of the rotation setting.
      return this.createCard(_card, _position, _visual.transform.localEulerAngles.z);
    }

    private VisualCasinoCard createCard(CasinoCard _card, Vector2 _position, float _rotation) {
      var _visual = Instantiate(this.card_prefab, this.card_parent);
      _visual.setUp(_card);
      _visual.moveToPosition(_position);
      _visual.transform.localEulerAngles = new Vector3(0, 0, _rotation);
      return _visual;
    }

    /// <summary>
    /// With a gamepad, focus moves to the left card so selection works without a pointer.
    /// </summary>
    public void setUpCardsForSelection(Action<CasinoCardAbilityData> _on_selection) {
      this.left_visual.setUpCardForSelection(_on_selection);
      this.right_visual.setUpCardForSelection(_on_selection);
      if(GameHandler.instance.using_gamepad) {
        this.left_visual.selectCard();
      }
    }

    public void resetCardSelections() {
      this.left_visual.resetSelectionCallback();
      this.right_visual.resetSelectionCallback();
    }
  }
}
