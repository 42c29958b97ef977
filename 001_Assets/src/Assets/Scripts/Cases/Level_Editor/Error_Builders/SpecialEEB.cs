/*
 * Builds fixed-text editor errors that carry no data. The chosen SpecialErrors value selects both
 * a per-value localisation key and an English fallback. The fallback sits inside a lambda, so it
 * is only built if the translation lookup calls it.
 */
using BraleRo;
using Localisation;

public class SpecialEEB : EditorErrorBuilder
{
    /// <summary>
    /// The integer values are embedded in the localisation keys, so renumbering a member changes
    /// which key is looked up.
    /// </summary>
    public enum SpecialErrors
    {
        MUST_HAVE_INNOCENT_SUSPECT       = 0,
        CANT_BE_ONLY_INNOCENT_SUSPECT    = 1,
        INVALID_DISGUISE                 = 2,
        CASANOVA_SPECIAL                 = 3
    }



    protected SpecialErrors error;

    protected override EditorErrorType error_type => EditorErrorType.SPECIAL;



    public SpecialEEB(SpecialErrors _error)
    {
        error = _error;
    }


    protected override string getErrorMessage()
    {
        return LocalisationHelper.checkTranslation(localisation_asset, getLocKey(error), () => getEnglish(error), true);
    }

    private string getLocKey(SpecialErrors _error)
    {
        // For example, INVALID_DISGUISE gives "EditorError [SPECIAL_2]", from the enum name of
        // error_type and the integer value of the error.
        return $"EditorError [{error_type}_{(int)_error}]";
    }

    private string getEnglish(SpecialErrors _error)
    {
        // The CASANOVA_SPECIAL text is assembled from keyword and role names converted at call
        // time rather than written out as one string.
        return _error switch
        {
            SpecialErrors.MUST_HAVE_INNOCENT_SUSPECT    => englishErrorInnoSus(),
            SpecialErrors.CANT_BE_ONLY_INNOCENT_SUSPECT => englishErrorAloneInnoSus(),
            SpecialErrors.INVALID_DISGUISE              => "Invalid Disguise",
            SpecialErrors.CASANOVA_SPECIAL              => "Must be " + Keywords.SURROUNDING.toString() + " an " + TextHelper.innocentRole + " " + Keywords.CARDINALLY_ADJACENT.toString() + " to the " + Roles.ROMANTIC.toString() + ".",
        };
    }

    private string englishErrorInnoSus()
    {
        return "Must have at least 1 " + TextHelper.notInPlayInnocentRole + "!";
    }

    private string englishErrorAloneInnoSus()
    {
        return "Can't be only " + TextHelper.notInPlayInnocentRole + "!";
    }
}
