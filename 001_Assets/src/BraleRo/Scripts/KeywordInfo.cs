/*
 * Wraps a value from one of eight game enums as a plain integer plus a KeywordType tag, so
 * different kinds of keyword can sit in one serializable field. Each typed constructor records the
 * tag for its enum. Every text method switches on that tag, casts the integer back to the matching
 * enum and hands it to TextHelper, GameHandler.Text, CaseHelper or a string extension. Not every
 * method covers every tag, and asking for text that a tag has no branch for throws
 * ArgumentException.
 */
using GaldeRex.PropertyDrawers;
using GaldeRex.Maybe;
using GaldeRex.Extensions;

[System.Serializable]
public struct KeywordInfo {
    /// <summary>
    /// The enum value is kept as an int. The cast back is unchecked, so an int outside the enum
    /// still casts and is passed on as it is.
    /// </summary>
    [ReadOnly] public int           enum_value;
    public KeywordType  keyword_type;

    /// <summary>
    /// Takes a raw int and tag as given, with no check that the two belong together; the typed
    /// constructors below keep them paired.
    /// </summary>
    public KeywordInfo(int _value, KeywordType _type) {
        enum_value      = _value;
        keyword_type    = _type;
    }

    public KeywordInfo(Keywords _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.KEYWORD;
    }

    public KeywordInfo(Alignments _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.ALIGNMENT;
    }

    public KeywordInfo(RoleClassifications _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.ROLE_CLASSIFICATION;
    }

    public KeywordInfo(Roles _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.ROLE;
    }

    public KeywordInfo(CaseQuirks _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.CASE_QUIRK;
    }

    public KeywordInfo(LocationTypes _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.LOCATION;
    }

    public KeywordInfo(ReputationStatus _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.REPUTATION_STATUS;
    }

    public KeywordInfo(BackAlleysItemColour _word) {
        enum_value      = (int)_word;
        keyword_type    = KeywordType.BA_ITEM_COLOURS;
    }

    /// <summary>
    /// Gives the plain name for any of the eight tags; any other KeywordType value throws.
    /// </summary>
    public string toString() {
        switch (keyword_type) {
            case KeywordType.KEYWORD:               return TextHelper.toString((Keywords)enum_value);
            case KeywordType.ALIGNMENT:             return TextHelper.toString((Alignments)enum_value);
            case KeywordType.ROLE_CLASSIFICATION:   return TextHelper.toString((RoleClassifications)enum_value);
            case KeywordType.ROLE:                  return TextHelper.toString((Roles)enum_value);
            case KeywordType.CASE_QUIRK:            return TextHelper.toString((CaseQuirks)enum_value);
            case KeywordType.LOCATION:              return TextHelper.toString((LocationTypes)enum_value);
            case KeywordType.REPUTATION_STATUS:     return TextHelper.toString((ReputationStatus)enum_value);
            case KeywordType.BA_ITEM_COLOURS:       return TextHelper.toString((BackAlleysItemColour)enum_value);
            default: throw new System.ArgumentException($"No to string set up for keyword type {keyword_type}!");
        }
    }

    /// <summary>
    /// Only KEYWORD, ALIGNMENT and REPUTATION_STATUS have a capitalised form. Every other tag falls
    /// back to toString, so a ROLE, for example, gives the same text from both methods.
    /// </summary>
    public string toStringCap() {
        switch (keyword_type) {
            case KeywordType.KEYWORD:               return TextHelper.toStringCap((Keywords)enum_value);
            case KeywordType.ALIGNMENT:             return TextHelper.toStringCap((Alignments)enum_value);
            case KeywordType.REPUTATION_STATUS:     return TextHelper.toStringCap((ReputationStatus)enum_value);
            default: return toString();
        }
    }

    /// <summary>
    /// Covers five tags; CASE_QUIRK, REPUTATION_STATUS and BA_ITEM_COLOURS throw. A ROLE's name is
    /// read by building an empty role through CaseHelper.
    /// </summary>
    public string toStringNoLinkTitle() {
        switch (keyword_type) {
            case KeywordType.KEYWORD:               return GameHandler.Text.getKeywordTitle((Keywords)enum_value);
            case KeywordType.ALIGNMENT:             return GameHandler.Text.getKeywordColouredCap((Alignments)enum_value);
            case KeywordType.ROLE_CLASSIFICATION:   return GameHandler.Text.getKeywordColoured((RoleClassifications)enum_value);
            case KeywordType.LOCATION:              return GameHandler.Text.getLocationName((LocationTypes)enum_value);
            case KeywordType.ROLE:                  return CaseHelper.createEmptyRole((Roles)enum_value).name;
            default: throw new System.ArgumentException($"No to string set up for keyword type {keyword_type}!");
        }
    }

    /// <summary>
    /// Formats _string as the keyword through the string extension for KEYWORD, ROLE_CLASSIFICATION
    /// and ROLE only; every other tag throws.
    /// </summary>
    public string asKeyword(string _string) {
        switch (keyword_type) {
            case KeywordType.KEYWORD:               return _string.asKeyword((Keywords)enum_value);
            case KeywordType.ROLE_CLASSIFICATION:   return _string.asKeyword((RoleClassifications)enum_value);
            case KeywordType.ROLE:                  return _string.asKeyword((Roles)enum_value);
            default: throw new System.ArgumentException($"No as keyword set up for keyword type {keyword_type}!");
        }
    }

    /// <summary>
    /// True only for KEYWORD, ALIGNMENT, ROLE_CLASSIFICATION and LOCATION. Check it before reading
    /// description, which throws for any tag it has no branch for.
    /// </summary>
    public bool has_description { get { return (keyword_type.equalToAny(KeywordType.KEYWORD, KeywordType.ALIGNMENT, KeywordType.ROLE_CLASSIFICATION, KeywordType.LOCATION)); } }

    public string description {
        get { 
            switch (keyword_type) {
                case KeywordType.KEYWORD:               return GameHandler.Text.getDescription((Keywords)enum_value);
                case KeywordType.ALIGNMENT:             return GameHandler.Text.getDescription((Alignments)enum_value);
                case KeywordType.ROLE_CLASSIFICATION:   return GameHandler.Text.getDescription((RoleClassifications)enum_value);
                // Locations and roles carry their own description, so an empty instance is built
                // only to read it.
                case KeywordType.LOCATION:              return CaseHelper.createEmptyLocation((LocationTypes)enum_value).description;
                case KeywordType.ROLE:                  return CaseHelper.createEmptyRole((Roles)enum_value).description; 
                default: throw new System.ArgumentException($"No description set up for keyword type {keyword_type}!");
            }
        }
    }
}
