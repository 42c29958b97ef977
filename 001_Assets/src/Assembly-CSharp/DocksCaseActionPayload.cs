/*
 * Carries a docks case's reputation, its boat, the number of correct arrests and whether a traitor
 * was arrested.
 */
using Leads;

public class DocksCaseActionPayload : CaseActionPayload
{
    public int correct_arrests;
    public bool traitor_arrested;
    public int reputation;
    public DocksBoat boat;

    public DocksCaseActionPayload(
        int _rep, 
        DocksBoat _boat,
        int _arrests,
        bool _traitor_arrested)
    {
        reputation = _rep;
        // Stores the same boat object that was passed in, so later changes to that boat show here
        // too.
        boat = _boat;
        correct_arrests = _arrests;
        traitor_arrested = _traitor_arrested;
    }
}
