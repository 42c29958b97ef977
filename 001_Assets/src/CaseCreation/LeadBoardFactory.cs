/*
 * Builds a case board from a lead's difficulty, roles, clues and prime suspects by running a
 * staged pipeline inside the constructor and retrying it until it succeeds or a cap is hit. Each
 * stage returns a Maybe<string> that holds an error message, or nothing on success, and stores its
 * result in fields the next stage reads: ratio, then suspect list, then in-play list, then
 * positions, then the final board. RoleData is cached per role in empty_roles and handed to every
 * sub-factory as a callback, so all stages share the same instance for a role. Failures are logged
 * with a dump of the inputs and of whichever partial outputs exist.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CaseCreation
{
    public class LeadBoardFactory
    {
        /// <summary>
        /// Cap on whole-pipeline attempts in createCase; each attempt restarts from ratio creation.
        /// </summary>
        protected const int board_stability_error_threshold = 99;
        /// <summary>
        /// Lazily filled by getEmptyRoleData, one entry per role, and reused across retries and
        /// sub-factories.
        /// </summary>
        public Dictionary<Roles, RoleData> empty_roles = new Dictionary<Roles, RoleData>();

        //Input
        protected System.Random random;
        protected CaseType case_type;
        protected Vector2Int board_size;
        protected CaseRatioBuilderData ratio_builder;
        protected float difficulty_01;
        protected Case case_ref;

        /// <summary>
        /// Replaced in the constructor when it is empty.
        /// </summary>
        protected List<Roles> lead_roles;
        protected List<Leads.Clue> clues;
        protected Leads.RoleSetInfoStruct prime_suspects;

        /// <summary>
        /// Built only from the clues that are QuirkClue; stages that use them sort them by
        /// execution_order.
        /// </summary>
        public List<Quirks.CaseQuirkData> active_quirks;

        //Ouput
        public Dictionary<RoleClassifications, int> ratio { get; protected set; } = new Dictionary<RoleClassifications, int>();
        /// <summary>
        /// Intermediate stage results stay null until their stage first succeeds; displayError
        /// checks for null before printing them.
        /// </summary>
        protected SuspectListFactory.SuspectListFactoryResult suspect_list_result;
        protected InPlayListFactory.InPlayListFactoryResult in_play_list_result;
        protected BoardPositioningFactory.BoardPositioningResult positioning_result;

        public Dictionary<RoleClassifications, int> visual_ratio { get; protected set; } = new Dictionary<RoleClassifications, int>();
        /// <summary>
        /// Holds cached RoleData instances, so they are the same objects that the board and
        /// finaliseBoard work with.
        /// </summary>
        public HashSet<RoleData> suspect_list;
        /// <summary>
        /// Replaced by the positioning result, then reassigned by each case-start quirk and each
        /// disguise in finaliseBoard.
        /// </summary>
        public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> board = new Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>();

        public LocationTypes starting_location
        {
            get
            {
                // DOCKS cases start at the docks and every other case type starts at the crime
                // scene; the value is used as a forced location and is passed to the suspect list
                // factory.
                return case_type == CaseType.DOCKS ? LocationTypes.DOCKS : LocationTypes.CRIME_SCENE;
            }
        }

        /// <summary>
        /// Unpacks the lead into the full constructor, so both constructors end up running
        /// createCase.
        /// </summary>
        public LeadBoardFactory(Leads.Lead _lead, Case _case, CaseRatioBuilderData _ratio_builder, System.Random _rng)
            : this(_lead.case_difficulty, _lead.lead_roles, _lead.clues, _lead.prime_suspect_set, _case, _ratio_builder, _rng)
        {

        }

        public LeadBoardFactory(float _diff01, List<Roles> _available_roles, List<Leads.Clue> _clues, Leads.RoleSetInfoStruct _prime_suspects, Case _case, CaseRatioBuilderData _ratio_builder, System.Random _rng)
        {
            // Every field must be set before createCase runs at the end, because the stages read
            // them directly.
            this.random = _rng;
            this.case_type = _case.case_type;
            this.board_size = _case.board_size;
            this.ratio_builder = _ratio_builder;
            this.difficulty_01 = _diff01;
            this.case_ref = _case;

            //Leads
            this.lead_roles = _available_roles;
            this.clues = _clues;
            this.prime_suspects = _prime_suspects;

            //Quirks
            this.active_quirks = clues
                .whereSelect<Leads.Clue, Quirks.CaseQuirkData>(_c => _c is Leads.QuirkClue, _c => CaseQuirkHelper.createQuirk((_c as Leads.QuirkClue).quirk_in_focus));

            // An empty role list is replaced by roles that are neither test nor scrapped and that
            // belong to this case type.
            if (this.lead_roles.Count == 0)
            {
                this.lead_roles = new List<Roles>().addAll(_r => !RoleHelper.isTest(_r) && !RoleHelper.isScrapped(_r) && RoleHelper.isRoleOfCaseType(_r, this.case_type));
            }


            // All generation happens during construction, so callers read the public fields
            // afterwards; after a failure those fields keep the partial output of the last
            // attempt.
            createCase();
        }

        //===============================================
        //Create case
        private void createCase()
        {
            // thing turns true only once every stage of one attempt has succeeded.
            int attempt = 0;
            bool thing = false;
            while (!thing && attempt < board_stability_error_threshold)
            {
                attempt++;
                // Ratio and finalise get one try per attempt, while the middle stages retry 5, 5
                // and 10 times without recomputing earlier stages; for example, ten positioning
                // failures end the attempt and a new ratio is generated.
                if (checkError(createRatio())) continue;
                if (!attemptLooped(createSuspectList, 5)) continue;
                if (!attemptLooped(createInPlayList, 5)) continue;
                if (!attemptLooped(positionRoles, 10)) continue;
                if (checkError(finaliseBoard())) continue;
                thing = true;
            }

            // Running out of attempts is only logged; no exception is thrown.
            if (!thing)
            {
                displayError($"Failed to create board in {board_stability_error_threshold} attempts!", true);
                return;
            }
        }

        //Ratio Creation
        private Maybe<string> createRatio()
        {
            // Exceptions become error messages so the retry loop in createCase continues instead
            // of aborting.
            try
            {
                (List<Roles> forced_in_play, List<Roles> forced_suspected) forced_roles = clues
                    .Aggregate(
                        (new List<Roles>(), new List<Roles>()),
                        (_a, _c) =>
                        {
                            // Folds the clues into forced in-play and forced suspected role lists;
                            // non-role clues and other clue types leave the pair unchanged.
                            Leads.RoleClue role_clue = _c as Leads.RoleClue;
                            if (role_clue == null) return _a;
                            if (role_clue.clue_type == Leads.ClueTypes.ROLE_IN_PLAY) return (_a.Item1.add(role_clue.role_in_focus), _a.Item2);
                            if (role_clue.clue_type == Leads.ClueTypes.ROLE_SUSPECTED) return (_a.Item1, _a.Item2.add(role_clue.role_in_focus));
                            return _a;
                        });

                //Prime Suspects should be forced to be added to the suspect list, so they aren't added to other lists
                CaseRatioBuilderData ratio_data = updateRatioBuilderFromForcedRoles(forced_roles.forced_suspected.addRange(prime_suspects.set_roles), forced_roles.forced_in_play);

                ratio = CaseHelper.generateRatio(difficulty_01, ratio_data, random);
                // The ratio total plus one must fit in the board's cells; on a 5x5 board a total
                // of 25 fails because 26 > 25, and 24 passes.
                if (ratio.sumValues() + 1 > board_size.x * board_size.y)
                {
                    return "Summed ratio is bigger than available board spaces!".maybe();
                }

                // An empty Maybe signals success.
                return new Maybe<string>();
            }
            catch (Exception e)
            {
                return string.Format("Ratio creation failed due to error: {0}", e).maybe();
            }
        }

        private CaseRatioBuilderData updateRatioBuilderFromForcedRoles(List<Roles> _forced_suspected, List<Roles> _forced_in_play)
        {
            // Forced-role updates are applied to a newly constructed builder, which is returned,
            // and the ratio_builder field is never reassigned.
            CaseRatioBuilderData ratio_data = new CaseRatioBuilderData(ratio_builder);

            //Update builder to take into forced roles
            ratio_data.updateBuilderFromForcedRoles(_forced_in_play, _forced_suspected);

            // Starts with the starting location; constraints may add others, and the set keeps
            // duplicates from counting twice.
            HashSet<LocationTypes> forcedLocation = new HashSet<LocationTypes>() { starting_location };

            foreach (var _r in _forced_suspected)
            {
                // Suspected roles are checked with _is_forced_ip false and in-play roles with
                // true, so constraints can treat the two differently.
                ratio_data = checkForcedRoleConstraintForRatio(getEmptyRoleData(_r).generation_constraint, ratio_data, false, _forced_suspected, _forced_in_play, forcedLocation);
            }

            foreach (var _r in _forced_in_play)
            {
                ratio_data = checkForcedRoleConstraintForRatio(getEmptyRoleData(_r).generation_constraint, ratio_data, true, _forced_suspected, _forced_in_play, forcedLocation);
            }

            // Reserves one address per forced location and at least one; for example, max 6 with
            // {CRIME_SCENE, DOCKS} forced leaves max 4.
            ratio_data.address_size = new MinMaxInt(ratio_data.address_size.min, ratio_data.address_size.max - Mathf.Max(forcedLocation.Count, 1));
            // If the reduction drops max below min, min is clamped down to max; min 3 and max 4
            // with two forced locations gives max 2, then min 2.
            if (ratio_data.address_size.min > ratio_data.address_size.max)
            {
                Debug.LogError($"The max ({ratio_data.address_size.max}) number of addresses is smaller than the min ({ratio_data.address_size.min}) number. This is concerning!");
                ratio_data.address_size.min = ratio_data.address_size.max;
            }

            return ratio_data;
        }

        private CaseRatioBuilderData checkForcedRoleConstraintForRatio(RoleGenerationConstraints _constraint, CaseRatioBuilderData _builder, bool _is_forced_ip, List<Roles> _forced_suspected, List<Roles> _forced_in_play, HashSet<LocationTypes> _forced_locations)
        {
            // Classification constraints are folded in order, each receiving the builder returned
            // by the previous one.
            List<IClassificationGenerationConstraint> class_constraints = _constraint.getConstraintOfInterface<IClassificationGenerationConstraint>();
            if (class_constraints.Count > 0)
            {
                _builder = class_constraints.Aggregate(_builder, (_a, _c) => _c.updateBuilder(_a, true, _is_forced_ip, _forced_suspected, _forced_in_play));
            }

            // Adds to the caller's set directly, and a location equal to the starting location is
            // skipped because it is already reserved.
            _constraint.getConstraintOfInterface<IAddLocationGenerationConstraint>().ForEach(_c =>
            {
                Maybe<LocationTypes> forced_loc = _c.getForcedLocation(true, _is_forced_ip);
                if (forced_loc.is_some && forced_loc.value != starting_location)
                {
                    _forced_locations.Add(forced_loc.value);
                }
            });

            return _builder;
        }

        private Maybe<string> createSuspectList()
        {
            try
            {
                // The board area is passed as the number of available spaces, and getEmptyRoleData
                // and displayError are passed so the factory shares the role cache and error
                // logging.
                SuspectListFactory suspect_list_factory = new SuspectListFactory(difficulty_01, ratio, board_size.x * board_size.y, prime_suspects.set_roles, clues, lead_roles, starting_location, active_quirks, getEmptyRoleData, random, displayError);
                Either<string, SuspectListFactory.SuspectListFactoryResult> result = suspect_list_factory.result;

                // The A side of the Either carries the error message and the B side the result.
                if (result.is_a) return result.maybe_a;
                suspect_list_result = result.maybe_b.value;

                // Maps the suspect role ids to cached RoleData for later use in disguises.
                suspect_list = suspect_list_result.suspect_list.Select(_r => getEmptyRoleData(_r)).toHashSet();
            }
            catch (Exception e)
            {
                return string.Format("Suspect List Creation Failed due to error:\n{0}", e).maybe();
            }

            return new Maybe<string>();
        }

        private Maybe<string> createInPlayList()
        {
            try
            {
                // Reads suspect_list_result, so it must run after createSuspectList has succeeded
                // in the same attempt.
                InPlayListFactory in_play_list_factory = new InPlayListFactory(ratio, suspect_list_result, active_quirks, clues, difficulty_01, board_size.x * board_size.y, random, getEmptyRoleData, displayError);
                Either<string, InPlayListFactory.InPlayListFactoryResult> result = in_play_list_factory.result;

                if (result.is_a) return result.maybe_a;
                in_play_list_result = result.maybe_b.value;
            }
            catch (Exception e)
            {
                return string.Format("In play List creation failed due to error:\n{0}", e).maybe();
            }

            return new Maybe<string>();
        }

        private Maybe<string> positionRoles()
        {
            try
            {
                // Only board-placement quirks are passed, sorted by execution_order.
                BoardPositioningFactory board_positioning_factory =
                    new BoardPositioningFactory(board_size,
                        in_play_list_result.in_play_roles,
                        in_play_list_result.in_play_locations,
                        orderedQuirks(_q => _q.is_board_placement_quirk),
                        random,
                        getEmptyRoleData,
                        displayError);
                Either<string, BoardPositioningFactory.BoardPositioningResult> result = board_positioning_factory.result;

                if (result.is_a) return result.maybe_a;
                positioning_result = result.maybe_b.value;
            }
            catch (Exception e)
            {
                return string.Format("Positioning roles failed due to error:\n{0}", e).maybe();
            }

            return new Maybe<string>();
        }

        private Maybe<string> finaliseBoard()
        {
            try
            {
                // The board is rebuilt from the positioning result, so quirks and disguises from
                // an earlier failed finalise do not carry over.
                board = positioning_result.board;
                List<RoleData> all_roles = CaseHelper.getOrderdRolesForEventCalls(board);
                // onRoundCreated is called in the order that
                // CaseHelper.getOrderdRolesForEventCalls gives.
                all_roles.ForEach(_r => _r.onRoundCreated(case_ref));

                // This local hides the orderedQuirks helper method, so the calls below use what
                // case_ref.setQuirkDataAndOrder returned rather than the method.
                var orderedQuirks = case_ref.setQuirkDataAndOrder(active_quirks);

                //Visual Ratio
                visual_ratio = ratio.copy();
                // Each visual-ratio quirk in order receives the running visual ratio and the
                // generated ratio, and its return value replaces visual_ratio.
                orderedQuirks(_q => _q.is_visual_ratio_quirk).ForEach(_q => visual_ratio = _q.onVisualRatioCreation(visual_ratio, ratio, random));

                // Case-start quirks run in order, each receiving and replacing the board left by
                // the previous quirk.
                orderedQuirks(_q => _q.is_case_start_quirk).ForEach(_q => board = _q.onCaseStart(case_ref, board, random));
                List<RoleData> loc_suspect_list = suspect_list.ToList();

                //Roleplayer
                for (int i = 0; i < all_roles.Count; i++)
                {
                    // Disguises are applied role by role on the board the previous role returned;
                    // one missing disguise throws, which fails the finalise and restarts the whole
                    // attempt.
                    var disguise = all_roles[i].onSetDisguise(board, case_ref.getPayload(), loc_suspect_list);
                    if (!disguise.is_some) throw new ArgumentException(string.Format("Failed to generate disguise for {0}!", all_roles[i].role));
                    board = disguise.value;
                }
            }
            catch (Exception e)
            {
                return string.Format("Failed to finalised board due to error:\n{0}", e).maybe();
            }

            return new Maybe<string>();
        }

        //==========================================
        //Helpers

        private RoleData getEmptyRoleData(Roles _role)
        {
            // getOrCreate builds the empty role only on the first request for that role.
            return empty_roles.getOrCreate(_role, () => CaseHelper.createEmptyRole(_role));
        }

        private List<Quirks.CaseQuirkData> orderedQuirks(Func<Quirks.CaseQuirkData, bool> _filter)
        {
            // OrderBy is stable, so quirks with equal execution_order keep their order in
            // active_quirks.
            return this.active_quirks
                .Where(_filter)
                .OrderBy(_q => _q.execution_order)
                .ToList();
        }

        ///<summary> Called when there is an error has occured. Returns true if _result holds an error, otherwise false </summary>
        protected bool checkError(Maybe<string> _result)
        {
            // A Maybe without a value means success and nothing is logged.
            if (!_result.is_some) return false;

            displayError(_result.value);
            return true;
        }

        ///<summary> Called when there is an error has occured with extra data </summary>
        protected void displayError(string _error)
        {
            // The one-argument form always includes the extra case data.
            displayError(_error, true);
        }

        ///<summary> Called when there is an error has occured. If _print_extra_data is true then additional data will be output, otherwise just the input error </summary>
        protected void displayError(string _error, bool _print_extra_data)
        {
            if (!_print_extra_data)
            {
                Debug.LogError(_error);
                return;
            }

            string final_error = _error;

            // Appends board size, case type and difficulty, followed by the leads, clues and any
            // stage outputs so far.
            final_error += string.Format("\nGeneric: {0}x{1} {2} case (with difficulty {3})\n", board_size.x, board_size.y, case_type, difficulty_01);

            final_error += "Lead Roles: " + lead_roles.Aggregate("", (_a, _r) => _a += string.Format("{0} | ", _r));
            final_error += "\nPrime Suspects: " + prime_suspects.set_roles.Aggregate("", (_a, _r) => _a += string.Format("{0} | ", _r));
            final_error += "\nClues: " + clues.Aggregate("", (_a, _c) => _a += string.Format("{0}_{1} | ", _c.clue_type, _c is Leads.RoleClue ? (_c as Leads.RoleClue).role_in_focus.ToString() : (_c as Leads.QuirkClue).quirk_in_focus.ToString()));

            // Stages that have not yet produced output print "null" instead of their contents.
            final_error += "\nRatio:\n" + (ratio == null ? "null" : ratio.Aggregate("", (_a, _r) => _a += string.Format("   {0}: {1}\n", _r.Key, _r.Value)));
            final_error += "\nSuspect List: " + (suspect_list_result == null ? "null" : suspect_list_result.suspect_list.Aggregate("", (_a, _r) => _a += string.Format("{0} | ", _r)));
            final_error += "\nIn play List: " + (in_play_list_result == null ? "null" : in_play_list_result.in_play_roles.Aggregate("", (_a, _r) => _a += string.Format("{0} | ", _r)));

            Debug.LogError(final_error);
        }

        protected bool attemptLooped(Func<Maybe<string>> _try_section, int _max_attemps)
        {
            // Holds the latest error, so only the final failure's message is reported.
            Maybe<string> result = new Maybe<string>();

            for (int i = 0; i < _max_attemps; i++)
            {
                result = _try_section();
                // Returns on the first success, and by then the section has already stored its
                // result in its field.
                if (!result.is_some) return true;
            }

            // Only the last failure is logged here; earlier failures in this loop are not reported
            // by this method.
            displayError("Section failed. Final Error: " + result.value);

            return false;
        }

    }
}
