/*
 * Reads the navigator's last actioned node as a sets-choice node and stores the two role-set
 * graphs and the role list it offers in set_choice. It then starts choiceOpeningAnim as a
 * coroutine through CoroutineLibrary, with this component as its host.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.String;
using Nodes.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RegionEvents
{
    public class RegionRoleSetChoiceEventManager : RegionEventBaseManager
    {
        [SerializeField] private RoleVisualDataSO roles_visual_data;

        [Header("References")]
        [SerializeField] private RoleSetChoiceManager choice_1;
        [SerializeField] private RoleSetChoiceManager choice_2;

        (RoleSetsGraph, RoleSetsGraph, List<Roles>) set_choice;
        public override void setUp(RegionDataGraphNavigator _navigator)
        {
            RegionSetsChoiceBaseNode set_node = _navigator.getLastActioned() as RegionSetsChoiceBaseNode;
            // A node of another type casts to null, so setup logs an error and returns before
            // set_choice is filled or the coroutine starts.
            if(set_node == null) {
                Debug.LogError("Last actionned role is not SetsRoleNode!!! This is not allowed!!!");
                return;
            }

            set_choice = set_node.getChoice(_navigator);

            CoroutineLibrary.start<RegionRoleSetChoiceEventManager>(choiceOpeningAnim(_navigator), this);
        }

        IEnumerator choiceOpeningAnim(RegionDataGraphNavigator _nav)
        {
            throw new NotImplementedException("REGION NODES ARE DEPRECATED!");
        }

        private void onChoiceSelect(List<Roles> _roles)
        {
        }
    }

}
