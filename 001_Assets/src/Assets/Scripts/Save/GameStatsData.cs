/*
 * Keeps player-wide progress across runs: saved run snapshots, discovered roles and locations,
 * played case quirks, prime suspects beaten, finished tutorials and per-alternate-mode results. A
 * finished run enters through addRun, which turns RunStats into a StatsSaveData snapshot. That
 * snapshot nests one LeadStatsSaveData per lead, each holding a CaseStatsSaveData. Combined sums
 * every stored run on first read and is then kept current by addRun instead of being rebuilt.
 * CaseStatsSaveData.load goes the other way, rebuilding a region-specific CaseStats subclass from
 * saved data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using GaldeRex.Serializable;

namespace Save {
    [Serializable]
    public class GameStatsData {
        /// <summary>
        /// Last run handed to addRun, used to drop a repeated call with a value equal to it by ==;
        /// resetPreviousRun empties it, so the next addRun is always stored.
        /// </summary>
        public Maybe<GameStats.RunStats> previous_run { get; private set; } = new Maybe<GameStats.RunStats>();
        /// <summary>
        /// Cache behind Combined; it stays empty until Combined is first read.
        /// </summary>
        Maybe<GameStats.RunStats> m_combined_stats = new Maybe<GameStats.RunStats>();

        public List<Tutorial.Tutorials> tutorials_played = new List<Tutorial.Tutorials>();

        /// <summary>
        /// One entry per recorded run, in the order addRun received them; Combined is derived from
        /// this list.
        /// </summary>
        public List<StatsSaveData> run_stats = new List<StatsSaveData>();
        public List<Roles> roles_discovered = new List<Roles>();
        public List<LocationTypes> location_discovered = new List<LocationTypes>();
        public List<CaseQuirks> played_case_quirks = new List<CaseQuirks>();
        public List<Roles> prime_suspects_won = new List<Roles>();

        /// <summary>
        /// Holds the latest result per alternate mode; onAltModeFinished replaces any earlier entry
        /// for the same mode.
        /// </summary>
        public SerializableDictionary<AlternateModes.AlternateModeTypes, AlternateModes.AlternateModeStatsData>
            alt_modes_stats = new SerializableDictionary<AlternateModes.AlternateModeTypes, AlternateModes.AlternateModeStatsData>();

        public GameStats.RunStats Combined {
            get {
                // Built lazily: the first read sums run_stats, and later reads return the same
                // cached object, which addRun then updates in place.
                if (!m_combined_stats.is_some) {
                    m_combined_stats = calculateCombinedStats().maybe();
                }
                return m_combined_stats.value;
            }
        }

        GameStats.RunStats calculateCombinedStats() {
            // Starts from an empty RunStats tagged Regions.NONE, since the total belongs to no
            // single region; with no stored runs this empty total is the result.
            var all_stats = new GameStats.RunStats(Regions.NONE);
            run_stats.ForEach(_s => {
                all_stats.addStats(_s);
            });
            return all_stats;
        }

        public void addRun(GameStats.RunStats _stats) {
            // Only the most recent run is compared, so a repeat of an older run is still appended.
            if (previous_run.is_some && (_stats == previous_run.value)) {
                return;
            }
            var data = new StatsSaveData(_stats);
            run_stats.Add(data);
            previous_run = _stats.maybe();

            // Folds the new run into the cache only if the cache already exists. Otherwise the
            // first read of Combined sums run_stats, which already holds this run, and adding it
            // here as well would count it twice.
            if (m_combined_stats.is_some) {
                Combined.addStats(data);
            }
        }

        public void addPrimeSuspects(List<Roles> _roles) {
            // Each role is added at most once, so passing [A, A, B] leaves prime_suspects_won
            // holding A and B.
            _roles.ForEach(_r => {
                prime_suspects_won.addIfNotDuplicate(_r);
            });
        }

        public bool hasWonWithSuspect(Roles _role) {
            return prime_suspects_won.Contains(_role);
        }

        public void addCaseQuirks(List<Quirks.CaseQuirkData> _quirks) {
            // Only each quirk's type is kept, and it goes through addCaseQuirk's duplicate check.
            _quirks.ForEach(_q => {
                addCaseQuirk(_q.quirk_type);
            });
        }

        public void addCaseQuirk(CaseQuirks _quirk) {
            if (played_case_quirks.Contains(_quirk)) {
                return;
            }
            played_case_quirks.Add(_quirk);
        }

        public void addDiscoveredRolesAndLocations(HashSet<Roles> _roles, HashSet<LocationTypes> _locations) {
            addDiscoveredRoles(_roles);
            addDiscoveredLocations(_locations);
        }

        public void addDiscoveredRoles(HashSet<Roles> _roles) {
            // Routes each role through addDiscoveredRole, so roles already known are skipped.
            _roles.forEach(addDiscoveredRole);
        }

        public void addDiscoveredRole(Roles _role) {
            if (roles_discovered.Contains(_role)) {
                return;
            }
            roles_discovered.Add(_role);
        }

        public void addDiscoveredLocations(HashSet<LocationTypes> _locations) {
            _locations.forEach(addDiscoveredLocation);
        }

        public void addDiscoveredLocation(LocationTypes _location) {
            if (location_discovered.Contains(_location)) {
                return;
            }
            location_discovered.Add(_location);
        }

        public void resetPreviousRun() {
            previous_run = new Maybe<GameStats.RunStats>();
        }

        public bool playedTutorial(Tutorial.Tutorials _tuto) {
            return tutorials_played.Contains(_tuto);
        }

        public void finishTutorial(Tutorial.Tutorials _tuto) {
            tutorials_played.addIfNotDuplicate(_tuto);
        }

        /// <summary>
        /// Tries the COMPLETE_ALT_MODE achievement on every finish, not only the first one.
        /// </summary>
        public void onAltModeFinished(AlternateModes.AlternateModeTypes _mode , Regions _region) {
            alt_modes_stats[_mode] = new AlternateModes.AlternateModeStatsData(_region);
            SteamHelper.tryAchieve(Achiements.COMPLETE_ALT_MODE);
        }

        public void onAltModeFinished(
            AlternateModes.AlternateModeTypes _mode ,
            Regions _region ,
            Func<String, String> _override_data) {
            // Same as the overload above, but also hands _override_data to the
            // AlternateModeStatsData constructor.
            alt_modes_stats[_mode] = new AlternateModes.AlternateModeStatsData(_region,_override_data);
            SteamHelper.tryAchieve(Achiements.COMPLETE_ALT_MODE);
        }
    }

    /// <summary>
    /// Serializable snapshot of one run: its region, whether it was won, one LeadStatsSaveData per
    /// lead and, if present, the lead in progress.
    /// </summary>
    [Serializable]
    public class StatsSaveData {
        public Regions region;
        public bool run_won;
        public List<LeadStatsSaveData> lead_stats;

        public Maybe<LeadStatsSaveData> current_stats;

        public StatsSaveData(GameStats.RunStats _stats) {
            region = _stats.run_region;
            run_won = _stats.run_won;
            lead_stats = _stats.lead_stats.Select(_l => new LeadStatsSaveData(_l)).ToList();
            // fmap converts the current lead only when there is one, so current_stats stays empty
            // for a run with no current lead.
            current_stats = _stats.current_lead.fmap(_s => new LeadStatsSaveData(_s));
        }

        /// <summary>
        /// Leaves every field at its default; StatsSaveDatav0_4_23.convertNewer uses this
        /// constructor and sets only run_won.
        /// </summary>
        public StatsSaveData() {
        }
    }

    [Serializable]
    public class LeadStatsSaveData {
        public CaseType case_type;
        public float play_time;
        public bool lead_completed;
        public int cases_attempted;
        public int cases_solved;
        public int cases_flawless;

        public CaseStatsSaveData combined_case_stats;

        public LeadStatsSaveData(GameStats.LeadStats _stats) {
            case_type = _stats.case_type;
            play_time = _stats.play_time;
            lead_completed = _stats.lead_completed;
            cases_attempted = _stats.cases_attempted;
            cases_solved = _stats.cases_solved;
            cases_flawless = _stats.cases_flawless;
            // Nests the lead's combined case stats as their own serializable record.
            combined_case_stats = new CaseStatsSaveData(_stats.combined_case_stats);
        }
    }

    [Serializable]
    public class CaseStatsSaveData {
        public string region_data;
        public SerializableDictionary<Roles, int> investigated = new SerializableDictionary<Roles, int>();
        public SerializableDictionary<Roles, int> arrested = new SerializableDictionary<Roles, int>();
        public SerializableDictionary<Alignments, int> arrested_align = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Roles, int> died = new SerializableDictionary<Roles, int>();
        public SerializableDictionary<Alignments, int> died_align = new SerializableDictionary<Alignments, int>();
        public SerializableDictionary<Roles, int> ability_used = new SerializableDictionary<Roles, int>();

        /// <summary>
        /// Each dictionary becomes a SerializableDictionary so it can be saved. Region-specific
        /// stats travel only in region_data, the string returned by getRegionSaveData.
        /// </summary>
        public CaseStatsSaveData(GameStats.CaseStats _stats) {
            investigated = _stats.investigated.makeSerializable();
            arrested = _stats.arrested.makeSerializable();
            arrested_align = _stats.arrested_align.makeSerializable();
            died = _stats.died.makeSerializable();
            died_align = _stats.died_align.makeSerializable();
            ability_used = _stats.ability_used.makeSerializable();

            region_data = _stats.getRegionSaveData();
        }

        /// <summary>
        /// Picks the CaseStats subclass by case type and hands it the saved data. For example,
        /// CaseType.DOCKS yields DocksCaseStats and CaseType.CLOCK yields OfficeCaseStats. Any case
        /// type without a branch here throws ArgumentException, so a new case type needs its own
        /// branch.
        /// </summary>
        public static GameStats.CaseStats load(CaseStatsSaveData _save, CaseType _case_type) {
            switch (_case_type) {
                case CaseType.CLOCK:
                    return new GameStats.OfficeCaseStats(_save);
                case CaseType.DOCKS:
                    return new GameStats.DocksCaseStats(_save);
                case CaseType.BACK_ALLEYS:
                    return new GameStats.BackAlleyCaseStats(_save);
                case CaseType.CASINO:
                    return new GameStats.CasinoCaseStats(_save);
                default:
                    throw new ArgumentException($"No loading function set up for case type {_case_type}");
            }
        }
    }
}
