/// <summary>
/// Achievements, stats and rich presence helpers over <see cref="SteamHandler"/>.
/// <para>This build has no STEAM_BUILD define: Steam is not running, so no achievement is given and no stat is sent;
/// <see cref="shouldCheckFor"/> is false, so the game skips the checks that only lead to achievements.</para>
/// </summary>
public static class SteamHelper
{
	/// <summary>
	/// Gives the achievement if it has not been given yet; without Steam, nothing is given.
	/// </summary>
	public static void tryAchieve(Achiements _achievement) { }

	/// <summary>
	/// Gives the achievement for completing a region's story.
	/// </summary>
	public static void tryAchieveCompletion(Regions _region)
	{
		switch (_region)
		{
			case Regions.OFFICE: tryAchieve(Achiements.OFFICE_COMPLETE); break;
			case Regions.CASINO: tryAchieve(Achiements.CASINO_COMPLETE); break;
			case Regions.DOCKS: tryAchieve(Achiements.DOCKS_COMPLETE); break;
		}
	}

	/// <summary>
	/// Adds to a Steam stat (and stores the stats at once if <paramref name="_store"/>); without Steam, no stat is sent.
	/// </summary>
	public static void addToStats(AchiementStats _stat, int _amount, bool _store = false) { }

	/// <summary>
	/// Should the game check whether one of these achievements was earned? Only while Steam can still give one of them.
	/// </summary>
	public static bool shouldCheckFor(params Achiements[] _achievements) => false;

	/// <summary>
	/// The rich presence status of a run in a region.
	/// </summary>
	public static RichPresenceStatus fromRegion(Regions _region)
	{
		switch (_region)
		{
			case Regions.OFFICE: return RichPresenceStatus.OFFICE;
			case Regions.CASINO: return RichPresenceStatus.CASINO;
			case Regions.DOCKS: return RichPresenceStatus.DOCKS;
			case Regions.SYNDICATE: return RichPresenceStatus.SYNDICATE;
			default: return RichPresenceStatus.GENERIC_CASE;
		}
	}
}
