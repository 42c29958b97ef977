/*
 * Rules for how a list of story events is started and awaited.
 */
namespace Nodes{
    public enum EventTrigger{
        ALL_IMMIDIATE=-1,
        ALL_NO_WAIT = 0,
        SEQUENTIAL = 1,
        ALL_WAIT_FIRST_FINISH = 2,
        ALL_WAIT_ALL_FINISH = 3 
    }
}
