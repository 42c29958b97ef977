/// <summary>
/// Defines no state or behavior beyond an empty parameterless constructor.
/// </summary>
public class CaseActionPayload
{
    public CaseActionPayload() { }
}
