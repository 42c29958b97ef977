/// <summary>
/// A dialogue box whose opening takes 0.15 seconds.
/// </summary>
public class TutorialDialogueBox : DialogueBox
{
    protected override float open_duration => 0.15f;
}
