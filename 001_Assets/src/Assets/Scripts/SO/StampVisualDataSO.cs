/*
 * Builds stamp objects and supplies their background sprites. Each stamp type picks one of three
 * prefabs. Quirk stamps get a quirk icon and white, role stamps get a role icon from the role
 * visual data and black, and reward stamps get only a background. Icons come from the linked
 * visual data assets, or from a sprite the caller passes to createStampWithCusomIcon. Backgrounds
 * fall back to one backup sprite.
 */
using GaldeRex.Serializable;
using GaldeRex.Extensions.Collections;

using Leads;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Stamp Visual Data SO")]
public class StampVisualDataSO : ScriptableObject
{
    [Header("Settings")]
    [SerializeField] private RoleVisualDataSO role_visual_data;
    [SerializeField] private CaseQuirksVisualDataSO quirk_visual_data;
    [SerializeField] private SerializableDictionary<StampType, Sprite> stamp_backgrounds;
    [SerializeField] private Sprite backup_stamp_background;
    [SerializeField] private StampFacade stamp_prefab;
    [SerializeField] private StampFacade quirk_stamp_prefab;
    [SerializeField] private StampFacade role_stamp_prefab;

    public Sprite this[StampType _type] => getStampBackground(_type);
    /// <summary>
    /// The two-key indexer instantiates a stamp under _parent at the default StampFacade.scale; the
    /// three-key form takes a scale.
    /// </summary>
    public StampFacade this[StampReference _ref, Transform _parent] => createStamp(_ref, _parent, StampFacade.scale);
    public StampFacade this[StampReference _ref, Transform _parent, float _scale] => createStamp(_ref, _parent, _scale);

    private Sprite getStampBackground(StampType _stamp) => stamp_backgrounds.getOrDefault(_stamp, backup_stamp_background);

    /// <summary>
    /// Instantiates the stamp under _parent and sets it up. The three role types share one branch,
    /// so in-play, suspected and not-in-play stamps differ only by background.
    /// </summary>
    private StampFacade createStamp(StampReference _ref, Transform _parent, float _scale)
    {
        switch (_ref.stamp_type)
        {
            case StampType.QUIRK:
                StampFacade quirk_stamp = Instantiate(quirk_stamp_prefab, _parent);
                quirk_stamp.setUpStamp(getStampBackground(_ref.stamp_type), quirk_visual_data[_ref.data_as_quirk], Color.white, _scale);
                return quirk_stamp;
            case StampType.ROLE_IN_PLAY:
            case StampType.ROLE_SUSPECTED:
            case StampType.ROLE_NOT_IN_PLAY:
                StampFacade role_stamp = Instantiate(role_stamp_prefab, _parent);
                // The icon comes through RoleVisualDataSO's indexer, so a role with no icon shows
                // that asset's backup sprite.
                role_stamp.setUpStamp(getStampBackground(_ref.stamp_type), role_visual_data[_ref.data_as_role], Color.black, _scale);
                return role_stamp;
            case StampType.PLUS_ONE_CASE:
            case StampType.INCREASE_BOARD_SIZE:
            case StampType.REP_GAIN:
            case StampType.CHIPS_GAIN:
                StampFacade stamp = Instantiate(stamp_prefab, _parent);
                stamp.setUpStamp(getStampBackground(_ref.stamp_type), _scale);
                return stamp;
            // An unlisted type logs an error but still returns a plain stamp with its background.
            default:
                Debug.LogError(string.Format("Not sure how to set up stamp of type {0}!", _ref.stamp_type));
                StampFacade m_stamp = Instantiate(stamp_prefab, _parent);
                m_stamp.setUpStamp(getStampBackground(_ref.stamp_type), _scale);
                return m_stamp;
        }
    }

    /// <summary>
    /// Uses the default StampFacade.scale.
    /// </summary>
    public StampFacade createStampWithCusomIcon(StampReference _ref, Sprite _icon, Transform _parent) =>
        createStampWithCusomIcon(_ref, _icon, _parent, StampFacade.scale);
    /// <summary>
    /// Same branching as createStamp, but quirk and role stamps show _icon in place of the
    /// looked-up icon; reward types and unlisted types ignore _icon.
    /// </summary>
    public StampFacade createStampWithCusomIcon(StampReference _ref, Sprite _icon, Transform _parent, float _scale)
    {
        switch (_ref.stamp_type)
        {
            case StampType.QUIRK:
                StampFacade quirk_stamp = Instantiate(quirk_stamp_prefab, _parent);
                quirk_stamp.setUpStamp(getStampBackground(_ref.stamp_type), _icon, Color.white, _scale);
                return quirk_stamp;
            case StampType.ROLE_IN_PLAY:
            case StampType.ROLE_SUSPECTED:
            case StampType.ROLE_NOT_IN_PLAY:
                StampFacade role_stamp = Instantiate(role_stamp_prefab, _parent);
                role_stamp.setUpStamp(getStampBackground(_ref.stamp_type), _icon, Color.black, _scale);
                return role_stamp;
            case StampType.PLUS_ONE_CASE:
            case StampType.INCREASE_BOARD_SIZE:
            case StampType.REP_GAIN:
            case StampType.CHIPS_GAIN:
                StampFacade stamp = Instantiate(stamp_prefab, _parent);
                stamp.setUpStamp(getStampBackground(_ref.stamp_type), _scale);
                return stamp;
            default:
                Debug.LogError(string.Format("Not sure how to set up stamp of type {0}!", _ref.stamp_type));
                StampFacade m_stamp = Instantiate(stamp_prefab, _parent);
                m_stamp.setUpStamp(getStampBackground(_ref.stamp_type), _scale);
                return m_stamp;
        }
    }
}
