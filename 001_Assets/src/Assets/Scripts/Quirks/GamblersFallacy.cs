/*
 * Takes away all of the player's chips in a casino case once three good-looking roles have been
 * arrested. onArrest ignores arrests that are not visually good. It counts every arrested role on
 * the board whose visual alignment is good. When that count reaches threshold, it spends the
 * case's full chip total and sets quirk_completed, so the penalty fires once. The constructor
 * seeds that flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using GaldeRex.Maybe;

namespace Quirks
{
    public class GamblersFallacy : CaseQuirkData
    {
        private const int threshold = 3;
        /// <summary>
        /// Passing true makes onArrest return at once, so no chips are taken.
        /// </summary>
        public GamblersFallacy(bool _completed)
        {
            quirk_completed = _completed;
        }

        public override CaseQuirks quirk_type => CaseQuirks.GAMBLER_FALLACY;

        public override bool isCompatible(CaseType _case_type)
        {
            return _case_type == CaseType.CASINO;
        }

        protected override string english_name => "Gambler's Fallacy";
        protected override string english_description => "When you " + TextHelper.toString(Keywords.ARREST) + " " + threshold + " " + TextHelper.goodRoles + 
                                                         " in a " + TextHelper.toString(Keywords.CASE) + ", lose all your " + TextHelper.chips_with_link + ".";
        //Need an override here, coz otherwise we would get a nested colour link which causes an error
        public override string description_white => TextHelper.colourSpriteLink(description, "chip", Color.white);
        
        public override bool is_arrest_quirk => true;
        public override void onArrest(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _arrested_role, System.Random _rng)
        {
            if(quirk_completed)
            {
                return;
            }

            // Only arrests that appear good can move the count, so other arrests return early.
            if(_arrested_role.getVisualAlignment() != Alignments.GOOD)
            {
                return;
            }

            if(!(_case is CasinoCase casino_case))
            {
                Debug.LogError($"{quirk_type} is a casino case quirk. Cannot be applied in {_case.case_type}!");
                return;
            }

            // The count covers every arrested role on the board, including this one. With
            // threshold 3, the third good arrest gives 3, which is not below 3, so the quirk
            // fires.
            if(_board.getAllArrestedRoles().Count((_r) => _r.getVisualAlignment() == Alignments.GOOD) < threshold)
            {
                return;
            }

            // Spends exactly the current chip count, then marks the quirk done so later good
            // arrests do nothing.
            casino_case.spendChips(casino_case.chips);
            quirk_completed = true;
        }
    }
}
