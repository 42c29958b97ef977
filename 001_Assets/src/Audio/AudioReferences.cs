/*
 * A ScriptableObject asset that maps Music, Sfx and Atmo enum values to FMOD event references. The
 * mappings are assigned in the inspector and read through one indexer per enum type.
 */
using FMODUnity;
using GaldeRex.Serializable;
using UnityEngine;

namespace Audio {
  [CreateAssetMenu(menuName = "ScriptableObject/Audio/Audio References")]
  public class AudioReferencesSO : ScriptableObject {
    [SerializeField] private SerializableDictionary<Music, EventReference> music_references;

    [SerializeField] private SerializableDictionary<Sfx, EventReference> sfx_references;
    [SerializeField] private SerializableDictionary<Atmo, EventReference> atmo_references;

    /// <summary>
    /// The players call these indexers with an enum value and pass the returned reference on to
    /// FMOD.
    /// </summary>
    public EventReference this[Music _music] { get => music_references[_music]; }

    public EventReference this[Sfx _sfx] { get => sfx_references[_sfx]; }

    public EventReference this[Atmo _atmo] { get => atmo_references[_atmo]; }
  }
}
