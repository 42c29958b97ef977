/*
 * Region graph node that, when actioned, asks GameHandler to move to the "GameScene" scene. It
 * also maps the owning region graph's case type to that case's reward object and holds per-case
 * settings such as difficulty, classification ranges, board size and address size.
 */
using GaldeRex.Generic;
using GaldeRex.PropertyDrawers;
using GaldeRex.Serializable;
using System;
using UnityEngine;
using XNode;
namespace Nodes.Logic
{
    public class RegionCaseNode : RegionDataNodeBase
    {
        //Connections
        public RegionDataNodeBase enter;
        public RegionDataNodeBase exit;

        /// <summary>
        /// Difficulty fraction; the Range attribute limits it to 0–1 only in the inspector.
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        private float diff_01 = 0f;
        [SerializeField]
        private SerializableDictionary<RoleClassifications, MinMaxInt> custom_ratios;
        [SerializeField]
        private Vector2Int board_size = new(4, 4);
        [SerializeField]
        private MinMaxInt address_size = new(6, 12);



        protected override void doAction(RegionDataGraphNavigator _navigator)
        {
            GameHandler.instance.moveToScene("GameScene", false);
        }


        protected virtual CaseRatioBuilderData getRatioBuilder()
        {
            throw new NotImplementedException("Region nodes are deprecated!");
        }

        /// <summary>
        /// Picks the reward from the owning region graph's case_type. A case type without an arm
        /// throws ArgumentException, so each new CaseType value needs an arm here.
        /// </summary>
        protected virtual CaseReward getCaseReward()
        {
            return region_graph.case_type switch
            {
                CaseType.CLOCK => new ClockCaseReward(0, 1, false),
                CaseType.DOCKS => new DocksCaseReward(0, 1, false),
                CaseType.CASINO => new CasinoCaseReward(50, false),
                CaseType.BACK_ALLEYS => new BackAlleysCaseReward(0, 10, false),
                _ => throw new ArgumentException($"No function set up to create case reward for case type {region_graph.case_type}!")
            };
        }
    }
}
