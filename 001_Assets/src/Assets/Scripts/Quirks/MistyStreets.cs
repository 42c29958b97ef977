/*
 * Obscures one role at the start of each case; it has no case-type restriction.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using System.Linq;

namespace Quirks
{
    public class MistyStreets : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.MISTY_STREETS; } }
        protected override string english_name { get { return "Misty Streets"; } }
        protected override string english_description { get { return $"Each case starts with an {TextHelper.obscured} {TextHelper.toString(Keywords.ROLE)}."; } }

        public override bool is_case_start_quirk { get { return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // Picks one role in play with the shared random generator and marks it obscured in
            // place; the board dictionary is returned as passed.
            CaseHelper.getRolesInPlay(_board).Values.ToList<RoleData>().getRandomElementFromList(_rng).setObscured(true);

            return _board;
        }
    }
}
