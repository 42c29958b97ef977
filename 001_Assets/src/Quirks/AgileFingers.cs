/*
 * Declares a casino-only quirk that carries a name, a description and a credit, and sets
 * is_marker_quirk. It overrides no hook method.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;

namespace Quirks
{
    public class AgileFingers : CaseQuirkData
    {
        public override CaseQuirks quirk_type => CaseQuirks.AGILE_FINGERS;
        public override bool isCompatible(CaseType _case_type) => _case_type == CaseType.CASINO;
        protected override string english_name => "Agile Fingers";
        protected override string english_description => "The " + Roles.PICKPOCKET.toString() + " will now always steal.";
        public override string credit => "zq";
        public override bool is_marker_quirk => true;
        /// <summary>
        /// Adds a role requirement on top of isCompatible. For example, a CASINO case without
        /// PICKPOCKET among the available roles cannot take this quirk.
        /// </summary>
        public override bool canAdd(List<Roles> _available_roles,
                                    List<CaseQuirks> _in_play_quirks,
                                    CaseType _case_type)
            => isCompatible(_case_type) && _available_roles.Contains(Roles.PICKPOCKET);
    }
}
