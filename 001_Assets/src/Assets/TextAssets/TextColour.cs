/// <summary>
/// Text colours, with DEFAULT at 0 kept separate from WHITE, BLACK and RED.
/// </summary>
public enum TextColour{
	DEFAULT = 0,
	WHITE   = 1,
	BLACK   = 2,
	RED     = 3
}
