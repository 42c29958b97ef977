/*
 * Places one evil role around the crime scene during board generation, for clock, casino and
 * back-alley cases only. onBoardPlacement first narrows the in-play roles to those classified as
 * underling or traitor. It then picks one of them with the shared random generator. Last, it adds
 * a surrounding-the-crime-scene positioning constraint under that role in the role-to-constraints
 * map, which is returned to the caller.
 */
using System;
using System.Collections.Generic;
using CaseCreation;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using System.Linq;

namespace Quirks
{
    public class EvilGaze : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.EVIL_GAZE; } }
        /// <summary>
        /// Every case type other than the three listed falls through to false.
        /// </summary>
        public override bool isCompatible(CaseType _case_type)
        {
            switch(_case_type)
            {
                case CaseType.CLOCK: return true;
                case CaseType.CASINO: return true;
                case CaseType.BACK_ALLEYS: return true;
            }
            return false;
        }
        protected override string english_name { get { return "Evil Gaze"; } }
        protected override string english_description { get { return $"At least 1 {TextHelper.evilRole} will always be {TextHelper.toString(Keywords.SURROUNDING)} the {TextHelper.toString(LocationTypes.CRIME_SCENE)}."; } }
        /// <summary>
        /// Colours the "surrounding" sprite link inside the description white.
        /// </summary>
        public override string description_white { get { return TextHelper.colourSpriteLink(description, "surrounding", Color.white); } }

        public override bool is_board_placement_quirk { get { return true; } }

        /// <summary>
        /// Changes and returns the same constraints dictionary passed in; entries for other roles
        /// are not touched.
        /// </summary>
        public override Dictionary<Roles, List<IPositioningGenerationConstraint>> onBoardPlacement(Dictionary<Roles, List<IPositioningGenerationConstraint>> _constraints, List<Roles> _in_play_roles, System.Random _rng)
        {
            // Evil here means a role classified as UNDERLING or TRAITOR; every other
            // classification is excluded.
            List<Roles> evil_in_play = _in_play_roles.Where((Roles _r) => (CaseHelper.getClassificationFromRoleType(_r).equalToAny(RoleClassifications.UNDERLING, RoleClassifications.TRAITOR))).ToList();

            // With no evil role there is nothing to constrain, so an error is logged and the
            // constraints come back unchanged.
            if(evil_in_play.Count == 0)
            {
                Debug.LogError($"NO EVIL IN THE IN PLAY LIST!!!!");
                return _constraints;
            }

            Roles chosen_evil = evil_in_play.getRandomElementFromList(_rng);

            // The constraint goes under the chosen role's entry in the map, with ALWAYS_IGNORE as
            // its disguise constraint type.
            _constraints.addOrCreate(chosen_evil,
                new PositionLocationGC(LocationTypes.CRIME_SCENE, GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE));

            return _constraints;
        }
    }
}
