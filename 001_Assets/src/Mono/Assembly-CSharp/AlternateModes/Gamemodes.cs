/*
 * Defines the alternate modes a player can start: five lead-based modes derived from
 * AlternateLeadModeData and one standalone survival mode. Each lead mode is asked first for a
 * LeadProgressionManager and then for its Lead. createLead reads the region or rng source from
 * that manager, so the manager must exist first. The two quirk modes hand themselves to the
 * manager with setAltMode and, through IChangeEvents, supply the events offered between cases.
 * SurvivalAMD counts solved cases through its case hooks, saves that count as a plain integer
 * string, and on completion merges it into a per-region best score kept as JSON in the stats data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using GaldeRex.Serializable;
using Leads;
using Localisation;
using Save;
using UnityEngine;

namespace AlternateModes
{

    /// <summary>
    /// Lead mode that attaches the SPECTRES_DREAM quirk clue to an otherwise basic lead in the
    /// manager's region at the saved tier.
    /// </summary>
    public class SpectresDreamALMD : AlternateLeadModeData
    {
        public override AlternateModeTypes mode_type => AlternateModeTypes.SPECTRES_DREAM;

        protected override string english_name => "Spectre's Dream";

        protected override string english_description
            => $"A {Keywords.LEAD.toString()} where every {Keywords.ROLE.toString()} in every {Keywords.CASE.toString()} starts {TextHelper.obscured}.";

        public override LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            return createBasicProgressionManager(_region, _regions_data, _progression);
        }

        public override Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            Lead _lead = createBasicLead(_manager.region, _regions_data, _progression.tier, new Vector2Int(3, 3),
                new MinMaxFloat(0.2f, 0.8f), 7, _rng);
            // The list given to updateClueList holds only this one quirk clue, built with true.
            _lead.updateClueList(new List<Clue>
                {
                    new QuirkClue(true, CaseQuirks.SPECTRES_DREAM)
                });

            return _lead;
        }

    }

    /// <summary>
    /// Lead mode restricted to the Docks, adding a Craber in-play role clue plus the HIDE_AND_SEEK
    /// quirk clue.
    /// </summary>
    public class HideAndSeekALMD : AlternateLeadModeData
    {
        public override AlternateModeTypes mode_type => AlternateModeTypes.HIDE_AND_SEEK;

        protected override string english_name => "Hide And Seek";

        protected override string english_description
            => $"A {Keywords.LEAD.toString()} where every {Keywords.ROLE.toString()} in every {Keywords.CASE.toString()} is {TextHelper.hidden} except for the {Roles.CRABER.toString()} who is always {Keywords.IN_PLAY.toString()}.";

        /// <summary>
        /// Docks is the only region offered, and the methods below hard-code it rather than reading
        /// _region.
        /// </summary>
        public override List<Regions> getAvailableRegions()
        {
            List<Regions> _regions = new List<Regions>();
            _regions.Add(Regions.DOCKS);
            return _regions;
        }

        /// <summary>
        /// Unlocks once the saved Docks tier reaches 3: tier 2 stays locked, while 3 or higher
        /// unlocks.
        /// </summary>
        public override bool modeUnlocked()
        {
            return GameHandler.MetaData.getTierOfRegion(Regions.DOCKS) >= 3;
        }

        public override LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            return createBasicProgressionManager(Regions.DOCKS, _regions_data, _progression);
        }

        public override Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            // Passes a fixed 3 where SpectresDreamALMD passes the saved tier, the same value
            // modeUnlocked demands.
            Lead _lead = createBasicLead(Regions.DOCKS, _regions_data, 3, new Vector2Int(3, 3),
                new MinMaxFloat(0.2f, 0.8f), 10, _rng);
            // The Craber clue is built with false and the quirk clue with true; both go in one
            // list in this order.
            _lead.updateClueList(new List<Clue>
            {
                new RoleClue(false, Roles.CRABER, ClueTypes.ROLE_IN_PLAY),
                new QuirkClue(true, CaseQuirks.HIDE_AND_SEEK)
            });
            
            return _lead;
        }
    }

    /// <summary>
    /// Lead mode that offers one random quirk change between cases, chosen in getCustomEvent.
    /// </summary>
    public class RandomQuirksALMD : AlternateLeadModeData, IChangeEvents
    {
        public override AlternateModeTypes mode_type => AlternateModeTypes.RANDOM_QUIRKS;

        protected override string english_name => "Random Quirks";

        protected override string english_description
            => $"A {Keywords.LEAD.toString()} where you get a random {Keywords.QUIRK.toString()} {Keywords.STAMP.toString()} between each {Keywords.CASE.toString()}.";
        
        public override LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            LeadProgressionManager _manager = createBasicProgressionManager(_region, _regions_data, _progression);
            // Handing the mode to the manager is what separates this setup from the plain modes
            // above; this class also implements IChangeEvents.
            _manager.setAltMode(this);
            return _manager;
        }

        public override Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            // Asks the manager for exactly one regional lead and takes index 0, then forces its
            // length to 7 whatever the manager produced.
            Lead _lead = _manager.createRegionLeads(_rng, false, 1)[0];
            _lead.setLeadLength(7);

            return _lead;
        }

        /// <summary>
        /// Produces at most one event. A board narrower than 4 after the second case forces a
        /// board-size increase and nothing else; otherwise the lead either swaps a quirk or gains
        /// one. Example: board x of 3 on case 3 yields only IncreaseBoardSizeEvent, while on case 2
        /// it falls through to the quirk branch.
        /// </summary>
        public List<LeadEvent> getCustomEvent(LeadProgressionManager _progression, int _case_nb, Lead _lead, System.Random _rng)
        {
            List<LeadEvent> events = new List<LeadEvent>();
            List<CaseQuirks> available = _progression.getAvailableQuirks();
            Vector2Int board = _lead.current_board_size;

            if(board.x < 4 && _case_nb > 2)
            {
                events.Add(new IncreaseBoardSizeEvent(_rng, _lead, true));
                return events;
            }

            // With 10 or more clues the mode replaces a quirk instead of adding one.
            if(_lead.clues.Count >= 10)
            {
                int itters = 0;
                // Each pass builds one random event and discards it if it is invalid for the lead.
                // The loop ends on the first valid one or after 9 passes, in which case the
                // returned list is empty.
                while(events.Count == 0 && itters < 9)
                {
                    events.Add(new ReplaceOneQuirkEvent(_rng, _lead, events, available, _q => true, false));
                    events.RemoveAll(e => !e.isValidForCurrentLead(_lead));
                    itters++;
                }
            }

            else
            {
                // Same retry rule as above, adding a quirk instead of replacing one.
                int itters = 0;
                while(events.Count == 0 && itters < 9)
                {
                    events.Add(new AddSingleRandomQuirkEvent(_rng, _lead, events, available, _q => true, false));
                    events.RemoveAll(e => !e.isValidForCurrentLead(_lead));
                    itters++;
                }
            }

            return events;
        }

    }

    /// <summary>
    /// Lead mode whose between-case choice is made of up to three random quirk events, padded with
    /// quirk removals when too few survive.
    /// </summary>
    public class OnlyQuirksALMD : AlternateLeadModeData, IChangeEvents
    {
        public override AlternateModeTypes mode_type => AlternateModeTypes.ONLY_QUIRKS;

        protected override string english_name => "Quirks Only";

        protected override string english_description
            => $"A {Keywords.LEAD.toString()} where every {Keywords.STAMP.toString()} choice is always a choice between 3 random {TextHelper.quirks}.";
        
        public override LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            LeadProgressionManager _manager = createBasicProgressionManager(_region, _regions_data, _progression);
            _manager.setAltMode(this);
            return _manager;
        }

        public override Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            Lead _lead = _manager.createRegionLeads(_rng, false, 1)[0];
            _lead.setLeadLength(7);

            return _lead;
        }

        /// <summary>
        /// Unlike RandomQuirksALMD, this builds three candidates at once and filters them
        /// afterwards, with no retries. Each constructor receives the list as filled so far.
        /// </summary>
        public List<LeadEvent> getCustomEvent(LeadProgressionManager _progression, int _case_nb, Lead _lead, System.Random _rng)
        {
            List<LeadEvent> events = new List<LeadEvent>();
            List<CaseQuirks> available = _progression.getAvailableQuirks();

            // Same board rule as RandomQuirksALMD: a narrow board after the second case overrides
            // every quirk option.
            if(_lead.current_board_size.x < 4 && _case_nb > 2)
            {
                events.Add(new IncreaseBoardSizeEvent(_rng, _lead, true));
                return events;
            }

            if(_lead.clues.Count >= 10)
            {
                events.Add(new ReplaceOneQuirkEvent(_rng, _lead, events, available, _q => true, true));
                events.Add(new ReplaceOneQuirkEvent(_rng, _lead, events, available, _q => true, true));
                events.Add(new ReplaceOneQuirkEvent(_rng, _lead, events, available, _q => true, true));
            }

            else
            {
                events.Add(new AddSingleRandomQuirkEvent(_rng, _lead, events, available, _q => true, true));
                events.Add(new AddSingleRandomQuirkEvent(_rng, _lead, events, available, _q => true, true));
                events.Add(new AddSingleRandomQuirkEvent(_rng, _lead, events, available, _q => true, true));
            }

            // Invalid candidates are dropped in one pass, leaving anywhere from 0 to 3.
            events.RemoveAll(e => !e.isValidForCurrentLead(_lead));

            // Fewer than two survivors triggers two quirk-removal candidates, filtered the same
            // way. Example: one valid add event plus two valid removals gives three choices; if
            // every candidate fails, the list comes back empty.
            if(events.Count < 2)
            {
                events.Add(new RemoveOneQuirkEvent(_rng, _lead, events, true));
                events.Add(new RemoveOneQuirkEvent(_rng, _lead, events, true));
                events.RemoveAll(e => !e.isValidForCurrentLead(_lead));
            }

            return events;
        }

    }

    /// <summary>
    /// Lead mode whose role pool is cut down to traitor-classified roles before the lead's roles
    /// are drawn.
    /// </summary>
    public class TraitorsOnlyALMD : AlternateLeadModeData
    {
        public override AlternateModeTypes mode_type => AlternateModeTypes.TRAITOR_ONLY;

        protected override string english_name => "Traitorous Syndicate";

        protected override string english_description
            => $"A {Keywords.LEAD.toString()} where every {Keywords.CASE.toString()} has a {RoleClassifications.TRAITOR.toString()} {Keywords.IN_PLAY.toString()}.";

        public override LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            return createBasicProgressionManager(_region, _regions_data, _progression);
        }

        public override Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data,
            RegionProgressionSaveData _progression, System.Random _rng)
        {
            RegionDataSO _data = _regions_data[_manager.region];
            // Only roles available at the saved tier whose classification is TRAITOR survive; that
            // filtered list is the pool createAvailableRoles draws from with _rng.
            List<Roles> pool = _data.getAvailableRoles(_progression.tier)
                .Where(_r => _r.getClassificationFromRoleType() == RoleClassifications.TRAITOR).ToList();
            List<Roles> roles = _data.createAvailableRoles(_progression.tier, _rng, pool);
            // Uses the createBasicLead overload that takes an explicit role list and the regions
            // data's empty prime suspect set, so no rng is passed here.
            Lead _lead = createBasicLead(_manager.region, roles, new Vector2Int(4, 4), new MinMaxFloat(0.5f, 1f), 8, _regions_data.getEmptyPrimeSuspectSet());

            _lead.setForcedEndTraitorCases(99);
            return _lead;
        }
    }

    /// <summary>
    /// Standalone mode without a progression manager that counts the cases solved in one run.
    /// </summary>
    public class SurvivalAMD : AlternateModeData, IMessWithCases, IModeWithData
    {
        /// <summary>
        /// Incremented only by onCaseEnd; its string form is what toSave writes and the string
        /// constructor reads back.
        /// </summary>
        private int solved_cases;

        public override AlternateModeTypes mode_type => AlternateModeTypes.SURVIVAL;

        public SurvivalAMD()
        {
            this.solved_cases = 0;
        }

        /// <summary>
        /// Restores the count written by toSave. int.Parse throws on null, non-numeric or
        /// out-of-range text, and every such failure is logged and resets the count to 0.
        /// </summary>
        public SurvivalAMD(string _save)
        {
            try
            {
                this.solved_cases = int.Parse(_save);
            }
            catch(Exception _e)
            {
                Debug.LogError($"Failed {mode_type} load!\nSave: {_save}\nError: {_e}");
                this.solved_cases = 0;
            }
        }

        protected override string english_name => "Endless Survival";

        protected override string english_description
            => $"How many {TextHelper.cases} can you solve without ever regaining {Keywords.REPUTATION.toString()}.";

        /// <summary>
        /// Reads the stats JSON as a region-to-count dictionary and shows the stored best for
        /// _region; a region with no entry gets an empty string.
        /// </summary>
        public override string getExtraDescription(Regions _region, AlternateModeStatsData _stats)
        {
            SerializableDictionary<Regions, int> data =
                JsonUtility.FromJson<SerializableDictionary<Regions, int>>(_stats.data);
            if(!data.ContainsKey(_region))
            {
                return "";
            }

            return highscoreLocalised(casesSolvedLocalised(data[_region].ToString()));
        }

        public override void startMode(Regions _region, RegionsSO _regions_data, Save.RegionProgressionSaveData _progression, System.Random _rng)
        {
            // Starts from the using_tier value rather than tier, with an empty Maybe in place of a
            // LeadProgressionManager.
            GameHandler.instance.startMode(this, createBasicLead(_region, _regions_data, _progression.using_tier, new Vector2Int(4, 4),
                new MinMaxFloat(0f, 1f), 12, _rng), new GaldeRex.Maybe.Maybe<LeadProgressionManager>());
        }

        public override void onModeCompleted(GameState _state, bool _success)
        {
            // Without a current lead, nothing is recorded.
            if(!_state.current_lead.is_some)
            {
                return;
            }

            // The region key comes from the finished lead's case type, not from a parameter.
            Regions region = _state.current_lead.value.case_type.fromType();
            
            // The callback receives the stored string and returns the string to keep. Empty text
            // starts a fresh dictionary, and the count is written only when it beats the stored
            // value. Example: with 5 stored, solving 7 stores 7, while solving 4 returns _c
            // unchanged.
            GameHandler.StatsData.onAltModeFinished(mode_type, Regions.CASINO, _c =>
            {
                SerializableDictionary<Regions, int> data = _c == "" ? new SerializableDictionary<Regions, int>() : JsonUtility.FromJson<SerializableDictionary<Regions, int>>(_c);
                int stored = data.getOrDefault(region, 0);
                if(solved_cases > stored)
                {
                    data[region] = solved_cases;
                    return JsonUtility.ToJson(data);
                }

                return _c;
            });
        }

        /// <summary>
        /// Required by IMessWithCases; survival needs nothing at case start or on interaction.
        /// </summary>
        public void onCaseStart(Case _case, Visual.GameVisualManager _manager)
        {
        }

        public void onInteraction(Case _case, Visual.GameVisualManager _world)
        {
        }

        public void onCaseEnd(Case _case, CaseSnapshot _snap, bool _solved)
        {
            // Unsolved cases leave the count as it is, so the total counts successes only.
            this.solved_cases += _solved ? 1 : 0;
        }

        public string toSave()
        {
            return this.solved_cases.ToString();
        }
    }
}
