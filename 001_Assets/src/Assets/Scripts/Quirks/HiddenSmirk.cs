/*
 * Makes the scoundrel lie and disguise itself as a suspected role at case start. canAdd requires
 * the scoundrel among the available roles. onCaseStart finds it on the board and changes its role
 * data. isValidForClue keeps the quirk only while the scoundrel can still appear in play.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Linq;
using Leads;

namespace Quirks
{
    public class HiddenSmirk : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.HIDDEN_SMIRK; } }
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type) { return _available_roles.Contains(Roles.SCOUNDREL) && base.canAdd(_available_roles, _in_play_quirks, _case_type); }
        protected override string english_name { get { return "Hidden Smirk"; } }
        protected override string english_description { get { return $"The {TextHelper.toString(Roles.SCOUNDREL)} will now {TextHelper.toString(Keywords.LIE)} and {TextHelper.toString(Keywords.PRETEND)} to be a {TextHelper.suspectedRole}."; } }

        public override bool is_case_start_quirk { get { return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // getRolesInPlay yields an int-keyed map of role data; only entries whose role is
            // SCOUNDREL are kept.
            List<KeyValuePair<int, RoleData>> rs = CaseHelper.getRolesInPlay(_board).Where((KeyValuePair<int,RoleData> _r) => (_r.Value.role == Roles.SCOUNDREL)).ToList<KeyValuePair<int, RoleData>>();
            // No scoundrel on the board means nothing to change, so the board is returned as is.
            if(rs.Count == 0) return _board;
            if(rs.Count == 2)
                Debug.LogError($"Several scoundrels in play??!? {quirk_type}");

            // Only the first match is changed; its role data is altered in place, while the board
            // dictionary itself stays the same.
            rs[0].Value.setLying(true);
            // The disguise comes from CaseHelper.getGoodDisguise for the SUSPECTED target.
            rs[0].Value.setDisguiseCharacteristics(CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED));
            return _board;
        }
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced) { return canRoleAppearInPlay(Roles.SCOUNDREL, _unforced, _forced); }

    }
}
