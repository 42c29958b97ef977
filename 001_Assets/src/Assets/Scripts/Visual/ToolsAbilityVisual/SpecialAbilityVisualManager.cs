/*
 * Collects targets for a special ability. setUpForSelection redirects one kind of input: the
 * suspect list, empty board slots, board locations or casino cards. Each pick is appended to
 * selected_special_data after an optional check by the ability user, and the method returns false
 * when nothing was set up. waitForSpecialAbilitySelection polls each frame until enough picks
 * arrive, then restores normal input and hands the list to the callback. cancelAbility restores
 * input without calling back, and setUpReferences must run before any selection is set up.
 */
using GaldeRex.Maybe;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Visual
{
    public class SpecialAbilityVisualManager : MonoBehaviour
    {
        private List<AbilityData> selected_special_data = new List<AbilityData>();

        #region references

        private WorldVisualManager world_visual_handler;
        private SuspectListVisualManager suspect_list_visual_handler;
        private BoardVisualManager board_manager;
        #endregion

        /// <summary>
        /// Records which input was redirected, so resetSelection undoes that same one.
        /// </summary>
        private SpecialAbilityType ability_type;

        #region setups

        public void setUpReferences(WorldVisualManager _region_visual, BoardVisualManager _board, SuspectListVisualManager _suspect_visuals)
        {
            world_visual_handler = _region_visual;
            board_manager = _board;
            suspect_list_visual_handler = _suspect_visuals;
        }

        public bool setUpForSelection(SpecialAbilityType _ability_type, IHaveSpecialAbility _ab_user)
        {
            ability_type = _ability_type;

            switch (_ability_type)
            {
                case SpecialAbilityType.NONE:
                    return false;
                case SpecialAbilityType.SUSPECT:
                    suspect_list_visual_handler.setUpForSelection((SuspectAbilityData _data) =>
                    {
                        // Only users that implement IHaveSpecialSpecificAbility can reject a pick.
                        // A rejected pick is not added, so the wait goes on.
                        if (_ab_user is IHaveSpecialSpecificAbility specific && !specific.validateSelectedSpecialData(_data)) return;

                        selected_special_data.Add(_data);
                    });
                    return true;
                case SpecialAbilityType.EMPTY_SLOT:
                    // Hover and unhover become no-ops so normal board hover does nothing during
                    // selection; a click records only the slot's grid position.
                    board_manager.overrideEmptySlotCallback((_e, _p) => { }, (_e, _p) => { }, (_e, _p) =>
                    {

                        EmptySlotAbilityData data = new EmptySlotAbilityData(_p);

                        if (_ab_user is IHaveSpecialSpecificAbility specific && !specific.validateSelectedSpecialData(data)) return;

                        selected_special_data.Add(data);
                    });
                    return true;
                case SpecialAbilityType.LOCATION:

                    board_manager.overrideLocationCallback((LocationAbilityData _data) =>
                    {
                        if (_ab_user is IHaveSpecialSpecificAbility specific && !specific.validateSelectedSpecialData(_data)) return;

                        selected_special_data.Add(_data);
                    });
                    return true;
                case SpecialAbilityType.CARD_ABILITY:

                    // Card selection needs the world manager to be a CasinoRegionWorldManager;
                    // otherwise it logs an error and reports that nothing was set up.
                    if (!(world_visual_handler is CasinoRegionWorldManager casino))
                    {
                        Debug.LogError("Can only use card ability in casino region!");
                        return false;
                    }

                    // Card picks are added without the validation the other types run.
                    casino.setUpCardsForSelection((CasinoCardAbilityData _data) =>
                    {
                        selected_special_data.Add(_data);
                    });
                    return true;
                default:
                    Debug.LogError($"Failed to set up selection! Nothing set up for special ability type {_ability_type}");
                    return false;
            }
        }

        private void resetSelection()
        {
            // NONE and any type not listed fall through, since nothing was redirected for them.
            switch (ability_type)
            {
                case SpecialAbilityType.SUSPECT:
                    suspect_list_visual_handler.resetNormalSelection();
                    break;
                case SpecialAbilityType.EMPTY_SLOT:
                    board_manager.resetEmptySlotCallbackOverride();
                    break;
                case SpecialAbilityType.LOCATION:
                    board_manager.resetLocationCallback();
                    break;
                case SpecialAbilityType.CARD_ABILITY:

                    if (!(world_visual_handler is CasinoRegionWorldManager casino))
                    {
                        break;
                    }

                    casino.resetCardSelections();

                    break;
            }
        }

        #endregion

        #region actions

        public IEnumerator waitForSpecialAbilitySelection(IHaveSpecialAbility _special_ability, Action<List<AbilityData>> _callback)
        {
            // The list is replaced here, so picks recorded before the coroutine starts are not
            // counted.
            selected_special_data = new List<AbilityData>();

            // Uses a less-than check, so reaching or passing numberTargets ends the wait; with
            // numberTargets 2, the second accepted pick releases it on the next frame.
            while (selected_special_data.Count < _special_ability.numberTargets)
            {
                yield return null;
            }

            resetSelection();
            
            _callback(selected_special_data);
        }

        public void cancelAbility(Maybe<IHaveAbility> _ability_user)
        {
            // If the user is missing or not an IHaveSpecialAbility, input is left as it is.
            if (!_ability_user.is_some || !(_ability_user.value is IHaveSpecialAbility)) return;

            resetSelection();
        }

        #endregion
    }
}
