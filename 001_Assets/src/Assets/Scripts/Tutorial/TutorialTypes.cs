/*
 * Main tutorials for the office, docks, casino and back alleys.
 */
namespace Tutorial{
    public enum Tutorials{
        OFFICE_MAIN=0,

        DOCKS_MAIN=1,

        CASINO_MAIN=2,

        BACK_ALLEYS_MAIN=3
    }
}
