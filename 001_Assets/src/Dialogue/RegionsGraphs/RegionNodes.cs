/*
 * Base types and concrete nodes for region graphs. RegionDataNodeBase drives navigation:
 * nextAction asks the current node for its successor, records it on the navigator, then runs the
 * successor's doAction. RegionSetsChoiceBaseNode supplies two random role sets plus the pool of
 * roles for a choice event. RegionStartNode holds the starting set pool, and RoleRemovalRegionNode
 * only stores settings that its getters expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;
using UnityEngine;
using XNode;
namespace Nodes.Logic
{
    #region Base Nodes
    public abstract class RegionDataNodeBase : NodeBase
    {
        #region Helper Properties
        /// <summary>
        /// Null when the node sits in a graph that is not a RegionDataGraph, because of the as
        /// cast.
        /// </summary>
        public RegionDataGraph region_graph => graph as RegionDataGraph;

        #endregion

        #region Execution
        /// <summary>
        /// Returns false without touching the navigator when there is no successor. Otherwise the
        /// successor is recorded as last actioned before its doAction runs, so doAction already
        /// sees it as the current node.
        /// </summary>
        public bool nextAction(RegionDataGraphNavigator _navigator)
        {
            Maybe<RegionDataNodeBase> _next = fetchNext(_navigator);
            if (!_next.is_some)
                return false;
            _navigator.setLastActioned(_next.value);
            _next.value.doAction(_navigator);
            return true;
        }
        /// <summary>
        /// The default successor is whatever is connected to the output port named "exit"; the
        /// result is empty when nothing is connected.
        /// </summary>
        public virtual Maybe<RegionDataNodeBase> fetchNext(RegionDataGraphNavigator _navigator)
        {
            return this.tryGetOutputValue<RegionDataNodeBase>("exit");
        }
        protected abstract void doAction(RegionDataGraphNavigator _navigator);
        
        #endregion
    }
    public abstract class RegionSetsChoiceBaseNode : RegionDataNodeBase, INodeRoleSets
    {
        //Connections
        public RegionDataNodeBase enter;
        public RegionDataNodeBase exit;


        protected abstract List<RoleSetsGraph> getPotentialGraphs(RegionDataGraphNavigator _navigator);
        protected abstract List<Roles> getAllowedRandomRoles(RegionDataGraphNavigator _navigator);
        public abstract bool canRoleAppear(Roles _role);



        protected override void doAction(RegionDataGraphNavigator _navigator)
        {
            //Dont actually need to do anythign here
        }

        //Get the inputs for the event scene
        public virtual (RoleSetsGraph, RoleSetsGraph, List<Roles>) getChoice(RegionDataGraphNavigator _navigator)
        {
            // Draws from the candidates with the navigator's random source, so the choice depends
            // on that shared state rather than on a fresh generator.
            List<RoleSetsGraph> _potential = getPotentialGraphs(_navigator);
            // Fewer than two candidates throws ArgumentException; for example, a single allowed
            // set gives a message reporting 1 choice.
            if (_potential.Count < 2)
                throw new ArgumentException($"Cannot set up event scene with choice as not enough role sets are allowed!!! Only {_potential.Count} choices available!");
            List<RoleSetsGraph> _chosen = _potential.getRandomElementsFromList(_navigator.random, 2);
            return (_chosen[0], _chosen[1], getAllowedRandomRoles(_navigator));
        }
    }
    #endregion
    #region Specific Nodes
    #region Start
    public class RegionStartNode : RegionDataNodeBase
    {
        //Connections
        public RegionDataNodeBase exit;


        /// <summary>
        /// Used both for picking the opening set and by RegionDataGraph.canRoleAppear to check role
        /// membership.
        /// </summary>
        [SerializeField]
        private List<RoleSetsGraph> starting_set_pool;

        //Choose a random set from the starting pool
        public RoleSetsGraph getStartingSet(System.Random _rng)
        {
            return starting_set_pool.getRandomElementFromList(_rng);
        }
        /// <summary>
        /// Returns the serialized list itself, so changes made by a caller persist on the node.
        /// </summary>
        public List<RoleSetsGraph> getAllStartingSets()
        {
            return starting_set_pool;
        }
        //Never should be called really
        protected override void doAction(RegionDataGraphNavigator _navigator)
        {
            // If reached, it logs the error and then still advances to the following node, so
            // navigation continues.
            Debug.LogError("Start node has no action, this function shouldn't be called.");
            nextAction(_navigator);
        }
    }
    #endregion
    #region Choice
    public class SimpleRegionSetsChoiceNode : RegionSetsChoiceBaseNode
    {
        [SerializeField]
        private List<RoleSetsGraph> possible_choices;

        protected override List<RoleSetsGraph> getPotentialGraphs(RegionDataGraphNavigator _navigator)
        {
            throw new NotImplementedException("Region nodes are deprecated!");
        }
        protected override List<Roles> getAllowedRandomRoles(RegionDataGraphNavigator _navigator)
        {
            // Union of the roles across every possible choice; the HashSet drops duplicates.
            return possible_choices.Aggregate(new HashSet<Roles>(), (_a, _c) => _a.addRange(_c.getSetRoles())).ToList();
        }
        public override bool canRoleAppear(Roles _role)
        {
            // True if any listed set contains the role; an empty list gives false.
            return possible_choices.Any(_c => _c.getSetRoles().Contains(_role));
        }
    }
    #endregion
    #region Event
    public class RoleRemovalRegionNode : RegionDataNodeBase, INodeRegionEvent
    {
        //Connections
        public RegionDataNodeBase enter;
        public RegionDataNodeBase exit;

        [SerializeField]
        private int removing = 1;
        [SerializeField]
        private int choice = 5;
        /// <summary>
        /// Defaults to vetoing only TRAITOR. getVetoedClasses returns this same list, so edits made
        /// by callers stay on the node.
        /// </summary>
        [SerializeField]
        private List<RoleClassifications> vetoed_classes = new List<RoleClassifications>() { RoleClassifications.TRAITOR };

        public int getRemoving()
        {
            return removing;
        }
        public int getChoice()
        {
            return choice;
        }
        public List<RoleClassifications> getVetoedClasses()
        {
            return vetoed_classes;
        }

        /// <summary>
        /// Nothing runs here; the event reads removing, choice and the vetoed classes through the
        /// getters.
        /// </summary>
        protected override void doAction(RegionDataGraphNavigator _navigator)
        {
            return;
        }
    }
    #endregion
    #endregion
}
