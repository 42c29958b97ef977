/*
 * Hides one randomly chosen role classified as meddler, underling or traitor when a docks case
 * starts. onCaseStart only checks the case type, then changes that role's data in place.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

namespace Quirks
{
    public class NightShift : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.NIGHT_SHIFT; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }
        protected override string english_name { get { return "Night Shift"; } }
        protected override string english_description { get { return $"A random non-{TextHelper.innocentRole} starts {TextHelper.hidden} each {TextHelper.toString(Keywords.CASE)}."; } }

        public override bool is_case_start_quirk { get { return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // A type check only here; no docks-specific members are used afterwards.
            if (!(_case is DocksCase))
            {
                Debug.LogError($"{quirk_type} is a docks quirk but found in a {_case.case_type} case!");
                return _board;
            }
            // These three classes are what the description calls non-innocent. The pick uses the
            // shared random generator, and the board is returned unchanged.
            CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING, RoleClassifications.TRAITOR)
                .getRandomElementFromList(_rng).setHidden(true);

            return _board;
        }
    }
}
