/// <summary> What CheatCompileSettingCheck does to its object when the cheat setting is triggered. </summary>
public enum CompileSettingsBehaviour
{
    DELETE,
    DEACTIVATE,
    ALTERNATIVE
}
