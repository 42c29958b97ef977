/*
 * Gives the boat's fuel gauge a random non-zero offset at case start and keeps the vandal role out
 * of clue generation, for docks cases only. onCaseStart hands the docks case a boat constructor
 * action that sets the offset. filterRoleForClues drops the vandal from candidate lists, except
 * for role-not-in-play clues. isValidForClue rejects the quirk when the vandal is forced in play
 * or forced as suspected.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;
using Leads;

namespace Quirks
{
    public class FaultyGauge : CaseQuirkData
    {
        /// <summary>
        /// Largest magnitude the gauge offset can take; it is also interpolated into the
        /// description.
        /// </summary>
        private const int max_offset = 2;
        public override CaseQuirks quirk_type { get { return CaseQuirks.FAULTY_GAUGE; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }
        protected override string english_name { get { return "Faulty Gauge"; } }
        protected override string english_description { get { return $"Your {TextHelper.toString(Keywords.FUEL)} gauge is offset by a value between -{max_offset} and +{max_offset}."; } }
        public override bool is_case_start_quirk { get { return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // Any non-docks case is logged as an error and the board is returned unchanged.
            if (!(_case is DocksCase dc))
            {
                Debug.LogError($"{quirk_type} is a docks quirk but has been found in a {_case.case_type} case!");
                return _board;
            }
            // The offset is written from an action handed to the case's doBoatConstructorAction,
            // not set on the boat directly here.
            dc.doBoatConstructorAction((DocksBoat _b) =>
            {
                // Magnitude comes from Next(1, 3), so 1 or 2; sign comes from Next(0, 2), where 1
                // means positive. For example, draws of 2 then 0 give -2. Zero is never produced.
                _b.fuel_offset = (_rng.Next(1, (max_offset + 1))
                * (_rng.Next(0, 2) == 1 ? 1 : -1)).maybe();
            });
            return _board;
        }
        //disable vandal
        public override List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
        {
            // Role-not-in-play clues may still name the vandal, so that list passes through
            // unchanged.
            if (_type == ClueTypes.ROLE_NOT_IN_PLAY) return _roles;
            // Removes the vandal from the list passed in, so the caller's list itself is modified.
            _roles.Remove(Roles.VANDAL);
            return _roles;
        }
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced) {
            // getOrCreate supplies an empty list when a key is missing, so an absent entry counts
            // as no vandal being forced.
            if (_forced.getOrCreate(ClueTypes.ROLE_IN_PLAY, () => new List<Roles>()).Contains(Roles.VANDAL))
                return false;
            if (_forced.getOrCreate(ClueTypes.ROLE_SUSPECTED, () => new List<Roles>()).Contains(Roles.VANDAL))
                return false;
            return true;
        }
    }
}
