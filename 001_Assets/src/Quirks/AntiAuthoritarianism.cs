/*
 * Applies a case-start effect to CLOCK and DOCKS cases. When the case's reputation is 4 or less,
 * up to two in-play roles that visually classify as INNOCENT are set tainted. onCaseStart works
 * out the case type and checks the reputation, then calls applyEffect, which changes the chosen
 * role data in place. Every branch returns the same board dictionary it was given.
 */
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

namespace Quirks
{
    public class AntiAuthoritarianism : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.ANTI_AUTHORITARIANISM;
        public override bool isCompatible(CaseType _case_type)
            => new CaseType[] { CaseType.CLOCK, CaseType.DOCKS }.Contains(_case_type);
        protected override string english_name => "Anti-Authoritarianism";
        protected override string english_description
            => "If your " + Keywords.REPUTATION_STATUS.toString() + " is not " + ReputationStatus.EXCEPTIONAL.toString() + ", 2 " + TextHelper.innocentRoles + " become " + TextHelper.tainted + " if possible.";
        public override bool is_case_start_quirk => true;
        public override
            Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
            onCaseStart(Case _case,
                        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                        System.Random _rng)
        {
            // Both case types use the same threshold, so a reputation of 5 or more leaves every
            // role untouched.
            if ( _case is ClockCase clock )
            {
                if ( clock.reputation <= 4 )
                    applyEffect(_board, _rng);

                return _board;
            }
            else if ( _case is DocksCase docks )
            {
                if ( docks.reputation <= 4 )
                    applyEffect(_board, _rng);

                return _board;
            }
            else
            {
                // Any other case type gets only an error log and no effect.
                Debug.LogError($"{quirk_type} onCaseStart is not set up for this"
                             + $" region! {_case.case_type}");
                return _board;
            }
        }

        private void
            applyEffect(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                        System.Random _rng)
        {
            // Selects roles only by getVisualClassification() == INNOCENT.
            List<KeyValuePair<int, RoleData>> innocents
                = _board.getRolesInPlay()
                        .Where(_r => _r.Value.getVisualClassification() == RoleClassifications.INNOCENT)
                        .ToList();
            // Mathf.Min caps the request at the list size: 5 innocents ask for 2, 1 innocent asks
            // for 1, and 0 asks for 0, so nothing is tainted.
            innocents.getRandomElementsFromList(_rng, Mathf.Min(2, innocents.Count))
                     .ForEach(_r => _r.Value.setTainted(true));
        }
    }
}
