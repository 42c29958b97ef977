/*
 * Builds the positioned requirement error, which names both what is missing and the grid position
 * it is needed at. Each constructor stores the deferred name in fill1 along with the position.
 * getErrorMessage evaluates fill1, localises the position marker, and passes both into the
 * REQUIREMENT_POSITIONED text, with englishError as the two-value English form.
 */
using BraleRo;
using Localisation;
using System;

public class RequirementPositionedEEB : EditorErrorBuilder
{
    protected Func<string> fill1;
    protected GCPosition position;

    protected override EditorErrorType error_type => EditorErrorType.REQUIREMENT_POSITIONED;



    public RequirementPositionedEEB(Roles _role, GCPosition _position)
    {
        fill1 = () => { return _role.toString(); };
        position = _position;
    }

    public RequirementPositionedEEB(RoleClassifications _class, GCPosition _position)
    {
        fill1 = () => { return _class.toString(); };
        position = _position;
    }

    public RequirementPositionedEEB(RoleGenerationMarkers _marker, GCPosition _position)
    {
        fill1 = () => { return LevelEditorHelper.generationMarkersLocalised(_marker); };
        position = _position;
    }

    public RequirementPositionedEEB(LocationTypes _location, GCPosition _position)
    {
        fill1 = () => { return _location.toString(); };
        position = _position;
    }

    public RequirementPositionedEEB(GCPosition _position)
    {
        fill1 = () => { return TextHelper.toStringCap(Keywords.ROLE); };
        position = _position;
    }



    protected override string getErrorMessage()
    {
		return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_error_message_key, englishError, fill1(), LevelEditorHelper.positionMarkersLocalised(position), true);
    }

    /// <summary>
    /// _d1 is the required thing and _d2 the localised position, in the same order getErrorMessage
    /// passes them.
    /// </summary>
    private string englishError(string _d1, string _d2)
    {
        return "Requirement not met: " + _d1 + " needed at position: " + _d2 + ".";
    }
}
