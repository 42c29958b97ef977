/*
 * At case start, sets every in-play role hidden except those whose role is CRABER. It changes the
 * role data in place and returns the same board it received. The quirk keeps the default
 * isCompatible, so any case type allows it.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

namespace Quirks
{
    public class HideAndSeek : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.HIDE_AND_SEEK;
        protected override string english_name => "Hide And Seek";
        protected override string english_description
            => "Every " + Keywords.ROLE.toString() + " starts " + TextHelper.hidden + " except for the " + Roles.CRABER.toString() + ".";

        public override bool is_case_start_quirk => true;
        public override
            Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
            onCaseStart(Case _case,
                        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                        System.Random _rng)
        {
            // Values is copied to a List so that List.ForEach can be used.
            _board.getRolesInPlay()
                  .Values
                  .ToList()
                  .ForEach(_r =>
                  {
                      if ( _r.role != Roles.CRABER )
                          _r.setHidden(true);
                  });
            return _board;
        }
    }
}
