using UnityEngine;
using GaldeRex.Maybe;

public interface IHaveAnimation {
    /// <summary>
    /// The actions this role wants take place if queried.
    /// </summary>
    Maybe<RoleAnimations> play_animation_immediate { get; }
    bool stop_animation_immediate { get; }
    /// <summary>
    /// IMPLEMENT : Resets the wanted actions. Shouldn't reset to "Null", but to a sensible default (Eg "CLICK" for RoleAbility).
    /// </summary>
    void resetWantedAnimation();
    /// <summary>
    /// Nested, so it is referenced as IHaveAnimation.RoleAnimations.
    /// </summary>
    public enum RoleAnimations {
        JUDGE_SUSPECT_SHAKE
    }
}
