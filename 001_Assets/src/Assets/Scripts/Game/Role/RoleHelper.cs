/*
 * Static extension helpers for the Roles enum and its save data. They map reputation numbers and
 * alignments to values, decide which roles a case region can use, and classify roles by the
 * numeric band of their enum value. Region and classification checks all feed into the
 * predicate-based getRoleList, which builds the pool of roles, always drops scrapped values and,
 * unless asked otherwise, test values. The load helpers turn a role's unique_data string into
 * ints, bools, lists or Maybe values. On any parse exception they log through Unity and fall back
 * to a default, and saveSimpleMaybe writes the format that tryLoadSimpleMaybeFromUniqueData reads.
 */
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Numbers;
using GaldeRex.Maybe;

public static class RoleHelper
{
	/// <summary>
	/// Only 1 through 6 have their own status, in pairs. Any other value, such as 0 or 7, goes
	/// through returnPoorWithError and ends up POOR.
	/// </summary>
	public static ReputationStatus getTrueReputationStatus(this int _rep) =>
		_rep switch
		{
			1 or 2 => ReputationStatus.POOR,
			3 or 4 => ReputationStatus.NEUTRAL,
			5 or 6 => ReputationStatus.EXCEPTIONAL,
			_ => returnPoorWithError(_rep)
		};

	/// <summary>
	/// Fallback for reputation values outside 1 to 6; it ignores the value and always yields POOR.
	/// </summary>
	private static ReputationStatus returnPoorWithError(int _rep)
	{
		return ReputationStatus.POOR;
	}

	/// <summary>
	/// Only GOOD and EVIL have display strings; any other Alignments value throws
	/// NotImplementedException instead of returning a default.
	/// </summary>
	public static string getStringFromAlignment(this Alignments _a) =>
		_a switch
		{
			Alignments.GOOD => "Good",
			Alignments.EVIL => "Evil",
			_ => throw new System.NotImplementedException("This world is literally black and white")
		};

	// Using role definitions for in-game purposes
	public static bool isRoleOfCaseType(this Roles _role, CaseType _case_type, bool _allow_generic = true) =>
		_case_type switch
		{
			CaseType.CLOCK => _role.isClockRole(_allow_generic),
			CaseType.DOCKS => _role.isDocksRole(_allow_generic),
			CaseType.CASINO => _role.isCasinoRole(_allow_generic),
			CaseType.BACK_ALLEYS => _role.isBackAlleysRole(_allow_generic),
			_ => throw new System.ArgumentException($"CaseType {_case_type} not set up in func isRoleOfCaseType!")
		};


	/// <summary>
	/// The listed roles are Clock roles outright. Every other role counts only when _allow_generic
	/// is true and it is in isGenericRole. A role may sit in several regions, such as SKEPTIC,
	/// which is also in the Docks list.
	/// </summary>
	public static bool isClockRole(this Roles _role, bool _allow_generic = true) =>
		_role switch

		{
			Roles.PRIVATE_INVESTIGATOR or
				Roles.SKEPTIC or
				Roles.VIGILANTE or
				Roles.TAILOR or
				Roles.DOPPELGANGER or
				Roles.CLOCK_MAKER or
				Roles.EMPATH or
				Roles.RESEARCHER or
				Roles.ICONOGRAPHER or
				Roles.GARGOYLE or
				Roles.GENTLEMAN or
				Roles.CLAIRVOYANT or
				Roles.ALERTER or
				Roles.BROKER or
				Roles.LIBRARIAN or
				Roles.WITNESS or
				Roles.JOURNALIST or
				Roles.PUBLISHER or
				Roles.GOOD_COP or
				Roles.SURGIN or
				Roles.CHATTER_BOX or
				Roles.MILKMAN or
				Roles.STALKER or
				Roles.YOUNGSTER or
				Roles.BELFRY or
				Roles.RAT or
				Roles.PLANT or
				Roles.S_FANATIC or
				Roles.MARKSMAN or
				Roles.HIPSTER or
				Roles.SAWBONES or
				Roles.SERIAL_KILLER or
				Roles.MAID or
				Roles.WATCHMAKER or
				Roles.MOLE or
				Roles.CLEANUP_CREW or
				Roles.SNIPER or
				Roles.BUREAUCRAT or
				Roles.TACITURN or
				Roles.DETRACTOR or
				Roles.BAD_COP or
				Roles.JUDGE or
				Roles.HITMAN or
				Roles.CRITIC or
				Roles.SMOKER or
				Roles.FEARMONGER or
				Roles.RAT_KING or
				Roles.BOMBER or
				Roles.RIDLER
				=> true,
			_ => _allow_generic && _role.isGenericRole()
		};

	/// <summary>
	/// Same shape as isClockRole with the Docks list. Roles outside it pass only through the
	/// generic fallback when _allow_generic is set.
	/// </summary>
	public static bool isDocksRole(this Roles _role, bool _allow_generic = true) =>
		_role switch

		{
			Roles.SKEPTIC or
				Roles.VIGILANTE or
				Roles.TAILOR or
				Roles.DOPPELGANGER or
				Roles.EMPATH or
				Roles.RESEARCHER or
				Roles.CLAIRVOYANT or
				Roles.NAVIGATOR or
				Roles.SAILOR or
				Roles.DIVER or
				Roles.FISHERMAN or
				Roles.LIGHTHOUSE_KEEPER or
				Roles.LOOKOUT or
				Roles.CAPTAIN or
				Roles.MARINE or
				Roles.DECK_CADET or
				Roles.SECOND_MATE or
				Roles.BARRELMAN or
				Roles.JOURNALIST or
				Roles.PUBLISHER or
				Roles.COASTGUARD or
				Roles.CRABER or
				Roles.NYMPH or
				Roles.MECHANIC or
				Roles.CULTIST or
				Roles.FUEL_MERCHANT or
				Roles.DECKHAND or
				Roles.SUBMARINE or
				Roles.ALERTER or
				Roles.SPOTTER or
				Roles.STALKER or
				Roles.YOUNGSTER or
				Roles.DUBIOUS_CHEF or
				Roles.RECKLESS_GENERAL or
				Roles.INCOMPETENT_HELMSMAN or
				Roles.INEPT_CADET or
				Roles.GUNNER or
				Roles.SHIPWRECKED or
				Roles.MARKSMAN or
				Roles.SAWBONES or
				Roles.STOWAWAY or
				Roles.RED_HERRING or
				Roles.WHALE or
				Roles.TREASURE_HUNTER or
				Roles.ABSCONDER or
				Roles.MIRAGE or
				Roles.TURNCOAT or
				Roles.DETRACTOR or
				Roles.PIRATE or
				Roles.SHARK or
				Roles.HARPOONIST or
				Roles.MUTINEER or
				Roles.SIREN or
				Roles.MINELAYER or
				Roles.ANGLERFISH or
				Roles.SQUID or
				Roles.OMEN or
				Roles.POWDER_MERCHANT or
				Roles.CANNONEER or
				Roles.HERRING or
				Roles.DEEP_ONE or
				Roles.VANDAL or
				Roles.CRITIC or
				Roles.SMOKER or
				Roles.KRAKEN or
				Roles.PIRATE_CAPTAIN or
				Roles.JELLYFISH or
				Roles.RIDLER or
				Roles.OIL_BARON or
				Roles.OCTOPUS or
				Roles.HOOK
				=> true,
			_ => _allow_generic && _role.isGenericRole()
		};
	/// <summary>
	/// Casino list, with the same generic fallback. Some roles here also appear in other regions,
	/// such as ICONOGRAPHER and BROKER, which are in the Clock list too.
	/// </summary>
	public static bool isCasinoRole(this Roles _role, bool _allow_generic = true) =>
				_role switch
				{
					Roles.OPPORTUNIST or
						Roles.INFORMANT or
						Roles.HIRED_GUN or
						Roles.VISIONARY or
						Roles.BUYOUT or
						Roles.VALET or
						Roles.DEALER or
						Roles.BOUNCER or
						Roles.CARD_READER or
						Roles.LOTTO_SCRATCHER or
						Roles.HOT_SHOT or
						Roles.CARDIOLOGIST or
						Roles.CHAUFFEUR or
						Roles.RECEPTIONIST or
						Roles.ICONOGRAPHER or
						Roles.MAGICIAN or
						Roles.WAITER or
						Roles.PSYCHIC or
						Roles.HUNTER or
						Roles.BROKER or
						Roles.WITNESS or
						Roles.CARD_PSYCHIC or
						Roles.BLACKJACK_PLAYER or
						Roles.SCAM_ARTIST or
						Roles.TAXMAN or
						Roles.MUTT or
						Roles.TRICKSTER or
						Roles.BIG_BLIND or
						Roles.BARISTA or
						Roles.CRACKPOT or
						Roles.MORTICIAN or
						Roles.OFFEROR or
						Roles.DJ or
						Roles.DANCER or
						Roles.HIPSTER or
						Roles.PRICE_FIXER or
						Roles.DEBT_COLLECTOR or
						Roles.JOKER_R or
						Roles.PICKPOCKET or
						Roles.CASHIER or
						Roles.SNITCH or
						Roles.VIP or
						Roles.CROUPIER or
						Roles.SELLOUT or
						Roles.MOLE or
						Roles.CLEANUP_CREW or
						Roles.CHEAT or
						Roles.THE_HOUSE or
						Roles.VIOLENT_HOST or
						Roles.INVESTOR or
						Roles.PAPARAZZI or
						Roles.DEVIL or
						Roles.BOMBER
						=> true,
					_ => _allow_generic && _role.isGenericRole()
				};

	/// <summary>
	/// Back Alleys has the shortest explicit list, thirteen roles, so with _allow_generic left at
	/// true most of its pool comes from isGenericRole.
	/// </summary>
	public static bool isBackAlleysRole(this Roles _role, bool _allow_generic = true) =>
		_role switch

		{
			Roles.VIGILANTE or
				Roles.TAILOR or
				Roles.DOPPELGANGER or
				Roles.EMPATH or
				Roles.RESEARCHER or
				Roles.LAWFUL_CITIZEN or
				Roles.ENTHUSIAST or
				Roles.SUPPLIER or
				Roles.STALKER or
				Roles.REBEL or
				Roles.MARKSMAN or
				Roles.HIPSTER or
				Roles.SMUGLER
				=> true,
			_ => _allow_generic && _role.isGenericRole()
		};

	/// <summary>
	/// Generic roles join a region only through the _allow_generic fallback of the four region
	/// checks. Passing false there excludes every role in this list unless it is also named in that
	/// region's own list.
	/// </summary>
	public static bool isGenericRole(this Roles _role) =>
		_role switch

		{
			Roles.REPORTER or
				Roles.ROMANTIC or
				Roles.THERAPIST or
				Roles.WEATHERMAN or
				Roles.BLOOD_HOUND or
				Roles.PRIEST or
				Roles.MAILMAN or
				Roles.PARTNER or
				Roles.MATHEMATICIAN or
				Roles.GOSSIP or
				Roles.POLITICIAN or
				Roles.ASSISTANT or
				Roles.PHYSIOGNOMIST or
				Roles.MEDIUM or
				Roles.PSYCHIATRIST or
				Roles.VETERAN or
				Roles.TIPSTER or
				Roles.PAPER_BOY or
				Roles.TEACHER or
				Roles.PRODUCER or
				Roles.HERMIT or
				Roles.MYTHOMANIAC or
				Roles.ARTIST or
				Roles.FALL_GUY or
				Roles.DRUNKARD or
				Roles.COPYCAT or
				Roles.BOUNTY_HUNTER or
				Roles.WANNABE or
				Roles.WANDERER or
				Roles.SHOWSTEALER or
				Roles.EXTRAVERT or
				Roles.BAD_MOUTH or
				Roles.VICIOUS or
				Roles.EGOTIST or
				Roles.JINX or
				Roles.GHOST or
				Roles.DIRECTOR or
				Roles.BARKEEP or
				Roles.CASANOVA or
				Roles.MOBSTER or
				Roles.SPECTRE or
				Roles.SCOUNDREL or
				Roles.PREACHER or
				Roles.POISONER or
				Roles.ACCOUNTANT or
				Roles.CONMAN or
				Roles.STRANGLER or
				Roles.CHARMER or
				Roles.RAIDER or
				Roles.ENFORCER or
				Roles.FUGITIVE or
				Roles.LANDLORD or
				Roles.TRAVEL_AGENT or
				Roles.DOWNPLAYER or
				Roles.RENEGADE or
				Roles.IDOL or
				Roles.KINGPIN or
				Roles.ASSASSIN or
				Roles.GODFATHER or
				Roles.INTERCEPTOR or
				Roles.RECRUITER or
				Roles.SCRAMBLER
				=> true,
			_ => false
		};

	/// <summary>
	/// A standalone list that no region check reads. It mixes roles from the Clock list, such as
	/// PRIVATE_INVESTIGATOR, with generic ones, such as REPORTER.
	/// </summary>
	public static bool isDemoRole(this Roles _role) =>
		_role switch

		{
			Roles.PRIVATE_INVESTIGATOR or
				Roles.REPORTER or
				Roles.ROMANTIC or
				Roles.THERAPIST or
				Roles.WEATHERMAN or
				Roles.BLOOD_HOUND or
				Roles.PRIEST or
				Roles.SKEPTIC or
				Roles.VIGILANTE or
				Roles.MAILMAN or
				Roles.TAILOR or
				Roles.DOPPELGANGER or
				Roles.PARTNER or
				Roles.MATHEMATICIAN or
				Roles.GOSSIP or
				Roles.CLOCK_MAKER or
				Roles.EMPATH or
				Roles.RESEARCHER or
				Roles.SURGIN or
				Roles.CHATTER_BOX or
				Roles.FALL_GUY or
				Roles.YOUNGSTER or
				Roles.DRUNKARD or
				Roles.COPYCAT or
				Roles.BOUNTY_HUNTER or
				Roles.MILKMAN or
				Roles.WANNABE or
				Roles.STALKER or
				Roles.JINX or
				Roles.BARKEEP or
				Roles.CASANOVA or
				Roles.MOBSTER or
				Roles.SPECTRE or
				Roles.SCOUNDREL or
				Roles.PREACHER or
				Roles.POISONER or
				Roles.ACCOUNTANT or
				Roles.CONMAN or
				Roles.SERIAL_KILLER or
				Roles.JUDGE or
				Roles.IDOL or
				Roles.CRITIC or
				Roles.KINGPIN or
				Roles.HITMAN or
				Roles.RECRUITER
				=> true,
			_ => false
		};

	/// <summary>
	/// Wraps the matching region check as a predicate for the general getRoleList. Generic roles
	/// are included by default, test roles are excluded by default, and a case type without a
	/// branch throws ArgumentException.
	/// </summary>
	public static System.Collections.Generic.List<Roles> getRoleList(this CaseType _case_type, bool _allow_test = false, bool _allow_generic = true) =>
		_case_type switch
		{
			CaseType.CLOCK => getRoleList((_r) => { return _r.isClockRole(_allow_generic); }, _allow_test),
			CaseType.DOCKS => getRoleList((_r) => { return _r.isDocksRole(_allow_generic); }, _allow_test),
			CaseType.CASINO => getRoleList((_r) => { return _r.isCasinoRole(_allow_generic); }, _allow_test),
			CaseType.BACK_ALLEYS => getRoleList((_r) => { return _r.isBackAlleysRole(_allow_generic); }, _allow_test),
			_ => throw new System.ArgumentException($"No role list set up for region {_case_type}!")
		};

	// Using classification to determine valid roles
	public static System.Collections.Generic.List<Roles> getClassification(this System.Collections.Generic.List<Roles> _roles, RoleClassifications _classification) =>
		_classification switch {
			RoleClassifications.INNOCENT => _roles.getInnocents(),
			RoleClassifications.MEDDLER => _roles.getMeddlers(),
			RoleClassifications.UNDERLING => _roles.getUnderlings(),
			RoleClassifications.TRAITOR => _roles.getTraitors(),
			_ => throw new System.ArgumentException($"No function set up for getClassification of type {_classification}!")
		};

	/// <summary>
	/// These four filter the caller's own list by classification band only. Unlike the RoleList
	/// builders, they do not remove scrapped or test roles, so whatever the caller passes in
	/// survives if its value lies in the band.
	/// </summary>
	public static System.Collections.Generic.List<Roles> getInnocents(this System.Collections.Generic.List<Roles> _available_roles) => _available_roles.Where(isInnocent).toListSafe();
	public static System.Collections.Generic.List<Roles> getMeddlers(this System.Collections.Generic.List<Roles> _available_roles) => _available_roles.Where(isMeddler).toListSafe();
	public static System.Collections.Generic.List<Roles> getUnderlings(this System.Collections.Generic.List<Roles> _available_roles) => _available_roles.Where(isUnderling).toListSafe();
	public static System.Collections.Generic.List<Roles> getTraitors(this System.Collections.Generic.List<Roles> _available_roles) => _available_roles.Where(isTraitor).toListSafe();

	/// <summary>
	/// These build from the full role pool via getRoleList, so the scrapped and test rules apply on
	/// top of the band check.
	/// </summary>
	public static System.Collections.Generic.List<Roles> getInnocentRoleList(bool _allow_test = false) => getRoleList(isInnocent, _allow_test);
	public static System.Collections.Generic.List<Roles> getMeddlerRoleList(bool _allow_test = false) => getRoleList(isMeddler, _allow_test);
	public static System.Collections.Generic.List<Roles> getUnderlingRoleList(bool _allow_test = false) => getRoleList(isUnderling, _allow_test);
	public static System.Collections.Generic.List<Roles> getTraitorRoleList(bool _allow_test = false) => getRoleList(isTraitor, _allow_test);

	/// <summary>
	/// A predicate that accepts everything, giving every non-scrapped role, and test roles too when
	/// _allow_test is true.
	/// </summary>
	public static System.Collections.Generic.List<Roles> getRoleList(bool _allow_test = false) => getRoleList((_r) => { return true; }, _allow_test);
	public static System.Collections.Generic.List<Roles> getRoleList(System.Func<Roles, bool> _predicate, bool _allow_test) {
		// The caller's predicate is combined with the scrapped check, so a role valued 900000 or
		// more never appears whatever the flags are.
		System.Collections.Generic.List<Roles> ret = new System.Collections.Generic.List<Roles>().addAll().Where((_r) => { return _predicate(_r) && !_r.isScrapped(); }).toListSafe();

		// Remove all the test roles unless _allow_test is true
		if (!_allow_test) {
			// Test removal comes last, after the predicate and scrapped filter, and uses isTest on
			// each remaining entry.
			ret.removeAll(isTest);
		}
		
		return ret;
	}



	/// <summary>
	/// Classification comes from the enum's numeric value in bands of 10000. If the false flag of
	/// between makes the bounds exclusive, the bands are 10000–19999, 20000–29999, 30000–39999 and
	/// 40000–49999, and no value falls in two of them.
	/// </summary>
	public static bool isInnocent(this Roles _role) => ((int)_role).between(9999, 20000, false);
	public static bool isMeddler(this Roles _role) => ((int)_role).between(19999, 30000, false);
	public static bool isUnderling(this Roles _role) => ((int)_role).between(29999, 40000, false);
	public static bool isTraitor(this Roles _role) => ((int)_role).between(39999, 50000, false);

	/// <summary>
	/// Any value from 900000 up counts as scrapped, regardless of its band.
	/// </summary>
	public static bool isScrapped(this Roles _role) => 900000 <= (int)_role;
	/// <summary>
	/// Test roles use the upper half of each 10000 block. For example, 15003 % 10000 = 5003, so it
	/// is a test role, while 10003 gives 3, so it is not.
	/// </summary>
	public static bool isTest(this Roles _role) => 5000 <= (int)_role % 10000;

	// Some functions that are shared by a lot of roles when loading them
	public static int tryLoadSingleValueFromUniqueData(Roles _role, Save.RoleDataSave _save, int _default = -1) {
		// unique_data is expected to hold one int. A null, non-numeric or out-of-range string
		// throws inside int.Parse and is logged, and the method returns _default, which is -1
		// unless the caller gives another value.
		try {
			return int.Parse(_save.unique_data);
		} catch (System.Exception e) {
			UnityEngine.Debug.LogError($"Failed to load {_role}!\nData: {_save.unique_data}\nError: {e}");
			return _default;
		}
	}

	/// <summary>
	/// The string "f" marks an empty Maybe. Any other string is parsed as an int and passed through
	/// _converter. A failure in either step, including one thrown by the converter, is logged and
	/// yields an empty Maybe.
	/// </summary>
	public static GaldeRex.Maybe.Maybe<T> tryLoadSimpleMaybeFromUniqueData<T>(Roles _role, Save.RoleDataSave _save, System.Func<int, T> _converter) {
		try {
			if (_save.unique_data == "f") {
				return new GaldeRex.Maybe.Maybe<T>();
			} else {
				return _converter(int.Parse(_save.unique_data)).maybe();
			}
		} catch (System.Exception e) {
			UnityEngine.Debug.LogError($"Failed to load {_role}!\nData: {_save.unique_data}\nError: {e}");
			return new GaldeRex.Maybe.Maybe<T>();
		}
	}

	public static bool tryLoadSingleBoolFromUniqueData(Roles _role, Save.RoleDataSave _save, bool _default = false) {
		try {
			// Only the exact string "t" reads as true. "T", "true", "f" or null all give false.
			return _save.unique_data == "t";
		} catch (System.Exception e) {
			UnityEngine.Debug.LogError($"Failed to load {_role}!\nData: {_save.unique_data}\nError: {e}");
			return _default;
		}
	}

	/// <summary>
	/// unique_data holds comma-separated ints parsed by fromStringCommaSeperate. On an exception
	/// the error is logged and a new empty list is returned instead of null.
	/// </summary>
	public static System.Collections.Generic.List<int> tryLoadListFromUniqueData(Roles _role, Save.RoleDataSave _save) {
		try {
			return _save.unique_data.fromStringCommaSeperate();
		} catch (System.Exception e) {
			UnityEngine.Debug.LogError($"Failed to load {_role}!\nData: {_save.unique_data}\nError: {e}");
			return new System.Collections.Generic.List<int>();
		}
	}

	/// <summary>
	/// This is the counterpart of tryLoadSimpleMaybeFromUniqueData. A filled Maybe whose value
	/// converts to 7 is saved as "7" and loads back as converter(7), while an empty one is saved as
	/// "f", which no int string can clash with.
	/// </summary>
	public static string saveSimpleMaybe<T>(GaldeRex.Maybe.Maybe<T> _to_save, System.Func<T, int> _converter) => _to_save.is_some ? _converter(_to_save.value).ToString() : "f";
}
