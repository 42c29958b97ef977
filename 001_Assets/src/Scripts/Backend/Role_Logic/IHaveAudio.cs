using UnityEngine;
using GaldeRex.Maybe;

/// <summary>
/// Sfx is named through the Audio namespace, as this file has no using for it.
/// </summary>
public interface IHaveAudio {
    /// <summary>
    /// The actions this role wants take place if queried.
    /// </summary>
    Maybe<Audio.Sfx>   play_sfx_immidiate { get; }
    /// <summary>
    /// IMPLEMENT : Resets the wanted actions. Shouldn't reset to "Null", but to a sensible default (Eg "CLICK" for RoleAbility).
    /// </summary>
    void resetWantedSfx();
}
