/*
 * Turns game enums into display strings for roles, locations, alignments, role classifications,
 * reputation statuses, item colours and keywords, each with one or more styled variants. Each
 * plain word goes through checkTranslation, which asks the BraleRo handler for a translation and
 * otherwise falls back to a hard-coded English switch. The styled variants layer calls on that
 * word: colour from the serialized visual-data assets, then bold(), then link() with a TextHelper
 * hover link. giveLocMarker instead brackets a word in letter-and-number tags such as "{R3}" and
 * "{/R}". The English descriptions are assembled from getKeyword calls, so they carry the same
 * styling, and getDescription passes every result through checkKeywordLocMarkers.
 */
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using Localisation;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so the asset and colour fields below can be set in the inspector; every styling
/// method that reads them needs those assets assigned, or indexing them will fail.
/// </summary>
[Serializable]
public class GameTextHandler : BraleRo.IAmLocalised
{
	/// <summary>
	/// Indexed by RoleClassifications; role_text_colour supplies the colour for role names,
	/// classification keywords and, through getAlignmentColour, alignments.
	/// </summary>
	[SerializeField]
	private RoleVisualDataSO roles_visual_data;
	/// <summary>
	/// Only text_colour is read, in getQuirkNameColoured.
	/// </summary>
	[SerializeField]
	private CaseQuirksVisualDataSO quirks_visual_data;
	/// <summary>
	/// Indexed by BackAlleysItemColour, and the indexer yields a Color directly, with no
	/// role_text_colour step.
	/// </summary>
	[SerializeField]
	private BackAlleysItemVisualDataSO item_visual_data;
	[SerializeField]
	private Color neutral_keyword_colour;
	/// <summary>
	/// Read only by getKeywordColour: red for LIE and purple for TAINT. Every other keyword gets an
	/// empty Maybe.
	/// </summary>
	[SerializeField]
	private Color red_keyword_colour;
	[SerializeField]
	private Color purple_keyword_colour;

	/// <summary>
	/// Expression-bodied, so each translation lookup reads LocalisationHelper.general_case_asset
	/// again rather than caching it.
	/// </summary>
	private BraleRo.AssetKey localisation_asset => LocalisationHelper.general_case_asset;

	/// <summary>
	/// Key used only by getQuirksDescription; it is not derived from an enum like the other keys in
	/// this class.
	/// </summary>
	private string loc_quirk_generic_desc => "CaseQuirks_GeneralDescription";

	/// <summary>
	/// Shared lookup for every enum-keyed word and description. _loc_key turns the value into a
	/// localisation key and _english is the fallback. The English switch runs only when translation
	/// is off or fails, so an enum value with no English case throws only on that fallback path.
	/// </summary>
	private string checkTranslation<T>(T _enum_val, Func<T, string> _english, Func<T, string> _loc_key) where T : Enum
	{
		if (BraleRo.BraleRoHandler.needs_translation)
		{
			string translated = "";
			// The translated text is returned only when translate reports success; a false result
			// falls through to English, so a missing key shows English instead of an empty string.
			if (BraleRo.BraleRoHandler.instance.translate(localisation_asset, _loc_key(_enum_val), out translated, true))
			{
				return translated;
			}
		}
		return _english(_enum_val);
	}

	/// <summary>
	/// Roles get bold plus a hover link but no colour here, unlike the alignment and classification
	/// overloads, which also colour the word.
	/// </summary>
	public string giveRichText(string _word, Roles _role)
	{
		return _word.bold().link(TextHelper.getHoverLink(_role));
	}

	/// <summary>
	/// The doubled braces in the format string are literal braces, so a role whose integer value is
	/// 3 gives the opening marker "{R3}" and the closing "{/R}". The other overloads use L, A, C
	/// and K in the same way, and the number is the raw enum value, so reordering an enum shifts
	/// existing markers.
	/// </summary>
	public string giveLocMarker(string _word, Roles _role)
	{
		return _word.sandwichString(string.Format("{{R{0}}}", (int)_role), "{/R}");
	}

	/// <summary>
	/// Colours by the classification of the role's type, found through CaseHelper, rather than by
	/// the role itself, so all roles in one classification share a colour; the coloured text is
	/// then bolded.
	/// </summary>
	public string getRoleNameColoured(RoleData _role)
	{
		return _role.name.sandwichWithColour(roles_visual_data[CaseHelper.getClassificationFromRoleType(_role.role)].role_text_colour).bold();
	}

	/// <summary>
	/// Same styling as getRoleNameColoured but for any caller-supplied word, with no hover link.
	/// Note the parameter order (word first) differs from the classification and keyword asKeyword
	/// overloads.
	/// </summary>
	public string asKeyword(string _word, Roles _role)
	{
		return _word.sandwichWithColour(roles_visual_data[CaseHelper.getClassificationFromRoleType(_role)].role_text_colour).bold();
	}

	public string getQuirkNameColoured(CaseQuirks _quirk)
	{
		// A quirk data object is built on each call just to read its name. The name is tinted with
		// colour(), not sandwichWithColour like the other overloads.
		Quirks.CaseQuirkData caseQuirkData = CaseQuirkHelper.createQuirk(_quirk);
		return caseQuirkData.name.colour(quirks_visual_data.text_colour).bold();
	}

	/// <summary>
	/// Location words are bolded and linked but not coloured.
	/// </summary>
	public string giveRichText(string _word, LocationTypes _loc)
	{
		return _word.bold().link(TextHelper.getHoverLink(_loc));
	}

	public string giveLocMarker(string _word, LocationTypes _loc)
	{
		return _word.sandwichString(string.Format("{{L{0}}}", (int)_loc), "{/L}");
	}

	public string getLocationName(LocationData _location)
	{
		return _location.name;
	}

	public string getLocationName(LocationTypes _location)
	{
		// Builds an empty location of the given type only to read its name, so the name comes from
		// whatever CaseHelper sets on a new location.
		return CaseHelper.createEmptyLocation(_location).name;
	}

	/// <summary>
	/// Name lookup plus bold and hover link in one call.
	/// </summary>
	public string getLocationNameTagged(LocationTypes _loc)
	{
		return giveRichText(getLocationName(_loc), _loc);
	}

	/// <summary>
	/// Order matters: colour is applied first, then bold, then the link wraps the whole styled
	/// word.
	/// </summary>
	public string giveRichText(string _word, Alignments _align)
	{
		return _word.sandwichWithColour(getAlignmentColour(_align)).bold().link(TextHelper.getHoverLink(_align));
	}

	public string giveLocMarker(string _word, Alignments _align)
	{
		return _word.sandwichString(string.Format("{{A{0}}}", (int)_align), "{/A}");
	}

	/// <summary>
	/// Translated word with colour, bold and hover link.
	/// </summary>
	public string getKeyword(Alignments _alignment)
	{
		return giveRichText(getKeywordAlone(_alignment), _alignment);
	}

	/// <summary>
	/// Capitalised before styling, because firstToUpper on the finished string would act on the
	/// markup rather than the word.
	/// </summary>
	public string getKeywordCap(Alignments _alignment)
	{
		return giveRichText(getKeywordAloneCap(_alignment), _alignment);
	}

	/// <summary>
	/// Coloured only: no bold and no link.
	/// </summary>
	public string getKeywordColouredCap(Alignments _alignment)
	{
		return getKeywordAloneCap(_alignment).sandwichWithColour(getAlignmentColour(_alignment));
	}

	public string getKeywordColoured(Alignments _alignment)
	{
		return getKeywordAlone(_alignment).sandwichWithColour(getAlignmentColour(_alignment));
	}

	public string getKeywordAloneCap(Alignments _alignment)
	{
		return getKeywordAlone(_alignment).firstToUpper();
	}

	/// <summary>
	/// Uses the name key function; the description overloads use getLocDescriptionKey instead.
	/// </summary>
	public string getKeywordAlone(Alignments _alignment)
	{
		return checkTranslation(_alignment, getEnglishKeyword, LocalisationHelper.getLocNameKey);
	}

	/// <summary>
	/// Public, unlike the other English-keyword overloads. Only GOOD and EVIL are mapped; any other
	/// alignment throws ArgumentException.
	/// </summary>
	public string getEnglishKeyword(Alignments _alignment)
	{
		string result = null;
		switch (_alignment)
		{
			case Alignments.GOOD:
				result = "good";
				break;
			case Alignments.EVIL:
				result = "evil";
				break;
			default:
				throw new ArgumentException(string.Format("No keyword string set for alignment {0}!", _alignment));
		}
		return result;
	}

	/// <summary>
	/// Alignments borrow classification colours: GOOD uses the INNOCENT colour and EVIL the
	/// UNDERLING colour, so changing those entries in roles_visual_data recolours alignments too.
	/// Other values throw.
	/// </summary>
	private Color getAlignmentColour(Alignments _alignment)
	{
		Color result = Color.white;
		switch (_alignment)
		{
			case Alignments.GOOD:
				result = roles_visual_data[RoleClassifications.INNOCENT].role_text_colour;
				break;
			case Alignments.EVIL:
				result = roles_visual_data[RoleClassifications.UNDERLING].role_text_colour;
				break;
			default:
				throw new ArgumentException(string.Format("No colour string set for alignment {0}!", _alignment));
		}
		return result;
	}

	/// <summary>
	/// Colour comes straight from roles_visual_data by classification, then bold, then hover link.
	/// </summary>
	public string giveRichText(string _word, RoleClassifications _class)
	{
		return _word.sandwichWithColour(roles_visual_data[_class].role_text_colour).bold().link(TextHelper.getHoverLink(_class));
	}

	public string giveLocMarker(string _word, RoleClassifications _class)
	{
		return _word.sandwichString(string.Format("{{C{0}}}", (int)_class), "{/C}");
	}

	/// <summary>
	/// Thin wrapper with the classification first and the word second, the reverse of
	/// giveRichText's order.
	/// </summary>
	public string asKeyword(RoleClassifications _class, string _word)
	{
		return giveRichText(_word, _class);
	}

	public string getKeyword(RoleClassifications _class)
	{
		return giveRichText(getKeywordAlone(_class), _class);
	}

	/// <summary>
	/// Translated name coloured by classification, without bold or link.
	/// </summary>
	public string getKeywordColoured(RoleClassifications _class)
	{
		return getKeywordAlone(_class).sandwichWithColour(roles_visual_data[_class].role_text_colour);
	}

	public string getKeywordAlone(RoleClassifications _class)
	{
		return checkTranslation(_class, getEnglishKeyword, LocalisationHelper.getLocNameKey);
	}

	/// <summary>
	/// Each RoleClassifications value needs a case here, or the English fallback throws. These
	/// words are capitalised, unlike most other keywords.
	/// </summary>
	private string getEnglishKeyword(RoleClassifications _class)
	{
		string result = null;
		switch (_class)
		{
			case RoleClassifications.INNOCENT:
				result = "Innocent";
				break;
			case RoleClassifications.MEDDLER:
				result = "Meddler";
				break;
			case RoleClassifications.UNDERLING:
				result = "Underling";
				break;
			case RoleClassifications.TRAITOR:
				result = "Traitor";
				break;
			default:
				throw new ArgumentException(string.Format("No keyword string set for classification {0}!", _class));
		}
		return result;
	}

	/// <summary>
	/// Reputation words are bolded only, with no colour or link.
	/// </summary>
	public string getKeyword(ReputationStatus _rep)
	{
		return getKeywordAlone(_rep).bold();
	}

	/// <summary>
	/// Capitalises the bare word, then bolds it.
	/// </summary>
	public string getKeywordCap(ReputationStatus _rep)
	{
		return getKeywordAlone(_rep).firstToUpper().bold();
	}

	public string getKeywordAlone(ReputationStatus _rep)
	{
		return checkTranslation(_rep, getEnglishKeyword, LocalisationHelper.getLocNameKey);
	}

	private string getEnglishKeyword(ReputationStatus _rep)
	{
		string result = null;
		switch (_rep)
		{
			case ReputationStatus.POOR:
				result = "poor";
				break;
			case ReputationStatus.NEUTRAL:
				result = "good";
				break;
			case ReputationStatus.EXCEPTIONAL:
				result = "excellent";
				break;
			default:
				throw new ArgumentException(string.Format("No keyword string set for reputation status {0}!", _rep));
		}
		return result;
	}

	/// <summary>
	/// Colours a caller-supplied word with the item colour from item_visual_data, then bolds it; no
	/// hover link exists for item colours.
	/// </summary>
	public string asKeyword(BackAlleysItemColour _colour, string _word)
	{
		return _word.sandwichWithColour(item_visual_data[_colour]).bold();
	}

	/// <summary>
	/// Bold is added on top of the coloured form, so the result is the getKeywordColoured text
	/// wrapped once more.
	/// </summary>
	public string getKeyword(BackAlleysItemColour _colour)
	{
		return getKeywordColoured(_colour).bold();
	}

	public string getKeywordColoured(BackAlleysItemColour _colour)
	{
		return getKeywordAlone(_colour).sandwichWithColour(item_visual_data[_colour]);
	}

	/// <summary>
	/// Same translation path as the other enums, keyed by the item-colour value.
	/// </summary>
	public string getKeywordAlone(BackAlleysItemColour _colour)
	{
		return checkTranslation(_colour, getEnglishKeyword, LocalisationHelper.getLocNameKey);
	}

	private string getEnglishKeyword(BackAlleysItemColour _colour)
	{
		string result = null;
		switch (_colour)
		{
			case BackAlleysItemColour.LAWFUL:
				result = "Lawful";
				break;
			case BackAlleysItemColour.MISCHEVIOUS:
				result = "Mischevious";
				break;
			case BackAlleysItemColour.ILLEGAL:
				result = "Illegal";
				break;
			case BackAlleysItemColour.BLACKMARKET:
				result = "Blackmarket";
				break;
			default:
				throw new ArgumentException(string.Format("No keyword string set for classification {0}!", _colour));
		}
		return result;
	}

	/// <summary>
	/// Keyword colour is optional: LIE and TAINT get a Maybe holding a colour, and other keywords
	/// pass an empty Maybe to sandwitchWithColourIfSome before bold and link.
	/// </summary>
	public string giveRichText(string _word, Keywords _keyword)
	{
		return _word.sandwitchWithColourIfSome(getKeywordColour(_keyword)).bold().link(TextHelper.getHoverLink(_keyword));
	}

	public string giveLocMarker(string _word, Keywords _keyword)
	{
		return _word.sandwichString(string.Format("{{K{0}}}", (int)_keyword), "{/K}");
	}

	public string asKeyword(Keywords _keyword, string _word)
	{
		return giveRichText(_word, _keyword);
	}

	/// <summary>
	/// Uses the symbol-prefixed word, so adjacency keywords render with their sprite in front of
	/// the text.
	/// </summary>
	public string getKeyword(Keywords _keyword)
	{
		return giveRichText(getKeywordWithSymbol(_keyword), _keyword);
	}

	public string getKeywordCap(Keywords _keyword)
	{
		return giveRichText(getKeywordWithSymbolCap(_keyword), _keyword);
	}

	/// <summary>
	/// Title form: capitalised, optionally coloured and bold, but without the symbol prefix or the
	/// hover link.
	/// </summary>
	public string getKeywordTitle(Keywords _keyword)
	{
		return getKeywordAloneCap(_keyword).sandwitchWithColourIfSome(getKeywordColour(_keyword)).bold();
	}

	public string getKeywordColouredCap(Keywords _keyword)
	{
		return getKeywordWithSymbolCap(_keyword).sandwitchWithColourIfSome(getKeywordColour(_keyword));
	}

	public string getKeywordColoured(Keywords _keyword)
	{
		return getKeywordWithSymbol(_keyword).sandwitchWithColourIfSome(getKeywordColour(_keyword));
	}

	/// <summary>
	/// The symbol is prefixed after capitalising the bare word, so firstToUpper acts on the word
	/// and not on the sprite link text.
	/// </summary>
	public string getKeywordWithSymbolCap(Keywords _keyword)
	{
		return getKeywordSymbol(_keyword) + getKeywordAloneCap(_keyword);
	}

	/// <summary>
	/// For keywords without a sprite the symbol is "", so the result is just the translated word.
	/// For CA_NEIGHBOURS in English it is adjacent_sprite_link, a space, then "adjacent
	/// neighbours".
	/// </summary>
	public string getKeywordWithSymbol(Keywords _keyword)
	{
		return getKeywordSymbol(_keyword) + getKeywordAlone(_keyword);
	}

	public string getKeywordAloneCap(Keywords _keyword)
	{
		return getKeywordAlone(_keyword).firstToUpper();
	}

	/// <summary>
	/// Name-key translation with the big English switch below as fallback.
	/// </summary>
	public string getKeywordAlone(Keywords _keyword)
	{
		return checkTranslation(_keyword, getEnglishKeyword, LocalisationHelper.getLocNameKey);
	}

	/// <summary>
	/// Only the four adjacency keywords get a sprite; the two CARDINALLY_ADJACENT ones share one
	/// sprite and the two SURROUNDING ones share another. Every caller here uses the default, so a
	/// space always follows the sprite.
	/// </summary>
	private string getKeywordSymbol(Keywords _keyword, bool _space = true)
	{
		string result = "";
		switch (_keyword)
		{
			case Keywords.CARDINALLY_ADJACENT:
				// With _space false the sprite is returned without a trailing space.
				result = TextHelper.adjacent_sprite_link + ((!_space) ? "" : " ");
				break;
			case Keywords.CA_NEIGHBOURS:
				result = TextHelper.adjacent_sprite_link + ((!_space) ? "" : " ");
				break;
			case Keywords.SURROUNDING:
				result = TextHelper.surrounding_sprite_link + ((!_space) ? "" : " ");
				break;
			case Keywords.S_NEIGHBOURS:
				result = TextHelper.surrounding_sprite_link + ((!_space) ? "" : " ");
				break;
		}
		return result;
	}

	/// <summary>
	/// Plain English fallback names. A new Keywords value needs a case here, in
	/// getDescriptionEnglish and, if wanted, in getKeywordSymbol and getKeywordColour.
	/// </summary>
	private string getEnglishKeyword(Keywords _keyword)
	{
		string result = null;
		switch (_keyword)
		{
			case Keywords.ROLE:
				result = "role";
				break;
			case Keywords.TARGET:
				result = "target";
				break;
			case Keywords.BOARD:
				result = "board";
				break;
			case Keywords.ALIGNMENT:
				result = "alignment";
				break;
			case Keywords.REPUTATION:
				result = "reputation";
				break;
			case Keywords.REPUTATION_STATUS:
				result = "reputation status";
				break;
			case Keywords.ADDRESS:
				result = "address";
				break;
			case Keywords.LOCATION:
				result = "location";
				break;
			case Keywords.SUSPECT_LIST:
				result = "suspect list";
				break;
			case Keywords.CLASSIFICATION:
				result = "classification";
				break;
			case Keywords.TRUTHFUL:
				result = "truthful";
				break;
			case Keywords.QUIRK:
				result = "quirk";
				break;
			case Keywords.CASE:
				result = "case";
				break;
			case Keywords.ANNOUNCE:
				result = "announce";
				break;
			case Keywords.PRETEND:
				result = "pretend";
				break;
			case Keywords.LIE:
				result = "lie";
				break;
			case Keywords.TAINT:
				result = "taint";
				break;
			case Keywords.REVEAL:
				result = "reveal";
				break;
			case Keywords.TRANSFORM:
				result = "transform";
				break;
			case Keywords.INVESTIGATE:
				result = "investigate";
				break;
			case Keywords.UNINVESTIGATED:
				result = "uninvestigated";
				break;
			case Keywords.ARREST:
				result = "arrest";
				break;
			case Keywords.UNARRESTED:
				result = "unarrested";
				break;
			case Keywords.KILL:
				result = "kill";
				break;
			case Keywords.DEAD:
				result = "dead";
				break;
			case Keywords.ALIVE:
				result = "alive";
				break;
			case Keywords.OBSCURE:
				result = "obscure";
				break;
			case Keywords.SUSPECTED:
				result = "suspected";
				break;
			case Keywords.IN_PLAY:
				result = "in play";
				break;
			case Keywords.NOT_IN_PLAY:
				result = "not in play";
				break;
			case Keywords.ABILITY:
				result = "ability";
				break;
			case Keywords.APPEARANCE:
				result = "appearance";
				break;
			case Keywords.SELF_CONFIRM:
				result = "self-confirm";
				break;
			case Keywords.CARDINALLY_ADJACENT:
				result = "adjacent";
				break;
			case Keywords.CA_NEIGHBOURS:
				result = "adjacent neighbours";
				break;
			case Keywords.SURROUNDING:
				result = "surrounding";
				break;
			case Keywords.S_NEIGHBOURS:
				result = "surrounding neighbours";
				break;
			case Keywords.STEPS:
				result = "steps";
				break;
			case Keywords.BOAT:
				result = "boat";
				break;
			case Keywords.FUEL:
				result = "fuel";
				break;
			case Keywords.HIDE:
				result = "hide";
				break;
			case Keywords.DREDGE:
				result = "dredge";
				break;
			case Keywords.CHIPS:
				result = "chips";
				break;
			case Keywords.CARD:
				result = "card";
				break;
			case Keywords.CARD_VALUE:
				result = "card value";
				break;
			case Keywords.CARD_SUIT:
				result = "card suit";
				break;
			case Keywords.JOKER:
				result = "Joker";
				break;
			case Keywords.FACE_CARD:
				result = "face card";
				break;
			case Keywords.SUIT_ASSOCIATION:
				result = "suit association";
				break;
			case Keywords.CREDITS:
				result = "credits";
				break;
			case Keywords.ITEM:
				result = "item";
				break;
			case Keywords.POCKET:
				result = "pocket";
				break;
			case Keywords.HOLD:
				result = "hold";
				break;
			case Keywords.HEALTH:
				result = "health";
				break;
			case Keywords.STEAL:
				result = "steal";
				break;
			case Keywords.LEAD:
				result = "lead";
				break;
			case Keywords.STAMP:
				result = "stamp";
				break;
			case Keywords.EVENT:
				result = "event";
				break;
			case Keywords.PRIME_SUSPECTS:
				result = "prime suspects";
				break;
			default:
				// Reached for any Keywords value not listed, and only when translation is off or
				// failed.
				throw new ArgumentException(string.Format("No keyword set up for {0}!", _keyword));
		}
		return result;
	}

	/// <summary>
	/// Returns a colour only for LIE and TAINT. Callers use sandwitchWithColourIfSome, so the empty
	/// result is a normal case, not an error.
	/// </summary>
	public Maybe<Color> getKeywordColour(Keywords _keyword)
	{
		Maybe<Color> result = default(Maybe<Color>);
		switch (_keyword)
		{
			case Keywords.LIE:
				result = red_keyword_colour.maybe();
				break;
			case Keywords.TAINT:
				result = purple_keyword_colour.maybe();
				break;
			default:
				result = new Maybe<Color>();
				break;
		}
		return result;
	}

	/// <summary>
	/// Builds one block per entry whose has_description is true, skipping the rest. Each block is
	/// the capitalised name in a 115% size tag, a colon, the description and two newlines, so the
	/// text ends with a trailing blank line. An empty list, or one with no descriptions, returns
	/// "".
	/// </summary>
	public string getKeywordsExaplanation(List<KeywordInfo> _keyword_info)
	{
		string text = "";
		for (int i = 0; i < _keyword_info.Count; i++)
		{
			if (_keyword_info[i].has_description)
			{
				// Example: two entries where only the second has a description give a single block
				// for the second entry.
				text = text + "<size=115%>" + _keyword_info[i].toStringCap() + "</size>: " + _keyword_info[i].description + "\n\n";
			}
		}
		return text;
	}

	/// <summary>
	/// Not enum-keyed, so it uses LocalisationHelper.checkTranslation with a fixed key instead of
	/// the private generic helper.
	/// </summary>
	public string getQuirksDescription()
	{
		return LocalisationHelper.checkTranslation(localisation_asset, loc_quirk_generic_desc, englishQuirksDescription);
	}

	private string englishQuirksDescription()
	{
		return "Case quirks are modifiers that change how certain cases play.";
	}

	/// <summary>
	/// checkKeywordLocMarkers runs on whichever text comes back, translated or English, so
	/// translated descriptions that contain markers such as "{K5}...{/K}" are processed the same
	/// way.
	/// </summary>
	public string getDescription(RoleClassifications _classification)
	{
		return checkTranslation(_classification, getDescriptionEnglish, LocalisationHelper.getLocDescriptionKey).checkKeywordLocMarkers();
	}

	/// <summary>
	/// The English text embeds styled words through TextHelper and getKeyword, so the returned
	/// string already contains markup when it reaches checkKeywordLocMarkers.
	/// </summary>
	private string getDescriptionEnglish(RoleClassifications _classification)
	{
		string result = null;
		switch (_classification)
		{
			case RoleClassifications.INNOCENT:
				result = "Helpful " + TextHelper.goodRoles + " that tend to give invaluable information to solve the case.";
				break;
			case RoleClassifications.MEDDLER:
				result = "Unhelpful " + TextHelper.goodRoles + " that tend to muddy the waters and make solving the case trickier.";
				break;
			case RoleClassifications.UNDERLING:
				// getKeyword(Keywords.LIE) brings in the red keyword colour, bold and a hover link
				// inside this sentence.
				result = "The simple " + TextHelper.evilRoles + " that will often " + getKeyword(Keywords.LIE) + " and " + getKeyword(Keywords.PRETEND) + ".";
				break;
			case RoleClassifications.TRAITOR:
				result = "The worst of the worst. These " + TextHelper.evilRoles + " will make it much harder to solve the case.";
				break;
			default:
				throw new ArgumentException(string.Format("No keyword description set for classification {0}!", _classification));
		}
		return result;
	}

	public string getDescription(Alignments _alignment)
	{
		return checkTranslation(_alignment, getDescriptionEnglish, LocalisationHelper.getLocDescriptionKey).checkKeywordLocMarkers();
	}

	/// <summary>
	/// Public, like getEnglishKeyword for alignments. GOOD and EVIL each reference the other
	/// alignment's keyword, and non-mapped values throw.
	/// </summary>
	public string getDescriptionEnglish(Alignments _alignment)
	{
		string result = null;
		switch (_alignment)
		{
			case Alignments.GOOD:
				// The sentence calls getKeyword on both alignments, which uses name translation
				// rather than description translation, so there is no recursion back into this
				// method.
				result = asKeyword(Keywords.ROLE, "Roles") + " that should not be arrested! " + getKeyword(RoleClassifications.INNOCENT) + " and " + getKeyword(RoleClassifications.MEDDLER) + " " + TextHelper.roles + " are " + getKeyword(Alignments.GOOD) + " unless they have been made " + getKeyword(Alignments.EVIL) + ".";
				break;
			case Alignments.EVIL:
				result = asKeyword(Keywords.ROLE, "Roles") + " that should be arrested! You win when all " + TextHelper.evilRoles + " are " + TextHelper.arrested + " or " + getKeyword(Keywords.DEAD) + ". " + getKeyword(RoleClassifications.UNDERLING) + " and " + getKeyword(RoleClassifications.TRAITOR) + " " + TextHelper.roles + " are " + getKeyword(Alignments.EVIL) + ".";
				break;
			default:
				throw new ArgumentException(string.Format("No keyword description set for alignment {0}!", _alignment));
		}
		return result;
	}

	/// <summary>
	/// Keyword descriptions are looked up with getLocDescriptionKey; the English builder below runs
	/// only as the fallback.
	/// </summary>
	public string getDescription(Keywords _keyword)
	{
		return checkTranslation(_keyword, getDescriptionEnglish, LocalisationHelper.getLocDescriptionKey).checkKeywordLocMarkers();
	}

	/// <summary>
	/// Every case builds its sentence from getKeyword, asKeyword and TextHelper calls. These go
	/// through name translation, not description translation, so a description that mentions its
	/// own keyword, such as ROLE, does not recurse.
	/// </summary>
	public string getDescriptionEnglish(Keywords _keyword)
	{
		string result = null;
		switch (_keyword)
		{
			case Keywords.ROLE:
				result = "A " + getKeyword(Keywords.ROLE) + " is a character that can appear on the " + getKeyword(Keywords.BOARD) + " and in the " + getKeyword(Keywords.SUSPECT_LIST) + ".";
				break;
			case Keywords.TARGET:
				result = "A " + getKeyword(Keywords.TARGET) + " is a " + getKeyword(Keywords.ROLE) + " that has been picked by another " + getKeyword(Keywords.ROLE) + ".";
				break;
			case Keywords.BOARD:
				result = "The " + getKeyword(Keywords.BOARD) + " is the grid where all " + getKeyword(Keywords.IN_PLAY) + " " + asKeyword(Keywords.ROLE, "roles") + " and " + asKeyword(Keywords.LOCATION, "locations") + " are.";
				break;
			case Keywords.ALIGNMENT:
				result = "A " + getKeyword(Keywords.ROLE) + "'s " + getKeyword(Keywords.ALIGNMENT) + " can be " + getKeyword(Alignments.GOOD) + " or " + getKeyword(Alignments.EVIL) + ". Your goal is to " + getKeyword(Keywords.ARREST) + " all " + TextHelper.evilRoles + ".";
				break;
			case Keywords.REPUTATION:
				// The 2 is literal text in this sentence and is not read from any setting.
				result = "How the town sees you. By default you lose 2 " + getKeyword(Keywords.REPUTATION) + " when you " + getKeyword(Keywords.ARREST) + " a " + TextHelper.goodRole + ".";
				break;
			case Keywords.REPUTATION_STATUS:
				result = "Defined by your " + getKeyword(Keywords.REPUTATION) + ", it can be " + getKeyword(ReputationStatus.POOR) + ", " + getKeyword(ReputationStatus.NEUTRAL) + " or " + getKeyword(ReputationStatus.EXCEPTIONAL) + ".";
				break;
			case Keywords.ADDRESS:
				result = "Each " + TextHelper.inPlayRole + " has an " + getKeyword(Keywords.ADDRESS) + ". This is shown on their door or beside their icon.";
				break;
			case Keywords.LOCATION:
				result = asKeyword(Keywords.LOCATION, "Locations") + " are found on the " + getKeyword(Keywords.BOARD) + " and are used by certain " + TextHelper.roles + ".";
				break;
			case Keywords.SUSPECT_LIST:
				result = "The " + getKeyword(Keywords.SUSPECT_LIST) + " is a list of all " + TextHelper.roles + " that could be " + getKeyword(Keywords.IN_PLAY) + ".";
				break;
			case Keywords.CLASSIFICATION:
				result = "A " + asKeyword(Keywords.ROLE, "roles") + " " + getKeyword(Keywords.CLASSIFICATION) + " can be any of " + getKeyword(RoleClassifications.INNOCENT) + ", " + getKeyword(RoleClassifications.MEDDLER) + ", " + getKeyword(RoleClassifications.UNDERLING) + " or " + getKeyword(RoleClassifications.TRAITOR) + ". By default, " + getKeyword(RoleClassifications.INNOCENT) + " and " + TextHelper.meddlerRoles + " are " + getKeyword(Alignments.GOOD) + " and " + getKeyword(RoleClassifications.UNDERLING) + " and " + TextHelper.traitorRoles + " are " + TextHelper.toString(Alignments.EVIL) + ".";
				break;
			case Keywords.TRUTHFUL:
				result = "A " + getKeyword(Keywords.ROLE) + " is considered " + getKeyword(Keywords.TRUTHFUL) + " when they are not " + TextHelper.lyingOrTainted + ".";
				break;
			case Keywords.QUIRK:
				result = "A " + getKeyword(Keywords.QUIRK) + " is a special rule that augments how " + TextHelper.cases + " are played.";
				break;
			case Keywords.CASE:
				result = TextHelper.asKeyword("Cases", Keywords.CASE) + " visualise the Syndicates crimes, allowing you, the detective, to " + getKeyword(Keywords.INVESTIGATE) + " " + TextHelper.roles + " and make " + TextHelper.arrests + ". Each solved " + getKeyword(Keywords.CASE) + " is another step towards the ultimate goal: Taking down the Syndicate!";
				break;
			case Keywords.ANNOUNCE:
				result = "The act of giving information. What a " + getKeyword(Keywords.ROLE) + " has " + asKeyword(Keywords.ANNOUNCE, "announced") + " is displayed below their name when " + TextHelper.investigated + ".";
				break;
			case Keywords.PRETEND:
				result = "When a " + getKeyword(Keywords.ROLE) + " is " + TextHelper.pretending + " to be another " + getKeyword(Keywords.ROLE) + ", it appears as that " + getKeyword(Keywords.ROLE) + " when " + TextHelper.investigated + " and, unless they are " + TextHelper.lying + ", will do everything as that " + getKeyword(Keywords.ROLE) + " would do.";
				break;
			case Keywords.LIE:
				result = "When a " + getKeyword(Keywords.ROLE) + " is " + TextHelper.lying + ", the information they give will be wrong. Abilities used will function incorrectly.";
				break;
			case Keywords.TAINT:
				result = "When a " + getKeyword(Keywords.ROLE) + " is " + TextHelper.tainted + ", they are being forced to " + getKeyword(Keywords.LIE) + " and will give wrong information.";
				break;
			case Keywords.REVEAL:
				result = "When a " + getKeyword(Keywords.ROLE) + " is " + TextHelper.revealed + ", they stop " + TextHelper.pretending + " to be another " + getKeyword(Keywords.ROLE) + " and show their true self.";
				break;
			case Keywords.TRANSFORM:
				result = "When a " + getKeyword(Keywords.ROLE) + " is " + asKeyword(Keywords.TRANSFORM, "transformed") + " into another " + getKeyword(Keywords.ROLE) + ", they become that " + getKeyword(Keywords.ROLE) + ". " + asKeyword(Keywords.TRANSFORM, "Transformations") + " do not update the ratio.";
				break;
			case Keywords.INVESTIGATE:
				result = "Opening a door to see who is behind it.";
				break;
			case Keywords.UNINVESTIGATED:
				result = "A " + getKeyword(Keywords.ROLE) + " that has not been " + TextHelper.investigated + " yet. Their door is still closed.";
				break;
			case Keywords.ARREST:
				result = "Your main way of stopping " + getKeyword(Alignments.EVIL) + "! Putting a " + getKeyword(Keywords.ROLE) + " behind bars also " + TextHelper.reveals + " them.";
				break;
			case Keywords.UNARRESTED:
				result = "A " + getKeyword(Keywords.ROLE) + " that has not been " + TextHelper.arrested + " yet.";
				break;
			case Keywords.KILL:
				result = "Makes a " + getKeyword(Keywords.ROLE) + " " + getKeyword(Keywords.DEAD) + ". " + getKeywordCap(Keywords.DEAD) + " " + TextHelper.roles + " do not " + getKeyword(Keywords.REVEAL) + " and information they may have " + asKeyword(Keywords.ANNOUNCE, "announced") + " is lost.";
				break;
			case Keywords.DEAD:
				result = "A " + getKeyword(Keywords.ROLE) + " that has been " + TextHelper.killed + ". " + getKeywordCap(Keywords.DEAD) + " " + TextHelper.roles + " do not " + getKeyword(Keywords.REVEAL) + " and information they may have " + asKeyword(Keywords.ANNOUNCE, "announced") + " is lost.";
				break;
			case Keywords.ALIVE:
				result = "A " + getKeyword(Keywords.ROLE) + " that is not " + getKeyword(Keywords.DEAD) + ".";
				break;
			case Keywords.OBSCURE:
				result = "An " + TextHelper.obscured + " " + getKeyword(Keywords.ROLE) + "'s icon, name and information is hidden except for numbers which stay visible.";
				break;
			case Keywords.SUSPECTED:
				result = "A " + getKeyword(Keywords.ROLE) + " that is on the " + getKeyword(Keywords.SUSPECT_LIST) + ". Only " + TextHelper.suspectedRoles + " can be " + getKeyword(Keywords.IN_PLAY) + ".";
				break;
			case Keywords.IN_PLAY:
				result = "A " + getKeyword(Keywords.ROLE) + " that is on the " + getKeyword(Keywords.BOARD) + ".";
				break;
			case Keywords.NOT_IN_PLAY:
				result = "A " + getKeyword(Keywords.ROLE) + " that is not on the " + getKeyword(Keywords.BOARD) + ".";
				break;
			case Keywords.ABILITY:
				result = "A " + getKeyword(Keywords.ROLE) + "'s one-use skill that requires your input. These are displayed by a blue hand.";
				break;
			case Keywords.APPEARANCE:
				result = "The " + getKeyword(Keywords.ROLE) + " that is shown when " + TextHelper.investigated + ".";
				break;
			case Keywords.SELF_CONFIRM:
				result = "A " + getKeyword(Keywords.ROLE) + " that can prove its own innocence. Multiple self confirm " + TextHelper.roles + " cannot be " + getKeyword(Keywords.IN_PLAY) + " at once.";
				break;
			case Keywords.CARDINALLY_ADJACENT:
				result = "Something which is " + getKeyword(Keywords.CARDINALLY_ADJACENT) + " is directly north, east, south or west.";
				break;
			case Keywords.SURROUNDING:
				result = "Something which is " + getKeyword(Keywords.SURROUNDING) + " is anywhere within the 8 tiles around that position.";
				break;
			case Keywords.CA_NEIGHBOURS:
				result = "An " + TextHelper.adjacentNeighbourNoSymbol + " is a " + getKeyword(Keywords.ROLE) + " that is " + getKeyword(Keywords.CARDINALLY_ADJACENT) + " to another " + getKeyword(Keywords.ROLE) + ". In other words, it is directly north, east, south or west.";
				break;
			case Keywords.S_NEIGHBOURS:
				result = "A " + TextHelper.surroundingNeighbourNoSymbol + " is a " + getKeyword(Keywords.ROLE) + " that is " + getKeyword(Keywords.SURROUNDING) + " another " + getKeyword(Keywords.ROLE) + ". In other words, it is anywhere within the 8 tiles around that " + getKeyword(Keywords.ROLE) + ".";
				break;
			case Keywords.STEPS:
				result = "A " + asKeyword(Keywords.STEPS, "step") + " is a movement from one tile to an " + getKeyword(Keywords.CARDINALLY_ADJACENT) + " tile.";
				break;
			case Keywords.BOAT:
				result = "The " + TextHelper.toString(Keywords.BOAT) + " is unique to the Docks region. You can move it around by going into 'Navigate' mode with the lever. Moving the boat around costs " + TextHelper.toString(Keywords.FUEL) + ". In this region, to " + TextHelper.toString(Keywords.ARREST) + " a " + TextHelper.toString(Keywords.ROLE) + ", you must first move the " + TextHelper.toString(Keywords.BOAT) + " onto the " + TextHelper.toString(Keywords.ROLE) + " you wish to " + TextHelper.toString(Keywords.ARREST) + ".";
				break;
			case Keywords.FUEL:
				// The cost rule here is text only. For example, moving the boat 3 steps reads as 3
				// fuel for the steps plus 1 to start, 4 in all.
				result = TextHelper.toString(Keywords.FUEL) + " is used whenever you move the " + TextHelper.toString(Keywords.BOAT) + ". By default, moving the " + getKeyword(Keywords.BOAT) + " costs 1 " + getKeyword(Keywords.FUEL) + " per " + asKeyword(Keywords.STEPS, "step") + " moved plus 1 " + getKeyword(Keywords.FUEL) + " to start the engine.";
				break;
			case Keywords.HIDE:
				result = "A " + TextHelper.hiddenRole + " does not appear until they are " + TextHelper.dredged + ". This happens by default when the " + TextHelper.toString(Keywords.BOAT) + " is moved onto them. They still have an " + TextHelper.toString(Keywords.ADDRESS) + " and although you cannot initially see them, all other " + TextHelper.roles + " can.";
				break;
			case Keywords.DREDGE:
				result = TextHelper.asKeyword("Dredging", Keywords.DREDGE) + " a " + TextHelper.hiddenRole + " makes them appear on the " + TextHelper.toString(Keywords.BOARD) + ". By default, when the " + getKeyword(Keywords.BOAT) + " is moved onto a " + TextHelper.hiddenRole + ", they are automatically " + TextHelper.dredged + ".";
				break;
			case Keywords.CHIPS:
				result = TextHelper.toStringCap(Keywords.CHIPS) + " are used whenever you " + getKeyword(Keywords.INVESTIGATE) + " a " + getKeyword(Keywords.ROLE) + " or when you " + getKeyword(Keywords.ARREST) + " a " + TextHelper.goodRole + ".";
				break;
			case Keywords.CARD:
				result = asKeyword(Keywords.CARD, "Cards") + " are found in and are unique to the Casino region. Many " + TextHelper.roles + " use " + asKeyword(Keywords.CARD, "cards") + " as part of their " + TextHelper.abilities + ".";
				break;
			case Keywords.CARD_VALUE:
				result = "A " + TextHelper.cardsValue + " is the number on the " + getKeyword(Keywords.CARD) + ". This can be any number between 1 (Ace) and 10 as well " + TextHelper.jack_with_link + ", " + TextHelper.queen_with_link + " or " + TextHelper.king_with_link + ".";
				break;
			case Keywords.CARD_SUIT:
				result = "A " + TextHelper.cardsSuit + " can be either Hearts, Diamonds, Clubs or Spades.";
				break;
			case Keywords.JOKER:
				result = "A " + getKeyword(Keywords.JOKER) + " is a " + getKeyword(Keywords.CARD) + " that cannot be drawn naturally. Its " + TextHelper.value + " and " + TextHelper.suit + " are random.";
				break;
			case Keywords.FACE_CARD:
				result = "A " + getKeyword(Keywords.FACE_CARD) + " is a " + getKeyword(Keywords.CARD) + " whose " + TextHelper.value + " is either " + TextHelper.jack_with_link + ", " + TextHelper.queen_with_link + " or " + TextHelper.king_with_link + ".";
				break;
			case Keywords.SUIT_ASSOCIATION:
				result = "Each " + TextHelper.suit + " is associated to a " + getKeyword(Keywords.CLASSIFICATION) + ".\nClubs are associated with " + TextHelper.innocents + ".\nDiamonds are associated with " + TextHelper.meddlers + ".\nHearts are associated with " + TextHelper.underlings + ".\nSpades are associated with " + TextHelper.traitors + ".";
				break;
			case Keywords.CREDITS:
				result = TextHelper.toStringCap(Keywords.CREDITS) + " are gained by solving " + getKeyword(Keywords.CASE) + ". They can be used to purchase " + TextHelper.items + " in the shop between cases.";
				break;
			case Keywords.ITEM:
				result = TextHelper.asKeyword("Items", Keywords.ITEM) + " can be used to help you solve cases. They can be passive, having a benefit while you " + getKeyword(Keywords.HOLD) + " them, or active, having a benefit when used in a case.";
				break;
			case Keywords.POCKET:
				// The pocket count of 4 is fixed text and will not follow a change to the real
				// count elsewhere.
				result = "A " + getKeyword(Keywords.POCKET) + " is where " + TextHelper.items + " are " + TextHelper.held + ". By default, you have 4 " + TextHelper.pockets + ".";
				break;
			case Keywords.HOLD:
				result = "A " + TextHelper.heldItem + " is an " + TextHelper.toString(Keywords.ITEM) + " that you own and have in one of your " + TextHelper.pockets + ". If it is an active " + getKeyword(Keywords.ITEM) + ", it can be used, and if it is a passive " + getKeyword(Keywords.ITEM) + ", you will benefit of its effects.";
				break;
			case Keywords.HEALTH:
				// The health loss of 1 per wrong arrest is fixed text in this sentence.
				result = "In the Back Alleys, your " + getKeyword(Keywords.HEALTH) + " are your lives. You will be fired if you ever have 0 " + getKeyword(Keywords.HEALTH) + ". By default, you lose 1 " + getKeyword(Keywords.HEALTH) + " each time you " + getKeyword(Keywords.ARREST) + " a " + TextHelper.goodRole + ".";
				break;
			case Keywords.STEAL:
				result = "In the Back Alleys, certain " + TextHelper.roles + " can " + getKeyword(Keywords.STEAL) + " " + TextHelper.items + ". A " + TextHelper.stolen + " " + getKeyword(Keywords.ITEM) + " can be regained by " + TextHelper.arresting + " the " + getKeyword(Keywords.ROLE) + " that " + TextHelper.stole + " the " + getKeyword(Keywords.ITEM) + ".";
				break;
			case Keywords.LEAD:
				result = "A " + getKeyword(Keywords.LEAD) + " is a collection of " + TextHelper.cases + " that share " + getKeyword(Keywords.PRIME_SUSPECTS) + " and must be completed in order to catch the Syndicate!";
				break;
			case Keywords.STAMP:
				result = "A " + getKeyword(Keywords.STAMP) + " is a marker on a " + getKeyword(Keywords.LEAD) + " that detonates some kind of change based on the " + getKeyword(Keywords.EVENT) + " it was gained from.";
				break;
			case Keywords.EVENT:
				result = TextHelper.asKeyword("Events", Keywords.EVENT) + " allow you to alter the remaining " + TextHelper.cases + " left in a " + getKeyword(Keywords.LEAD) + " through the use of " + TextHelper.stamps + ".";
				break;
			case Keywords.PRIME_SUSPECTS:
				result = TextHelper.asKeyword("Prime Suspects", Keywords.PRIME_SUSPECTS) + " are a set of " + TextHelper.roles + " that will be " + getKeyword(Keywords.SUSPECTED) + " in every " + getKeyword(Keywords.CASE) + " of a " + getKeyword(Keywords.LEAD) + ".";
				break;
			// Any Keywords value without a description case throws here when the English fallback
			// is used.
			default:
				throw new ArgumentException(string.Format("Descripotion for keyword {0} is not set up!", _keyword));
		}
		return result;
	}
}
