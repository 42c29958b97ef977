/*
 * Lets an event decide whether a given clue may be removed.
 */
namespace Leads{
    public interface IClueRemovalFilterEvent{
        bool canClueBeRemoved(Clue _clue);
    }
}
