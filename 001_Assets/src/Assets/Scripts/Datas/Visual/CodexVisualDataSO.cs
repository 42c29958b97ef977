/*
 * Asset mapping description types to symbol sprites, using the SPECIAL entry for types not in the
 * dictionary.
 */
using UnityEngine;

using GaldeRex.Serializable;
using GaldeRex.Extensions.Collections;


[CreateAssetMenu(menuName = "ScriptableObject/Codex Visual Data SO")]
public class CodexVisualDataSO : ScriptableObject
{
	#region Getters

	public Sprite this[DescriptionType _type] => getDescriptionIcon(_type);
	#endregion Getters

	#region Private Sprites

	[Header("Settings")]
	[SerializeField] private SerializableDictionary<DescriptionType, Sprite> description_symbols;

	private Sprite getDescriptionIcon(DescriptionType _type)
	{
		// The SPECIAL entry is read as the argument on every call, even when the requested type is
		// present.
		return description_symbols.getOrDefault(_type, description_symbols[DescriptionType.SPECIAL]);
	}

	#endregion Private Sprites
}
