/*
 * Gives back fuel whenever an evil role is arrested in a docks case. onArrest checks the arrested
 * role's true alignment first. Only after that does it require a docks case before adding fuel.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

namespace Quirks
{
    public class Refuel : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.REFUEL; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }
        protected override string english_name { get { return "Refuel"; } }
        protected override string english_description { get { return $"Regain {fuel_regain} {TextHelper.toString(Keywords.FUEL)} each time you {TextHelper.toString(Keywords.ARREST)} an {TextHelper.evilRole}."; } }

        public override string credit { get { return "ContributorOne"; } }
        public override bool is_arrest_quirk { get {return true; } }
        /// <summary>
        /// Fuel added per evil arrest; both the description and onArrest read this field.
        /// </summary>
        private int fuel_regain = 1;
        public override void onArrest(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _arrested_role, System.Random _rng)
        {
            // Uses true alignment, so a disguised evil role still refunds fuel and a good role
            // never does.
            if (_arrested_role.getTrueAlignment() == Alignments.EVIL)
            {
                // The case-type check runs only after an evil arrest, so a good arrest in a wrong
                // case type logs nothing.
                if(!(_case is DocksCase dc))
                {
                    Debug.LogError($"{quirk_type} is a docks quirk but is in case that isnt a docks case! ({_case.case_type})");
                    return;
                }
                dc.addFuel(fuel_regain);
            }
        }
    }
}
