/*
 * Defines the base that every quirk derives from: its identity, its localised text, compatibility
 * checks, clue helpers, and a set of optional hooks into case generation and play. Each hook is a
 * pair made of a boolean flag and a virtual method, and a subclass turns the flag on and overrides
 * the method. A default hook either passes its input through unchanged or does nothing. It logs an
 * error only when its flag is set without an override, which exposes a subclass that enables a
 * hook but never implements it. Display text goes through LocalisationHelper, using keys built
 * from quirk_type, and falls back to the English properties.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;

using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using CaseCreation;
using Leads;
using Localisation;
using BraleRo;

namespace Quirks
{

    public abstract class CaseQuirkData : IAmLocalised
    {
        public abstract CaseQuirks quirk_type { get; }
        protected abstract string english_name { get; }
        protected abstract string english_description { get; }

        /// <summary>
        /// Defaults to quirk_type's underlying integer value. A subclass can override this to get a
        /// different value.
        /// </summary>
        public virtual int execution_order => (int)quirk_type;

        /// <summary>
        /// The default allows every case type. Subclasses narrow it; for example, AgileFingers
        /// allows only CASINO.
        /// </summary>
        public virtual bool isCompatible(CaseType _case_type) => true;

        /// <summary>
        /// The default checks only the case type and ignores both the available roles and the
        /// quirks already in play.
        /// </summary>
        public virtual bool
            canAdd(List<Roles> _available_roles,
                   List<CaseQuirks> _in_play_quirks,
                   CaseType _case_type) => isCompatible(_case_type);

        /// <summary>
        /// english_name is passed as a lambda, so the English text is built only if
        /// checkTranslation invokes it.
        /// </summary>
        public string name
            => LocalisationHelper.checkTranslation(localisation_asset,
                                                   loc_name_key,
                                                   () => english_name);
        public string description
            => LocalisationHelper.checkTranslation(localisation_asset,
                                                   loc_desc_key,
                                                   () => english_description);
        /// <summary>
        /// Defaults to exactly the description text. A subclass can override it to give a different
        /// variant.
        /// </summary>
        public virtual string description_white => description;
        public string extra_description
        {
            get
            {
                // An empty English extra text short-circuits to an empty string. Quirks without
                // extra text therefore never query the asset under loc_extra_key.
                if ( english_extra_description != "" )
                    return LocalisationHelper.checkTranslation(localisation_asset,
                                                               loc_extra_key,
                                                               () => english_extra_description);
                else
                    return "";
            }
        }

        protected virtual string english_extra_description => "";

        ////////////
        // CLUE ADDITIONS
        ///////////
        public virtual string english_clue_prefix => "";

        public virtual string english_clue_suffix => "";

        public virtual string credit => "";

        /// <summary>
        /// Starts false, and only this class and its subclasses can set it.
        /// </summary>
        public bool quirk_completed { get; protected set; } = false;

        /// <summary>
        /// The default accepts every clue. Overrides receive the same unforced and forced lists
        /// that the helpers below take.
        /// </summary>
        public virtual bool
            isValidForClue(List<CaseQuirks> _quirks,
                           List<Roles> _unforced,
                           Dictionary<ClueTypes, List<Roles>> _forced) => true;

        /// <summary>
        /// The default returns the same list instance it was given, unfiltered.
        /// </summary>
        public virtual List<Roles>
            filterRoleForClues(List<Roles> _roles,
                               ClueTypes _type,
                               List<Roles> _unforced,
                               Dictionary<ClueTypes, List<Roles>> _forced)
            => _roles;

        /// <summary>
        /// Returns true if the role is in the unforced list, or in the forced lists for
        /// ROLE_IN_PLAY or ROLE_SUSPECTED. A missing forced entry is read as an empty list. A role
        /// listed only under some other ClueTypes key gives false.
        /// </summary>
        protected bool
            canRoleAppearInPlay(Roles _role,
                                List<Roles> _unforced,
                                Dictionary<ClueTypes, List<Roles>> _forced)
        {
            if ( _unforced.Contains(_role) )
                return true;
            if ( _forced.getOrCreate(ClueTypes.ROLE_IN_PLAY, () => new ())
                        .Contains(_role) )
                return true;
            if ( _forced.getOrCreate(ClueTypes.ROLE_SUSPECTED, () => new ())
                        .Contains(_role) )
                return true;
            return false;
        }

        /// <summary>
        /// Tests each forced role by creating an empty instance of it and checking whether its
        /// generation constraint is of the given marker. It then delegates the search to
        /// isRoleAlwaysSuspected.
        /// </summary>
        protected bool
            isRoleOfMarkerAlwaysSuspected(RoleGenerationMarkers _marker,
                                          Dictionary<ClueTypes, List<Roles>> _forced)
            => isRoleAlwaysSuspected(_r => _r.createEmptyRole()
                                             .generation_constraint
                                             .isOfMarker(_marker),
                                     _forced);

        /// <summary>
        /// Unlike canRoleAppearInPlay, this does not consult any unforced list, so only roles
        /// forced into play or into suspicion count. It returns true at the first forced role that
        /// matches _validation.
        /// </summary>
        protected bool
            isRoleAlwaysSuspected(Func<Roles, bool> _validation,
                                  Dictionary<ClueTypes, List<Roles>> _forced)
        {
            if ( _forced.getOrCreate(ClueTypes.ROLE_IN_PLAY, () => new ())
                        .Any(_validation) )
                return true;
            if ( _forced.getOrCreate(ClueTypes.ROLE_SUSPECTED, () => new ())
                        .Any(_validation) )
                return true;
            return false;
        }

        /// <summary>
        /// This flag has no hook method of its own in this class; AgileFingers sets it.
        /// </summary>
        public virtual bool is_marker_quirk => false;

        ////////////
        // SUSPECT ADDITION
        ///////////
        public virtual bool is_suspect_addition_quirk => false;

        /// <summary>
        /// Both branches return an empty Maybe; the flag decides only whether an error is logged.
        /// </summary>
        public virtual Maybe<Roles>
            onSuspectAddition(Roles _adding,
                              bool _force,
                              List<Roles> _from)
        {
            if ( !is_suspect_addition_quirk )
                return new ();
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a suspect addition"
                             + " quirk but onSuspectAddition is not overriden!");
                return new ();
            }
        }

        public virtual bool is_suspect_removal_quirk => false;

        /// <summary>
        /// Follows the same pattern as onSuspectAddition: it returns an empty Maybe and logs only
        /// when the flag is set.
        /// </summary>
        public virtual Maybe<Roles>
            onSuspectRemoval(Roles _removal,
                             bool _force,
                             List<Roles> _from)
        {
            if ( !is_suspect_removal_quirk )
                return new ();
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a suspect removal"
                             + " quirk but onSuspectRemoval is not overriden!");
                return new ();
            }
        }

        public virtual bool is_ratio_modification_quirk => false;

        /// <summary>
        /// Returns _modified itself rather than a copy, so the default leaves the modified ratio
        /// exactly as it was given.
        /// </summary>
        public virtual
            Dictionary<RoleClassifications, int>
            onRatioModification(Dictionary<RoleClassifications, int> _modified,
                                Dictionary<RoleClassifications, int> _ratio,
                                List<Roles> _suspect_list,
                                System.Random _rng)
        {
            if ( !is_ratio_modification_quirk )
                return _modified;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a ratio"
                             + " modification quirk but onRatioModification"
                             + " is not overriden!");
                return _modified;
            }
        }

        public virtual bool is_suspects_ratio_quirk => false;

        /// <summary>
        /// Passes _needed_extras through unchanged, so by default no extra suspects are requested.
        /// </summary>
        public virtual
            Dictionary<RoleClassifications, int>
            onSuspectRatio(Dictionary<RoleClassifications, int> _needed_extras,
                           Dictionary<RoleClassifications, int> _ratio,
                           System.Random _rng)
        {
            if ( !is_suspects_ratio_quirk )
                return _needed_extras;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a suspects"
                             + " ratio modification quirk but onSuspectRatio"
                             + " is not overriden!");
                return _needed_extras;
            }
        }

        public virtual bool is_board_placement_quirk => false;

        /// <summary>
        /// Unlike the other pass-through hooks, the default returns a new empty dictionary instead
        /// of _constraints. A caller that uses the result therefore receives no constraints.
        /// </summary>
        public virtual
            Dictionary<Roles, List<IPositioningGenerationConstraint>>
            onBoardPlacement(Dictionary<Roles,
                             List<IPositioningGenerationConstraint>> _constraints,
                             List<Roles> _in_play_roles,
                             System.Random _rng)
        {
            if ( !is_board_placement_quirk )
                return new ();
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a board placement"
                             + " quirk but onBoardPlacement is not overriden!");

                return new ();
            }
        }

        public virtual bool is_visual_ratio_quirk => false;

        /// <summary>
        /// Receives both the visual ratio and the real ratio. The default returns the visual one
        /// untouched.
        /// </summary>
        public virtual
            Dictionary<RoleClassifications, int>
            onVisualRatioCreation(Dictionary<RoleClassifications, int> _visual,
                                  Dictionary<RoleClassifications, int> _real,
                                  System.Random _rng)
        {
            if ( !is_visual_ratio_quirk )
                return _visual;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a visual"
                             + " ratio quirk but onVisualRatioCreation is not"
                             + " overriden!");

                return _visual;
            }
        }

        public virtual bool is_visual_suspect_list_quirk => false;

        /// <summary>
        /// Passes through the same HashSet instance it was given as _visual.
        /// </summary>
        public virtual
            HashSet<RoleData>
            onVisualSuspectListCreation(HashSet<RoleData> _visual,
                                        HashSet<RoleData> _real,
                                        System.Random _rng)
        {
            if ( !is_visual_suspect_list_quirk )
                return _visual;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a suspect list"
                             + " quirk but onVisualSuspectListCreation is not"
                             + " overriden!");

                return _visual;
            }
        }

        ////////////
        // CASE CLUE CREATION
        ///////////
        public virtual bool is_case_start_quirk => false;

        /// <summary>
        /// Returns the board it was given. The overrides shown here also change role data in place
        /// and return that same dictionary.
        /// </summary>
        public virtual
            Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
            onCaseStart(Case _case,
                        Dictionary<Vector2Int, Maybe<Either<
                        RoleData, LocationData>>> _board,
                        System.Random _rng)
        {
            if ( !is_case_start_quirk )
                return _board;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a case start"
                             + " quirk but onCaseStart is not overriden!");

                return _board;
            }
        }

        public virtual bool is_case_load_quirk => false;

        /// <summary>
        /// This and the following void hooks do nothing by default and only log when their flag is
        /// set.
        /// </summary>
        public virtual
            void onCaseLoaded(Case _case,
                              Dictionary<Vector2Int, Maybe<Either<RoleData,
                                         LocationData>>> _board,
                              System.Random _rng)
        {
            if ( !is_case_load_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a case load"
                             + " quirk but onCaseLoaded is not overriden!");
            }
        }

        public virtual bool is_investigate_quirk => false;

        public virtual
            void onInvestigate(Case _case,
                               Dictionary<Vector2Int, Maybe<Either<
                               RoleData, LocationData>>> _board,
                               int _address,
                               System.Random _rng)
        {
            if ( !is_investigate_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a investigate"
                             + " quirk but onInvestigate is not overriden!");
            }
        }

        public virtual bool is_arrest_quirk => false;

        public virtual
            void onArrest(Case _case,
                          Dictionary<Vector2Int, Maybe<Either<RoleData,
                          LocationData>>> _board,
                          RoleData _arrested_role,
                          System.Random _rng)
        {
            if ( !is_arrest_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a arrest quirk"
                             + " but onArrest is not overriden!");
            }
        }

        public virtual bool is_kill_quirk => false;

        /// <summary>
        /// _was_alive travels with the killed role, so overrides can tell a kill of a living role
        /// from other cases.
        /// </summary>
        public virtual void onKill(Case _case,
                                   RoleData _killed_role,
                                   bool _was_alive,
                                   System.Random _rng)
        {
            if ( !is_kill_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a kill quirk"
                             + " but onKill is not overriden!");
            }
        }

        public virtual bool is_snapshot_quirk => false;

        /// <summary>
        /// Returns the same snapshot it was given when not overridden.
        /// </summary>
        public virtual CaseSnapshot onSnapshot(Case _case,
                                               CaseSnapshot _snap,
                                               System.Random _rng)
        {
            if ( !is_snapshot_quirk )
                return _snap;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a snapshot quirk"
                             + " but onSnapshot is not overriden!");

                return _snap;
            }
        }

        public virtual bool is_case_solve_quirk => false;

        /// <summary>
        /// Returns the reward it was given when not overridden, so a solved case keeps its reward
        /// as computed.
        /// </summary>
        public virtual CaseReward onCaseSolved(CaseReward _reward,
                                               GameState _state,
                                               CaseSnapshot _snapshot,
                                               CaseActionPayload _payload,
                                               System.Random _rng)
        {
            if ( !is_case_solve_quirk )
                return _reward;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a case solved"
                             + " quirk but onCaseSolved is not overriden!");

                return _reward;
            }
        }

        public virtual bool is_time_quirk => false;

        /// <summary>
        /// Takes a ClockCase rather than a general Case, so this hook is tied to clock cases.
        /// </summary>
        public virtual void onTime(ClockCase _case, int _current_time, System.Random _rng)
        {
            if ( !is_time_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a time quirk but onTime is"
                             + " not overriden!");
            }
        }

        public virtual bool is_card_reaction_quirk => false;

        /// <summary>
        /// DeadlyRoyals overrides this hook, using the discarded cards to decide its kills.
        /// </summary>
        public virtual
            void onCardChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                              CasinoCase _case,
                              List<CasinoCard> _discarded,
                              List<CasinoCard> _new_cards,
                              System.Random _rng)
        {
            if ( !is_card_reaction_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a card reaction quirk but"
                             + " onCardChange is not overriden!");
            }
        }

        public virtual bool is_chips_spent_quirk => false;

        public virtual void onChipsSpent(CasinoCase _case,
                                         int _chips_diff,
                                         System.Random _rng)
        {
            if ( !is_chips_spent_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a chips spent quirk but"
                             + " onChipsSpent is not overriden!");
            }
        }

        public virtual bool is_dredged_quirk => false;

        public virtual
            void onDredgeRole(DocksCase _case,
                              Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                              RoleData _dredged,
                              Maybe<RoleData> _dredger,
                              System.Random _rng)
        {
            if ( !is_dredged_quirk )
                return;
            else
            {
                Debug.LogError($"Quirk {quirk_type} is marked as a dredged quirk but"
                             + " onDredgeRole is not overriden!");
            }
        }

        /// <summary>
        /// All three localised strings are read from this single quirk asset.
        /// </summary>
        private AssetKey localisation_asset => LocalisationHelper.quirk_asset;

        /// <summary>
        /// Keys are the enum name plus a suffix; for example, BROKEN_RADIO gives "BROKEN_RADIO
        /// [name]", with the description and extra text using [desc] and [extra].
        /// </summary>
        protected string loc_name_key => $"{quirk_type} [name]";
        protected string loc_desc_key => $"{quirk_type} [desc]";
        protected string loc_extra_key => $"{quirk_type} [extra]";

    }
}
