/*
 * A targeted role ability, with a self-target flag and per-candidate validation.
 */
using UnityEngine;
using GaldeRex.Maybe;

public interface IHaveRoleAbility : IHaveAbility
{
    bool allowSelfTarget { get; }
    bool validateTarget(RoleData _roll_candidate);
}
