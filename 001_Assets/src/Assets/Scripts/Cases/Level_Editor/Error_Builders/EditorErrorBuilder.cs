/*
 * Base for level-editor validation errors. Each subclass supplies an error type and a localised
 * message, and createValidationError wraps that message in a CaseCreation.ValidationError, with or
 * without a role attached.
 */
using BraleRo;
using Localisation;

public abstract class EditorErrorBuilder
{
    public enum EditorErrorType
    {
        REQUIREMENT             = 1,
        REQUIREMENT_POSITIONED  = 2,
        SPECIAL                 = 101,
    }



    protected abstract EditorErrorType error_type { get; }



    protected abstract string getErrorMessage();
    public virtual CaseCreation.ValidationError createValidationError(Roles _self)
    {
        return new CaseCreation.ValidationError(getErrorMessage(), _self);
    }
    public CaseCreation.ValidationError createValidationError()
    {
        return new CaseCreation.ValidationError(getErrorMessage());
    }

    protected static AssetKey localisation_asset => LocalisationHelper.misc_asset;
    /// <summary>
    /// The key comes from the enum name, so REQUIREMENT gives "EditorError [REQUIREMENT]".
    /// </summary>
    protected string loc_error_message_key => "EditorError [" + error_type + "]";
}
