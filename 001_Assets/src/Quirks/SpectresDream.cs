/*
 * At case start, sets every in-play role obscured, with no exception. It changes the role data in
 * place and returns the same board it received. The quirk keeps the default isCompatible, so any
 * case type allows it.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

namespace Quirks
{
    public class SpectresDream : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.SPECTRES_DREAM;
        protected override string english_name => "Spectre's Dream";
        protected override string english_description
            => "Every " + Keywords.ROLE.toString() + " starts " + TextHelper.obscured + ".";
        public override string credit => "Moonbeam";

        public override bool is_case_start_quirk => true;
        public override
            Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>
            onCaseStart(Case _case,
                        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                        System.Random _rng)
        {
            // Values is copied to a List so that List.ForEach can be used. Unlike HideAndSeek, no
            // role is skipped.
            _board.getRolesInPlay()
                  .Values
                  .ToList()
                  .ForEach(_r => { _r.setObscured(true); });
            return _board;
        }
    }
}
