/*
 * ScriptableObject asset that maps item types to icon sprites and item colours to colours, read
 * through two indexers. A key that is missing from either serialized dictionary gets the matching
 * backup value set in the inspector, so lookups always return something.
 */
using UnityEngine;

using GaldeRex.Serializable;

[CreateAssetMenu(menuName = "ScriptableObject/Item Visual Data SO")]
public class BackAlleysItemVisualDataSO : ScriptableObject
{
    #region Getters

    /// <summary>
    /// The two indexers differ only by key type, so data[itemType] yields a Sprite and
    /// data[itemColour] yields a Color.
    /// </summary>
    public Sprite this[BackAlleysItemType _item] => getItemIcon(_item);
	public Color this[BackAlleysItemColour _colour] => getItemColour(_colour);

	#endregion Getters

	#region Private Sprites

	[Header("Settings")]
    [SerializeField] private SerializableDictionary<BackAlleysItemType, Sprite> item_icons;
	[SerializeField] private Sprite backup_icon;

	private Sprite getItemIcon(BackAlleysItemType _item)
    {
        if (!item_icons.ContainsKey(_item))
        {
            return backup_icon;
        }

        return item_icons[_item];
    }
    #endregion Private Sprites

    #region Private Colours

	[SerializeField] private SerializableDictionary<BackAlleysItemColour, Color> item_colours;
	[SerializeField] private Color backup_colour;

	private Color getItemColour(BackAlleysItemColour _colour)
    {
		if (!item_colours.ContainsKey(_colour))
		{
			return backup_colour;
		}

		return item_colours[_colour];
    }
	#endregion Private Colours
}
