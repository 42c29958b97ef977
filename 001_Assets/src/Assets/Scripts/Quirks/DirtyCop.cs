/*
 * Taints the partner role at case start when any surrounding neighbour looks evil. The quirk can
 * be added only when the partner is available, and it counts for clues only when the partner can
 * appear in play. onCaseStart finds the partner among the in-play roles and gathers the roles
 * around its board position. It then tests their visual alignment.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex.Maybe;

namespace Quirks
{
    public class DirtyCop : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.DIRTY_COP;
        public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        {
            return _available_roles.Contains(Roles.PARTNER) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
        }

        protected override string english_name => "Dirty Cop";
        protected override string english_description => "The " + TextHelper.toString(Roles.PARTNER) + " is " + TextHelper.tainted + " if any of their " + TextHelper.surroundingNeighbours + " are "  + TextHelper.toString(Alignments.EVIL) + ".";
        //Need an override here, coz otherwise we would get a nested colour link which causes an error
        public override string description_white => TextHelper.colourSpriteLink(description, "surrounding", Color.white);
        
        public override bool is_case_start_quirk => true;
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // Collects every in-play role whose role is the partner. With none on the board, the
            // board is returned unchanged.
            List<KeyValuePair<int, RoleData>> valid_role = _board.getRolesInPlay().Where(_r => _r.Value.role == Roles.PARTNER).ToList();

            if(valid_role.Count == 0)
            {
                return _board;
            }

            // Only the first match is used below, whatever the count.
            if(valid_role.Count == 2)
            {
                Debug.LogError("Several partners in play??!? " + quirk_type);
            }

            // Neighbours are looked up from the partner's board position within the case's board
            // size.
            List<RoleData> role_surroundings = _board.getSurroundingRolesFromGridPos(valid_role[0].Value.getBoardPosition(), _case.board_size);
            
            // Visual alignment is tested, so the result follows how neighbours appear.
            bool is_taint = role_surroundings.Any((_r) => _r.getVisualAlignment() == Alignments.EVIL);

            // Taint is only ever switched on here. A partner with no evil neighbours keeps
            // whatever taint state it already had.
            if(is_taint)
            {
                valid_role[0].Value.setTainted(is_taint);
            }

            return _board;
        }
        public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        {
            // Valid for a clue only if the partner can appear through the unforced or forced
            // roles.
            return canRoleAppearInPlay(Roles.PARTNER, _unforced, _forced);
        }
    }
}
