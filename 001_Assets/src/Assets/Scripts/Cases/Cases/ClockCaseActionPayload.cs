/// <summary>
/// Carries a clock case's reputation and hours passed, taken as given from the constructor.
/// </summary>
public class ClockCaseActionPayload : CaseActionPayload {
    public int reputation, hour_passed;

    public ClockCaseActionPayload(int _rep, int _time) {
        int rep = _rep;
        int time = _time;
        reputation = rep;
        hour_passed = time;
    }
}
