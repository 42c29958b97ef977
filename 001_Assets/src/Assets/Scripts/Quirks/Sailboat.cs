/*
 * Cuts boat fuel cost by one for moves of two or more steps, in docks cases only. At case start it
 * adds a cost-change delegate to the boat through a constructor action. It repeats the same
 * registration when a case is loaded.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;

namespace Quirks
{
    public class Sailboat : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.SAILBOAT; } }
        public override bool isCompatible(CaseType _case_type) {return _case_type == CaseType.DOCKS;}
        protected override string english_name { get { return "Sailboat"; } }
        protected override string english_description { get { return $"Moving the {TextHelper.toString(Keywords.BOAT)} 2 or more {TextHelper.toString(Keywords.STEPS)} costs 1 less {TextHelper.toString(Keywords.FUEL)}."; } }
        public override bool is_case_start_quirk { get {return true; } }
        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            if (!(_case is DocksCase d))
            {
                Debug.LogError($"{quirk_type} is a docks exclusive quirk but found in a {_case.case_type} case!");
                return _board;
            }

            d.doBoatConstructorAction((DocksBoat _b) =>
            {
                // Returns 0 for targets within one cardinal step of the boat's current position
                // and -1 beyond that. For example, moving from (0,0) to (0,2) is distance 2, which
                // gives -1.
                _b.fuel_cost_changes.Add(delegate (DocksBoat a, Vector2Int _p) { 
                    return CaseHelper.cardinalDistance(_p, a.position) <= 1 ? 0 : -1;
                });
            });

            return _board;
        }
        public override bool is_case_load_quirk { get {return true; } }
        /// <summary>
        /// Loading runs the same constructor-action registration as a fresh start; the returned
        /// board is discarded.
        /// </summary>
        public override void onCaseLoaded(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng) => onCaseStart(_case, _board, _rng);
    }
}
