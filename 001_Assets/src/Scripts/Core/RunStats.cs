/*
 * Tracks statistics for one run as a list of finished per-lead records plus an optional lead in
 * progress. startLead opens a LeadStats, onCaseEnd folds each case's counts and stats into it, and
 * onLeadEnd stops the play timer and moves the record into the list. The timer methods add real
 * elapsed time to the open lead. Run-wide totals are re-summed over finished leads on each read,
 * except combined_stats, which is cached and cleared whenever the leads change. Both classes can
 * be rebuilt from save data.
 */
namespace GameStats 
{
    using UnityEngine;
    using GaldeRex.Maybe;
    using System.Collections.Generic;
    using System.Linq;

    public class RunStats
    {
        public Regions run_region;
        public bool run_won;
        public List<LeadStats> lead_stats;
        /// <summary>
        /// Sums finished leads only, so time on the open lead is not counted until onLeadEnd.
        /// </summary>
        public float play_time { get => lead_stats.Aggregate(0f, (float _a, LeadStats _l) => _a + _l.play_time); }

        public Maybe<LeadStats> current_lead = new();

        public int cases_attempted_all { get => lead_stats.Aggregate(0, (int _a, LeadStats _l) => _a + _l.cases_attempted); }
        /// <summary>
        /// Counts only leads of the given type: leads CLOCK 3, CASINO 2, CLOCK 1 attempted give 4
        /// for CLOCK.
        /// </summary>
        public int getCasesAttempted(CaseType _type) => lead_stats.Aggregate(0, (int _a, LeadStats _l) => _a + (_l.case_type == _type ? _l.cases_attempted : 0));

        public int cases_solved_all { get => lead_stats.Aggregate(0, (int _a, LeadStats _l) => _a + _l.cases_solved); }
        public int getCasesSolved(CaseType _type) => lead_stats.Aggregate(0, (int _a, LeadStats _l) => _a + (_l.case_type == _type ? _l.cases_solved : 0));

        public int cases_flawless_all { get => lead_stats.Aggregate(0, (int _a, LeadStats _l) => _a + _l.cases_flawless); }
        public int getCasesFlawless(CaseType _type) => lead_stats.Aggregate(0, (int _a, LeadStats _l) => _a + (_l.case_type == _type ? _l.cases_flawless : 0));

        private Maybe<CombinedCaseStats> m_combined_stats = new();
        /// <summary>
        /// Built on first read by folding each finished lead's stats into a fresh
        /// CombinedCaseStats, then reused until a change clears m_combined_stats.
        /// </summary>
        public CombinedCaseStats combined_stats { get
            {
                if (!m_combined_stats.is_some)
                    m_combined_stats = lead_stats.Aggregate(new CombinedCaseStats(), (_a, _l) => _a.addStats(_l.combined_case_stats) as CombinedCaseStats).maybe();
                return m_combined_stats.value;
            }
        }

        /// <summary>
        /// CLOCK leads map to OfficeCaseStats; leads of another type, or whose stats are not of the
        /// matching class, are skipped, so with no match the result is a fresh empty object. The
        /// three getters below follow the same pattern.
        /// </summary>
        public OfficeCaseStats office_stats { get => lead_stats.Aggregate(
            new OfficeCaseStats(), (_a, _l) => (_l.case_type == CaseType.CLOCK ? _l.combined_case_stats as OfficeCaseStats : null) is OfficeCaseStats o ? _a.addStats(o) as OfficeCaseStats : _a);
        }
        public CasinoCaseStats casino_stats { get => lead_stats.Aggregate(
            new CasinoCaseStats(), (_a, _l) => (_l.case_type == CaseType.CASINO ? _l.combined_case_stats as CasinoCaseStats : null) is CasinoCaseStats c ? _a.addStats(c) as CasinoCaseStats : _a);
        }
        public DocksCaseStats docks_stats { get => lead_stats.Aggregate(
            new DocksCaseStats(), (_a, _l) => (_l.case_type == CaseType.DOCKS ? _l.combined_case_stats as DocksCaseStats : null) is DocksCaseStats c ? _a.addStats(c) as DocksCaseStats : _a);
        }
        public BackAlleyCaseStats back_alley_stats { get => lead_stats.Aggregate(
            new BackAlleyCaseStats(), (_a, _l) => (_l.case_type == CaseType.BACK_ALLEYS ? _l.combined_case_stats as BackAlleyCaseStats : null) is BackAlleyCaseStats c ? _a.addStats(c) as BackAlleyCaseStats : _a);
        }

        /// <summary>
        /// Any case type without a getter here throws instead of returning empty stats.
        /// </summary>
        public CaseStats getCaseStats(CaseType _type) => _type switch {
            CaseType.CLOCK => office_stats,
            CaseType.CASINO => casino_stats,
            CaseType.DOCKS => docks_stats,
            CaseType.BACK_ALLEYS => back_alley_stats,
            _ => throw new System.ArgumentException(string.Format("No case stats getter set up for case type {0}!", _type)),
        };

        public RunStats(Regions _run_region) {
            run_region = _run_region;
            run_won = false;
            lead_stats = new();
            m_combined_stats = new();
            current_lead = new();
        }

        public RunStats(Save.StatsSaveData _save) {
            run_region = _save.region;
            run_won = _save.run_won;
            lead_stats = _save.lead_stats.Select(_s => new LeadStats(_s)).ToList();
            // The open lead is restored only if the save holds current stats.
            current_lead = _save.current_stats.fmap(_s => new LeadStats(_s));
        }

        public void onCaseEnd(CaseStats _stats, CaseType _type, bool _success, bool _flawless) {
            // A case with no open lead, or of a different type, is logged and dropped without
            // touching any counts.
            if (!current_lead.is_some) {
                Debug.LogError("Finished case while not in lead? No current lead stats set up!");
                return;
            }
            if (current_lead.value.case_type != _type) {
                Debug.LogError(string.Format("Finished case of type {0} but current lead is of type {1}! This disrepency is not allowed!", _type, current_lead.value.case_type));
                return;
            }

            // Flawless is counted only on success, so flawless ≤ solved ≤ attempted within a lead.
            current_lead.value.cases_attempted++;
            if (_success) {
                current_lead.value.cases_solved++;
                if (_flawless) {
                    current_lead.value.cases_flawless++;
                }
            }

            current_lead.value.combined_case_stats.addStats(_stats);
            m_combined_stats = new();
        }

        public void startLead(Leads.Lead _lead) {
            // The error is only logged: the open lead is still replaced, and its data is lost
            // without being added to the list.
            if (current_lead.is_some) {
                Debug.LogError("Lead stats already exists! Please call onLeadEnd before startLead!");
            }

            current_lead = new LeadStats(_lead.case_type).maybe();
        }
        public void onLeadEnd(Leads.Lead _lead) {
            if (!current_lead.is_some)
                return;

            // The timer is stopped first so time up to this moment lands in the lead before it is
            // stored.
            stopTimer();
            current_lead.value.lead_completed = _lead.is_lead_completed;

            lead_stats.Add(current_lead.value);
            m_combined_stats = new();
            current_lead = new();
        }

        /// <summary>
        /// Appends the leads of another save; the open lead, region and run_won are untouched.
        /// </summary>
        public void addStats(Save.StatsSaveData _save) {
            lead_stats.AddRange(
                _save.lead_stats.Select(_s => new LeadStats(_s))
            );
            m_combined_stats = new();
        }

        /*-Timer stuff-*/
        //We shouldn't just use the unity timer since the pauseing would break
        // rather use a timestamp, update in intervalls
        private Maybe<float> play_timer_last = new();
        /// <summary>
        /// Does nothing without an open lead, so time spent between leads is never stamped.
        /// </summary>
        public void startTimer() {
            if (!current_lead.is_some)
                return;
            play_timer_last = Time.realtimeSinceStartup.maybe();
        }
        /// <summary>
        /// Adds time since the last stamp and restamps: stamp 100.0, refresh at 130.5 adds 30.5 and
        /// stamps 130.5. With no stamp it only starts the timer, so that first interval counts
        /// nothing.
        /// </summary>
        public void refreshTimer() {
            if (!current_lead.is_some) 
                return;
            if (!play_timer_last.is_some) {
                startTimer();
                return;
            }

            current_lead.value.play_time += Time.realtimeSinceStartup - play_timer_last.value;
            play_timer_last = Time.realtimeSinceStartup.maybe();
        }
        /// <summary>
        /// Clearing the stamp means a later refresh starts fresh and does not count the stopped
        /// interval.
        /// </summary>
        public void stopTimer() {
            if (!play_timer_last.is_some)
                return;

            if (!current_lead.is_some) {
                Debug.LogError("Timer is useless?! No current lead!");
                play_timer_last = new();
                return;
            }

            current_lead.value.play_time += Time.realtimeSinceStartup - play_timer_last.value;
            play_timer_last = new();
        }
    }

    /// <summary>
    /// One lead's record; the case type fixes which CaseStats subclass combined_case_stats holds,
    /// from creation or from the save.
    /// </summary>
    public class LeadStats
    {
        public CaseType case_type;
        public float play_time;
        public bool lead_completed;
        public int cases_attempted;
        public int cases_solved;
        public int cases_flawless;
        public CaseStats combined_case_stats;

        public LeadStats(CaseType _type) {
            case_type = _type;
            combined_case_stats = CaseStats.createEmpty(_type);
        }
        public LeadStats(Save.LeadStatsSaveData _save) {
            case_type = _save.case_type;
            play_time = _save.play_time;
            lead_completed = _save.lead_completed;
            cases_attempted = _save.cases_attempted;
            cases_solved = _save.cases_solved;
            cases_flawless = _save.cases_flawless;
            combined_case_stats = CaseStats.load(_save.combined_case_stats, _save.case_type);
        }
    }
}
