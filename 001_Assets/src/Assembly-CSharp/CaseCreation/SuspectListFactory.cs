/*
 * Builds a randomized suspect list for a case from role clues, prime suspects, per-class ratios,
 * difficulty and quirks, and checks finished lists. The constructor sorts the clues into forced
 * lists, sets the location budget and runs createSuspectList right away, storing either an error
 * string or the result in result. createSuspectList turns the ratio into per-class targets, adds
 * the forced suspects, then fills traitors, underlings, meddlers and innocents in that order from
 * the lead-role pool. Role constraints receive the factory itself, so they work on the same
 * attempted lists and targets while a role is being added.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System.Linq;

namespace CaseCreation
{
    public class SuspectListFactory
    {
        /// <summary>
        /// Output of a successful build: the chosen roles in the order they were picked, and the
        /// location types with the starting location first.
        /// </summary>
        public class SuspectListFactoryResult
        {
            public System.Collections.Generic.List<Roles> suspect_list { get; private set; } = new System.Collections.Generic.List<Roles>();
            public System.Collections.Generic.List<LocationTypes> wanted_locations { get; private set; } = new System.Collections.Generic.List<LocationTypes>();

            public SuspectListFactoryResult(System.Collections.Generic.List<Roles> _suspect_list, System.Collections.Generic.List<LocationTypes> _locations)
            {
                this.suspect_list = _suspect_list;
                this.wanted_locations = _locations;
            }
        }

        protected System.Action<string> print_error;
        protected System.Random random;
        protected System.Func<Roles, RoleData> role_getter;

        /// <summary>
        /// Roles from ROLE_IN_PLAY and ROLE_SUSPECTED clues plus the prime suspects; each is added
        /// with forced set before any class is filled.
        /// </summary>
        public System.Collections.Generic.List<Roles> forced_suspected { get; protected set; } = new System.Collections.Generic.List<Roles>();
        /// <summary>
        /// Roles from ROLE_NOT_IN_PLAY clues; they are kept out of the pool used for filling.
        /// </summary>
        public System.Collections.Generic.List<Roles> forced_not_suspected { get; protected set; } = new System.Collections.Generic.List<Roles>();
        protected System.Collections.Generic.List<Roles> lead_roles = new System.Collections.Generic.List<Roles>();

        protected System.Collections.Generic.List<Roles> forced_in_play = new System.Collections.Generic.List<Roles>();

        /// <summary>
        /// Base count per classification; it sets the location budget, is passed to classification
        /// constraints and sets the minimum accepted when a class cannot be fully filled.
        /// </summary>
        protected System.Collections.Generic.Dictionary<RoleClassifications, int> ratio;
        protected LocationTypes starting_location;
        protected System.Collections.Generic.List<Quirks.CaseQuirkData> quirks;
        /// <summary>
        /// Location budget, counting the starting location. For example, 12 available spaces with
        /// ratio values summing to 9 give 3, so externalAddLocation accepts two locations besides
        /// the starting one.
        /// </summary>
        protected int space_for_locations;
        protected float difficulty_01;

        /// <summary>
        /// Target size per class for the suspect list, rebuilt by createSuspectListRatio on every
        /// createSuspectList call.
        /// </summary>
        protected System.Collections.Generic.Dictionary<RoleClassifications, int> suspect_list_ratio;

        /// <summary>
        /// Roles chosen so far with their lock flags; tryAddRoleToSuspectList checks this list for
        /// duplicates whatever list it is told to add to.
        /// </summary>
        protected System.Collections.Generic.List<Marker<Roles>> attempted_role_list;

        protected System.Collections.Generic.List<Marker<LocationTypes>> attempted_location_list;

        /// <summary>
        /// Left holds an error message, right the built result; it starts as "NOT BUILT" and the
        /// constructor overwrites it.
        /// </summary>
        public Either<System.String, SuspectListFactoryResult> result = new Either<System.String, SuspectListFactoryResult>("NOT BUILT");

        public SuspectListFactory(float _diff_01,
                                  System.Collections.Generic.Dictionary<RoleClassifications, int> _ratio,
                                  int _available_spaces,
                                  System.Collections.Generic.List<Roles> _prime_suspects,
                                  System.Collections.Generic.List<Leads.Clue> _clues,
                                  System.Collections.Generic.List<Roles> _lead_roles,
                                  LocationTypes _starting_location,
                                  System.Collections.Generic.List<Quirks.CaseQuirkData> _quirks,
                                  System.Func<Roles, RoleData> _role_getter,
                                  System.Random _rng,
                                  System.Action<System.String> _error)
        {
            print_error = _error;
            random = _rng;
            role_getter = _role_getter;

            this.ratio = _ratio;
            this.difficulty_01 = _diff_01;

            this.starting_location = _starting_location;
            this.quirks = _quirks;

            // Folds the clues into three lists in one pass: suspected, not in play, and in play. A
            // ROLE_IN_PLAY clue goes into both the first and the third; other clue types and
            // non-role clues leave the lists unchanged.
            var role_roles = _clues.Aggregate((new System.Collections.Generic.List<Roles>(),
                                               new System.Collections.Generic.List<Roles>(),
                                               new System.Collections.Generic.List<Roles>()),
            (_a, _r) =>
            {
                if (_r is Leads.RoleClue c)
                {
                    if (c.clue_type == Leads.ClueTypes.ROLE_IN_PLAY)
                    {
                        return (_a.Item1.add(c.role_in_focus), _a.Item2, _a.Item3.add(c.role_in_focus));
                    }
                    else if (c.clue_type == Leads.ClueTypes.ROLE_SUSPECTED)
                    {
                        return (_a.Item1.add(c.role_in_focus), _a.Item2, _a.Item3);
                    }
                    else if (c.clue_type == Leads.ClueTypes.ROLE_NOT_IN_PLAY)
                    {
                        return (_a.Item1, _a.Item2.add(c.role_in_focus), _a.Item3);
                    }
                }

                return _a;
            });

            this.forced_suspected = role_roles.Item1.addRange(_prime_suspects);
            this.forced_not_suspected = role_roles.Item2;
            this.forced_in_play = role_roles.Item3;

            this.lead_roles = _lead_roles;

            space_for_locations = _available_spaces - _ratio.sumValues();
            result = createSuspectList();
        }

        public Either<string, SuspectListFactoryResult> createSuspectList()
        {
            // Each call resets the targets and the working lists, and the location list starts
            // with the starting location, locked.
            suspect_list_ratio = createSuspectListRatio();
            attempted_role_list = new System.Collections.Generic.List<Marker<Roles>>();
            attempted_location_list = new System.Collections.Generic.List<Marker<LocationTypes>>() { new Marker<LocationTypes>(starting_location, true) };

            // Working pool of lead roles minus those a clue rules out; it shrinks as candidates
            // are tried.
            var lead_roles_not_forced_not_suspected = lead_roles.Where(_r => !forced_not_suspected.Contains(_r)).ToList();
            foreach (var r in forced_suspected)
            {
                // A forced suspect whose class target is 0 is skipped without error; any other
                // failed forced add stops the whole build.
                if (suspect_list_ratio[CaseHelper.getClassificationFromRoleType(r)] != 0 && !tryAddRoleToSuspectList(r, attempted_role_list, lead_roles_not_forced_not_suspected, true))
                {
                    return new Either<string, SuspectListFactoryResult>($"Failed to add forced suspect {r}!");
                }
            }

            // Classes are filled in a fixed order, so roles pulled in by constraints or quirks
            // while adding traitors already count toward later classes. The last argument is how
            // many roles beyond the base ratio a class must still reach when its target is missed:
            // 0 for traitors, 1 for underlings and meddlers, 4 for innocents.
            if (!fillClassification(RoleClassifications.TRAITOR, attempted_role_list, lead_roles_not_forced_not_suspected, 0))
            {
                return new Either<string, SuspectListFactoryResult>($"Failed to fill out traitors in suspect list");
            }

            if (!fillClassification(RoleClassifications.UNDERLING, attempted_role_list, lead_roles_not_forced_not_suspected))
            {
                return new Either<string, SuspectListFactoryResult>($"Failed to fill out underlings in suspect list");
            }

            if (!fillClassification(RoleClassifications.MEDDLER, attempted_role_list, lead_roles_not_forced_not_suspected))
            {
                return new Either<string, SuspectListFactoryResult>($"Failed to fill out meddlers in suspect list");
            }

            if (!fillClassification(RoleClassifications.INNOCENT, attempted_role_list, lead_roles_not_forced_not_suspected, 4))
            {
                return new Either<string, SuspectListFactoryResult>($"Failed to fill out innocents in suspect list");
            }

            var role_list = attempted_role_list.Select(_m => _m.data).ToList();
            var loc_list = attempted_location_list.Select(_m => _m.data).ToList();

            return new Either<string, SuspectListFactoryResult>(new SuspectListFactoryResult(role_list, loc_list));
        }

        /// <summary>
        /// Tries to add _desired roles taken from _roles in random order. It works on copies, so
        /// the caller's lists change only when all of them succeed. _roles itself is shuffled and
        /// used up: every role tried is removed from it, whether or not it was added.
        /// </summary>
        public bool externalTryAddAnySuspect(System.Collections.Generic.List<Roles> _roles, System.Collections.Generic.List<Roles> _from, System.Collections.Generic.List<Marker<Roles>> _current_list, System.Collections.Generic.List<Roles> _available_roles, bool _allow_ratio_increase, bool _forced, bool _locked, int _desired = 1)
        {
            var new_current_list = _current_list.copy();
            var new_available_roles = _available_roles.copy();

            _roles.shuffle(random);

            int i = 0;
            while (i < _desired && _roles.Count > 0)
            {
                // Snapshot before each attempt, because a failed add may have already changed the
                // working lists.
                var c_list_temp = new_current_list.copy();
                var a_roles_temp = new_available_roles.copy();
                if (externalTryAddSuspect(_roles[0], _from, new_current_list, new_available_roles, _allow_ratio_increase, _forced, _locked))
                {
                    ++i;
                }
                else
                {
                    new_current_list = c_list_temp;
                    new_available_roles = a_roles_temp;
                }

                _roles.RemoveAt(0);
            }

            // On success the caller's lists are refilled in place from the working copies, so
            // other references to those lists see the new contents.
            if (i == _desired)
            {
                _current_list.Clear();
                _current_list.addRange(new_current_list);
                _available_roles.Clear();
                _available_roles.addRange(new_available_roles);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one role on behalf of a constraint or quirk. A role already in _from counts as
        /// present. Unless _allow_ratio_increase is set, its class must still have room: with an
        /// underling target of 2, one underling in _from and one in _current_list, 1 + 1 &lt; 2 is
        /// false and the role is refused.
        /// </summary>
        public bool externalTryAddSuspect(Roles _role, System.Collections.Generic.List<Roles> _from, System.Collections.Generic.List<Marker<Roles>> _current_list, System.Collections.Generic.List<Roles> _available_roles, bool _allow_ratio_increase, bool _forced, bool _locked)
        {
            if (_from.Contains(_role))
            {
                return true;
            }

            var role_class = CaseHelper.getClassificationFromRoleType(_role);
            bool check1 = _allow_ratio_increase || (_from.Count(_r => CaseHelper.getClassificationFromRoleType(_r) == role_class) + _current_list.Count(_m => CaseHelper.getClassificationFromRoleType(_m.data) == role_class) < suspect_list_ratio[role_class]);
            if (!check1)
            {
                return false;
            }

            return tryAddRoleToSuspectList(_role, _from, _current_list, _available_roles, _forced, _locked);
        }

        /// <summary>
        /// Shorthand with an empty _from, where the forced flag also decides whether the role is
        /// locked.
        /// </summary>
        protected bool tryAddRoleToSuspectList(Roles _role, System.Collections.Generic.List<Marker<Roles>> _current_list, System.Collections.Generic.List<Roles> _available_roles, bool _forced = false)
        {
            return tryAddRoleToSuspectList(_role, new System.Collections.Generic.List<Roles>(), _current_list, _available_roles, _forced, _forced);
        }

        /// <summary>
        /// Runs each check in turn and appends the role only at the end. Roles added for quirks
        /// before a later check fails stay in the lists, so callers that retry restore their own
        /// snapshots.
        /// </summary>
        protected bool tryAddRoleToSuspectList(Roles _role, System.Collections.Generic.List<Roles> _from, System.Collections.Generic.List<Marker<Roles>> _current_list, System.Collections.Generic.List<Roles> _available_roles, bool _forced, bool _locked)
        {

            if (attempted_role_list.Any(_m => _m.data == _role))
            {
                return true;
            }

            // An unforced role is refused when its class target is 0; forced roles skip this
            // check.
            if (!_forced && suspect_list_ratio[CaseHelper.getClassificationFromRoleType(_role)] == 0)
            {
                return false;
            }

            var gc = role_getter(_role).generation_constraint;

            // Classification constraints judge the role against the base ratio and the forced
            // lists, and any one of them can reject it.
            foreach (var g in gc.getConstraintOfInterface<IClassificationGenerationConstraint>())
            {
                if (!g.canSuspectWithRatio(ratio, this.forced_suspected, this.forced_in_play, this))
                {
                    return false;
                }
            }

            var g_constraints = gc.getConstraintOfInterface<ISuspectListGenerationConstraint>();

            bool self_lock = false;
            // Suspect-list constraints may add companion roles; if any of them asks for a self
            // lock, the new role's marker is locked.
            foreach (var g in g_constraints)
            {
                if (!g.tryAddSuspect(_role, _forced, _from, _current_list, _available_roles, this))
                {
                    return false;
                }
                else
                {
                    self_lock = self_lock || g.lock_self_suspect;
                }
            }

            foreach (var q in quirks)
            {
                if (q.is_suspect_addition_quirk)
                {
                    // A quirk may name a role that must join with this one. That role is added
                    // with the ratio limit lifted and locked, and if it cannot be added, this role
                    // is rejected.
                    Maybe<Roles> add = q.onSuspectAddition(_role, _forced, _from);
                    if (add.is_some && !externalTryAddSuspect(add.value, _from, _current_list, _available_roles, true, _forced, true))
                    {
                        return false;
                    }
                }
            }

            foreach (var q in quirks)
            {
                if (q.is_suspect_removal_quirk)
                {
                    Maybe<Roles> to_remove = q.onSuspectRemoval(_role, _forced, _from);
                    if (to_remove.is_some)
                    {
                        // A removal that would strike this role, a role in _from or one already
                        // chosen makes the add fail; otherwise the named role is just taken out of
                        // the pool.
                        if (_role == to_remove.value || _from.Contains(to_remove.value) || _current_list.Any(_m => _m.data == to_remove.value))
                        {
                            return false;
                        }
                        else
                        {
                            _available_roles.Remove(to_remove.value);
                        }
                    }
                }
            }

            _current_list.Add(new Marker<Roles>(_role, _locked || self_lock));
            return true;
        }

        /// <summary>
        /// Adds a location type if the budget allows. A duplicate counts as success and uses no
        /// space, and a new one is accepted only while the current count is below
        /// space_for_locations.
        /// </summary>
        public bool externalAddLocation(LocationTypes _location, bool _locked)
        {
            if (attempted_location_list.Any(_m => _m.data == _location))
            {
                return true;
            }

            if (space_for_locations <= attempted_location_list.Count)
            {
                return false;
            }

            attempted_location_list.Add(new Marker<LocationTypes>(_location, _locked));
            return true;
        }

        private System.Collections.Generic.Dictionary<RoleClassifications, int> createSuspectListRatio()
        {
            // Each ratio quirk receives the running adjustments and the base ratio, and returns
            // the new adjustments.
            var q_ratio = quirks.Aggregate(new System.Collections.Generic.Dictionary<RoleClassifications, int>(), (_a, _q) => _q.is_suspects_ratio_quirk ? _q.onSuspectRatio(_a, this.ratio, this.random) : _a);
            // Example with a base of 5 innocents, 1 meddler, 2 underlings and 1 traitor at
            // difficulty 0.6: innocents 5 + clamp(4, 2, 8) = 9, meddlers 1 + 1 = 2, underlings 2 +
            // 1 = 3, traitors 1 + 1 = 2. The meddler and traitor bonuses apply only when their
            // base is nonzero; the underling bonus applies even from 0.
            var new_ratio = new System.Collections.Generic.Dictionary<RoleClassifications, int>() {
                                { RoleClassifications.INNOCENT, ratio[RoleClassifications.INNOCENT] + UnityEngine.Mathf.Clamp(ratio[RoleClassifications.MEDDLER] + ratio[RoleClassifications.UNDERLING] + ratio[RoleClassifications.TRAITOR], 2, 8)},
                                { RoleClassifications.MEDDLER, ratio[RoleClassifications.MEDDLER] + (ratio[RoleClassifications.MEDDLER] == 0 ? 0 : difficulty_01 > 0.2f ? difficulty_01 > 0.8f ? 2 : 1 : 0)},
                                { RoleClassifications.UNDERLING, ratio[RoleClassifications.UNDERLING] + (difficulty_01 > 0.4f ? difficulty_01 > 0.85f ? 2 : 1 : 0)},
                                { RoleClassifications.TRAITOR, ratio[RoleClassifications.TRAITOR] + (ratio[RoleClassifications.TRAITOR] == 0 ? 0 : difficulty_01 > 0.5f ? difficulty_01 > 0.9f ? 2 : 1 : 0)}};

            return new_ratio.increaseOrCreateRange(q_ratio);
        }

        /// <summary>
        /// Accepts a partial fill. If the target is missed, the build still goes on when the class
        /// count in attempted_role_list reaches the base ratio plus _min_extra; with a base of 5
        /// innocents that minimum is 9.
        /// </summary>
        private bool fillClassification(RoleClassifications _class, System.Collections.Generic.List<Marker<Roles>> _current, System.Collections.Generic.List<Roles> _available, int _min_extra = 1)
        {
            if (!fillClassification(_class, attempted_role_list, _available))
            {
                if (attempted_role_list.Count(_m => CaseHelper.getClassificationFromRoleType(_m.data) == _class) < ratio[_class] + _min_extra)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Draws shuffled candidates of the class from _available until the target is met. It
        /// recounts after each success, because constraints and quirks can add more than one role
        /// of the class.
        /// </summary>
        private bool fillClassification(RoleClassifications _class, System.Collections.Generic.List<Marker<Roles>> _current, System.Collections.Generic.List<Roles> _available)
        {
            if (suspect_list_ratio[_class] == 0)
            {
                return true;
            }

            int count = _current.Count(_r => CaseHelper.getClassificationFromRoleType(_r.data) == _class);
            if (count >= suspect_list_ratio[_class])
            {
                return true;
            }

            System.Collections.Generic.List<Roles> copy_roles = _available.Where(_r => CaseHelper.getClassificationFromRoleType(_r) == _class).ToList();
            copy_roles.shuffle(random);

            while (count < suspect_list_ratio[_class])
            {
                if (copy_roles.Count == 0)
                {
                    return false;
                }

                var c_copy = _current.copy();
                var r_copy = _available.copy();

                // A candidate may already be gone from the pool, for example through a removal
                // quirk, so it is checked again before trying. A failed try restores both lists.
                if (_available.Contains(copy_roles[0]) && tryAddRoleToSuspectList(copy_roles[0], _current, _available, false))
                {
                    count = _current.Count(_r => CaseHelper.getClassificationFromRoleType(_r.data) == _class);
                }
                else
                {
                    _current.Clear();
                    _current.addRange(c_copy);
                    _available.Clear();
                    _available.addRange(r_copy);
                }
                _available.Remove(copy_roles[0]);
                copy_roles.RemoveAt(0);
            }

            // Once the target is met, the class's remaining candidates are taken out of the pool.
            _available.removeAll(_r => CaseHelper.getClassificationFromRoleType(_r) == _class);
            return true;
        }

        /// <summary>
        /// Static check of a finished list against a case snapshot. Lead roles are innocent
        /// suspects that occupy no address, and each suspect's own constraints report their errors
        /// first.
        /// </summary>
        public static System.Collections.Generic.List<ValidationError> validateSuspectList(CaseType _type, CaseSnapshot _snap, System.Collections.Generic.List<Roles> _suspect_list)
        {
            var errors = new System.Collections.Generic.List<ValidationError>();

            System.Collections.Generic.List<Roles> roles_in_play = _snap.address_occupents.Select(_kvp => _kvp.Value.role).ToList();
            System.Collections.Generic.List<Roles> lead_roles = _suspect_list.Where(_r => !roles_in_play.Contains(_r) && CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.INNOCENT).ToList();
            System.Collections.Generic.List<Roles> shit_roles = new System.Collections.Generic.List<Roles>();

            foreach (var role in _suspect_list)
            {
                var data = CaseHelper.createEmptyRole(role);
                foreach (var gc in data.generation_constraint.getConstraintOfInterface<ISuspectListGenerationConstraint>())
                {
                    errors.addIfSome(gc.checkSuspectListForError(_type, role, _suspect_list, _snap));
                }

                if (lead_roles.Contains(role) && data.generation_constraint.isOfMarker(RoleGenerationMarkers.CANT_BE_ONLY_NOT_IN_PLAY))
                {
                    shit_roles.Add(role);
                }
            }

            // Flags every lead role only when all of them carry the marker. With no lead roles
            // both counts are 0, so nothing is added here and the next check reports the missing
            // innocent suspect instead.
            if (shit_roles.Count == lead_roles.Count)
            {
                shit_roles.ForEach(_r => errors.Add(new SpecialEEB(SpecialEEB.SpecialErrors.CANT_BE_ONLY_INNOCENT_SUSPECT).createValidationError(_r)));
            }

            if (lead_roles.Count == 0)
            {
                errors.Add(new SpecialEEB(SpecialEEB.SpecialErrors.MUST_HAVE_INNOCENT_SUSPECT).createValidationError());
            }

            return errors;
        }
    }

}
