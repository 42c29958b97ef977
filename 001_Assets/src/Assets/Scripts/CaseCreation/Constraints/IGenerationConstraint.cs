/*
 * Constraint priorities, ordered by value: 0, 10, 20, 30, then 50.
 */
using Leads;

namespace CaseCreation{
    public enum GenerationConstraintPriority{
        NONE = 0,
        LOW = 10, 
        MEDIUM = 20,
        HIGH = 30,
        HIGHEST = 50
    }
}
