using GaldeRex;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//Custom lead event settings
/*
    At the moment on only very rare occasions (Challenge mode at time of writing) is it
    ever important to alter the lead events (if they ever need altering)

    However some cases are pre-authored and would look very wrong if random lead events were added to them:
        -> When these stamps are added they also need double checking that what they
            pertain to will be present in the current case
            -> E.g. if 'TRANSPORTATION_INVOLVED' appers but there is no Car in play - this will be in error
*/
namespace Leads
{
    /// <summary>
    /// Per-case lead event settings: forced events keyed by int, vetoed event types, or a flag that
    /// drops stamps entirely. toSaveData and the string constructor round-trip it.
    /// </summary>
    public class CustomLeadOverrideSetting
    {
        [System.Serializable]
        private struct SettingsSave
        {
            /// <summary>
            /// JsonUtility cannot serialize Dictionary or HashSet, so this struct holds their
            /// serializable forms.
            /// </summary>
            public SerializableDictionary<int, LeadEventType> override_event;
            public List<LeadEventType> vetoed;

            public SettingsSave(Dictionary<int, LeadEventType> _events, HashSet<LeadEventType> _vetoed)
            {
                var _serialized_dict = _events.toSerializableDictionary();
                var _list = _vetoed.ToList();
                
                this.override_event = _serialized_dict;
                this.vetoed = _list;
            }
        }

        /// <summary>
        /// Saved in place of JSON when remove_stamps is set. The loading constructor checks for it
        /// before any parsing.
        /// </summary>
        private const string no_events_save_key = "SKIP";

        public bool remove_stamps = false;
        public Dictionary<int, LeadEventType> override_event = new Dictionary<int, LeadEventType>();
        public HashSet<LeadEventType> vetoed = new HashSet<LeadEventType>();

        public Maybe<AlternateModes.AlternateModeData> mode_data = new Maybe<AlternateModes.AlternateModeData>();

        public CustomLeadOverrideSetting() { }

        public CustomLeadOverrideSetting(string _save_data, Maybe<AlternateModes.AlternateModeData> _mode)
        {
            // The sentinel returns early, so override_event and vetoed stay empty and mode_data is
            // not taken from _mode.
            if (_save_data == no_events_save_key)
            {
                this.remove_stamps = true;
                return;
            }

            this.mode_data = _mode;

            //Load from save string
            try
            {
                var _settings_save = JsonUtility.FromJson<SettingsSave>(_save_data);

                override_event = _settings_save.override_event.unserialize();
                vetoed = _settings_save.vetoed.toHashSet();
            }
            catch (System.Exception e)
            {
                Debug.LogError(string.Format("Failed to load CustomLeadOverrideSetting!\nData: {0}\nError: {1}", _save_data, e));

                // A bad save string falls back to defaults: no stamp removal, no overrides, no
                // vetoes. mode_data keeps _mode.
                this.remove_stamps = false;
                this.override_event = new Dictionary<int, LeadEventType>();
                this.vetoed = new HashSet<LeadEventType>();
            }
        }

        public string toSaveData()
        {
            // remove_stamps wins; overrides and vetoes are not written in this case.
            if (this.remove_stamps)
                return no_events_save_key;

            return JsonUtility.ToJson(new SettingsSave(this.override_event, this.vetoed));
        }
    }
}
