/*
 * Costs one extra reputation when a non-evil role is arrested away from the board's edge, in clock
 * and docks cases. onArrest picks the reputation adder that matches the concrete case type. It
 * calls that adder with -1 only when the arrested role sits on an inner grid position.
 */
using GaldeRex.Maybe;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Quirks
{
    public class InsiderLoyalty : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.INSIDER_LOYALTY; } }
        public override bool isCompatible(CaseType _case_type)
        {
            switch (_case_type)
            {
                case CaseType.CLOCK: return true;
                case CaseType.DOCKS: return true;
            }
            return false;
        }
        protected override string english_name { get { return "Insider Loyalty"; } }
        protected override string english_description { get { return $"You lose one more {TextHelper.toString(Keywords.REPUTATION)} if you {TextHelper.toString(Keywords.ARREST)} a {TextHelper.goodRole} that is not on the edge of the {TextHelper.toString(Keywords.BOARD)}."; } }

        public override bool is_arrest_quirk { get { return true; } }
        public override void onArrest(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _arrested_role, System.Random _rng)
        {
            // Roles whose true alignment is evil cost nothing extra, whatever disguise they carry.
            if (_arrested_role.getTrueAlignment() == Alignments.EVIL)
            {
                return;
            }
            // Bound to the matching case's addReputation, so a single call below works for both
            // supported case types.
            Action<int> f;
            if(_case is ClockCase cc)
                f = cc.addReputation;
            else if(_case is DocksCase dc)
                f = dc.addReputation;
            else
                throw new ArgumentException($"No reduce rep function set up for case type {_case.case_type}!");
            // Edge positions carry no penalty; only inner positions add -1 reputation.
            if(CaseHelper.isInnerPositionOnGrid(_arrested_role.getBoardPosition(), _case.board_size))
                f(-1);
        }
    }
}
