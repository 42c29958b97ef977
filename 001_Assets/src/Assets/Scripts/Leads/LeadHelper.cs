/*
 * Helpers that pick new role and quirk clues for a lead, plus conversions from regions to
 * progression managers and from clue types to stamps. The role clue overloads all lead to one core
 * that tries the allowed clue types in random order. For each type it caps classifications by how
 * many roles of each are already forced and by board-size limits, then narrows candidates through
 * the caller filter, lead events, each prime suspect's constraint, each existing clue and each
 * candidate's own constraint, returning a random survivor or an empty Maybe. Quirk clues follow a
 * similar filter and then take the first valid quirk after a shuffle.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Leads
{
    public static class LeadHelper
    {
        /// <summary>
        /// Per-classification cap for one clue type on a board. Example for ROLE_SUSPECTED on 5x5:
        /// INNOCENT 25-3=22, MEDDLER min(25/4=6,4)=4, TRAITOR 3; on 3x5 TRAITOR drops to 2. The
        /// default branch covers ROLE_IN_PLAY and every other type, e.g. INNOCENT on 4x4 is 16/3=5.
        /// </summary>
        static int getMaxClassForClue(RoleClassifications _class, ClueTypes _clue, Vector2Int _board_size)
        {
            switch (_clue)
            {
                case ClueTypes.ROLE_NOT_IN_PLAY:

                    switch (_class)
                    {
                        case RoleClassifications.INNOCENT:
                            return 5;
                        case RoleClassifications.MEDDLER:
                            return 3;
                        case RoleClassifications.UNDERLING:
                            return 3;
                        case RoleClassifications.TRAITOR:
                            return 2;

                        default: throw new System.Exception();
                    }

                case ClueTypes.ROLE_SUSPECTED:

                    switch (_class)
                    {
                        case RoleClassifications.INNOCENT:
                            return _board_size.x * _board_size.y - 3;
                        case RoleClassifications.MEDDLER:
                            return Mathf.Min((_board_size.x * _board_size.y) / 4, 4);
                        case RoleClassifications.UNDERLING:
                            return Mathf.Min((_board_size.x * _board_size.y) / 4, 4);
                        case RoleClassifications.TRAITOR:
                            return (_board_size.x < 4 || _board_size.y < 4) ? 2 : 3;

                        default: throw new System.Exception();
                    }
                default:

                    switch (_class)
                    {
                        case RoleClassifications.INNOCENT:
                            return (_board_size.x * _board_size.y) / 3;
                        case RoleClassifications.MEDDLER:
                            return (_board_size.x < 4 || _board_size.y < 4) ? 1 : 2;
                        case RoleClassifications.UNDERLING:
                            return (_board_size.x < 4 || _board_size.y < 4) ? 1 : 2;
                        case RoleClassifications.TRAITOR:
                            return 1;

                        default: throw new System.Exception();
                    }
            }
        }

        static bool canAddRoleClueOfClass(RoleClassifications _class, int _in_play, int _suspected, Vector2Int _board_size)
        {
            switch (_class)
            {
                case RoleClassifications.INNOCENT:
                    return true;

                case RoleClassifications.MEDDLER:
                    return _in_play < (_board_size.x + _board_size.y < 8 ? 1 : 2) && _suspected < 3;
                case RoleClassifications.UNDERLING:
                    return _in_play < (_board_size.x + _board_size.y < 8 ? 1 : 2) && _suspected < 3;
                case RoleClassifications.TRAITOR:
                    return _in_play < 1 && _suspected < 2;

                default: throw new System.ArgumentException($"No {nameof(canAddRoleClueOfClass)} function set up for class {_class}!");
            }

        }

        /// <summary>
        /// Returns the classifications that may still get a clue of this type. Each existing role
        /// clue of the same type counts toward its role's classification, and for ROLE_SUSPECTED
        /// each prime suspect counts too.
        /// </summary>
        static List<RoleClassifications> filterPossibleClasses(List<RoleClassifications> _av_class, ClueTypes _type, List<Roles> _prime_suspects, List<Clue> _clues, Vector2Int _board_size)
        {
            // An empty list is filled in place by addAll, so the caller's list is changed as well
            // and later calls see it filled.
            if (_av_class.Count == 0)
            {
                _av_class.addAll();
            }

            Dictionary<RoleClassifications, int> forced = new Dictionary<RoleClassifications, int>();

            if (_type == ClueTypes.ROLE_SUSPECTED)
            {
                foreach (Roles role in _prime_suspects)
                {
                    forced.increaseOrCreate(role.getClassificationFromRoleType(), 1);
                }
            }

            foreach (Clue other in _clues)
            {
                if (other is RoleClue clue && clue.clue_type == _type)
                {
                    forced.increaseOrCreate(clue.role_in_focus.getClassificationFromRoleType(), 1);
                }
            }

            int sum = forced.sumValues();
            // Overall cap on clues of a type, e.g. ROLE_IN_PLAY on 3x3 is min(6, 9/3)=3; once 3
            // such counts exist, no class is left.
            int max = _type switch
            {
                ClueTypes.ROLE_SUSPECTED => Mathf.Min(12, _board_size.x * _board_size.y),
                ClueTypes.ROLE_NOT_IN_PLAY => Mathf.Min(9, _board_size.x * _board_size.y / 2),
                ClueTypes.ROLE_IN_PLAY => Mathf.Min(6, _board_size.x * _board_size.y / 3),
                _ => 0
            };
            // Types other than the three role types have a cap of 0, so they always get an empty
            // list here.
            if (sum >= max) { return new(); }

            // A class stays only while its forced count is below its per-class cap from
            // getMaxClassForClue.
            return _av_class.Where(_c => forced.getOrDefault(_c, 0) < getMaxClassForClue(_c, _type, _board_size)).ToList();
        }

        public static MinMaxInt getExtremeProgression<T>(this List<T> _clues, int _middle) where T : Clue {
            return _clues.getExtremeProgression(_c => _c.progression, _middle);
        }
        /// <summary>
        /// Starts from (middle, middle) and widens with each clue's value, so progressions 2, 7, 4
        /// with middle 5 give min 2 and max 7, and an empty list gives (5, 5).
        /// </summary>
        public static MinMaxInt getExtremeProgression<T>(this List<T> _clues, Func<T, int> _prog_getter, int _middle) where T : Clue
        {
            return _clues.Aggregate(new MinMaxInt(_middle, _middle), (_a, _c) => {
                int val = _prog_getter(_c);
                if (val < _a.min)
                {
                    return new MinMaxInt(val, _a.max);
                }
                else if (val > _a.max) {
                    return new MinMaxInt(_a.min, val);
                }
                else
                {
                    return _a;
                }
            });
        }

        /// <summary>
        /// Passes an empty type list, which the core fills with all three role types, and excludes
        /// only TRAITOR from the classes.
        /// </summary>
        public static Maybe<RoleClue> createNonTraitorRoleClue(List<Roles> _prime_suspects, List<Roles> _available_roles, List<Clue> _clues, Vector2Int _board_size, List<LeadEvent> _events, System.Random _rng, bool _immutable = false)
            => createRoleClue(_prime_suspects, _available_roles, _clues, _board_size, _events, new List<ClueTypes>(), new List<RoleClassifications>() { RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING }, _r => true, _rng, _immutable);

        public static Maybe<RoleClue> createRoleClue(Lead _lead, System.Random _rng, params RoleClassifications[] _av_class)
        {
            return createRoleClue(_lead, new List<LeadEvent>(), _rng, new List<ClueTypes>(), _av_class);
        }

        /// <summary>
        /// Without classes every classification is allowed; otherwise only those named in
        /// _av_class.
        /// </summary>
        public static Maybe<RoleClue> createRoleClue(Lead _lead, List<LeadEvent> _events, System.Random _rng, List<ClueTypes> _types, params RoleClassifications[] _av_class)
        {
            List<RoleClassifications> poss_class = new List<RoleClassifications>().addAll();
            if (_av_class.Length != 0)
            {
                poss_class = poss_class.Where(_c => _av_class.Contains(_c)).ToList();
            }
            return createRoleClue(_lead.prime_suspect_set.set_roles, _lead.lead_roles, _lead.clues, _lead.current_board_size, _events, _types, poss_class, r => true, _rng);
        }
        public static Maybe<RoleClue> createRoleClue(Lead _lead, List<LeadEvent> _events, System.Random _rng, bool _allow_traitors, params ClueTypes[] _av_types)
        {
            return createRoleClue(_lead, _events, _rng, r => true, _allow_traitors, _av_types);
        }
        public static Maybe<RoleClue> createRoleClue(Lead _lead, List<LeadEvent> _events, System.Random _rng, System.Func<Roles, bool> _filter, bool _allow_traitors, params ClueTypes[] _av_types)
        {
            List<RoleClassifications> poss_class = new List<RoleClassifications>().addAll();
            // Traitors are dropped when the caller disallows them or when the lead's difficulty is
            // below 0.7.
            if (!_allow_traitors || _lead.case_difficulty < 0.7f)
            {
                poss_class.Remove(RoleClassifications.TRAITOR);
            }
            return createRoleClue(_lead.prime_suspect_set.set_roles, _lead.lead_roles, _lead.clues, _lead.current_board_size, _events, _av_types.ToList(), poss_class, _filter, _rng);
        }
        public static Maybe<RoleClue> createRoleClue(List<Roles> _prime_suspects, List<Roles> _available_roles, List<Clue> _clues, Vector2Int _board_size, List<LeadEvent> _events, ClueTypes _type, RoleClassifications _classification, System.Random _rng, bool _immutable = false)
        {
            return createRoleClue(_prime_suspects, _available_roles, _clues, _board_size, _events, new List<ClueTypes>() { _type }, new List<RoleClassifications>() { _classification }, _r => true, _rng, _immutable);
        }

        public static Maybe<RoleClue> createRoleClue(List<Roles> _prime_suspects, List<Roles> _available_roles, List<Clue> _clues, Vector2Int _board_size, List<LeadEvent> _events, List<ClueTypes> _av_types, List<RoleClassifications> _av_class, Func<Roles, bool> _filter, System.Random _rng, bool _immutable = false)
        {
            // An empty type list is filled in place with the three role clue types, and the
            // shuffle below reorders the caller's list too.
            if (_av_types.Count == 0)
            {
                _av_types.add(ClueTypes.ROLE_SUSPECTED, ClueTypes.ROLE_IN_PLAY, ClueTypes.ROLE_NOT_IN_PLAY);
            }

            _av_types.shuffle(_rng);

            // Prime suspects start out forced under ROLE_SUSPECTED; existing role clues add their
            // focus role under their own type.
            Dictionary<ClueTypes, List<Roles>> forced_roles = new()
            {
                { ClueTypes.ROLE_SUSPECTED, _prime_suspects.copy() }
            };

            // Unforced roles are the available roles minus the prime suspects and minus every role
            // already in focus of a role clue.
            List<Roles> unforced = _available_roles.copy().removeRange(_prime_suspects);

            foreach (var clue in _clues)
            {
                if (clue is RoleClue role_clue)
                {
                    forced_roles.addOrCreate(role_clue.clue_type, role_clue.role_in_focus);
                    unforced.remove(role_clue.role_in_focus);
                }
            }

            // The first type in shuffled order that leaves any candidate wins, so later types are
            // never tried.
            foreach (ClueTypes clue_type in _av_types)
            {
                // _av_class is shared across iterations, and if it was empty the first call fills
                // it in place.
                List<RoleClassifications> possible_classes = filterPossibleClasses(_av_class, clue_type, _prime_suspects, _clues, _board_size);

                List<Roles> available = _available_roles
                    .Where(_r => _filter(_r) && possible_classes.Contains(_r.getClassificationFromRoleType()) && checkRoleAgainstEvents(_r, _events))
                    .ToList();


                // Each prime suspect's generation constraint narrows the list, with that suspect
                // treated as a ROLE_SUSPECTED clue.
                available = _prime_suspects.Aggregate(available, (_a, _s) => CaseHelper.createEmptyRole(_s).generation_constraint.filterRoleCluePossibilities(_a, clue_type, _s, ClueTypes.ROLE_SUSPECTED, unforced, forced_roles));

                // Each existing clue, of either kind, narrows the list in turn through its own
                // filterRoleForClues.
                available = _clues.Aggregate(available, (_a, _c) => _c.filterRoleForClues(_a, clue_type, unforced, forced_roles));

                // Finally each candidate's own constraint must accept being added as a clue of
                // this type.
                available = available.Where(_r => CaseHelper.createEmptyRole(_r).generation_constraint.canBeAddedAsRoleClue(_r, clue_type, unforced, forced_roles)).ToList();

                if (available.Count > 0)
                {
                    return new RoleClue(_immutable, available.getRandomElementFromList(_rng), clue_type).maybe();
                }
            }

            return new();
        }

        static bool checkRoleAgainstEvents(Roles _role, List<LeadEvent> _events)
        {
            // A role is rejected when any role-filter event refuses it; events of other kinds are
            // ignored.
            return !_events.Any(_e => _e is IRoleFilterEvent role && !role.canRoleAppear(_role));
        }

        public static Maybe<QuirkClue> createQuirkClue(Lead _lead, RegionDataSO _region_data, int _tier, List<LeadEvent> _events, System.Func<CaseQuirks, bool> _allowed, System.Random _rng, bool _immutable = false)
        {
            return createQuirkClue(_region_data.getAvailableQuirks(_tier), _lead, _events, _allowed, _rng, _immutable);
        }
        public static Maybe<QuirkClue> createQuirkClue(List<CaseQuirks> _available_quirks, Lead _lead, List<LeadEvent> _events, System.Func<CaseQuirks, bool> _allowed, System.Random _rng, bool _immutable = false)
        {
            return createQuirkClue(_available_quirks, _lead.lead_roles, _lead.prime_suspect_set.set_roles, _lead.clues, _events, _allowed, _rng, _immutable);
        }
        public static Maybe<QuirkClue> createQuirkClue(List<CaseQuirks> _available_quirks, List<Roles> _lead_roles, List<Roles> _prime_suspects, List<Clue> _clues, List<LeadEvent> _events, System.Func<CaseQuirks, bool> _allowed, System.Random _rng, bool _immutable = false)
        {
            // A quirk must pass the caller's predicate, not be special, not already be the focus
            // of a quirk clue and not be refused by any quirk-filter event.
            var available = _available_quirks.Where(_q => _allowed(_q) && !_q.isSpecialQuirk() && !_clues.Any(_c => _c is QuirkClue quirk && quirk.quirk_in_focus == _q) && !_events.Any(_e => _e is IQuirkFilterEvent ev && !ev.canQuirkAppear(_q))).ToList();

            // Nothing is left to test, so an empty Maybe is returned before the role bookkeeping
            // is built.
            if (available.Count == 0) { return new(); }

            Dictionary<ClueTypes, List<Roles>> forced_roles = new()
            {
                { ClueTypes.ROLE_SUSPECTED, _prime_suspects.copy() }
            };

            List<Roles> unforced = _lead_roles.copy().removeRange(_prime_suspects);

            List<CaseQuirks> quirks = new();

            foreach (var clue in _clues)
            {
                if (clue is RoleClue role_clue)
                {
                    forced_roles.addOrCreate(role_clue.clue_type, role_clue.role_in_focus);
                    unforced.remove(role_clue.role_in_focus);
                }
                else if (clue is QuirkClue quirk_clue)
                {
                    quirks.Add(quirk_clue.quirk_in_focus);
                }
            }

            // Shuffling in place before taking the first valid quirk makes the pick random among
            // the valid ones.
            available.shuffle(_rng);

            for (int i = 0; i < available.Count; i++)
            {
                QuirkClue quirk_clue = new QuirkClue(_immutable, available[i]);

                // Validity is checked against the quirks already clued and the forced and unforced
                // roles built above.
                if (quirk_clue.isValidForClue(quirks, unforced, forced_roles))
                {
                    return quirk_clue.maybe();
                }
            }

            return new Maybe<QuirkClue>();
        }



        /// <summary>
        /// ROLE_SUSPECTED and ROLE_IN_PLAY combine with anything but ROLE_NOT_IN_PLAY;
        /// ROLE_NOT_IN_PLAY combines only with itself; any other first type logs an error and
        /// returns true.
        /// </summary>
        public static bool checkClueTypeCompatibility(this ClueTypes _type_1, ClueTypes _type_2)
        {
            switch (_type_1)
            {
                case ClueTypes.ROLE_SUSPECTED:
                case ClueTypes.ROLE_IN_PLAY:

                    return _type_2 != ClueTypes.ROLE_NOT_IN_PLAY; //can be added if not not in play

                case ClueTypes.ROLE_NOT_IN_PLAY:

                    return _type_2 == ClueTypes.ROLE_NOT_IN_PLAY; //can be added if also not in play

                default:

                    Debug.LogError("No function set up to check if role can be added!");

                    return true;
            }
        }

        /// <summary>
        /// Each manager gets the region's tier from the saved meta data; regions other than these
        /// three throw.
        /// </summary>
        public static LeadProgressionManager getLeadProgressionManager(this Regions _region, RegionsSO _regions_data)
        {
            switch (_region)
            {

                case Regions.OFFICE: return new OfficeLeadProgressionManager(_regions_data, Save.SaveHandler.instance.meta_data.getTierOfRegion(_region));
                case Regions.CASINO: return new CasinoLeadProgressionManager(_regions_data, Save.SaveHandler.instance.meta_data.getTierOfRegion(_region));
                case Regions.DOCKS: return new DocksLeadProgressionManager(_regions_data, Save.SaveHandler.instance.meta_data.getTierOfRegion(_region));

                default: throw new System.ArgumentException($"No lead progression manager set up for region {GameHandler.State.current_region}!");
            }
        }

        /// <summary>
        /// The number of lineup clues picks the region: 0 gives OFFICE, 1 CASINO, 2 DOCKS, and 3 or
        /// more throws; the chosen manager is then marked as a syndicate lead.
        /// </summary>
        public static LeadProgressionManager getSyndicateProgressionManager(GameState _state, RegionsSO _regions_data)
        {
            LeadProgressionManager lpm;

            if (_state.lineup_clues.Count == 0)
            {
                lpm = getLeadProgressionManager(Regions.OFFICE, _regions_data);
            }
            else if (_state.lineup_clues.Count == 1)
            {
                lpm = getLeadProgressionManager(Regions.CASINO, _regions_data);
            }
            else if (_state.lineup_clues.Count == 2)
            {
                lpm = getLeadProgressionManager(Regions.DOCKS, _regions_data);
            }
            else
            {
                throw new System.ArgumentException("Cannot get lead progression manager of syndicate when player already has 2 clues!");
            }

            lpm.setSyndicateLead();

            return lpm;
        }

        /// <summary>
        /// QUIRK_IN_PLAY maps to the QUIRK stamp and each role type to its namesake; any other type
        /// throws.
        /// </summary>
        public static StampType toStampType(this ClueTypes _clue) {
            return _clue switch
            {
                ClueTypes.ROLE_SUSPECTED => StampType.ROLE_SUSPECTED,
                ClueTypes.ROLE_IN_PLAY => StampType.ROLE_IN_PLAY,
                ClueTypes.ROLE_NOT_IN_PLAY => StampType.ROLE_NOT_IN_PLAY,
                ClueTypes.QUIRK_IN_PLAY => StampType.QUIRK,
                _ => throw new ArgumentException($"No stamp type set up for clue type {_clue} (in {nameof(toStampType)})")
            };
        }
    }
}
