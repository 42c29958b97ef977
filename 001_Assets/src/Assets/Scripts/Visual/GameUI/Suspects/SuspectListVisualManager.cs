/*
 * Builds and keeps the on-screen list of suspect visuals for a case, and routes their input to the
 * explanation panel, the controller handler, the pen and the codex. setUp must run first: it
 * stores the handlers and expands the suspect set with roles that listed suspects can turn into.
 * It then orders them, shrinks them if there are too many, and creates each visual and its fake
 * visual. Later calls append missing suspects, link controller navigation, and select or animate
 * visuals by role. They also restore saved cross-outs and swap selection callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.UI;
using GaldeRex.Menus;
using UnityEngine.InputSystem;
using UnityEngine;

namespace Visual
{
     public class SuspectListVisualManager : MonoBehaviour
     {
          [Header("References")]
          [SerializeField] private RectTransform region_visuals_parent;
          [SerializeField] private PenManager pen_manager;
          [SerializeField] private AnimatedLayoutGroup layout_group;
          [SerializeField] private SuspectExplanationManager explanation_manager;

          [Header("Prefabs")]
          [SerializeField] private SuspectVisual suspect_prefab;

          [Header("Settings")]
          [SerializeField] private int max_suspects_allowed = 25;

          private ControllerSupport.CaseControllerSupportHandler controller_support;
          private Codex.CodexMenu codex_menu;

          public RectTransform suspects_parent
          {
               get => layout_group.transform as RectTransform;
          }

          public RectTransform explanation_trans
          {
               get => explanation_manager.transform as RectTransform;
          }

          /// <summary>
          /// Null until setUp runs, so every member that reads it needs setUp first.
          /// </summary>
          private List<SuspectVisual> suspects;

          public SuspectVisual top_most_suspect
          {
               get => suspects.Count != 0 ? suspects[0] : null;
          }

          private Func<CaseSnapshot> get_case_snap;

          public void resetList()
          {
               explanation_manager.forceCloseAndReset();
               suspects.destroyAll();
          }

          /// <summary>
          /// True if any visual reports the pointer in range.
          /// </summary>
          public bool getIsPointerOverSuspect() => suspects.Any(_e => _e.getInRange());

          public Maybe<SuspectVisual> getIsSuspectVisualWithPointerOverThem()
          {
               // Returns the first visual in range, in list order, or an empty Maybe.
               return getIsPointerOverSuspect() ? suspects.Where(_e => _e.getInRange()).First().maybe() :
                    new Maybe<SuspectVisual>();
          }

          public void setUp(ControllerSupport.CaseControllerSupportHandler _controller_handler,
               Codex.CodexMenu _codex_menu,
               PlayerInput _input,
               CaseSnapshot _snap, HashSet<RoleData> _suspect_list,
               RoleVisualDataSO _visuals_data, Func<CaseSnapshot> _get_snap)
          {
               controller_support = _controller_handler;
               codex_menu = _codex_menu;
               explanation_manager.setUpReferences(_input);
               this.get_case_snap = _get_snap;

               // Maps each listed role to placeholder roles it can transform into under this
               // snapshot. Roles already in the list are left out.
               Dictionary<Roles, List<RoleData>> hidden_roles = new Dictionary<Roles, List<RoleData>>();
               foreach (RoleData suspect in _suspect_list)
               {
                    IEnumerable<CaseCreation.ITransformationGenerationConstraint> transformation_constraints =
                         suspect.getGenerationConstraints().getConstraintOfInterface<CaseCreation.ITransformationGenerationConstraint>();
                    foreach (CaseCreation.ITransformationGenerationConstraint transformation in transformation_constraints)
                    {
                         Maybe<Roles> added_role = transformation.getRoleTransformed(suspect.role, _snap);
                         if (added_role.is_some && !_suspect_list.Any(_r => _r.role == added_role.value))
                         {
                              hidden_roles.addOrCreate(suspect.role, CaseHelper.createEmptyRole(added_role.value));
                         }
                    }
               }

               List<(RoleData, int)> roles_to_make = null;
               if (hidden_roles.Count == 0)
               {
                    // With no hidden roles, suspects are sorted by role enum value and none are
                    // indented.
                    roles_to_make = _suspect_list.OrderBy(_s => _s.role).Select(_s => (_s, 0)).ToList();
               }
               else
               {
                    // Hidden placeholders sort at their source role's value plus 0.5, so each one
                    // sits right after its source and gets indent 1. Example: a source with value
                    // 3 puts its hidden role at 3.5, between roles 3 and 4.
                    roles_to_make = _suspect_list.Select(_r => (_r, new Maybe<Roles>())).ToList().addRange(hidden_roles.Aggregate(new List<(RoleData, Maybe<Roles>)>(), (_a, _kvp) => _a.addRange(_kvp.Value.Select(_r => (_r, _kvp.Key.maybe()))))).OrderBy(_s => _s.Item2.is_some ? ((int)_s.Item2.value) + 0.5f : (int)_s.Item1.role).Select(_s => (_s.Item1, _s.Item2.is_some ? 1 : 0)).ToList();
               }
               suspects = new List<SuspectVisual>();


               // Every visual shrinks evenly once the count passes the cap. Example: 30 roles with
               // a cap of 25 gives a size of 25 / 30, about 0.83.
               float size = 1f;
               if (roles_to_make.Count > max_suspects_allowed)
               {
                    size = (1f * max_suspects_allowed) / roles_to_make.Count;
               }

               for (int i = 0; i < roles_to_make.Count; i++)
               {
                    createSuspectVisual(roles_to_make[i].Item1, roles_to_make[i].Item2, _visuals_data, size);
               }

               // Lays the visuals out one after another, 0.04 apart.
               layout_group.forceUpdateSequential(suspects.Count, 0.04f);
          }

          /// <summary>
          /// Wires the visual's selection, codex and cross-out callbacks, adds it to the list, then
          /// asks the explanation manager for its fake visual. Sizes of 1 or more skip setUpSize.
          /// </summary>
          private SuspectVisual createSuspectVisual(RoleData _suspect, int _indent, RoleVisualDataSO _visuals_data, float _size = 1f
          )
          {
               SuspectVisual new_suspect = GameObject.Instantiate(suspect_prefab, suspects_parent);
               if (_size < 1f)
               {
                    new_suspect.setUpSize(_size);
               }

               new_suspect.setUp(_suspect, _visuals_data, explanation_manager, _indent, get_case_snap);
               new_suspect.setUpCallbacks(controller_support.onSelectSuspect, controller_support.onDeselectSuspect,
                    this.openCodex);
               new_suspect.setUpCrossOutCallback(pen_manager.cycleSuspectCross);
               suspects.add(new_suspect, 1);
               explanation_manager.setUpFakeVisual(new_suspect);
               return new_suspect;
          }

          public void checkSnapshotForAnimations(CaseSnapshot _snapshot)
          {
               // Only occupants that implement IHaveAnimation are considered. Occupants with no
               // matching visual are skipped.
               List<RoleData> animated_roles = _snapshot.address_occupents.Values.Where(_a => _a is IHaveAnimation).toListSafe();
               if (animated_roles.Count <= 0)
               {
                    return;
               }

               foreach (RoleData occupent in animated_roles)
               {
                    SuspectVisual sus_v = suspects.Find(_s => _s.role_type == occupent.role);
                    if (sus_v != null)
                    {
                         sus_v.checkRoleAnimation(occupent as IHaveAnimation);
                    }
               }
          }

          public bool revealAllSuspects(HashSet<RoleData> _suspect_list, RoleVisualDataSO _visuals_data, EmptySlot _right_most)
          {
               // Compares against the count of non-indented visuals only, because indented ones
               // are hidden placeholders rather than real suspects.
               if (_suspect_list.Count == suspects.Count(_s => !_s.indented))
               {
                    // already added
                    return false;
               }

               bool from_empty = suspects.Count == 0;

               _suspect_list.forEach(_s => addSuspect(_s, _visuals_data));

               this.setUpSelectables(_right_most);

               // True only when the list went from empty to non-empty.
               return from_empty && suspects.Count != 0;
          }

          public bool checkAddSuspects(HashSet<RoleData> _suspect_list, RoleVisualDataSO _visuals_data, EmptySlot _right_most)
          {
               // Same logic as revealAllSuspects.
               if (_suspect_list.Count == suspects.Count(_s => !_s.indented))
               {
                    // already added
                    return false;
               }

               bool from_empty = suspects.Count == 0;

               _suspect_list.forEach(_s => addSuspect(_s, _visuals_data));

               this.setUpSelectables(_right_most);

               return from_empty && suspects.Count != 0;
          }

          void addSuspect(RoleData _suspect, RoleVisualDataSO _visuals_data)
          {
               // Skips roles that already have a visual. New ones are added unindented at full
               // size, without re-sorting.
               if (suspects.Exists(_s => _s.role_type == _suspect.role))
               {
                    // skip
                    return;
               }

               this.createSuspectVisual(_suspect, 0, _visuals_data);
               layout_group.forceUpdate(suspects.Count);
          }

          public void setUpSelectables(EmptySlot _rightmost_slot)
          {
               for (int i = 0; i < suspects.Count; i++)
               {
                    // Each visual points to the rightmost slot's selectable and to its neighbours.
                    // The first visual has no previous and the last has no next.
                    suspects[i].setUpSelectables(_rightmost_slot.getSelectable(), i == 0 ? null : suspects[i - 1].getSelectable(),
                         i == (suspects.Count - 1) ? null : suspects[i + 1].getSelectable());
               }
          }

          public void trySelectRole(Roles _role)
          {
               // Selects the first visual with this role; does nothing if there is none.
               foreach (SuspectVisual sus_v in suspects)
               {
                    if (sus_v.role_type == _role)
                    {
                         sus_v.getSelectable().Select();
                         return;
                    }
               }
          }

          public void openCodex(Roles _role)
          {
               // The snapshot is fetched when the codex opens, not when the callback was wired.
               codex_menu.openPage(_role, get_case_snap.Invoke().maybe(), true);
          }

          public void addSuspectLinesFromSave(Dictionary<Roles, ControllerSuspectLineTypes> _lines)
          {
               // Waits 1.35 seconds before applying the saved lines, then looks up each visual by
               // its role.
               _ = CoroutineLibrary.start(CoroutineLibrary.wait(1.35f, () =>
               {
                    foreach (KeyValuePair<Roles, ControllerSuspectLineTypes> lne in _lines)
                    {
                         pen_manager.toggleSuspectCross(suspects.Find(_s => _s.role_type == lne.Key), lne.Value);
                    }
               }), this);
          }

          public void setUpForSelection(Action<SuspectAbilityData> _callback)
          {
               // Each visual's override wraps the chosen role in a SuspectAbilityData for the
               // caller. resetNormalSelection restores the normal callbacks.
               this.suspects.ForEach(_s => _s.setUpOverrideCallback(_r => _callback(new SuspectAbilityData(_r))));
          }

          public void resetNormalSelection()
          {
               this.suspects.ForEach(_s => _s.resetCallback());
          }
     }
}
