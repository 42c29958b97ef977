/*
 * Docks-only marker quirk for the pirate role; it overrides no hooks, so beyond its flag and text
 * it changes nothing here.
 */
using UnityEngine;

namespace Quirks
{
    public class ViolentPiracy : CaseQuirkData
    {
        public override CaseQuirks quirk_type { get { return CaseQuirks.VIOLENT_PIRACY; } }
        public override bool isCompatible(CaseType _case_type) { return _case_type == CaseType.DOCKS; }
        protected override string english_name { get { return "Violent Piracy"; } }
        protected override string english_description { get { return $"The {TextHelper.toString(Roles.PIRATE)} will now always {TextHelper.toString(Keywords.KILL)} when you move the {TextHelper.toString(Keywords.BOAT)} onto one of their {TextHelper.adjacentNeighbours}."; } }
        /// <summary>
        /// Colours the "adjacent" sprite link with Color(1, 1, 1), whose alpha defaults to 1, so it
        /// matches Color.white.
        /// </summary>
        public override string description_white { get { return TextHelper.colourSpriteLink(description, "adjacent", new Color(1.0f, 1.0f, 1.0f)); } }

        public override bool is_marker_quirk { get { return true; } }

    }
}
