/*
 * Returns counts per role classification that modify the editor ratio.
 */
using System.Collections.Generic;
using Leads;

namespace CaseCreation{
    public interface IModifyEditorRatio{
        Dictionary<RoleClassifications, int> getModification();
    }
}
