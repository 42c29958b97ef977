/*
 * Makes an innocent role die when it is dredged in a docks case. The quirk accepts only the docks
 * case type and flags itself as a dredge reaction. Its onDredgeRole handler then kills the dredged
 * role's address whenever that role's true classification is innocent.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

namespace Quirks
{
    public class CruelSeas : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.CRUEL_SEAS;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.DOCKS;
        }

        protected override string english_name => "Cruel Seas";
        protected override string english_description => "When an " + TextHelper.innocentRole + " is " + TextHelper.dredged + ", they " + TextHelper.die  + ".";
        
        public override bool is_dredged_quirk => true;
        public override void onDredgeRole(DocksCase _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, 
            RoleData _dredged, Maybe<RoleData> _dredger, System.Random _rng)
        {
            // Checks the true classification, not the visual one that several other quirks read,
            // so appearance has no effect here.
            if(_dredged.getTrueClassification() != RoleClassifications.INNOCENT)
            {
                return;
            }

            // Kills by the dredged role's own address, with an empty Maybe<RoleData> passed as the
            // second argument.
            _case.killAddress(_dredged.getAddress(), new Maybe<RoleData>());
        }
    }
}
