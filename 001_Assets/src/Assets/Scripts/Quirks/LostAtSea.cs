/*
 * Moves the boat to a random board cell at case start, in docks cases only. onCaseStart hands the
 * docks case a boat constructor action. That action sets the boat's position to a board key drawn
 * with the shared random generator.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using System.Linq;

namespace Quirks
{
    public class LostAtSea : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.LOST_AT_SEA; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }
        protected override string english_name { get { return "Lost At Sea"; } }
        protected override string english_description { get { return $"The {TextHelper.toString(Keywords.BOAT)} starts each {TextHelper.toString(Keywords.CASE)} at a random position."; } }

        public override bool is_case_start_quirk { get { return true; } }

        public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
        {
            // A non-docks case is logged as an error and the board is returned unchanged.
            if (!(_case is DocksCase dc))
            {
                Debug.LogError($"{quirk_type} is a docks only case, dont know what to do in {_case.case_type} region!");
                return _board;
            }

            dc.doBoatConstructorAction((DocksBoat _b) =>
            {
                // Any board key can be drawn, whether its cell holds a role, a location or
                // nothing; the keys are copied to a list for the draw.
                _b.position = _board.Keys.ToList().getRandomElementFromList(_rng);
            });

            return _board;
        }
    }
}
