/// <summary>
/// Ability basics: exhaustion flag, number of targets, and prompt text.
/// </summary>
public interface IHaveAbility
{
    bool abilityExhausted { get; }
    int numberTargets { get; }
    string getAbilityPrompt();
}
