/*
 * Asset mapping each case quirk to an icon and holding one shared quirk text colour. The indexer
 * returns the backup sprite for any quirk missing from the dictionary.
 */
using UnityEngine;

using GaldeRex.Serializable;

[CreateAssetMenuAttribute(menuName = "ScriptableObject/Case Quirks Visual Data SO")]
public class CaseQuirksVisualDataSO : ScriptableObject
{
	#region Getters

	public Sprite this[CaseQuirks _quirk] => getCaseQuirkIcon(_quirk);
	public Color text_colour => quirk_text_colour;

	#endregion Getters

	#region Private Sprites

	[Header("Settings")]
	[SerializeField] private SerializableDictionary<CaseQuirks, Sprite> quirk_icons;
	[SerializeField] private Color quirk_text_colour;
	[Space]
	[SerializeField] private Sprite backup;

	private Sprite getCaseQuirkIcon(CaseQuirks _quirk)
	{
		if (quirk_icons.ContainsKey(_quirk))
		{
			return quirk_icons[_quirk];
		}

		return backup;
	}
	#endregion Private Sprites
}
