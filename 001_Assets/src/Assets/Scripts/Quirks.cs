/*
 * Defines the individual case quirks as subclasses of CaseQuirkData. Each one declares its
 * CaseQuirks identifier, which case types and role pools it may join (isCompatible, canAdd), its
 * display text, and usually one hook that changes the game: a kill, arrest, time, case-solved,
 * snapshot, suspect-list, ratio or case-start override. Hooks work by changing reputation on the
 * concrete ClockCase or DocksCase, changing a reward or snapshot object, changing a RoleData, or
 * returning an altered collection. Case and reward types are picked out with pattern-matching
 * switches, and unsupported types mostly log an error and change nothing. ShotInTheDark and
 * TickingClock keep a quirk_completed flag so their effect applies only once per case, and several
 * quirks refuse to join, or stop acting, when a conflicting quirk is present.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;

namespace Quirks
{
    //Arrest Quirks

    public class MortalDread : CaseQuirkData
    {
        /// <summary>
        /// The CaseQuirks value this quirk reports; other quirks, such as FaultyClock, compare
        /// these values to detect conflicts.
        /// </summary>
        public override CaseQuirks quirk_type { get { return CaseQuirks.MORTAL_DREAD; } }

        /// <summary>
        /// Accepts only clock and docks cases; every other CaseType reaches the default branch and
        /// is rejected.
        /// </summary>
        public override bool isCompatible(CaseType _case_type)
        {
            switch (_case_type)
            {
                case CaseType.CLOCK:
                    return true;
                case CaseType.DOCKS:
                    return true;
                default:
                    return false;
            }
        }

        protected override string english_name { get { return "Mortal Dread"; } }

        protected override string english_description
        {
            get
            {
                return "When a " + TextHelper.toString(Keywords.ROLE) + " " + TextHelper.dies + ", if your " +
                    TextHelper.toString(Keywords.REPUTATION_STATUS) + " is not " + TextHelper.toString(ReputationStatus.POOR) +
                    ", lose 1 " + TextHelper.toString(Keywords.REPUTATION) + ".";
            }
        }

        /// <summary>
        /// Marks this as a kill quirk, paired with the onKill override below.
        /// </summary>
        public override bool is_kill_quirk { get { return true; } }

        /// <summary>
        /// Takes 1 reputation when a role that was alive before this kill is dead afterwards,
        /// unless the case's reputation status is already POOR. For example, a role going from
        /// alive to dead costs 1 reputation at any status other than POOR, while a role that was
        /// already dead costs nothing.
        /// </summary>
        public override void onKill(Case _case, RoleData _killed_role, bool _was_alive, System.Random _rng)
        {
            // Both conditions must hold: the role is dead now and _was_alive is true. This keeps a
            // kill on an already dead role from counting again.
            if (!_killed_role.getIsDead() || !_was_alive)
                return;

            // Reputation is held on the concrete case classes, so the case is matched by type to
            // reach the right addReputation.
            switch (_case)
            {
                case ClockCase clock:
                    if (clock.reputation_status != ReputationStatus.POOR)
                        clock.addReputation(-1);
                    break;
                case DocksCase docks:
                    if (docks.reputation_status != ReputationStatus.POOR)
                        docks.addReputation(-1);
                    break;
                default:
                    // Any other case type only logs an error; no reputation changes and nothing is
                    // thrown.
                    Debug.LogError(string.Format("No onKill function set up for case type {0}! {1}", _case.case_type, quirk_type));
                    break;
            }
        }
    }

    public class OutsiderLoyalty : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.OUTSIDER_LOYALTY; } }

        public override bool isCompatible(CaseType _case_type)
        {
            switch (_case_type)
            {
                case CaseType.CLOCK:
                    return true;
                case CaseType.DOCKS:
                    return true;
                default:
                    return false;
            }
        }

        protected override string english_name { get { return "Outsider Loyalty"; } }

        protected override string english_description
        {
            get
            {
                return "You lose one more " + TextHelper.toString(Keywords.REPUTATION) + " if you " + TextHelper.toString(Keywords.ARREST) + " a " + TextHelper.goodRole
                    + " that is on the edge of the " + TextHelper.toString(Keywords.BOARD) + ".";
            }
        }

        public override bool is_arrest_quirk { get { return true; } }

        /// <summary>
        /// Costs 1 extra reputation when a non-evil role is arrested at a board position that
        /// CaseHelper.isEdgePositionOnGrid treats as an edge for the case's board_size. An evil
        /// arrest returns before the case type is checked.
        /// </summary>
        public override void onArrest(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _arrested_role, System.Random _rng)
        {
            //Evil Roles don't have to be loyal
            if (_arrested_role.getTrueAlignment() == Alignments.EVIL)
                return;

            // Holds the matching case's addReputation so the edge check below is written once for
            // both case types.
            Action<int> reduceRep = null;
            switch (_case)
            {
                case ClockCase clock:
                    reduceRep = clock.addReputation;
                    break;
                case DocksCase docks:
                    reduceRep = docks.addReputation;
                    break;
                default:
                    // Unlike the other hooks in this group, an unsupported case type throws here
                    // instead of logging, so the exception reaches the caller of onArrest.
                    throw (new ArgumentException(string.Format("No reduce rep function set up for case type {0}!", _case.case_type)));
            }

            //Reduce rep
            if (CaseHelper.isEdgePositionOnGrid(_arrested_role.getBoardPosition(), _case.board_size))
                reduceRep(-1);
        }
    }

    public class ShotInTheDark : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SHOT_IN_THE_DARK; } }

        public override bool isCompatible(CaseType _case_type)
        {
            switch (_case_type)
            {
                case CaseType.CLOCK:
                    return true;
                case CaseType.DOCKS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Takes the completed flag at construction, so an instance can start already spent.
        /// </summary>
        public ShotInTheDark(bool _completed) { quirk_completed = _completed; }

        protected override string english_name { get { return "Shot in the Dark"; } }

        protected override string english_description
        {
            get
            {
                return
                    "The first time you " + TextHelper.toString(Keywords.ARREST) +
                    " an " + TextHelper.toString(Keywords.UNINVESTIGATED) + " " + TextHelper.evilRole +
                    " this case, gain 1 " + TextHelper.toString(Keywords.REPUTATION) + ".";
            }
        }

        public override bool is_arrest_quirk { get { return true; } }

        /// <summary>
        /// Gives +1 reputation on the first arrest of a role that is both uninvestigated and truly
        /// evil. After that, quirk_completed makes every later call return at once.
        /// </summary>
        public override void onArrest(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _arrested_role, System.Random _rng)
        {
            // Once the bonus has been granted, later arrests have no effect.
            if (quirk_completed)
                return;

            //If the role hasn't been investigated and they are evil
            if (!_arrested_role.getIsInvestigated() && _arrested_role.getTrueAlignment() == Alignments.EVIL)
            {
                switch (_case)
                {
                    case ClockCase clock:
                        clock.addReputation(1);
                        break;
                    case DocksCase docks:
                        docks.addReputation(1);
                        break;
                    default:
                        Debug.LogError(string.Format("No onArrest function set up for case type {0}! {1}", _case.case_type, quirk_type));
                        break;
                }

                // Set inside the matching branch even when the case type was unsupported and only
                // an error was logged, so the quirk is spent either way.
                quirk_completed = true;
            }
        }
    }

    public class DeadlyAim : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.DEADLY_AIM; } }

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        /// <summary>
        /// Joins only if HITMAN is among the available roles. The &amp;&amp; short-circuits, so
        /// base.canAdd is not called when HITMAN is missing.
        /// </summary>
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            return _available_roles.Contains(Roles.HITMAN) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Deadly Aim"; } }

        protected override string english_description
        {
            get
            {
                return "The " + TextHelper.toString(Roles.HITMAN) + " will only " + 
                    TextHelper.toString(Keywords.KILL) + " " + TextHelper.goodRoles + ".";
            }
        }

        /// <summary>
        /// Marks this as a marker quirk; the class overrides no gameplay hook, only flags, text and
        /// clue validity.
        /// </summary>
        public override bool is_marker_quirk { get { return true; } }

        /// <summary>
        /// Valid as a clue only when canRoleAppearInPlay reports that HITMAN can appear, given the
        /// unforced roles and the forced roles grouped by clue type.
        /// </summary>
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            return canRoleAppearInPlay(Roles.HITMAN, _unforced, _forced);
        }
    }

    public class PerfectCrime : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.PERFECT_CRIME; } }

        /// <summary>
        /// Overrides neither isCompatible nor canAdd, so whether it can join a case is left to
        /// CaseQuirkData.
        /// </summary>
        protected override string english_name { get { return "Perfect Crime"; } }

        protected override string english_description
        {
            get { return "Your " + TextHelper.toString(Keywords.SUSPECT_LIST) + " starts empty."; }
        }

        /// <summary>
        /// Extra text shown beside the main description, explaining how the empty list fills later.
        /// </summary>
        protected override string english_extra_description
        {
            get
            {
                return "The " + TextHelper.toString(Keywords.SUSPECT_LIST) + " will grow as you " + TextHelper.toString(Keywords.INVESTIGATE) + " new " + TextHelper.roles + ".";
            }
        }

        public override bool is_visual_suspect_list_quirk { get { return true; } }

        /// <summary>
        /// Ignores both incoming sets and returns a fresh empty set, so the visible suspect list
        /// starts empty whatever the real one holds.
        /// </summary>
        public override HashSet<RoleData> onVisualSuspectListCreation(HashSet<RoleData> _visual, HashSet<RoleData> _real, System.Random _rng)
        {
            return new HashSet<RoleData>();
        }
    }

    public class PublicFavour : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.PUBLIC_FAVOUR; } }

        public override bool isCompatible(CaseType _case_type)
        {
            switch (_case_type)
            {
                case CaseType.CLOCK:
                    return true;
                case CaseType.DOCKS:
                    return true;
                default:
                    return false;
            }
        }

        protected override string english_name { get { return "Public Favour"; } }

        protected override string english_description
        {
            get { return "You regain +1 " + TextHelper.toString(Keywords.REPUTATION) + " from solving a case."; }
        }

        public override bool is_case_solve_quirk { get { return true; } }

        /// <summary>
        /// Adds 1 to the reward's reputation_gain and returns the same object; for example, a gain
        /// of 2 becomes 3.
        /// </summary>
        public override CaseReward onCaseSolved(CaseReward _reward, GameState _state, CaseSnapshot _snap, CaseActionPayload _payload, System.Random _rng)
        {
            switch (_reward)
            {
                case ClockCaseReward clock:
                    clock.reputation_gain += 1;
                    break;
                case DocksCaseReward docks:
                    docks.reputation_gain += 1;
                    break;
                default:
                    // A reward type other than the clock or docks rewards only logs an error and
                    // is returned unchanged.
                    Debug.LogError(string.Format("No onCaseSolved function set up for reward type {0}! {1}", _reward.GetType(), quirk_type));
                    break;
            }

            return _reward;
        }
    }

    public class PublicUnrest : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.PUBLIC_UNREST; } }

        public override bool isCompatible(CaseType _case_type)
        {
            switch (_case_type)
            {
                case CaseType.CLOCK:
                    return true;
                case CaseType.DOCKS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The only quirk here that overrides execution_order, set to -1. Order matters with
        /// PublicFavour: zeroing first and then adding 1 leaves a gain of 1, while adding 1 first
        /// and then zeroing leaves 0.
        /// </summary>
        public override int execution_order { get { return -1; } }

        protected override string english_name { get { return "Public Unrest"; } }

        protected override string english_description
        {
            get { return "You no longer regain " + TextHelper.toString(Keywords.REPUTATION) + " when solving a " + TextHelper.toString(Keywords.CASE) + "."; }
        }

        public override bool is_case_solve_quirk { get { return true; } }

        /// <summary>
        /// Overwrites reputation_gain with 0 instead of subtracting from it, so any earlier
        /// increase to the gain is discarded too.
        /// </summary>
        public override CaseReward onCaseSolved(CaseReward _reward, GameState _state, CaseSnapshot _snap, CaseActionPayload _payload, System.Random _rng)
        {
            switch (_reward)
            {
                case ClockCaseReward clock:
                    // Setting the gain to 0 for clock rewards.
                    clock.reputation_gain = 0;
                    break;
                case DocksCaseReward docks:
                    docks.reputation_gain = 0;
                    break;
                default:
                    Debug.LogError(string.Format("No onCaseSolved function set up for reward type {0}! {1}", _reward.GetType(), quirk_type));
                    break;
            }

            return _reward;
        }
    }

    //Time and Case Solve Quirks

    public class TickingClock : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.TICKING_CLOCK; } }

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        /// <summary>
        /// Takes the completed flag at construction, so the penalty can start already applied.
        /// </summary>
        public TickingClock(bool _completed) { quirk_completed = _completed; }

        protected override string english_name { get { return "Ticking Clock"; } }

        protected override string english_description
        {
            get
            {
                return
                    "You lose 4 " + TextHelper.toString(Keywords.REPUTATION) + " if you reach the 24th hour without solving the case.";
            }
        }

        public override bool is_time_quirk { get { return true; } }

        /// <summary>
        /// Check if 24th hour is reached without solving the case, apply penalty
        /// </summary>
        /// <param name="_case"></param>
        /// <param name="_current_time"></param>
        /// <param name="_rng"></param>
        public override void onTime(ClockCase _case, int _current_time, System.Random _rng)
        {
            // The penalty applies at most once and only from hour 24 onward, and only while the
            // case is not solved. For example, time 23 does nothing, time 24 on an unsolved case
            // costs 4 and sets the flag, and time 25 then returns early.
            if (_current_time < 24 || quirk_completed || _case.checkForSolvedCase())
                return;

            _case.addReputation(-4);
            // Marking the quirk completed stops a repeat penalty on every later hour.
            quirk_completed = true;
        }
    }

    public class SwiftJustice : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SWIFT_JUSTICE; } }

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        protected override string english_name { get { return "Swift Justice"; } }

        protected override string english_description
        {
            get
            {
                return
                    "You regain an additional " + TextHelper.toString(Keywords.REPUTATION) +
                    " if you solve a case in under 12 hours.";
            }
        }

        public override bool is_case_solve_quirk { get { return true; } }

        /// <summary>
        /// Both the reward and the payload must be clock types, and hour_passed must be strictly
        /// below 12. So 11 hours earns one extra reputation and 12 does not; in every other case
        /// the reward is returned untouched.
        /// </summary>
        public override CaseReward onCaseSolved(CaseReward _reward, GameState _state, CaseSnapshot _snap, CaseActionPayload _payload, System.Random _rng)
        {
            if (_reward is ClockCaseReward clock_reward && _payload is ClockCaseActionPayload clock_payload && clock_payload.hour_passed < 12)
            {
                clock_reward.reputation_gain++;
                return clock_reward;
            }
            return _reward;
        }
    }

    //Case Snapshot Quirks

    public class BrokenClock : CaseQuirkData
    {
        /// <summary>
        /// FaultyClock checks for this value in both canAdd and onSnapshot, and stands down when it
        /// finds it.
        /// </summary>
        public override CaseQuirks quirk_type { get { return CaseQuirks.BROKEN_CLOCK; } }
        
        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        protected override string english_name { get { return "Broken Clock"; } }

        protected override string english_description { get { return "Time passed always incorrectly reads as 0."; } }

        public override bool is_snapshot_quirk { get { return true; } }

        /// <summary>
        /// Sets the snapshot's visual hours passed to 0 through changeVisualHoursPassed; only the
        /// visual value is touched.
        /// </summary>
        public override CaseSnapshot onSnapshot(Case _case, CaseSnapshot _snap, System.Random _rng)
        {
            if (!(_snap is ClockCaseSnapshot clock_snap))
            {
                // A non-clock snapshot logs an error and is returned as it came.
                Debug.LogError("Snapshot provided is not a clock snapshot! This is not allowed for quirk " + quirk_type.ToString()); 
                return _snap;
            }

            clock_snap.changeVisualHoursPassed(0);

            return clock_snap;
        }
    }

    public class FaultyClock : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.FAULTY_CLOCK; } }

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        /// <summary>
        /// Refuses to join when BROKEN_CLOCK is already in play, since that quirk sets the same
        /// visual value to 0.
        /// </summary>
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            return !_in_play_quirks.Contains(CaseQuirks.BROKEN_CLOCK) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Faulty Clock"; } }

        protected override string english_description { get { return "Time on the clock is always offset by a value between -2 and 2."; } }

        public override bool is_snapshot_quirk { get { return true; } }

        /// <summary>
        /// Adds an offset to the visual hours passed. _rng.Next(1, 3) yields 1 or 2, because the
        /// upper bound is exclusive, and _rng.Next(0, 2) == 1 flips the sign, so the offset is -2,
        /// -1, 1 or 2 and never 0. For example, draws of 2 and then 1 turn 10 visual hours into 8.
        /// The offset is skipped when any active quirk is BROKEN_CLOCK.
        /// </summary>
        public override CaseSnapshot onSnapshot(Case _case, CaseSnapshot _snap, System.Random _rng)
        {
            if (!(_snap is ClockCaseSnapshot clock_snap))
            {
                // A non-clock snapshot logs an error and is returned unchanged.
                Debug.LogError("Snapshot provided is not a clock snapshot! This is not allowed for quirk " + quirk_type.ToString());
                return _snap;
            }

            //No effect if broken clock is in play
            if (!_case.active_quirks.Any((_q) => { return _q.quirk_type == CaseQuirks.BROKEN_CLOCK; }))
                clock_snap.changeVisualHoursPassed(clock_snap.visual_hours_passed + (_rng.Next(1, 3) * (_rng.Next(0, 2) == 1 ? -1 : 1)));

            return clock_snap;
        }

        /// <summary>
        /// Not offered as a clue when BROKEN_CLOCK is in the quirk list.
        /// </summary>
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            //No point giving if broken clock is present
            return !_quirks.Contains(CaseQuirks.BROKEN_CLOCK);
        }
    }

    public class MedicalBreakthrough : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.MEDICAL_BREAKTHROUGH; } }

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // Joins only if SURGIN is among the available roles, checked before base.canAdd.
            return _available_roles.Contains(Roles.SURGIN) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Medical Breakthrough"; } }

        protected override string english_description
        {
            get
            {
                return "The " + TextHelper.toString(Roles.SURGIN) +
                       " will always " + TextHelper.toString(Keywords.KILL) + " when they are not " + TextHelper.lyingOrTainted + ".";
            }
        }

        public override bool is_marker_quirk { get { return true; } }

        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Valid as a clue only if SURGIN can appear in play, as decided by
            // canRoleAppearInPlay.
            return canRoleAppearInPlay(Roles.SURGIN, _unforced, _forced);
        }
    }

    //Relationship Quirks

    public class ThatSmile : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.THAT_SMILE; } }

        /// <summary>
        /// Requires IDOL in the available roles. There is no isCompatible override, so case-type
        /// compatibility comes from the base class.
        /// </summary>
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            return _available_roles.Contains(Roles.IDOL) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "That Smile"; } }

        protected override string english_description
        {
            get
            {
                return "The " +
                    TextHelper.toString(Roles.IDOL) + " now " +
                    TextHelper.taints + " all " + TextHelper.toString(RoleClassifications.INNOCENT) + " " +
                    TextHelper.surroundingNeighbours + ".";
            }
        }

        /// <summary>
        /// Passes the full description, the word "surrounding" and white to
        /// TextHelper.colourSpriteLink, and returns the result.
        /// </summary>
        public override string description_white
        {
            get
            {
                return TextHelper.colourSpriteLink(description, "surrounding", Color.white);
            }
        }

        public override bool is_marker_quirk { get { return true; } }

        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Valid as a clue only if IDOL can appear in play, as decided by canRoleAppearInPlay.
            return canRoleAppearInPlay(Roles.IDOL, _unforced, _forced);
        }
    }

    public class Paranoia : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.PARANOIA; } }

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CLOCK;
        }

        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // Joins only clock cases that have SKEPTIC available; isCompatible above limits the
            // case type and this checks the role.
            return _available_roles.Contains(Roles.SKEPTIC) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Paranoia"; } }

        protected override string english_description
        {
            get
            {
                //Text
                return TextHelper.toStringCap(Keywords.TRUTHFUL) +
                        " " + TextHelper.asKeyword("Skeptics", Roles.SKEPTIC) + " will " + 
                        TextHelper.toString(Keywords.ANNOUNCE) + " nothing unless you have " + TextHelper.toString(ReputationStatus.EXCEPTIONAL) +
                        " " + TextHelper.toString(Keywords.REPUTATION) + ".";
            }
        }

        public override bool is_marker_quirk { get { return true; } }

        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Valid as a clue only if SKEPTIC can appear in play, as decided by
            // canRoleAppearInPlay.
            return canRoleAppearInPlay(Roles.SKEPTIC, _unforced, _forced);
        }
    }

    //Disguise Relation Quirks

    public class SilentAccomplice : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SILENT_ACCOMPLICE; } }

        protected override string english_name { get { return "Silent Accomplice"; } }

        protected override string english_description
        {
            get { return "One " + TextHelper.toString(RoleClassifications.INNOCENT) + " becomes " + TextHelper.toString(Alignments.EVIL) + "."; }
        }

        /// <summary>
        /// Marks this as a case-start quirk, paired with the onCaseStart override below.
        /// </summary>
        public override bool is_case_start_quirk { get { return true; } }

        /// <summary>
        /// Turns one randomly chosen INNOCENT-class role on the board to EVIL. The change is made
        /// on the RoleData object, and the board dictionary is returned as given.
        /// </summary>
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            List<RoleData> rolesInPlay = CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.INNOCENT);

            // The choice comes from the supplied _rng, so the same generator state picks the same
            // target.
            RoleData disguise_target = rolesInPlay.getRandomElementFromList(_rng);
            disguise_target.setAlignment(Alignments.EVIL);

            return _board;
        }
    }

    public class Setup : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SETUP; } }

        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // Joins only if FALL_GUY is among the available roles, checked before base.canAdd.
            return _available_roles.Contains(Roles.FALL_GUY) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Setup"; } }

        protected override string english_description
        {
            get
            {
                return "The " + 
                    TextHelper.toString(Roles.FALL_GUY) + 
                    " will now " + TextHelper.toString(Keywords.PRETEND) + " to be a " + TextHelper.inPlayInnocentRole + ".";
            }
        }

        public override bool is_case_start_quirk { get { return true; } }

        /// <summary>
        /// Gives a FALL_GUY on the board the disguise of an in-play innocent role.
        /// CaseHelper.getRolesInPlay returns key/value pairs whose values are RoleData, and those
        /// are filtered by role.
        /// </summary>
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            //Set disguise characteristics
            List<KeyValuePair<int, RoleData>> roles = CaseHelper.getRolesInPlay(_board).Where((_r) => { return _r.Value.role == Roles.FALL_GUY; }).ToList();
            // With no FALL_GUY in play the board is returned unchanged, so the quirk does nothing.
            if (roles.Count == 0)
                return _board;
            // Only the first FALL_GUY found receives the disguise from
            // CaseHelper.getInnocentDisguise(DisguiseTarget.IN_PLAY); any further ones keep their
            // own.
            roles[0].Value.setDisguiseCharacteristics(CaseHelper.getInnocentDisguise(DisguiseTarget.IN_PLAY));

            return _board;
        }

        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Valid as a clue only if FALL_GUY can appear in play, as decided by
            // canRoleAppearInPlay.
            return canRoleAppearInPlay(Roles.FALL_GUY, _unforced, _forced);
        }
    }

    //Ratio Quirks

    public class RadioInterference : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.RADIO_INTERFERENCE; } }

        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // Refuses to join when BROKEN_RADIO is already in play.
            return !_in_play_quirks.Contains(CaseQuirks.BROKEN_RADIO) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Radio Interference"; } }

        protected override string english_description
        {
            get
            {
                return "One category in the ratio is incorrectly reduced by 1. Another category is incorrectly increased by 1.";
            }
        }

        public override bool is_visual_ratio_quirk { get { return true; } }

        /// <summary>
        /// Moves one count between two categories of the visible ratio, writing into _visual and
        /// returning it; _real is not read. Only categories above 0 can be chosen, so the one that
        /// is reduced never drops below 0. For example, from {A:3, B:1, C:0} the options are A and
        /// B, and a selection of [B, A] gives {A:2, B:2, C:0}. The total count stays the same.
        /// </summary>
        public override Dictionary<RoleClassifications, int> onVisualRatioCreation(Dictionary<RoleClassifications, int> _visual, Dictionary<RoleClassifications, int> _real, System.Random _rng)
        {
            //Select 2 categories at random with > 0
            List<KeyValuePair<RoleClassifications, int>> category_options = _visual.Where((_c) => { return _c.Value > 0; }).ToList();
            // With fewer than two non-zero categories there is nothing to move, so the ratio is
            // returned unchanged.
            if (category_options.Count < 2)
                return _visual;

            // ToList above builds the options before these writes, so changing _visual cannot
            // disturb the query. The first selected entry gains 1 and the second loses 1.
            List<KeyValuePair<RoleClassifications, int>> selected = category_options.getRandomElementsFromList(_rng, 2);

            //Increase the first
            _visual[selected[0].Key] = _visual[selected[0].Key] + 1;

            //Reduce the other
            _visual[selected[1].Key] = _visual[selected[1].Key] - 1;

            return _visual;
        }

        /// <summary>
        /// Not offered as a clue when BROKEN_RADIO is in the quirk list.
        /// </summary>
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            //No point giving if broken radio is present
            return !_quirks.Contains(CaseQuirks.BROKEN_RADIO);
        }
    }

    //Misc

    public class Shrink : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SHRINK; } }

        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            // Joins only if THERAPIST is among the available roles, checked before base.canAdd.
            return _available_roles.Contains(Roles.THERAPIST) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name { get { return "Shrink"; } }

        protected override string english_description
        {
            get
            {
                return "The " +
                    TextHelper.toString(Roles.THERAPIST) +
                    " now considers " + TextHelper.meddlers + " " + TextHelper.toString(Alignments.EVIL) + ".";
            }
        }

        /// <summary>
        /// Like ThatSmile, passes the description to TextHelper.colourSpriteLink, here with the
        /// word "adjacent" and white.
        /// </summary>
        public override string description_white
        {
            get
            {
                return TextHelper.colourSpriteLink(description, "adjacent", Color.white);
            }
        }

        public override bool is_marker_quirk { get { return true; } }

        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Valid as a clue only if THERAPIST can appear in play, as decided by
            // canRoleAppearInPlay.
            return canRoleAppearInPlay(Roles.THERAPIST, _unforced, _forced);
        }
    }
}
