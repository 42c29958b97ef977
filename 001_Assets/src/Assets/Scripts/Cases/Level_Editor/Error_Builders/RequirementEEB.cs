/*
 * Builds the "requirement not met" error, where the missing thing is held as a deferred string.
 * Each constructor stores a fill function, and getErrorMessage calls it only when the message is
 * built. The result feeds the localised REQUIREMENT text, with englishError as the English form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Localisation;

public class RequirementEEB : EditorErrorBuilder
{
    protected Func<string> fill;

    protected override EditorErrorType error_type => EditorErrorType.REQUIREMENT;



    public RequirementEEB(Roles _role)
    {
        fill = () => { return _role.toString(); };
    }

    public RequirementEEB(RoleClassifications _class)
    {
        fill = () => { return _class.toString(); };
    }

    public RequirementEEB(List<RoleClassifications> _class)
    {
        // Joins the classifications with ", ": [A, B] gives "A" and then "A, B", and an empty list
        // gives an empty string.
        fill = () =>
        {
            return _class.Aggregate("", (_a, _b) =>
            {
                return (_a.Length > 0 ? _a + ", " + _b.toString() : _b.toString());
            });
        };
    }

    public RequirementEEB(RoleGenerationMarkers _marker)
    {
        fill = () => { return LevelEditorHelper.generationMarkersLocalised(_marker); };
    }

    public RequirementEEB(LocationTypes _location)
    {
        fill = () => { return _location.toString(); };
    }

    public RequirementEEB()
    {
        // With no argument, a generic capitalised role keyword stands as the requirement.
        fill = () => { return TextHelper.toStringCap(Keywords.ROLE); };
    }

    public RequirementEEB(Func<string> _fill)
    {
        fill = _fill;
    }



    protected override string getErrorMessage()
    {
        return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_error_message_key, englishError, fill(), true);
    }

    private string englishError(string _d1)
    {
        return "Requirement not met: " + _d1 + " needed.";
    }
}
