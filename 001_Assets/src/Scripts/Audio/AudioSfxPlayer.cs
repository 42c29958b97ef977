/*
 * Routes sound effects to FMOD one-shots scaled by the combined sfx and master volume. The Sfx
 * overloads look up an EventReference in the references asset and forward to the EventReference
 * overloads, which play nothing for an invalid reference. The constructor points the queuer at the
 * Sfx playSfx, so queued sounds later play through this same path.
 */
using FMODUnity;

namespace Audio
{
    /// <summary>
    /// This  class contains all the functions in this project that plays SFX - if anything needs 
    /// to play a sound effect, it should call a function in this class.
    /// </summary>
    public class AudioSfxPlayer
    {
        private AudioReferencesSO audio_references;

        public AudioSfxPlayer(AudioReferencesSO _ref)
        {
            audio_references = _ref;
            Queuer = new(playSfx);
        }

        /// <summary>
        /// Multiplies the two volume settings on every read, so a change applies to the next sound;
        /// for example 0.5 sfx and 0.8 master give 0.4.
        /// </summary>
        public float Volume_Sfx => SettingsHandler.sfx_volume * SettingsHandler.master_volume;
        public AudioSfxQueuer Queuer { get; private set; }

        // public functions -------------------------------------------------------------------------
        public void playSfx(Sfx _sfx, float _volume_multi = 1f)
        {
            playSfx(audio_references[_sfx], _volume_multi);
        }

        public void playSfx(EventReference _sfx, float _volume_multiplyer = 1f)
        {
            // An invalid reference returns here without calling FMOD.
            if (!AudioHelper.isReferenceValid(_sfx))
                return;
            AudioHelper.playOneShot(_sfx, Volume_Sfx * _volume_multiplyer);
        }

        public void playSfxWithParam(Sfx _sfx, string _param_key, float _param_value, float _volume_multiplyer = 1.0f, bool _ignore_seek_speed = true)
        {
            playSfxWithParam(audio_references[_sfx], _param_key, _param_value, _volume_multiplyer, _ignore_seek_speed);
        }

        public void playSfxWithParam(EventReference _sfx, string _param_key, float _param_value, float _volume_multiplyer = 1.0f, bool _ignore_seek_speed = true)
        {
            if (!AudioHelper.isReferenceValid(_sfx))
                return;
            AudioHelper.playOneShotWithParam(_sfx, _param_key, _param_value, Volume_Sfx * _volume_multiplyer, _ignore_seek_speed);
        }
    }
}
