/*
 * Office-only mode that gives a budget of 240 in-game hours across consecutive clock cases and
 * counts how many evil roles end up arrested or dead. Through the IMessWithCases hooks,
 * onCaseStart records the hours left when a case begins. Each interaction then recomputes the
 * hours remaining from the clock case's elapsed hours. onCaseEnd adds the evil count and copies
 * the reputation. toSave and the string constructor carry the four counters between sessions, and
 * the best arrested count is kept as the highscore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Generic;
using Leads;
using Save;
using Localisation;
using Visual;
using Random = System.Random;


namespace AlternateModes {
    

    public class CountdownAMD : AlternateModeData, IMessWithCases, IModeWithData {
        
        private const int starting_hours = 240;

        /// <summary>
        /// Hours left when the current case began; time passed in a case is measured against this.
        /// </summary>
        private int starting_case_hours;
        private int hours_remaining;

        private int evils_arrested;
        private int reputation;
        

        public override AlternateModeTypes mode_type => AlternateModeTypes.COUNTDOWN;


        public CountdownAMD() {
            starting_case_hours = starting_hours;
            hours_remaining = starting_hours;
            evils_arrested = 0;
        }

        /// <summary>
        /// Expects "hours_remaining,starting_case_hours,evils_arrested,reputation", the order
        /// toSave writes, e.g. "210,240,3,5". A parse failure or a missing part logs the error and
        /// falls back to a fresh run with reputation 5.
        /// </summary>
        public CountdownAMD(string _save) {
            try {
                string[] parts = _save.Split(',');
                hours_remaining = int.Parse(parts[0]);
                starting_case_hours = int.Parse(parts[1]);
                evils_arrested = int.Parse(parts[2]);
                reputation = int.Parse(parts[3]);
            } 
            catch (Exception e) {
                UnityEngine.Debug.LogError($"Loading {mode_type} failed!\nSave: {_save}\nError: {e}");
                hours_remaining = starting_hours;
                starting_case_hours = starting_hours;
                evils_arrested = 0;
                reputation = 5;
            }
        }

        protected override string english_name => "Countdown";

        protected override string english_description => $"How many {TextHelper.evilRoles} can you {TextHelper.toString(Keywords.ARREST)} or {TextHelper.toString(Keywords.KILL)} in {starting_hours} hours?";

        public override string getExtraDescription(Regions _region, AlternateModeStatsData _stats) {
            if (_stats.data == "") { return ""; }
            int highsc = int.Parse(_stats.data);
            return highscoreLocalised(arrestedLocalised(highsc.ToString()));
        }

        public override List<Regions> getAvailableRegions() => new List<Regions>() {
            Regions.OFFICE,
        };


        public override void startMode(Regions _region, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng) {
            // Uses no progression manager; the lead is an office lead with a 4x4 board, difficulty
            // 0.2 to 1 and length 10.
            Lead lead = createBasicLead(Regions.OFFICE, _regions_data, _progression.using_tier, new UnityEngine.Vector2Int(4, 4), new MinMaxFloat(.2f, 1f), 10, _rng);
            GameHandler.instance.startMode(this, lead, new Maybe<LeadProgressionManager>());
        }
        
        public override void onModeCompleted(GameState _state, bool _success) {
            // Runs on success and failure alike; the stored highscore is replaced only when
            // evils_arrested is higher or the stored value does not parse.
            GameHandler.StatsData.onAltModeFinished(mode_type, Regions.OFFICE, _c => int.TryParse(_c, out int highscore) ? (evils_arrested <= highscore ? _c : evils_arrested.ToString()) : evils_arrested.ToString());
        }


        public void onCaseStart(Case _case, GameVisualManager _world) {
            // Snapshot that onInteraction subtracts from.
            starting_case_hours = hours_remaining;
        }

        public void onInteraction(Case _case, GameVisualManager _world) {
            // Non-clock cases are logged and leave all counters unchanged.
            if (!(_case is ClockCase clock_case)) {
                UnityEngine.Debug.LogError($"Countdown Alternate Mode requires clock cases. Renewing board of a {_case.case_type} case is not allowed!");
                return;
            }

            // E.g. a case that began with 210 hours and has 30 true hours passed leaves 180.
            hours_remaining = starting_case_hours - clock_case.getTrueHoursPassed();
            // Once the budget is spent, reputation is forced to 0.
            if (hours_remaining <= 0) {
                clock_case.setReputationExternally(0, "");
            }
        }

        public void onCaseEnd(Case _case, CaseSnapshot _snap, bool _solved) {
            if (!(_case is ClockCase clock_case)) {
                UnityEngine.Debug.LogError($"Countdown Alternate Mode requires clock cases. Ending a {_case.case_type} case is not allowed!");
                return;
            }

            // Counts by true alignment, not visual alignment, across all arrested or dead roles on
            // the final board.
            evils_arrested += CaseHelper.getAllArrestedOrDeadRoles(_snap.board).Count(_r => _r.getTrueAlignment() == Alignments.EVIL);
            reputation = clock_case.reputation;
        }

        public string toSave() => $"{hours_remaining},{starting_case_hours},{evils_arrested},{reputation}";
    }

}
