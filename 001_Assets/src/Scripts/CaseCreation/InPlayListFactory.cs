using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaseCreation 
{
    public class InPlayListFactory
    {
        /// <summary>
        /// Forced roles are the focus roles of ROLE_IN_PLAY role clues. A role named by two such
        /// clues is listed twice.
        /// </summary>
        public InPlayListFactory(
            Dictionary<RoleClassifications, int> _ratio, 
            SuspectListFactory.SuspectListFactoryResult _suspects_results,
            List<Quirks.CaseQuirkData> _quirks,
            List<Leads.Clue> _clues,
            float _diff, 
            int _board_space_count,
            System.Random _rng, 
            Func<Roles, RoleData> _getter, 
            Action<string> _error)
            : this(
                  _suspects_results.suspect_list, 
                  _quirks,
                  _ratio,
                  _clues.Aggregate(new List<Roles>(), (_a, _c) => _c is Leads.RoleClue _cr && _cr.clue_type == Leads.ClueTypes.ROLE_IN_PLAY ? _a.add(_cr.role_in_focus) : _a),
                  _diff,
                  _suspects_results.wanted_locations,
                  _board_space_count,
                  _rng, 
                  _getter, 
                  _error) {}

        protected Action<string> print_error;
        protected System.Random random;
        //Current generation results, we store these, so we can revert what we attempted if we fail to build.
        public Either<string, InPlayListFactoryResult> result = new Either<string, InPlayListFactoryResult>("NOT BUILT");
        //We store the transformations still to honour because we might over-write something that has another transformation bound to it.
        protected List<ITransformationGenerationConstraint> wanted_transformations = new List<ITransformationGenerationConstraint>();
        //We store vetoed roles here after they realized when they _cant_ be in play, that way we don't try to add them later.
        public HashSet<Roles> vetoed = new HashSet<Roles>();
        //We store the list of in play roles here as we make them so we don't have to pass it around lots.
        public List<ChainMarker<Roles>> attempt_roles = new List<ChainMarker<Roles>>();
        public List<ChainMarker<LocationTypes>> attempt_locations = new List<ChainMarker<LocationTypes>>();

        public class InPlayListFactoryResult
        {
            public List<Roles> in_play_roles;
            public List<LocationTypes> in_play_locations;

            public InPlayListFactoryResult(List<Roles> _roles, List<LocationTypes> _locations)
            {
                in_play_roles = _roles;
                in_play_locations = _locations;
            }
        }

        protected Func<Roles, RoleData> role_getter;
        protected List<Roles> suspect_list;
        //Should only need to check for the _next_ generation's constraints so keep track of what roles we're meant to be getting in the ratio.
        protected Dictionary<RoleClassifications, int> ratio;
        //Stores all the IDS of roles forced in play, we don't initially generate around _who_ is forced play.
        protected List<Roles> forced_in_play;
        //The difficulty.
        protected float difficulty_01;
        //The locations dicated to be in play.
        protected List<LocationTypes> in_play_locations;
        //The amount of locations available to be in play (board size - ratio).
        protected int location_spaces_available;
        protected List<Quirks.CaseQuirkData> active_quirks;

        protected Dictionary<RoleClassifications, int> remaining_ratio;

        public InPlayListFactory(
            List<Roles> _suspect_list,
            List<Quirks.CaseQuirkData> _quirks,
            Dictionary<RoleClassifications, int> _ratio, 
            List<Roles> _forced, 
            float _diff, 
            List<LocationTypes> _locations,
            int _board_space_count,
            System.Random _rng, 
            Func<Roles, RoleData> _getter, 
            Action<string> _error)
        {
            print_error = _error;
            random = _rng;
            role_getter = _getter;
            suspect_list = _suspect_list;
            ratio = _ratio;
            forced_in_play = _forced;
            difficulty_01 = _diff;
            in_play_locations = _locations;
            //Subtract the ratio from the available spaces, since that number can't all be locations!
            location_spaces_available = _board_space_count - ratio.sumValues();
            active_quirks = _quirks;

            // Generation runs at construction. result holds either an error message or the role
            // and location lists.
            result = createInPlayList();
        }

        public Either<string, InPlayListFactoryResult> createInPlayList()
        {
            attempt_roles = new List<ChainMarker<Roles>>();
            // Dictated locations are locked markers and are present before any role is added.
            attempt_locations = in_play_locations.Select(_l => new ChainMarker<LocationTypes>(_l, true)).ToList();

            // All four classes are seeded so the indexing below never misses a key. Forced roles
            // are left out because they are placed separately.
            Dictionary<RoleClassifications, List<Roles>> suspects_by_class
                = suspect_list
                .Aggregate(
                    seed: new Dictionary<RoleClassifications, List<Roles>>() { { RoleClassifications.INNOCENT, new List<Roles>() }, { RoleClassifications.MEDDLER, new List<Roles>() }, { RoleClassifications.UNDERLING, new List<Roles>() }, { RoleClassifications.TRAITOR, new List<Roles>() } },
                    func: (_a, _r) =>
                    {
                        if (!forced_in_play.Contains(_r))
                        {
                            _a[CaseHelper.getClassificationFromRoleType(_r)].add(_r);
                        }
                        return _a;
                    });

            // Quirks change a copy, and each one receives both the running result and the
            // unmodified ratio.
            ratio = active_quirks.Aggregate(ratio.copy(), (_a, _q) => _q.is_ratio_modification_quirk ? _q.onRatioModification(_a, ratio, suspect_list, random) : _a);

            remaining_ratio = ratio.copy();
            List<Roles> remaining_forced = forced_in_play.copy();

            // The loop ends once nothing is left to add. A FAIL rolls the attempt back, but the
            // drawn role has already left its class pool, so each retry draws a new role until
            // add1 returns ERROR for lack of candidates.
            while (remaining_ratio.Any(_r => _r.Value > 0) || remaining_forced.Count > 0)
            {
                //First add all the forced roles.
                if (remaining_forced.Count > 0)
                {
                    if (!tryAddForced(role_getter(remaining_forced[0]), suspect_list))
                    {
                        return new Either<string, InPlayListFactoryResult>($"Could not add forced role {remaining_forced[0]}!");
                    }
                    else
                    {
                        // Clears every in-play role, including ones pulled in by the forced role's
                        // chain, from the forced list and the candidate pools.
                        attempt_roles.ForEach(_r =>
                        {
                            remaining_forced.Remove(_r.data);
                            suspects_by_class[_r.data.getClassificationFromRoleType()].Remove(_r.data);
                        });
                    }
                }
                //Then fill the rest of the in play list with random roles per the factory's generation constraints.
                else
                {
                    Maybe<string> result = fillInPlayList(suspects_by_class);
                    if (result.is_some)
                    {
                        return new Either<string, InPlayListFactoryResult>(result.value);
                    }
                }
                //Update the remaining ratio with the number of roles we just added
                Dictionary<RoleClassifications, int> chosen_roles_ratio = attempt_roles.Aggregate(new Dictionary<RoleClassifications, int>(), (_a, _r) =>
                {
                    return _a.increaseOrCreate(_r.data.getClassificationFromRoleType(), 1);
                });
                //And subtract that from the remaining total ratio.
                remaining_ratio = ratio.select((_k, _v) => { return _v - chosen_roles_ratio.getOrDefault(_k, 0); });
            }

            // Runs only after the ratio and forced roles are met, so transformations see the full
            // in-play list.
            if (wanted_transformations.Count > 0 && !transformRoles())
            {
                return new Either<string, InPlayListFactoryResult>($"Failed to satisfy transformation constraint!");
            }

            if (!finalChecks())
            {
                return new Either<string, InPlayListFactoryResult>($"Final checks (for in play list) failed!");
            }

            //Return result.
            return new Either<string, InPlayListFactoryResult>(new InPlayListFactoryResult(attempt_roles.Select(_m => _m.data).ToList(), attempt_locations.Select(_m => _m.data).ToList()));
        }

        Maybe<string> fillInPlayList(Dictionary<RoleClassifications, List<Roles>> _suspects_by_class)
        {
            List<ChainMarker<Roles>> remainder_roles = attempt_roles.copy();
            List<ChainMarker<LocationTypes>> remainder_locations = attempt_locations.copy();
            List<ITransformationGenerationConstraint> remainder_transformations = wanted_transformations.copy();
            HashSet<Roles> remainder_vetoed = vetoed.copy();

            RoleClassifications next_to_add = getNextClassificationToAdd(remaining_ratio);

            // The remaining count for the class is the minimum pool size. With fewer candidates
            // than that the run ends with an error instead of a retry.
            RoleAdditionResult success = add1(next_to_add, _suspects_by_class, remaining_ratio[next_to_add]);
            switch (success)
            {
                case RoleAdditionResult.SUCCESS:
                    // Also drops roles added through the new role's chain, so none can be drawn
                    // twice.
                    attempt_roles.ForEach(_ar => _suspects_by_class[_ar.data.getClassificationFromRoleType()].Remove(_ar.data));
                    break;
                case RoleAdditionResult.ERROR:
                    return $"Failed to add a {next_to_add} in play!".maybe();
                case RoleAdditionResult.FAIL:
                    // Restores the snapshots from the top of the method, undoing anything the
                    // failed role's constraints added.
                    attempt_roles = remainder_roles;
                    attempt_locations = remainder_locations;
                    wanted_transformations = remainder_transformations;
                    vetoed = remainder_vetoed;
                    break;
            }

            return new Maybe<string>();
        }

        enum RoleAdditionResult
        {
            ERROR = -1,
            FAIL = 0,
            SUCCESS = 1,
        }

        /// <summary>
        /// Precondition: the ratio must have TRAITOR, UNDERLING and MEDDLER keys or the indexing
        /// throws. INNOCENT is the fallback.
        /// </summary>
        RoleClassifications getNextClassificationToAdd(Dictionary<RoleClassifications, int> _remaining_ratio)
        {
            // We want to aim for the maximum classification first. We want to aim for the innocent _last_
            if (_remaining_ratio[RoleClassifications.TRAITOR] > 0) { return RoleClassifications.TRAITOR; }
            if (_remaining_ratio[RoleClassifications.UNDERLING] > 0) { return RoleClassifications.UNDERLING; }
            if (_remaining_ratio[RoleClassifications.MEDDLER] > 0) { return RoleClassifications.MEDDLER; }

            return RoleClassifications.INNOCENT;
        }
        
        RoleAdditionResult add1(RoleClassifications _class, Dictionary<RoleClassifications, List<Roles>> _suspects_by_class, int _roles_needed)
        {
            //Get a new role, of the given classification, at random from the _suspects_by_class dictionary.
            //If we don't have enough roles left of this class, to cover the ratio, fail the attempt.
            List<Roles> suspects_for_class = _suspects_by_class.getOrCreate(_class, () => new List<Roles>());
            if (suspects_for_class.Count < _roles_needed)
            {
                return RoleAdditionResult.ERROR;
            }

            // The drawn role leaves its pool even if tryAddRole fails, so a failed role is never
            // drawn again this run.
            Roles new_role_type = suspects_for_class.getRandomElementFromList(random);
            suspects_for_class.Remove(new_role_type);

            if (tryAddRole(role_getter(new_role_type), suspect_list, false))
            {
                return RoleAdditionResult.SUCCESS;
            }
            return RoleAdditionResult.FAIL;
        }

        public bool externalTryAddAnyOfRoles(List<Roles> _roles, ChainMarker<Roles> _from, List<Roles> _suspect_list, bool _forced, int _desired = 1)
        {
            // Shuffles and consumes the caller's list in place, so the list is empty or shorter
            // afterwards.
            _roles.shuffle(random);
            int total_added = 0;
            while (_roles.Count > 0 && total_added < _desired)
            {
                // Per-candidate snapshots, so a rejected candidate's chain of additions is undone
                // before the next one is tried.
                List<ChainMarker<LocationTypes>> remainder_locations = attempt_locations.copy();
                List<ChainMarker<Roles>> remainder_roles = attempt_roles.copy();
                List<ChainMarker<Roles>> remainder_chain = _from.added.copy();
                HashSet<Roles> remainder_vetoed = vetoed.copy();

                if (externalTryAddRole(_roles[0], _from, _suspect_list, _forced))
                {
                    total_added++;
                }
                else
                {
                    attempt_locations = remainder_locations;
                    attempt_roles = remainder_roles;
                    _from.added = remainder_chain;
                    vetoed = remainder_vetoed;
                }
                

                _roles.RemoveAt(0);
            }
            // True only for exactly _desired additions. A shorter list than _desired returns
            // false.
            return total_added == _desired;
        }

        public bool externalTryAddRole(Roles _role, ChainMarker<Roles> _from, List<Roles> _suspect_list, bool _forced)
        {
            // Already present or already in play counts as added without touching the lists.
            if (_from.existsFrom(_role) || attempt_roles.Any(_m => _m.data == _role))
            {
                return true;
            }
            // remaining_ratio is only refreshed at the end of each loop pass, so roles added
            // earlier in this chain are subtracted here. Example: 2 underlings remaining and a
            // chain already holding 2 underlings rejects another.
            if (remaining_ratio[_role.getClassificationFromRoleType()] - _from.fromClassCount(_role.getClassificationFromRoleType()) <= 0)
            {
                return false;
            }
            return tryAddRole(role_getter(_role), _from.maybe(), _suspect_list, _forced);
        }

        //For normal adding, not to be externally called.
        bool tryAddRole(RoleData _role, List<Roles> _suspect_list, bool _forced = false)
        {
            return tryAddRole(_role, new Maybe<ChainMarker<Roles>>(), _suspect_list, _forced);
        }

        /// <summary>
        /// Forced roles must always be added. If the role's classification is already full, an unlocked in play role of that
        /// classification is replaced (along with the roles it added), if one can be.
        /// </summary>
        bool tryAddForced(RoleData _role, List<Roles> _suspect_list)
        {
            //First, if this role's class is full, we check to see if we can replace another already in play role who is not locked.
            if (remaining_ratio[_role.role.getClassificationFromRoleType()] <= 0)
            {
                //Get all not locked roles of that class.
                List<ChainMarker<Roles>> available_not_locked = attempt_roles.Where(
                    _r => _r.data.getClassificationFromRoleType() == _role.role.getClassificationFromRoleType()
                    && !_r.locked).ToList();
                //If there are none, then fail immediately.
                if (available_not_locked.Count == 0) { return false; }
                //Otherwise shuffle them and find one we can replace.
                available_not_locked.shuffle(random);

                // A marker with no from can always be replaced. Otherwise the role that pulled it
                // in decides through its own constraint.
                Maybe<ChainMarker<Roles>> can_be_replaced_with_this_one = StaticHelper.firstIfSome(available_not_locked, _m => !_m.from.is_some || role_getter(_m.from.value.data).generation_constraint.canReplaceInPlayRole(_role, _m, _m.from.value.maybe(), this));
                //If there were none in the filtered list that meet the replacement requirement, fail immediately.
                if (!can_be_replaced_with_this_one.is_some) { return false; }
                //Otherwise, replace the one in play with our current attempt.
                attempt_roles.Remove(can_be_replaced_with_this_one.value);
                // Roles the replaced marker pulled in go too, since they were only in play because
                // of it.
                attempt_roles.removeRange(can_be_replaced_with_this_one.value.getAllAdded(new List<ChainMarker<Roles>>()));
            }
            return tryAddRole(_role, new Maybe<ChainMarker<Roles>>(), _suspect_list, true);
        }

        bool tryAddRole(RoleData _role, Maybe<ChainMarker<Roles>> _from, List<Roles> _suspect_list, bool _forced)
        {

            RoleGenerationConstraints role_constraints = _role.getGenerationConstraints();

            // At most one SELF_CONFIRM role may be in play.
            if (role_constraints.isOfMarker(RoleGenerationMarkers.SELF_CONFIRM) && attempt_roles.Any(_m => role_getter(_m.data).generation_constraint.isOfMarker(RoleGenerationMarkers.SELF_CONFIRM)))
            {
                return false;
            }

            foreach (IClassificationGenerationConstraint cc in role_constraints.getConstraintOfInterface<IClassificationGenerationConstraint>())
            {
                if (!cc.canBeInPlayWithRatio(ratio, forced_in_play, this))
                {
                    return false;
                }
            }
            //The following two checks need to make marker for aiding their return of false for the continuance of the chain (specifically for Suspicion Constraint)
            ChainMarker<Roles> marker = new ChainMarker<Roles>(_role.role, _from, _forced);
            foreach (IInPlayListGenerationConstraint ic in role_constraints.getConstraintOfInterface<IInPlayListGenerationConstraint>())
            {
                if (!ic.tryAddRoleInPlay(marker, _forced, _from, attempt_roles, _suspect_list, this))
                {
                    return false;
                }
            }
            //If all constraint functions return true, we can add this role to the possible set.
            attempt_roles.Add(marker);

            //And store any transformations that role has to try to meet.
            wanted_transformations.AddRange(role_constraints.getConstraintOfInterface<ITransformationGenerationConstraint>());

            // Links the marker into its parent's chain so getAllAdded finds it if the parent is
            // later replaced.
            if (_from.is_some)
            {
                _from.value.addToChain(marker);
            }

            return true;
        }

        //Locations
        public bool externalAddLocation(LocationTypes _location, ChainMarker<Roles> _from)
        {
            if (attempt_locations.Any(_m => _m.data == _location))
            {
                return true;
            }
            if (location_spaces_available <= attempt_locations.Count)
            {
                return false;
            }

            attempt_locations.Add(new ChainMarker<LocationTypes>(_location, _from));
            return true;
        }

        public bool externalAddVetoe(List<Roles> _roles)
        {
            vetoed.addRange(_roles);
            return true;
        }

        bool transformRoles()
        {
            // Taken once before the loop, so a role swapped in by an earlier transformation is not
            // offered to later ones.
            List<ChainMarker<Roles>> unlocked_roles = attempt_roles.Where(_m => !_m.locked).ToList();

            foreach (ITransformationGenerationConstraint con in wanted_transformations)
            {
                if (con.tryTransformation(unlocked_roles, attempt_roles, random, this, out Maybe<(ChainMarker<Roles> old, Roles _new)> new_role))
                {
                    // A successful transformation may return no change.
                    if (new_role.is_some)
                    {
                        attempt_roles.Remove(new_role.value.old);
                        // The replacement is locked so nothing later treats it as replaceable.
                        attempt_roles.Add(new ChainMarker<Roles>(new_role.value._new, true));
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        bool finalChecks()
        {
            //0. Ratio check.
            if (attempt_roles.Count != ratio.Select(_kvp => _kvp.Value).Sum())
            {
                print_error($"In play role count is different to summed ratio!");
                return false;
            }
            //1. Duplicate check
            if (attempt_roles.Any(_r => attempt_roles.Any(_r2 => _r != _r2 && _r.data == _r2.data)))
            {
                print_error($"In play role list found duplicate!\n" + attempt_roles.Aggregate("", (_a, _m) => _a += $"{_m.data} | "));
                return false;
            }
            //2. Not in play count
            List<Roles> not_in_play = suspect_list.copy();
            attempt_roles.ForEach(_m => not_in_play.Remove(_m.data));
            //2.0. Enough roles not in play, or none at all.
            if (not_in_play.Count >= 2) { return true; }
            if (not_in_play.Count == 0) { return false; }
            //2.1. One role not in play, but of class that cannot be.
            return !(role_getter(not_in_play[0]).generation_constraint.isOfMarker(RoleGenerationMarkers.CANT_BE_ONLY_NOT_IN_PLAY));
        }


        public RoleData getEmptyRole(Roles _role)
        {
            return role_getter(_role);
        }

        public List<Roles> getSuspectList()
        {
            return suspect_list;
        }

        /// <summary>
        /// Builds each role with createEmptyRole, so it needs no factory instance.
        /// </summary>
        public static List<ValidationError> validateInPlayList(CaseType _type, CaseSnapshot _snap, List<Roles> _in_play_list)
        {
            List<ValidationError> error_list = new List<ValidationError>();
            foreach (Roles _r in _in_play_list)
            {
                RoleData rd = _r.createEmptyRole();
                foreach (IInPlayListGenerationConstraint ic in rd.generation_constraint.getConstraintOfInterface<IInPlayListGenerationConstraint>())
                {
                    error_list.addIfSome(ic.checkInPlayListForError(_type, _r, _in_play_list, _snap));
                }
                foreach (ITransformationGenerationConstraint ic in rd.generation_constraint.getConstraintOfInterface<ITransformationGenerationConstraint>())
                {
                    error_list.addIfSome(ic.checkTransformationError(_type, _r, _in_play_list, _snap));
                }
            }
            return error_list;
        }
    }

}
