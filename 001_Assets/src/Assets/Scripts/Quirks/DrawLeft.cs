/*
 * Makes every investigation in a casino case discard and redraw the left card. The quirk is
 * limited to the casino case type. Its onInvestigate hook casts the case to a casino case, or logs
 * an error and does nothing, before asking for new cards.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GaldeRex.Maybe;

namespace Quirks
{
    public class DrawLeft : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.DRAW_LEFT;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Draw Left";
        protected override string english_description => "Everytime you " + TextHelper.toString(Keywords.INVESTIGATE) + " a " + TextHelper.toString(Keywords.ROLE) + ", discard your left " + TextHelper.toString(Keywords.CARD) + ".";
    
        public override bool is_investigate_quirk => true;
        public override void onInvestigate(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _address, System.Random _rng)
        {
            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino quirk! Cannot be in case {_case.case_type}!");
                return;
            }

            // The flags select only the left card. The investigated address is not used.
            casino_case.drawNewCards(true, false);
        }
    }
}
