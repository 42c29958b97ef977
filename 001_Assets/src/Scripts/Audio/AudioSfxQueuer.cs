using System;
using System.Collections.Generic;

namespace Audio
{
    /// <summary>
    /// Class for holding onto sfx to play at a later date.
    /// <para>
    /// A duplicate sfx will override an existing (for now) with the newest volume modifier.
    /// </para>
    /// <para>
    /// An sfx can be vetoed, preventing it from being queued.
    /// </para>
    /// </summary>
    public class AudioSfxQueuer
    {
        private Action<Sfx, float> play_sfx;
        private HashSet<Sfx> vetoed = new();
        private Dictionary<Sfx, float> to_play = new();
        
        public AudioSfxQueuer(Action<Sfx, float> _play_sfx)
        {
            play_sfx = _play_sfx;
        }

        public void addVeto(Sfx _sfx)
        {
            // A veto also drops an entry already queued, so the veto wins whichever call comes
            // first.
            if (to_play.ContainsKey(_sfx))
                to_play.Remove(_sfx);
            vetoed.Add(_sfx);
        }

        public void queueSfx(Sfx _sfx, float _volume_multi = 1f)
        {
            if (vetoed.Contains(_sfx))
                return;
            // Indexer assignment overwrites, so a duplicate keeps only the latest multiplier and
            // plays once.
            to_play[_sfx] = _volume_multi;
        }

        public void resetQueue()
        {
            // Discards queued sounds without playing them.
            to_play = new();
            vetoed = new();
        }

        public void playAndEmptyQueue()
        {
            foreach (var kv_pair in to_play)
            {
                play_sfx.Invoke(kv_pair.Key, kv_pair.Value);
            }
            // Vetoes last only until the next flush.
            to_play.Clear();
            vetoed.Clear();
        }
    }
}
