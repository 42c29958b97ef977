/*
 * A persistent singleton MonoBehaviour that builds and owns the music, atmosphere, sfx and
 * cutscene players and exposes them through static properties. It also loads FMOD banks and
 * unloads them immediately or after a delay. Awake must have run before any static accessor is
 * used, since every accessor reads instance. Loading a bank cancels any pending delayed unload of
 * that bank, so a bank queued for unload and then loaded again stays loaded.
 */
using FMOD.Studio;
using FMODUnity;
using GaldeRex.Coroutines;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
    public class AudioHandler : MonoBehaviour
    {
        [SerializeField] private AudioReferencesSO audio_references;

        /// <summary>
        /// Holds at most one pending delayed-unload coroutine per bank; each entry removes itself
        /// once its unload has run.
        /// </summary>
        private Dictionary<AudioBanks, Coroutine> unload_queue = new Dictionary<AudioBanks, Coroutine>();

        AudioMusicPlayer m_music_player;
        AudioAtmoPlayer m_atmo_player;
        AudioSfxPlayer m_sfx_player;
        AudioCutscenePlayer m_cutscene_player;

        public static AudioHandler instance { get; private set; }

        private void Awake()
        {
            // A later handler destroys its own GameObject, so the first one survives scene loads
            // as the only instance.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            instance = this;

            // Players are built only on the surviving instance.
            setUp();
        }

        public static AudioMusicPlayer Music { get => instance.m_music_player; }
        public static AudioAtmoPlayer Atmo { get => instance.m_atmo_player; }
        public static AudioSfxPlayer Sfx { get => instance.m_sfx_player; }
        public static AudioCutscenePlayer Cutscene { get => instance.m_cutscene_player; }

        public bool allBanksLoaded { get => RuntimeManager.HaveAllBanksLoaded; }

        private void setUp()
        {
            m_music_player = new AudioMusicPlayer(this, audio_references);
            m_atmo_player = new AudioAtmoPlayer(this, audio_references);
            m_sfx_player = new AudioSfxPlayer(audio_references);

            m_cutscene_player = new AudioCutscenePlayer();
        }

        /// <summary>
        /// Calling again for a bank that is already queued cancels its old timer and starts a new
        /// one, so the delay counts from the latest call. When the wait ends, the bank is unloaded
        /// and its queue entry is removed.
        /// </summary>
        public void queueUnloadBanks(float _time, params AudioBanks[] _banks)
        {
            foreach (var _bk in _banks)
            {
                if (unload_queue.ContainsKey(_bk))
                    StopCoroutine(unload_queue[_bk]);

                unload_queue[_bk] = CoroutineLibrary.start<AudioHandler>(CoroutineLibrary
                    .wait(_time, () => unloadBanks(_bk))
                    .addCallback(() => unload_queue.Remove(_bk)), this);
            }
        }
        public void unloadBanks(params AudioBanks[] _banks)
        {
            foreach (var _bank in _banks)
                RuntimeManager.UnloadBank(getBankName(_bank));
        }
        public void loadBanks(params AudioBanks[] _banks)
        {
            checkUnloadQueue(_banks);
            foreach (var _bank in _banks)
            {
                string bank_name = getBankName(_bank);
                if (!RuntimeManager.HasBankLoaded(bank_name))
                    RuntimeManager.LoadBank(bank_name);
            }
        }
        /// <summary>
        /// True when no bank in the list is unloaded, so an empty list gives true.
        /// </summary>
        public bool haveBanksLoaded(List<AudioBanks> _bank) => !_bank.Exists(_b => !isBankLoaded(_b));
        public bool isBankLoaded(AudioBanks _bank) => RuntimeManager.HasBankLoaded(getBankName(_bank));
        private void checkUnloadQueue(params AudioBanks[] _banks)
        {
            foreach (var _bank in _banks)
            {
                if (unload_queue.ContainsKey(_bank))
                {
                    StopCoroutine(unload_queue[_bank]);
                    unload_queue.Remove(_bank);
                }
            }
        }

        /// <summary>
        /// Only ATMOSPHERE and MASTER have names. Any other value throws ArgumentException, which
        /// also aborts loadBanks or unloadBanks partway through their array.
        /// </summary>
        public static string getBankName(AudioBanks _bank)
        {
            return _bank switch
            {
                AudioBanks.ATMOSPHERE => "Atmospheres",
                AudioBanks.MASTER => "Master",
                _ => throw new ArgumentException($"No bank name set up for bank {_bank}!"),
            };
        }

        public void setGlobalParameter(GlobalParams _param, float _value) => setGlobalParameter(_param.toFmodParamName(), _value);
        public void setGlobalParameter(string _param, float _value) => RuntimeManager.StudioSystem.setParameterByName(_param, _value);

        /// <summary>
        /// Refreshes music and atmospheres only; the sfx and cutscene players are not touched here.
        /// </summary>
        public void changeVolumes()
        {
            m_music_player.refreshVolume();
            m_atmo_player.refreshVolume();
        }
    }
}
