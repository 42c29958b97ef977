/*
 * Condition node for a role set graph. It checks how many of its configured roles are among the
 * roles currently in play, using one of three match rules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nodes.Logic
{
	public class RoleConditionNode : RoleSetsConditionNodeBase
    {
        public enum Match { NEED_AT_LEAST_ONE, NEED_ALL, NEED_ONLY_ONE }
        [SerializeField, NodeEnum]
        private Match match_type = Match.NEED_ALL;

        [SerializeField]
        private List<Roles> roles;


        public override bool isConditionMet(GameState _state, List<Roles> _current_roles)
        {
            switch (match_type)
            {
                case Match.NEED_AT_LEAST_ONE: return roles.Any(_r => _current_roles.Contains(_r));
                // True when no configured role is missing, so an empty role list always passes
                // this rule.
                case Match.NEED_ALL:          return !roles.Any(_r => !_current_roles.Contains(_r));
                case Match.NEED_ONLY_ONE:
                    {
                        int condition_count = 0;
                        for (int i = 0; i < roles.Count; i++)
                        {
                            if (_current_roles.Contains(roles[i]))
                            {
                                condition_count++;
                                // Stops as soon as a second match is found. Example: configured
                                // roles A, B, C with A and C in play fails at C, and A alone
                                // passes.
                                if (condition_count >= 2)
                                    return false;
                            }
                        }
                        return condition_count == 1;
                    }
            }
            UnityEngine.Debug.LogError($"No condition set in RoleConditionNode.isConditionMet for match type {match_type}!");
            return false;
        }
    }
}
