/*
 * Builds the weighted lists of lead events offered to the player between cases, and holds tuning
 * tables for lead length, board size and difficulty by tier and game difficulty. load picks a
 * concrete region manager from the saved region and restores it through loadData. getEventChoices
 * then tries four sources in order: starting clues on case 0, custom overrides, the subclass's
 * wanted choices, then its backup choices. Most sources pass a list of (builder data, weight)
 * pairs to getEventChoicesFromWeightedList, which draws entries, asks tryCreateLeadEvent to build
 * each one, and changes the pool by the WeightsModification it returns. Optional custom_settings
 * and available_quirks override the region defaults and are saved and restored as state.
 */
using GaldeRex;
using GaldeRex.Maybe;
using Save;
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Generic;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using AlternateModes;
using GaldeRex.Extensions.Random;

namespace Leads
{
    /// <summary>
    /// Base for the per-region managers. Subclasses supply the region, lead creation, quick cases
    /// and the wanted and backup event choices, while this class holds the shared drawing and
    /// event-building logic.
    /// </summary>
    public abstract class LeadProgressionManager
    {
        /// <summary>
        /// When set, replaces the region's tier quirk list in getAvailableQuirks and so in quirk
        /// clue creation. None means the quirks come from region_data for the current tier.
        /// </summary>
        public GaldeRex.Maybe.Maybe<List<CaseQuirks>> available_quirks { get; protected set; } = new GaldeRex.Maybe.Maybe<List<CaseQuirks>>();
        protected RegionDataSO region_data;
        /// <summary>
        /// Region tier, read from save meta data in load. It picks role sets and quirks from
        /// region_data and shifts most weights in the pool builders below.
        /// </summary>
        protected int tier;
        public abstract Regions region { get; }
        /// <summary>
        /// True only when custom settings exist and ask for stamps to be removed; with no settings
        /// this is false.
        /// </summary>
        public bool skip_event_scene { get => custom_settings.is_some && custom_settings.value.remove_stamps; }
        protected bool is_syndicate_lead = false; // Flag to check if is true crime as SO's are shared so carry this forward to overriden functionality where required.

        /// <summary>
        /// Created on demand by the add and set methods through getOrCreateOverrideSettings. It
        /// holds per-case override events, vetoed event types, the stamp flag and alternate mode
        /// data, and is none when no customisation is active.
        /// </summary>
        public GaldeRex.Maybe.Maybe<CustomLeadOverrideSetting> custom_settings { get; protected set; } = new GaldeRex.Maybe.Maybe<CustomLeadOverrideSetting>();

        protected LeadProgressionManager(RegionDataSO _region_data, int _tier)
        {
            this.region_data = _region_data;
            this.tier = _tier;
        }

        public abstract List<Lead> createRegionLeads(System.Random _rng, bool _force_new, int _wanted = 3);

        public abstract Case createQuickCase(System.Random _rng);

        /// <summary>
        /// Restores a manager from save data. The region field picks the subclass, the tier comes
        /// from the save handler's meta data for that region, and loadData then applies the saved
        /// override settings and quirks. Only OFFICE, CASINO and DOCKS are handled; any other
        /// region throws ArgumentException, so a new region needs a case here.
        /// </summary>
        public static LeadProgressionManager load(LeadProgressionManagerCustomSave _custom, RegionsSO _regions, Maybe<AlternateModeData> _mode)
        {
            LeadProgressionManager manager;

            switch (_custom.region)
            {
                case Regions.OFFICE:
                    manager = new OfficeLeadProgressionManager(_regions, SaveHandler.instance.meta_data.getTierOfRegion(_custom.region));
                    break;
                case Regions.CASINO:
                    manager = new CasinoLeadProgressionManager(_regions, SaveHandler.instance.meta_data.getTierOfRegion(_custom.region));
                    break;
                case Regions.DOCKS:
                    manager = new DocksLeadProgressionManager(_regions, SaveHandler.instance.meta_data.getTierOfRegion(_custom.region));
                    break;
                default:
                    throw new ArgumentException($"Could not load lead progression manager of region {_custom.region}!");
            }

            return manager.loadData(_custom, _mode);
        }

        /// <summary>
        /// Picks one role set graph at random from those region_data lists for the current tier. An
        /// empty list logs an error and returns none, so callers must check is_some.
        /// </summary>
        protected GaldeRex.Maybe.Maybe<RoleSetInfoStruct> tryGetRandomNewSet(System.Random _rng)
        {
            List<Nodes.Logic.RoleSetsGraph> all_sets = this.region_data.getSetOfTier(this.tier);

            if (all_sets.Count == 0)
            {
                Debug.LogError($"Cannot force new set as tier {this.tier} does not have any?");
                return new GaldeRex.Maybe.Maybe<RoleSetInfoStruct>();
            }
            else
            {
                return new RoleSetInfoStruct(all_sets.getRandomElementFromList(_rng)).maybe();
            }
        }

        /// <summary>
        /// Chooses the events offered for the lead's next step and stops at the first source that
        /// yields any. The backup list is returned as is, even when it is empty.
        /// </summary>
        public List<LeadEvent> getEventChoices(Lead _lead, System.Random _rng)
        {
            // A lead at case 0 that already has clues gets only the AddStartingClues event, ahead
            // of every override, so its clues are added before any other event can apply.
            if (_lead.current_case == 0 && _lead.clues.Count > 0)
            {
                // Override for 0 case clues.
                List<LeadEvent> clue_adder = new List<LeadEvent>();
                clue_adder.Add(new AddStartingClues(_lead, _rng));
                return clue_adder;
            }

            // Overrides are checked before the subclass's own choices, so alternate modes and
            // per-case forced events win whenever they produce anything.
            List<LeadEvent> result = this.checkForCustomOverride(_lead.current_case, _lead, _rng);

            if (result.Count > 0)
            {
                return result;
            }

            result = this.tryGetWantedChoices(_lead, _rng);

            if (result.Count > 0)
            {
                return result;
            }

            return this.getBackupEventChoices(_lead, _rng);
        }

        /// <summary>
        /// Subclass hooks used by getEventChoices; an empty list from tryGetWantedChoices makes
        /// getBackupEventChoices run.
        /// </summary>
        protected abstract List<LeadEvent> tryGetWantedChoices(Lead _lead, System.Random _rng);
        protected abstract List<LeadEvent> getBackupEventChoices(Lead _lead, System.Random _rng);

        public void setSyndicateLead() => this.is_syndicate_lead = true; // Mark as syndicate lead.

        public string getRegionName()
        {
            return this.region_data.region_name;
        }

        /// <summary>
        /// Returns the events forced by custom settings for case number _case_nb, or an empty list
        /// so getEventChoices falls through to the normal choices.
        /// </summary>
        protected List<LeadEvent> checkForCustomOverride(int _case_nb, Lead _lead, System.Random _rng)
        {
            if (!this.custom_settings.is_some)
            {
                return new List<LeadEvent>();
            }

            // Alternate mode data that implements IChangeEvents is asked first; an empty result
            // from it lets the per-case override dictionary be checked next.
            if (this.custom_settings.value.mode_data.is_some)
            {
                if (this.custom_settings.value.mode_data.value is IChangeEvents cust_events)
                {
                    List<LeadEvent> alt_mode_result = cust_events.getCustomEvent(this, _case_nb, _lead, _rng);

                    if (alt_mode_result.Count > 0)
                    {
                        return alt_mode_result;
                    }
                }
            }

            // A forced event for this case is wrapped in a one-entry pool with weight 100 and
            // drawn with vetoes off, so a type in the vetoed set can still be forced here.
            if (this.custom_settings.value.override_event.ContainsKey(_case_nb))
            {
                List<(LeadEventBuilderData, int)> fake = new List<(LeadEventBuilderData, int)>();
                fake.Add((new LeadEventBuilderData(custom_settings.value.override_event[_case_nb]), 100));
                return this.getEventChoicesFromWeightedList(fake, _lead, _rng, false);
            }

            return new List<LeadEvent>();
        }

        /// <summary>
        /// Draws up to _wanted events from a weighted pool and removes or down-weights each drawn
        /// entry according to tryCreateLeadEvent's answer. The list passed in is changed in place,
        /// so each caller builds a fresh list per call, as every helper below does. The loop ends
        /// when enough events exist or the pool is empty; a failed build still returns REMOVE, so
        /// failures shrink the pool.
        /// </summary>
        protected List<LeadEvent> getEventChoicesFromWeightedList(List<(LeadEventBuilderData, int)> _w_choice, Lead _lead, System.Random _rng, bool _check_vetoe = true, int _wanted = 3)
        {
            List<LeadEvent> result = new List<LeadEvent>();

            while (result.Count < _wanted && _w_choice.Count > 0)
            {
                Maybe<LeadEventBuilderData> chosen = _rng.weightedChoose(_w_choice);

                if (chosen.is_some)
                {
                    WeightsModification modification = this.tryCreateLeadEvent(chosen.value, _rng, _lead, result, out Maybe<LeadEvent> created_event, _check_vetoe);

                    switch (modification)
                    {
                        case WeightsModification.REMOVE:
                            // Removes every entry whose builder data isSame as the drawn one, not
                            // only the drawn tuple, so a type listed more than once cannot come
                            // back.
                            _w_choice.RemoveAll(_we => _we.Item1.isSame(chosen.value));
                            break;
                        case WeightsModification.MINUS_500:
                            (LeadEventBuilderData, int) weight = _w_choice.Find(_wc => _wc.Item1.isSame(chosen.value));
                            _w_choice.Remove(weight);
                            _w_choice.Add((chosen.value, Mathf.Max(weight.Item2 - 500, 1)));
                            break;
                        case WeightsModification.NONE:
                            // Do nothing.
                            break;
                        default:
                            Debug.LogError($"No behaviour set up for modification {modification}!");
                            break;
                    }

                    // Only an event that was built is added; the pool change above happens either
                    // way.
                    if (created_event.is_some)
                    {
                        result.Add(created_event.value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one event from builder data and reports how the pool should change after the
        /// draw. When _check_vetoe is true, vetoed types in custom settings are refused before
        /// anything is built. Role and quirk clue helpers return MINUS_500 on success so several
        /// can be offered; the other paths return REMOVE. _result is none whenever the event could
        /// not be made or is not valid for the lead.
        /// </summary>
        protected virtual WeightsModification tryCreateLeadEvent(LeadEventBuilderData _data, System.Random _rng, Lead _lead, List<LeadEvent> _events, out Maybe<LeadEvent> _result, bool _check_vetoe = true)
        {
            if (_check_vetoe)
            {
                // REMOVE drops the vetoed type from the pool so the drawing loop does not draw it
                // again.
                if (this.custom_settings.is_some && this.custom_settings.value.vetoed.Contains(_data.event_type))
                {
                    _result = new Maybe<LeadEvent>();
                    return WeightsModification.REMOVE;
                }
            }

            switch (_data.event_type)
            {
                case LeadEventType.PLUS_ONE_CASE:
                    _result = PlusOneCaseEvent.tryCreateEvent(_rng, _lead, true);
                    return WeightsModification.REMOVE;
                case LeadEventType.INCREASE_BOARD_SIZE:
                    _result = IncreaseBoardSizeEvent.tryCreateEvent(_rng, _lead, true);
                    return WeightsModification.REMOVE;
                case LeadEventType.REPUTATION_GAIN:
                    try
                    {
                        // Empty data means the default odds {4, 6, 1}, the weights for gaining 1,
                        // 2 or 3 reputation. Otherwise the data is a comma-separated list of
                        // weights in the same order.
                        if (_data.data == "")
                        {
                            return this.tryCreateReputationGainEvent(_lead, _rng, _events, out _result, new int[] { 4, 6, 1 });
                        }

                        List<int> odds_nbs = StaticHelper.fromStringCommaSeperate(_data.data);
                        return this.tryCreateReputationGainEvent(_lead, _rng, _events, out _result, odds_nbs.ToArray());
                    }
                    catch (Exception e)
                    {
                        // A data string that fails to parse is logged, and the default odds are
                        // used so the draw still goes ahead.
                        Debug.LogError($"Failed to load reputation gain event data.\nData: {_data.data}\nError: {e}");
                        return this.tryCreateReputationGainEvent(_lead, _rng, _events, out _result, new int[] { 4, 6, 1 });
                    }
                case LeadEventType.CHIPS_GAIN:
                    // Chip thresholds and ranges are parsed from the data string;
                    // tryCreateChipsGainEvent picks the first threshold above the lead's chips.
                    ChipsGainEventData gain = new ChipsGainEventData(_data.data);
                    return this.tryCreateChipsGainEvent(_lead, _rng, _events, out _result, true, gain.gains_array);
                case LeadEventType.ADD_ROLE_CLUE:
                    // The data's random flag is inverted into _show, so a non-random clue is shown
                    // exactly.
                    RoleClueEventData data = new RoleClueEventData(_data.data);
                    return this.tryCreateRoleClue(_lead, _rng, _events, out _result, !data.random, data.types, data.classes);
                case LeadEventType.ADD_QUIRK_CLUE:
                    QuirkClueEventData qdata = new QuirkClueEventData(_data.data);
                    return this.tryCreateQuirkClue(_lead, _rng, _events, out _result, !qdata.random, qdata.validation_func, true);
                case LeadEventType.ADD_ABILITY_ROLE_CLUE:
                    // The data string "t" shows the exact role; any other value, including empty,
                    // hides it.
                    return this.tryCreateAbilityRoleClue(_lead, _rng, _events, out _result, _data.data == "t");
                case LeadEventType.REMOVE_RANDOM_CLUE:
                    // Each manipulation event is built first and then checked with
                    // isValidForCurrentLead. An invalid one is dropped, but its type is still
                    // removed from the pool so it is not retried in this draw.
                    _result = new RemoveRandomClueEvent(_rng, _lead, _events, true).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                case LeadEventType.REMOVE_QUIRK_CLUE:
                    _result = new RemoveOneQuirkEvent(_rng, _lead, _events, true).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                case LeadEventType.REPLACE_MULTI_ROLE_CLUES:
                    _result = new ReplaceMultipleRandomRolesEvent(_rng, _lead, _events, 3, true).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                case LeadEventType.INVERT_RANDOM_ROLE_CLUE:
                    _result = new InvertRandomRoleStatusEvent(_rng, _lead, _events, true).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                case LeadEventType.REPLACE_QUIRK_CLUE:
                    // The replacement pool comes straight from region_data for the tier rather
                    // than from getAvailableQuirks, so an available_quirks override does not reach
                    // this event.
                    _result = new ReplaceOneQuirkEvent(_rng, _lead, _events, this.region_data.getAvailableQuirks(this.tier),
                        _q => true, true).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                case LeadEventType.FILL_OUT_WITH_ROLE_CLUES:
                    _result = new FillOutWithRandomRolesEvent(_rng, _lead, _events, false).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                case LeadEventType.PUBLIC_UNREST:
                    _result = new PublicUnresetEvent(_rng, _lead).maybe<LeadEvent>();
                    if (!_result.value.isValidForCurrentLead(_lead))
                    {
                        _result = new Maybe<LeadEvent>();
                    }
                    return WeightsModification.REMOVE;
                default:
                    // An unhandled type logs an error and is removed so the drawing loop cannot
                    // keep drawing it.
                    Debug.LogError($"No function set up to create lead event of type {_data.event_type}!");
                    _result = new Maybe<LeadEvent>();
                    return WeightsModification.REMOVE;
            }
        }


        /// <summary>
        /// Offers at most one reputation gain per choice list, and only for office and docks leads,
        /// whose reputation tops out at 6. Gains from 1 up to the remaining headroom are weighted
        /// by _rep_gain_odds in order. For example, reputation 4 with odds {4, 6, 1} keeps min(3, 6
        /// - 4) = 2 entries: a gain of 1 with weight 4 and a gain of 2 with weight 6. Empty odds
        /// give three gains of weight 1 each, still capped by headroom.
        /// </summary>
        protected WeightsModification tryCreateReputationGainEvent(Lead _lead, System.Random _rng, List<LeadEvent> _exist, out Maybe<LeadEvent> _created, params int[] _rep_gain_odds)
        {
            if (_exist.Any(_e => _e is ReputationGainEvent))
            {
                return this.failEventCreation(out _created);
            }

            List<(int, int)> rep_gain_odds = new List<(int, int)>();

            if (_lead is OfficeLead office_lead)
            {
                if (office_lead.reputation == 6)
                {
                    return this.failEventCreation(out _created);
                }

                // Entry i stands for a gain of i + 1, so the cap 6 - reputation keeps every
                // offered gain within the maximum.
                for (int i = 0; i < Mathf.Min(_rep_gain_odds.Length == 0 ? 3 : _rep_gain_odds.Length, 6 - office_lead.reputation); i++)
                {
                    rep_gain_odds.Add((i + 1, _rep_gain_odds.Length == 0 ? 1 : _rep_gain_odds[i]));
                }
            }
            else if (_lead is DocksLead docks_lead)
            {
                if (docks_lead.reputation == 6)
                {
                    return this.failEventCreation(out _created);
                }

                for (int i = 0; i < Mathf.Min(_rep_gain_odds.Length == 0 ? 3 : _rep_gain_odds.Length, 6 - docks_lead.reputation); i++)
                {
                    rep_gain_odds.Add((i + 1, _rep_gain_odds.Length == 0 ? 1 : _rep_gain_odds[i]));
                }
            }
            else
            {
                // Any other lead type has no reputation, so the request is logged and refused.
                Debug.LogError("Trying to create reputation gain event while not in a reputation based region!");
                return this.failEventCreation(out _created);
            }

            // The chosen gain amount goes to ReputationGainEvent.tryCreateEvent, and its result,
            // possibly none, is returned with REMOVE.
            _created = ReputationGainEvent.tryCreateEvent(_rng, _lead,
                _rng.weightedChoose(rep_gain_odds).value, true);

            return WeightsModification.REMOVE;
        }

        /// <summary>
        /// Builds a single random role clue limited to the given clue types and role
        /// classifications. A hidden clue is turned into a shown one if the list already holds a
        /// hidden role clue, so at most one hidden role clue is offered at a time. Success returns
        /// MINUS_500 so another role clue may still be drawn at lower weight; an invalid clue
        /// returns REMOVE with none.
        /// </summary>
        protected WeightsModification tryCreateRoleClue(Lead _lead, System.Random _rng, List<LeadEvent> _exist, out Maybe<LeadEvent> _created,
            bool _show, ClueTypes[] _types, params RoleClassifications[] _available_class)
        {
            if (!_show)
            {
                if (_exist.Any(_e => _e is AddSingleRandomRoleEvent && !_e.show_exact))
                {
                    _show = true;
                }
            }

            _created = new AddSingleRandomRoleEvent(_lead, _exist, _rng, _show, _types.ToList(),
                _available_class).maybe<LeadEvent>();

            if (!_created.value.isValidForCurrentLead(_lead))
            {
                return this.failEventCreation(out _created);
            }

            return WeightsModification.MINUS_500;
        }

        /// <summary>
        /// Quirk counterpart of tryCreateRoleClue, drawing from getAvailableQuirks through the
        /// filter. When a hidden quirk clue already exists, a second hidden one is made shown, or
        /// refused when _allow_show_swap is false.
        /// </summary>
        protected WeightsModification tryCreateQuirkClue(Lead _lead, System.Random _rng, List<LeadEvent> _exist, out Maybe<LeadEvent> _created,
            bool _show, Func<CaseQuirks, bool> _filter, bool _allow_show_swap = true)
        {
            if (!_show)
            {
                if (_exist.Any(_e => _e is AddSingleRandomQuirkEvent && !_e.show_exact))
                {
                    if (!_allow_show_swap)
                    {
                        return this.failEventCreation(out _created);
                    }

                    _show = true;
                }
            }

            _created = new AddSingleRandomQuirkEvent(_rng, _lead, _exist, this.getAvailableQuirks(),
                _filter, _show).maybe<LeadEvent>();

            if (!_created.value.isValidForCurrentLead(_lead))
            {
                return this.failEventCreation(out _created);
            }

            return WeightsModification.MINUS_500;
        }

        /// <summary>
        /// Returns the override list when one is set, otherwise the region's quirks for the current
        /// tier.
        /// </summary>
        public List<CaseQuirks> getAvailableQuirks()
        {
            if (!this.available_quirks.is_some)
            {
                return this.region_data.getAvailableQuirks(this.tier);
            }

            return this.available_quirks.value;
        }

        /// <summary>
        /// Role clue limited to roles with an ability. It returns REMOVE even on success, so it
        /// leaves the pool once drawn.
        /// </summary>
        protected WeightsModification tryCreateAbilityRoleClue(Lead _lead, System.Random _rng, List<LeadEvent> _exist,
            out Maybe<LeadEvent> _created, bool _show)
        {
            _created = new AddSingleRandomRoleWithAbilityEvent(_rng, _lead, _exist, _show).maybe<LeadEvent>();

            if (!_created.value.isValidForCurrentLead(_lead))
            {
                return this.failEventCreation(out _created);
            }

            return WeightsModification.REMOVE;
        }

        /// <summary>
        /// Offers at most one chips gain per list, and only for casino leads. Thresholds are
        /// scanned in order, and the first whose _current exceeds the lead's chips gives the range.
        /// For example, pairs (10, A) and (20, B) with 15 chips skip 10 and pick B. If no threshold
        /// exceeds the chips nothing is offered, so ascending thresholds make each range cover the
        /// band below its threshold.
        /// </summary>
        protected WeightsModification tryCreateChipsGainEvent(Lead _lead, System.Random _rng, List<LeadEvent> _exist,
            out Maybe<LeadEvent> _created, bool _show, params (int _current, MinMaxInt _range)[] _current_to_range)
        {
            if (_exist.Any(_e => _e is CasinoChipsGainEvent))
            {
                return this.failEventCreation(out _created);
            }

            if (_lead is CasinoLead casino_lead)
            {
                for (int i = 0; i < _current_to_range.Length; i++)
                {
                    if (_current_to_range[i]._current > casino_lead.chips)
                    {
                        _created = CasinoChipsGainEvent.tryCreateEvent(_rng, _lead, _current_to_range[i]._range, _show);
                        return WeightsModification.REMOVE;
                    }
                }

                return this.failEventCreation(out _created);
            }
            else
            {
                Debug.LogError("Trying to create chips gain event while not in the casino!");
                return this.failEventCreation(out _created);
            }
        }

        /// <summary>
        /// Shared failure result: no event, and REMOVE so the failing entry leaves the pool.
        /// </summary>
        private WeightsModification failEventCreation(out Maybe<LeadEvent> _creation)
        {
            _creation = new GaldeRex.Maybe.Maybe<LeadEvent>();
            return WeightsModification.REMOVE;
        }

        /// <summary>
        /// One-entry pool that offers only a board size increase, with vetoes still checked.
        /// </summary>
        protected List<LeadEvent> getBoardSizeIncrease(Lead _lead, System.Random _rng)
        {
            List<(LeadEventBuilderData, int)> choice = new List<(LeadEventBuilderData, int)>();
            choice.Add((new LeadEventBuilderData(LeadEventType.INCREASE_BOARD_SIZE), 100));
            return this.getEventChoicesFromWeightedList(choice, _lead, _rng, true);
        }

        /// <summary>
        /// Pool of traitor clues plus a few manipulations. Tier moves weight from in-play to
        /// not-in-play traitor clues: tier 4 gives 2000 - 100 = 1900 for in play and 1300 + 100 =
        /// 1400 for not in play, with 1800 fixed for the default clue types.
        /// </summary>
        protected List<LeadEvent> getTraitorChoice(Lead _lead, System.Random _rng)
        {
            List<(LeadEventBuilderData, int)> choice = new List<(LeadEventBuilderData, int)>();
            choice.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.TRAITOR).setTypes(ClueTypes.ROLE_IN_PLAY)), 2000 - this.tier * 25));
            choice.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.TRAITOR).setTypes(default(ClueTypes))), 1800));
            choice.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.TRAITOR).setTypes(ClueTypes.ROLE_NOT_IN_PLAY)), 1300 + this.tier * 25));
            choice.Add((new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 300));
            choice.Add((new LeadEventBuilderData(LeadEventType.REPLACE_QUIRK_CLUE), 200));
            choice.Add((new LeadEventBuilderData(LeadEventType.REPLACE_MULTI_ROLE_CLUES), 200));
            choice.Add((new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 50));

            return this.getEventChoicesFromWeightedList(choice, _lead, _rng, true);
        }

        /// <summary>
        /// Each pool builder below returns a new (builder data, weight) list for
        /// getEventChoicesFromWeightedList, with weights that shift with tier. Here tier 1 gives
        /// 1390, 1315 and 490, and tier 9 gives 1310, 1435 and 410, so the quirk clue overtakes the
        /// role clue at high tiers.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> positiveRoleOrQuirkChoice()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, default(RoleClassifications)).setTypes(ClueTypes.ROLE_IN_PLAY, ClueTypes.ROLE_SUSPECTED)), 1400 - this.tier * 10));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ONLY_GOOD, false)), 1300 + this.tier * 15));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.MEDDLER).setTypes(ClueTypes.ROLE_NOT_IN_PLAY)), 500 - this.tier * 10));
            return result;
        }

        /// <summary>
        /// Wider positive pool with five entries; at tier 5 the weights are 1375, 1150, 750, 675
        /// and 450.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> positiveRoleOrQuirkChoiceComplex()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ONLY_GOOD, false)), 1300 + this.tier * 15));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, default(RoleClassifications)).setTypes(default(ClueTypes))), 1200 - this.tier * 10));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING).setTypes(ClueTypes.ROLE_NOT_IN_PLAY)), 800 - this.tier * 10));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ONLY_GOOD, true)), 600 + this.tier * 15));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, default(RoleClassifications)).setTypes(ClueTypes.ROLE_IN_PLAY)), 500 - this.tier * 10));
            return result;
        }

        /// <summary>
        /// The complex positive pool plus an ability role clue weighted 900 - tier * 10, which is
        /// 850 at tier 5.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> positiveRoleOrQuirkChoiceComplexWithAbility()
        {
            return this.positiveRoleOrQuirkChoiceComplex().add((new LeadEventBuilderData(LeadEventType.ADD_ABILITY_ROLE_CLUE), 900 - this.tier * 10));
        }

        /// <summary>
        /// Pool of manipulation events and an extra case. Only the extra case weight grows with
        /// tier, reaching 300 + 15 * 4 = 360 at tier 4.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> manipulationChoice()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add(((new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 1200)));
            result.Add(((new LeadEventBuilderData(LeadEventType.REPLACE_QUIRK_CLUE), 900)));
            result.Add(((new LeadEventBuilderData(LeadEventType.REPLACE_MULTI_ROLE_CLUES), 800)));
            result.Add(((new LeadEventBuilderData(LeadEventType.PLUS_ONE_CASE), 300 + this.tier * 15)));
            result.Add(((new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 100)));
            return result;
        }

        /// <summary>
        /// Tier-independent pool mixing underling and meddler clues with manipulations; fill-out
        /// and remove-random are the rarest at 100 and 50.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> neutralRoleAndManipChoice()
        {            
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.UNDERLING)), 1200));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.MEDDLER)), 1100));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, default(RoleClassifications)).setTypes(ClueTypes.ROLE_NOT_IN_PLAY)), 600));
            result.Add((new LeadEventBuilderData(LeadEventType.REPLACE_MULTI_ROLE_CLUES), 600));
            result.Add((new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 300));
            result.Add((new LeadEventBuilderData(LeadEventType.PLUS_ONE_CASE), 300));
            result.Add((new LeadEventBuilderData(LeadEventType.FILL_OUT_WITH_ROLE_CLUES), 100));
            result.Add((new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 50));
            return result;
        }

        /// <summary>
        /// Tier-independent pool in which manipulations and role clues carry similar weights, with
        /// quirk clues of any kind at 600.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> neutralChaoticChoice()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 1000));
            result.Add((new LeadEventBuilderData(LeadEventType.REPLACE_MULTI_ROLE_CLUES), 900));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.UNDERLING)), 900));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.MEDDLER)), 800));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, default(RoleClassifications))), 700));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, false)), 600));
            result.Add((new LeadEventBuilderData(LeadEventType.PLUS_ONE_CASE), 500));
            result.Add((new LeadEventBuilderData(LeadEventType.FILL_OUT_WITH_ROLE_CLUES), 300));
            result.Add((new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 100));
            return result;
        }

        /// <summary>
        /// Quirk-only pool in which weight moves from the bad-only quirk clue to the any-quirk
        /// entry as tier rises; tier 6 gives 1210 and 390.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> negativeQuirkChoice()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ONLY_BAD, false)), 1300 - this.tier * 15));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, true)), 300 + this.tier * 15));
            return result;
        }

        /// <summary>
        /// At tier 4 the underling, bad quirk and meddler entries weigh 1340, 1400 and 460.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> negativeRoleOrQuirkChoice()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.UNDERLING).setTypes(ClueTypes.ROLE_IN_PLAY, ClueTypes.ROLE_SUSPECTED)), 1400 - this.tier * 15));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ONLY_BAD, false)), 1300 + this.tier * 25));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.MEDDLER).setTypes(default(ClueTypes))), 500 - this.tier * 10));
            return result;
        }

        /// <summary>
        /// At tier 3 the five entries weigh 1370, 1345, 670, 570 and 445.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> negativeRoleOrQuirkChoiceComplex()
        {
            List<(LeadEventBuilderData, int)> result = new List<(LeadEventBuilderData, int)>();
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.UNDERLING).setTypes(ClueTypes.ROLE_IN_PLAY, ClueTypes.ROLE_SUSPECTED)), 1400 - this.tier * 10));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ONLY_BAD, false)), 1300 + this.tier * 15));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, default(RoleClassifications)).setTypes(ClueTypes.ROLE_NOT_IN_PLAY)), 700 - this.tier * 10));
            result.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.MEDDLER).setTypes(default(ClueTypes))), 600 - this.tier * 10));
            result.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, true)), 400 + this.tier * 15));

            return result;
        }

        /// <summary>
        /// The complex negative pool plus an extra-case entry with a fixed weight of 900.
        /// </summary>
        protected List<(LeadEventBuilderData, int)> negativeRoleOrQuirkChoiceComplexWithExtraCase()
        {
            return this.negativeRoleOrQuirkChoiceComplex().add((new LeadEventBuilderData(LeadEventType.PLUS_ONE_CASE), 900));
        }

        /// <summary>
        /// Overrides the quirk pool used by getAvailableQuirks until resetAvailableQuirks, or until
        /// loadData runs with a save that holds no quirks.
        /// </summary>
        public void setAvailableQuirks(List<CaseQuirks> _quirks)
        {
            this.available_quirks = _quirks.maybe();
        }

        public void resetAvailableQuirks()
        {
            this.available_quirks = new Maybe<List<CaseQuirks>>();
        }

        /// <summary>
        /// Like getAvailableQuirks, but with a fallback chosen by the caller instead of
        /// region_data's tier list.
        /// </summary>
        public List<CaseQuirks> getAvailableQuirks(List<CaseQuirks> _default)
        {
            if (!this.available_quirks.is_some)
            {
                return _default;
            }
            else
            {
                return this.available_quirks.value;
            }
        }

        /// <summary>
        /// Creates empty settings on first use, so each mutator below turns custom_settings on, and
        /// the override checks in checkForCustomOverride and tryCreateLeadEvent then read from it.
        /// </summary>
        private CustomLeadOverrideSetting getOrCreateOverrideSettings()
        {
            if (!this.custom_settings.is_some)
            {
                this.custom_settings = new CustomLeadOverrideSetting().maybe();
            }

            return this.custom_settings.value;
        }

        /// <summary>
        /// Drops the whole settings object, which clears vetoes, the stamp flag and alternate mode
        /// data along with the override events.
        /// </summary>
        public void clearOverrideEvents()
        {
            this.custom_settings = new Maybe<CustomLeadOverrideSetting>();
        }


        /// <summary>
        /// A second call for the same case number replaces the earlier event.
        /// </summary>
        public void addOverrideEvent(int _at, LeadEventType _event)
        {
            this.getOrCreateOverrideSettings().override_event[_at] = _event;
        }

        public void addEventVetoe(params LeadEventType[] _events)
        {
            // Vetoed types are refused in tryCreateLeadEvent, except for per-case forced events,
            // which are drawn with the veto check off.
            this.getOrCreateOverrideSettings().vetoed.addRange(_events);
        }

        public void setNoStamps()
        {
            // Makes skip_event_scene return true.
            this.getOrCreateOverrideSettings().remove_stamps = true;
        }

        public void loadCustomSettings(string _save_data)
        {
            this.loadCustomSettings(_save_data, new Maybe<AlternateModeData>());
        }

        /// <summary>
        /// An empty string means no settings, matching getOverrideSaveData, so a save without
        /// overrides loads back as none.
        /// </summary>
        public void loadCustomSettings(string _save_data, Maybe<AlternateModeData> _data)
        {
            this.custom_settings = _save_data == "" ?
                new Maybe<CustomLeadOverrideSetting>() : (new CustomLeadOverrideSetting(_save_data, _data)).maybe();
        }

        public void setAltMode(AlternateModeData _data)
        {
            // The alternate mode is asked first in checkForCustomOverride if it implements
            // IChangeEvents.
            this.getOrCreateOverrideSettings().mode_data = _data.maybe();
        }

        /// <summary>
        /// Serialised override settings for saving, or "" when none exist, which loadCustomSettings
        /// reads back as none.
        /// </summary>
        public string getOverrideSaveData()
        {
            if (!this.custom_settings.is_some)
            {
                return "";
            }

            return this.custom_settings.value.toSaveData();
        }


        /// <summary>
        /// Restores override settings and quirk overrides from save; a save without quirks clears
        /// any current override. It returns this so load can return it directly.
        /// </summary>
        public LeadProgressionManager loadData(LeadProgressionManagerCustomSave _save, Maybe<AlternateModeData> _data)
        {
            this.loadCustomSettings(_save.custom_override, _data);
            this.available_quirks = _save.available_quirks.is_some ? _save.available_quirks.value.copy().maybe() : new Maybe<List<CaseQuirks>>();
            return this;
        }

        /// <summary>
        /// Lead length range for the game difficulty read from GameHandler.MetaData.
        /// </summary>
        protected static MinMaxInt getLeadLengthPossibleRange(int _tier)
        {
            return LeadProgressionManager.getLeadLengthPossibleRange(
                GameHandler.MetaData.difficulty,
                _tier
            );
        }

        /// <summary>
        /// Starts from the tier's base range. EASY above tier 5 subtracts (0, 1), and CHALLENGE
        /// adds (1, 1) at every tier; for example, tier 9 on CHALLENGE starts from (8, 10) and has
        /// (1, 1) added.
        /// </summary>
        protected static MinMaxInt getLeadLengthPossibleRange(GameMetaData.Difficulty _diff, int _tier)
        {
            MinMaxInt result = LeadProgressionManager.getBaseLeadLengthPossibleRange(
                _tier
            );

            if (_diff == GameMetaData.Difficulty.EASY && _tier > 5)
            {
                result -= new MinMaxInt(0, 1);
            }

            if (_diff == GameMetaData.Difficulty.CHALLENGE)
            {
                result += new MinMaxInt(1, 1);
            }

            return result;
        }


        /// <summary>
        /// Base lead length for tiers 1 to 9; any other tier, including 0 or anything above 9, uses
        /// tier 1's range (6, 7).
        /// </summary>
        protected static MinMaxInt getBaseLeadLengthPossibleRange(int _tier)
        {
            switch (_tier)
            {
                case 1:
                    return new MinMaxInt(6, 7);
                case 2:
                    return new MinMaxInt(6, 7);
                case 3:
                    return new MinMaxInt(6, 8);
                case 4:
                    return new MinMaxInt(6, 8);
                case 5:
                    return new MinMaxInt(6, 8);
                case 6:
                    return new MinMaxInt(6, 9);
                case 7:
                    return new MinMaxInt(7, 9);
                case 8:
                    return new MinMaxInt(7, 9);
                case 9:
                    return new MinMaxInt(8, 10);
                default:
                    return LeadProgressionManager.getBaseLeadLengthPossibleRange(1);
            }
        }

        protected static Vector2Int getStartingBoardSize(int _tier)
        {
            return LeadProgressionManager.getStartingBoardSize(GameHandler.MetaData.difficulty, _tier);
        }

        /// <summary>
        /// The starting board is 3 by 3 below a threshold tier and 4 by 4 from that tier on. The
        /// threshold is 7 on EASY, 5 on DEFAULT and 3 on CHALLENGE, so tier 5 starts at 4 by 4 on
        /// DEFAULT but 3 by 3 on EASY. Unknown difficulties use DEFAULT.
        /// </summary>
        protected static Vector2Int getStartingBoardSize(GameMetaData.Difficulty _diff, int _tier)
        {
            switch (_diff)
            {
                case GameMetaData.Difficulty.EASY:
                    return _tier < 7 ? new Vector2Int(3, 3) : new Vector2Int(4, 4);
                case GameMetaData.Difficulty.DEFAULT:
                    return _tier < 5 ? new Vector2Int(3, 3) : new Vector2Int(4, 4);
                case GameMetaData.Difficulty.CHALLENGE:
                    return _tier < 3 ? new Vector2Int(3, 3) : new Vector2Int(4, 4);
                default:
                    return LeadProgressionManager.getStartingBoardSize(GameMetaData.Difficulty.DEFAULT, _tier);
            }
        }

        protected static int getSizeIncreaseProgress(int _tier)
        {
            return LeadProgressionManager.getSizeIncreaseProgress(GameHandler.MetaData.difficulty, _tier);
        }

        /// <summary>
        /// Returns 3 below a threshold tier and 2 from that tier on. The thresholds are 5 on EASY,
        /// 3 on DEFAULT and 2 on CHALLENGE, so tier 3 gives 3 on EASY but 2 on DEFAULT. Unknown
        /// difficulties use DEFAULT.
        /// </summary>
        protected static int getSizeIncreaseProgress(GameMetaData.Difficulty _diff, int _tier)
        {
            switch (_diff)
            {
                case GameMetaData.Difficulty.EASY:
                    return _tier < 5 ? 3 : 2;
                case GameMetaData.Difficulty.DEFAULT:
                    return _tier < 3 ? 3 : 2;
                case GameMetaData.Difficulty.CHALLENGE:
                    return _tier < 2 ? 3 : 2;
                default:
                    return LeadProgressionManager.getSizeIncreaseProgress(GameMetaData.Difficulty.DEFAULT, _tier);
            }
        }

        protected static MinMaxFloat getLeadDifficulty(int _tier)
        {
            return LeadProgressionManager.getLeadDifficulty(
                GameHandler.MetaData.difficulty, _tier);
        }

        /// <summary>
        /// Shifts the tier's base range: EASY subtracts (0.15, 0.1) and CHALLENGE adds (0.15,
        /// 0.15). For example, tier 1's base (0.20, 0.70) has (0.15, 0.15) added on CHALLENGE.
        /// Unknown difficulties use DEFAULT.
        /// </summary>
        protected static MinMaxFloat getLeadDifficulty(GameMetaData.Difficulty _diff, int _tier)
        {
            switch (_diff)
            {
                case GameMetaData.Difficulty.EASY:
                    return LeadProgressionManager.getBaseLeadDifficulty(
                        _tier) - (0.15f, 0.1f);
                case GameMetaData.Difficulty.DEFAULT:
                    return LeadProgressionManager.getBaseLeadDifficulty(
                        _tier);
                case GameMetaData.Difficulty.CHALLENGE:
                    return LeadProgressionManager.getBaseLeadDifficulty(
                        _tier) + (0.15f, 0.15f);
                default:
                    return LeadProgressionManager.getLeadDifficulty(
                        GameMetaData.Difficulty.DEFAULT, _tier);
            }
        }

        /// <summary>
        /// Base difficulty range for tiers 1 to 9, rising slowly at both ends with tier.
        /// </summary>
        protected static MinMaxFloat getBaseLeadDifficulty(int _tier)
        {
            switch (_tier)
            {
                case 1:
                    return (0.20f, 0.70f);
                case 2:
                    return (0.22f, 0.72f);
                case 3:
                    return (0.24f, 0.74f);
                case 4:
                    return (0.26f, 0.76f);
                case 5:
                    return (0.28f, 0.78f);
                case 6:
                    return (0.3f, 0.80f);
                case 7:
                    return (0.31f, 0.81f);
                case 8:
                    return (0.32f, 0.83f);
                case 9:
                    return (0.33f, 0.85f);
                default:
                    return LeadProgressionManager.getLeadDifficulty(1);
            }
        }

        /// <summary>
        /// Randomises a range by adding one offset, drawn with nextFloat(-_max_offset,
        /// _max_offset), to both ends, so the width holds before clamping. The min is then clamped
        /// to at least 0 and the max kept between 0.7 and 1. For example, base (0.20, 0.70) with
        /// offset -0.05 gives (0.15, 0.65), and the max is raised back to 0.7.
        /// </summary>
        protected static MinMaxFloat getLeadDifficulty(MinMaxFloat _base, System.Random _rng, float _max_offset = 0.06f)
        {
            float change_by = _rng.nextFloat(-_max_offset, _max_offset);
            MinMaxFloat randomized = _base + (change_by, change_by);

            if (randomized.min < 0f)
            {
                randomized = (0f, randomized.max);
            }

            if (randomized.max > 1f)
            {
                randomized = (randomized.min, 1f);
            }
            else if (randomized.max < 0.7f)
            {
                randomized = (randomized.min, 0.7f);
            }
            return randomized;
        }

        /// <summary>
        /// Tells getEventChoicesFromWeightedList what to do with a drawn entry: REMOVE drops every
        /// matching entry, NONE leaves the pool unchanged, and MINUS_500 lowers the entry's weight
        /// by 500 with a floor of 1.
        /// </summary>
        protected enum WeightsModification
        {
            REMOVE,
            NONE,
            MINUS_500
        }
    }
}
