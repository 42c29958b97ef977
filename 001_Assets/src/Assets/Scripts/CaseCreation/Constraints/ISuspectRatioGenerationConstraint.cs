/*
 * Adjusts suspect classification counts, given the current counts, the target ratio and the
 * suspect list factory.
 */
using System.Collections.Generic;
using Leads;

namespace CaseCreation{
    public interface ISuspectListRatioGenerationConstraint{
        Dictionary<RoleClassifications, int> modifySuspectRatio(Dictionary<RoleClassifications, int> _current, Dictionary<RoleClassifications, int> _ratio, SuspectListFactory _factory);


    }
}
