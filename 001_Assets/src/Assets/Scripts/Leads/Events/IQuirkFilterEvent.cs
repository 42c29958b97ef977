/*
 * Lets an event decide whether a given case quirk may appear.
 */
namespace Leads{
    public interface IQuirkFilterEvent{
        bool canQuirkAppear(CaseQuirks _quirk);
    }
}
