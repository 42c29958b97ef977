/*
 * Shows a floating description panel for the suspect the player is pointing at, and moves it and a
 * background image to follow that suspect. explainText sets the text, which can carry a localised
 * input hint, and remembers the suspect. If the panel is open or closing it only retargets it; if
 * it is closed it asks the base menu to open. The opening animation slides the panel toward a
 * target computed from the suspect's position. onMenuOpen then starts followSuspect, which eases
 * the panel and background every frame until the closing animation stops it. Closing goes through
 * a short per-suspect delay that restarts if the same suspect asks again.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.String;
using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using GaldeRex.Menus;
using BraleRo;
using Localisation;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;

namespace Visual
{
     public class SuspectExplanationManager : HoverMenu, IAmLocalised
     {
          [Header("References")]
          [SerializeField] private CanvasGroup inside_group;
          [SerializeField] private TMP_Text role_description;
          [SerializeField] private SuspectListVisualManager sus_list_vis_man;
          [SerializeField] private RectTransform background_trans;
          /// <summary>
          /// Added after the background target is computed as -2 times the suspect's local
          /// position.
          /// </summary>
          [SerializeField] private Vector2 background_offset = new Vector2(400f, 160f);
          [SerializeField] private RectTransform fake_suspects_parent;

          [Header("Prefabs")]
          [SerializeField] private FakeSuspectVisual fake_visual_prefab;

          [Header("Settings")]
          [SerializeField] private MenuingAnimation top_anim;
          [SerializeField] private MenuingAnimation bottom_anim;
          [SerializeField] private InputAssetPerType codex_input;
          [SerializeField] private bool add_tooltip = true;
          private PlayerInput player_input;

          /// <summary>
          /// The suspect being explained. openingAnimation and followSuspect read its value without
          /// checking, so explainText must have set it before the menu opens.
          /// </summary>
          private Maybe<SuspectVisual> previous_suspect = new Maybe<SuspectVisual>();

          private MultiCoroutineRunner extra_menuing;
          private CoroutineRunner description_wobble;
          private CoroutineRunner background_runner;
          private CoroutineRunner follow_runner;

          /// <summary>
          /// At most one pending close coroutine per suspect, so a repeated close request replaces
          /// the earlier one instead of stacking.
          /// </summary>
          private Dictionary<SuspectVisual, Coroutine> close_delays = new Dictionary<SuspectVisual, Coroutine>();

          private Vector2 target_position;
          /// <summary>
          /// The last un-offset background target used by moveBackground, so a request for the same
          /// spot does nothing.
          /// </summary>
          private Vector2 background_previous_target = new Vector2(0f, 0f);

          /// <summary>
          /// True when there is no suspect or the suspect's world y is above 0, which selects
          /// bottom_anim and the -650 offset; otherwise top_anim and +600 are used.
          /// </summary>
          private bool open_bottom
          {
               get
               {
                    return !previous_suspect.is_some || previous_suspect.value.transform.position.y > 0f;
               }
          }

          [System.Serializable]
          public struct MenuingAnimation
          {
               public Vector2 closed_pos;
               public Vector2 open_pos;
               public float closed_rotation;
               public float open_rotation;
          }

          /// <summary>
          /// Each runner is bound to this component, and each one runs only one coroutine, so
          /// starting a new one on the same runner replaces the old.
          /// </summary>
          protected override void Awake()
          {
               base.Awake();
               extra_menuing = new MultiCoroutineRunner(this);
               description_wobble = new CoroutineRunner(this);
               background_runner = new CoroutineRunner(this);
               follow_runner = new CoroutineRunner(this);
          }

          public void setUpReferences(PlayerInput _input)
          {
               this.player_input = _input;
          }

          #region Pointers

          /// <summary>
          /// X is always top_anim's open x. Y is the midpoint between the suspect's local y shifted
          /// by -650 or +600 and the matching open_pos.y. Example: suspect y 100, open_bottom true,
          /// bottom open y -300 gives (100 - 650 - 300) / 2 = -425.
          /// </summary>
          private Vector2 calculateTargetPosition(Transform _sus_trans)
          {
               return new Vector2(top_anim.open_pos.x,
                    (_sus_trans.localPosition.y + (this.open_bottom ? -650 : 600) +
                     (open_bottom ? bottom_anim.open_pos.y : top_anim.open_pos.y)) / 2);
          }

          #endregion

          #region Ghosts

          /// <summary>
          /// The fake copies the real visual's local position every frame for 5 seconds, so it
          /// settles where the layout group finally places the visual. The coroutine is started
          /// with the fake as its host.
          /// </summary>
          public void setUpFakeVisual(SuspectVisual _visual)
          {
               FakeSuspectVisual fake = GameObject.Instantiate(fake_visual_prefab, fake_suspects_parent);
               CoroutineLibrary.start(
                    CoroutineLibrary.doActionForTime(() => { fake.transform.localPosition = _visual.transform.localPosition; }, 5f),
                    fake);
               _visual.setUpFakeVisual(fake);
          }

          #endregion

          #region Display

          public void explainText(SuspectVisual _suspect, string _explanation)
          {
               // The hint is put on its own line in italics at 85% size. The input label is drawn
               // in black.
               if (this.add_tooltip && SettingsHandler.display_tooltips)
               {
                    _explanation = $"{_explanation}\n{this.getTooltipText(codex_input.getText(player_input, Color.black, true)).italics().sizeRelative(85)}";
               }

               // Switching to another suspect turns off the old one's selected outline first, so
               // only one outline stays lit.
               if (previous_suspect.is_some && previous_suspect.value != _suspect)
               {
                    previous_suspect.value.fadeSelectedOutline(false);
               }

               previous_suspect = _suspect.maybe();

               // The panel is already open, so it only refreshes: full alpha, a -9 degree tilt
               // followed by a shake, and a new target. followSuspect notices the new suspect
               // through its role_type.
               if (this.is_open)
               {
                    inside_group.alpha = 1f;
                    role_description.text = _explanation;
                    role_description.ForceMeshUpdate();
                    role_description.transform.localEulerAngles = new Vector3(0f, 0f, -9f);
                    description_wobble.run(CoroutineLibrary.rotationShake(role_description.transform, 0.2f, 2f));
                    want_open.Add(_suspect);
                    target_position = calculateTargetPosition(_suspect.transform);
                    return;
               }
               else if (this.current_state == MenuState.CLOSING)
               {
                    role_description.text = _explanation;
                    role_description.ForceMeshUpdate();
                    description_wobble.run(CoroutineLibrary.rotationShake(role_description.transform, 0.2f, 2f));
                    want_open.Add(_suspect);
                    target_position = calculateTargetPosition(_suspect.transform);
                    return;
               }

               // The text is set and its mesh rebuilt before tryOpen, so the panel opens with the
               // new content already laid out.
               role_description.text = _explanation;
               role_description.ForceMeshUpdate();
               this.tryOpen(_suspect);
          }

          /// <summary>
          /// Restarts a 0.1 second timer for this suspect. The entry is removed before
          /// base.tryClose runs, so a later request starts from a clean state.
          /// </summary>
          public void tryCloseDelay(SuspectVisual _suspect)
          {
               if (close_delays.ContainsKey(_suspect))
               {
                    CoroutineLibrary.stop(close_delays[_suspect], this);
               }

               close_delays[_suspect] = CoroutineLibrary.start(CoroutineLibrary.wait(0.1f, () =>
               {
                    close_delays.Remove(_suspect);
                    base.tryClose(_suspect);
               }), this);
          }

          /// <summary>
          /// Following starts only after the open completes, because openingAnimation stops
          /// follow_runner while it runs.
          /// </summary>
          protected override void onMenuOpen()
          {
               base.onMenuOpen();
               follow_runner.run(followSuspect());
          }

          /// <summary>
          /// Four tweens run in parallel for opening_duration. The position tween reads
          /// target_position through a lambda each frame, so an explainText call during opening
          /// redirects it. The background heads to -2 times the suspect's position plus
          /// background_offset.
          /// </summary>
          protected override IEnumerator openingAnimation()
          {
               MenuingAnimation a = this.open_bottom ? bottom_anim : top_anim;
               target_position = calculateTargetPosition(previous_suspect.value.transform);
               follow_runner.stop();

               extra_menuing.run(new IEnumerator[]
               {
                         CoroutineLibrary.fade(inside_group, 1f, opening_duration),
                         CoroutineLibrary.moveTransformToMovingTarget(transform, () => target_position, opening_duration),
                         CoroutineLibrary.rotateTransformSmart(transform, a.open_rotation, opening_duration),
                         CoroutineLibrary.moveTransformToMovingTarget(background_trans,
                              () => -2f * previous_suspect.value.transform.localPosition.xy() + background_offset, opening_duration)
               });
               yield return CoroutineLibrary.wait(opening_duration);
          }

          /// <summary>
          /// Following is stopped first so it cannot pull the panel back toward the suspect while
          /// it eases out to the closed pose.
          /// </summary>
          protected override IEnumerator closingAnimation()
          {
               follow_runner.stop();
               MenuingAnimation a = this.open_bottom ? bottom_anim : top_anim;
               extra_menuing.run(new IEnumerator[]
               {
                    CoroutineLibrary.fade(inside_group, 0f, closing_duration),
                    CoroutineLibrary.moveTransform(transform, a.closed_pos, closing_duration, CoroutineExtensions.easeInBackFunc),
                    CoroutineLibrary.rotateTransformSmart(transform, a.closed_rotation, closing_duration,
                         CoroutineExtensions.easeInBackFunc),
               });
               yield return CoroutineLibrary.wait(closing_duration);
          }

          /// <summary>
          /// Example: suspect at (50, -20) gives (-100, 40). If that differs from the last target,
          /// the offset (400, 160) makes it (300, 200).
          /// </summary>
          private void moveBackground(SuspectVisual _visual)
          {
               Vector2 target_loc_pos = _visual.transform.localPosition * -2;
               if (target_loc_pos == background_previous_target)
               {
                    return;
               }

               background_previous_target = target_loc_pos;

               target_loc_pos += background_offset;
               background_runner.run(CoroutineLibrary.moveTransform(background_trans, target_loc_pos, opening_duration));
          }

          /// <summary>
          /// Runs until follow_runner is stopped. It detects a change of suspect by comparing
          /// role_type rather than the object, and recomputes targets only when that changes.
          /// </summary>
          private IEnumerator followSuspect()
          {
               float speed = 0f;
               // Speeds are in units per second; acceleration and deceleration are in units per
               // second squared.
               float max_speed = 5000f;
               float acceleration = 4000f;
               float decceleration = 5000f;

               float target_y = calculateTargetPosition(previous_suspect.value.transform).y;
               Vector2 background_target = previous_suspect.value.transform.localPosition * -2;
               background_target += background_offset;
               Roles suspect_type = previous_suspect.value.role_type;
               bool previous_bottom = open_bottom;

               bool animated_background = true;

               while (true)
               {
                    // On a new suspect, the panel gets a fresh target. If the panel switched
                    // between the top and bottom side, the background gets its own tween.
                    // Otherwise it stays tied to the panel's remaining distance below.
                    if (previous_suspect.value.role_type != suspect_type)
                    {
                         background_runner.stop();
                         suspect_type = previous_suspect.value.role_type;
                         target_y = calculateTargetPosition(previous_suspect.value.transform).y;
                         background_target = previous_suspect.value.transform.localPosition * -2;
                         background_target += background_offset;
                         animated_background = (previous_bottom == open_bottom);
                         previous_bottom = open_bottom;
                         if (!animated_background)
                         {
                              background_runner.run(CoroutineLibrary.moveTransform(
                                   background_trans, background_target, opening_duration));
                         }
                    }


                    float dist = target_y - transform.localPosition.y;
                    // A 1 unit dead zone stops the panel from jittering around its target.
                    if (dist is > 1f or < (-1f))
                    {
                         // Speed rises while the gap exceeds speed / 5, the distance covered in
                         // 0.2 s at the current speed; otherwise it falls, but not below 1.
                         // Example: at speed 1000, a gap of 150 is under 200, so it decelerates.
                         if (Mathf.Abs(dist) > speed / 5f)
                         {
                              speed += acceleration * Time.deltaTime;
                              speed = Mathf.Min(speed, max_speed);
                         }
                         else
                         {
                              speed -= decceleration * Time.deltaTime;
                              speed = Mathf.Max(speed, 1f);
                         }

                         float move_by = (dist > 0f ? speed : -speed) * Time.deltaTime;

                         transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + move_by,
                              transform.localPosition.z);
                         // The background is placed on the line toward its target at 4 times the
                         // panel's remaining gap, so both reach their targets together.
                         if (animated_background)
                         {
                              dist = Mathf.Abs(target_y - transform.localPosition.y);
                              Vector2 direction = (background_target - background_trans.localPosition.xy()).normalized;
                              background_trans.localPosition = (Vector3)background_target - (Vector3)direction * dist * 4f;
                         }
                    }

                    yield return null;
               }
          }

          #endregion

          #region Localisation

          /// <summary>
          /// Uses the translated tooltip only when translation is needed and succeeds; otherwise it
          /// falls back to the English text.
          /// </summary>
          private string getTooltipText(string _input)
          {
               if (BraleRoHandler.needs_translation && BraleRoHandler.instance.translateAndReplace(this.localisation_asset,
                        this.loc_tooltip_key, out string text, _input))
               {
                    return text;
               }
               return this.tooltipEnglish(_input);
          }

          string tooltipEnglish(string _data)
          {
               return $"{_data} for more information.";
          }

          private string loc_tooltip_key
          {
               get => "Suspect Explain [tooltip]";
          }

          private AssetKey localisation_asset
          {
               get => LocalisationHelper.ui_asset;
          }

          #endregion
     }
}
