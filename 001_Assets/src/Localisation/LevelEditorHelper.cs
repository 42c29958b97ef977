/*
 * Builds localised text for level editor marker labels and validation errors. Each public member
 * asks LocalisationHelper to look up a key in the misc asset and passes a lambda that builds
 * English text as the fallback. The error messages use the data variant, which hands the role name
 * to the text. Keys for position and generation markers come from the enum's integer value.
 */
using Localisation;
using BraleRo;

public static class LevelEditorHelper
{
	private static AssetKey localisation_asset => LocalisationHelper.misc_asset;
	/// <summary>
	/// These interpolated strings have no placeholders, so each key is a fixed text.
	/// </summary>
	private static string loc_s_role_avoid_key => $"LEValidation [error_sus_avo]";
	private static string loc_ip_role_avoid_key => $"LEValidation [error_ip_avo]";
	private static string loc_car_key => $"LEMisc [CardAbilityRole]";

	public static string positionMarkersLocalised(GCPosition _position)
	{
		// The two adjacency positions skip the lookup and use keyword text directly.
		return _position switch
		{
			GCPosition.ADJACENT => Keywords.CARDINALLY_ADJACENT.toStringCap(),
			GCPosition.SURROUNDING => Keywords.SURROUNDING.toStringCap(),
			_ => LocalisationHelper.checkTranslation(localisation_asset, positionMarkerLocKeys(_position),
							() => englishPositionMarkers(_position))
		};
	}

	/// <summary>
	/// Values not listed give an empty string as the English fallback.
	/// </summary>
	private static string englishPositionMarkers(GCPosition _position)
	{
		return _position switch
		{
			GCPosition.NOT_ADJACENT		=> $"Not {Keywords.CARDINALLY_ADJACENT.toString()}",
			GCPosition.NOT_SURROUNDING	=> $"Not {Keywords.SURROUNDING.toString()}",
			GCPosition.ROW				=> "In row",
			GCPosition.COLUMN			=> "In column",
			GCPosition.COLUMN_OR_ROW	=> "In column or row",
			GCPosition.BOARD_EDGE		=> "On board edge",
			GCPosition.BOARD_INNER		=> "Not on board edge",

			_							=> ""
		};
	}

	/// <summary>
	/// A position with integer value 3 gives the key "PosMarker [3]", so renumbering the enum
	/// changes which translation is found.
	/// </summary>
	private static string positionMarkerLocKeys(GCPosition _position) => $"PosMarker [{(int)_position}]";

	public static string generationMarkersLocalised(RoleGenerationMarkers _marker)
	{
		return LocalisationHelper.checkTranslation(localisation_asset,
							generationMarkerLocKey(_marker), () => englishGenerationMarkers(_marker));
	}

	/// <summary>
	/// Values not listed give an empty fallback.
	/// </summary>
	private static string englishGenerationMarkers(RoleGenerationMarkers _marker)
	{
		return _marker switch
		{
			RoleGenerationMarkers.HAS_ABILITY			=> $"{Keywords.ABILITY.toStringCap()} {Keywords.ROLE.toString()}",

			RoleGenerationMarkers.SELF_CONFIRM			=> $"Self-confirm {Keywords.ROLE.toString()}",

			RoleGenerationMarkers.TAINTS				=> $"{TextHelper.taintedRole}",
			RoleGenerationMarkers.OBSCURES				=> $"{TextHelper.obscured} {Keywords.ROLE.toString()}",
			RoleGenerationMarkers.HIDES					=> $"{TextHelper.hiddenRole}",

			RoleGenerationMarkers.INVESTIGATION_BLOCKER => $"{TextHelper.asKeyword("Investigation", Keywords.INVESTIGATE)}" +
															$" blocker {Keywords.ROLE.toString()}",

			_											=> ""
		};
	}

	private static string generationMarkerLocKey(RoleGenerationMarkers _marker) => $"GenMarker [{(int)_marker}]";

	public static string suspectAvoidRoleErrorLocalised(Roles _role)
	{
		// The role's toString result is the data; in English it reads "The <role> cannot also be
		// suspected."
		return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_s_role_avoid_key,
							(data) => englishSuspectAvoidRoleError(data), _role.toString());
	}

	private static string englishSuspectAvoidRoleError(string _data) => $"The {_data} cannot also be suspected.";
	
	public static string inPlayAvoidRoleErrorLocalised(Roles _role)
	{
		return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_ip_role_avoid_key,
							(data) => englishInPlayAvoidRoleError(data), _role.toString());
	}

	private static string englishInPlayAvoidRoleError(string _data) => $"The {_data} cannot also be in play.";

	/// <summary>
	/// The lookup runs again on every access, since this is a property without a stored value.
	/// </summary>
	public static string cardAbilityRole => LocalisationHelper.checkTranslation(localisation_asset, loc_car_key,
		() => englishCardAbilityRole);

    private static string englishCardAbilityRole => $"{Keywords.CARD.toStringCap()} {Keywords.ABILITY.toString()} {Keywords.ROLE.toString()}";
}
