/*
 * Lets a keyword be picked in the Unity inspector and turned into a KeywordInfo. keyword_type
 * decides which of the eight typed fields counts. getKeyword reads only that field and passes it
 * to the matching KeywordInfo constructor, so the resulting tag always matches the enum the value
 * came from.
 */
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;

[System.Serializable]
public struct KeywordInfoBuilder {
    public KeywordType keyword_type;

    /// <summary>
    /// Each field carries a ConditionalField keyed on keyword_type and one tag. A value left in a
    /// field whose tag is not selected stays serialized, but getKeyword ignores it.
    /// </summary>
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.KEYWORD, false)]                    private Keywords                keyword;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.ALIGNMENT, false)]                  private Alignments              alignment;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.ROLE_CLASSIFICATION, false)]        private RoleClassifications     classification;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.ROLE, false)]                       private Roles                   role;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.CASE_QUIRK, false)]                 private CaseQuirks              quirk;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.LOCATION, false)]                   private LocationTypes           location;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.REPUTATION_STATUS, false)]          private ReputationStatus        reputation_status;
    [SerializeField][ConditionalField(nameof(keyword_type), KeywordType.BA_ITEM_COLOURS, false)]            private BackAlleysItemColour    item_colour;

    public KeywordInfo getKeyword() {
        switch(keyword_type) {
            case KeywordType.KEYWORD:               return new KeywordInfo(keyword);
            case KeywordType.ALIGNMENT:             return new KeywordInfo(alignment);
            case KeywordType.ROLE_CLASSIFICATION:   return new KeywordInfo(classification);
            case KeywordType.ROLE:                  return new KeywordInfo(role);
            case KeywordType.CASE_QUIRK:            return new KeywordInfo(quirk);
            case KeywordType.LOCATION:              return new KeywordInfo(location);
            case KeywordType.REPUTATION_STATUS:     return new KeywordInfo(reputation_status);
            case KeywordType.BA_ITEM_COLOURS:       return new KeywordInfo(item_colour);
            // Any KeywordType outside the eight covered here throws instead of returning a default
            // KeywordInfo.
            default: throw new System.ArgumentException($"No to string set up for keyword type {keyword_type}!");
        }
    }
}
