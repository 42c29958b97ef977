/*
 * Makes the mutineer lie and disguise itself as a suspected role at case start, in docks cases
 * only. It also carries a completion flag, set through the constructor or setCompleted.
 * onCaseStart finds the mutineer on the board and changes its role data in place. isValidForClue
 * keeps the quirk only while the mutineer can still appear in play.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Linq;
using Leads;

namespace Quirks
{
    public class SilentMutiny : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SILENT_MUTINY; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }

        /// <summary>
        /// Sets the inherited quirk_completed flag from the argument.
        /// </summary>
        public SilentMutiny(bool _completed)
        {
            quirk_completed = _completed;
        }
        protected override string english_name { get { return "Silent Mutiny"; } }
        protected override string english_description { get { return $"The {TextHelper.toString(Roles.MUTINEER)} will now {TextHelper.toString(Keywords.LIE)} and {TextHelper.toString(Keywords.PRETEND)} to be a {TextHelper.suspectedRole}. They will only move the {TextHelper.toString(Keywords.BOAT)} and {TextHelper.toString(Keywords.REVEAL)} themselves, the first time it is moved onto them."; } }

        public override string credit { get { return "ContributorTwo"; } }
        public override bool is_case_start_quirk { get { return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // Only MUTINEER entries among the roles in play are kept.
            List<KeyValuePair<int, RoleData>> rs = CaseHelper.getRolesInPlay(_board).Where((KeyValuePair<int, RoleData> _r) => (_r.Value.role == Roles.MUTINEER)).ToList<KeyValuePair<int, RoleData>>();
            
            // With no mutineer on the board, everything stays unchanged.
            if(rs.Count == 0) return _board;
            if(rs.Count == 2)
                Debug.LogError($"Several scoundrels in play??!? {quirk_type}");

            // Only the first mutineer found is changed; its role data is altered in place and the
            // board is returned as passed.
            rs[0].Value.setLying(true);
            // Uses the same lying and suspected-disguise setup that HiddenSmirk applies to the
            // scoundrel.
            rs[0].Value.setDisguiseCharacteristics(CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED));
            return _board;
        }
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced) { return canRoleAppearInPlay(Roles.MUTINEER, _unforced, _forced); }

        /// <summary>
        /// One-way: nothing in this class sets the flag back to false.
        /// </summary>
        public void setCompleted() { quirk_completed = true; }
    }
}
