/*
 * Turns the romantic evil at case start when the casanova is also on the board. canAdd needs both
 * roles available. onCaseStart checks the board for both roles and then changes the first
 * romantic's alignment. isValidForClue keeps the quirk only while both roles can still appear in
 * play.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;

namespace Quirks
{
    public class Jealousy : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.JEALOUSY; } }
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type) { return _available_roles.Contains(Roles.ROMANTIC) && _available_roles.Contains(Roles.CASANOVA) && base.canAdd(_available_roles, _in_play_quirks, _case_type); }
        protected override string english_name { get { return "Jealousy"; } }
        protected override string english_description { get { return $"The {TextHelper.toString(Roles.ROMANTIC)} becomes {TextHelper.toString(Alignments.EVIL)} if the {TextHelper.toString(Roles.CASANOVA)} is {TextHelper.toString(Keywords.IN_PLAY)}."; } }

        public override bool is_case_start_quirk { get { return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // Collected once, then filtered twice: first for the romantic, then for the casanova.
            Dictionary<int, RoleData> players = CaseHelper.getRolesInPlay(_board);
            List<KeyValuePair<int, RoleData>> rs = players.Where((KeyValuePair<int, RoleData> _r) => (_r.Value.role == Roles.ROMANTIC)).ToList<KeyValuePair<int, RoleData>>();
            // Without a romantic on the board there is nothing to change.
            if(rs.Count == 0) return _board;
            // The casanova must actually be in play on this board, not just available, for the
            // alignment to change.
            if(players.Where((KeyValuePair<int, RoleData> _r) => (_r.Value.role == Roles.CASANOVA)).ToList<KeyValuePair<int, RoleData>>().Count == 0)
                return _board;

            // Only the first romantic found becomes evil; its role data is changed in place.
            rs[0].Value.setAlignment(Alignments.EVIL);
            return _board;
        }
        /// <summary>
        /// Both roles must be able to appear; if either one is ruled out, the quirk is invalid.
        /// </summary>
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced) { return canRoleAppearInPlay(Roles.CASANOVA, _unforced, _forced) && canRoleAppearInPlay(Roles.ROMANTIC, _unforced, _forced); }

    }
}
