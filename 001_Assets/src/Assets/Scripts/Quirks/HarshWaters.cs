/*
 * Charges fuel every time a role is dredged in a docks case. It flags itself as a dredge quirk,
 * and onDredgeRole takes the fixed cost from the case's fuel.
 */
using GaldeRex.Maybe;
using System.Collections.Generic;
using UnityEngine;

namespace Quirks
{
    public class HarshWaters : CaseQuirkData
    {
        /// <summary>
        /// Fuel taken per dredge; the description shows the same value.
        /// </summary>
        private const int fuel_cost = 1;

        public override CaseQuirks quirk_type { get { return CaseQuirks.HARSH_WATERS; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }
        protected override string english_name { get { return "Rocky Shallows"; } }
        protected override string english_description { get { return $"{TextHelper.asKeyword("Dredging", Keywords.DREDGE)} a {TextHelper.toString(Keywords.ROLE)} now costs {fuel_cost} {TextHelper.toString(Keywords.FUEL)}."; } }
        public override bool is_dredged_quirk { get { return true; } }

        public override void onDredgeRole(DocksCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _dredged, Maybe<RoleData> _dredger, System.Random _rng)
        {
            // Charged on every dredge, whatever role was dredged and whether or not there was a
            // dredger.
            _case.loseFuel(fuel_cost);
        }
    }
}
