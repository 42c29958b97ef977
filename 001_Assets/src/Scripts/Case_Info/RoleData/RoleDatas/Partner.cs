/*
 * Names the address and identity of a random uninvestigated in-play role, choosing the target anew
 * on each info generation. The chosen address is stored in target_address, drives the hover
 * highlight and is the whole save string. With bad info the address is still real, but the name
 * comes from a random role not in play. When every in-play role is investigated, the text is a
 * fixed greeting and the old target stays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

public class Partner : RoleData
{

	/// <summary>
	/// -1 until a target is picked, so no role is highlighted before then.
	/// </summary>
	private int target_address = -1;

	public Partner (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
		: base (_address, _board_position, _random, _true_self)
	{

	}

	public Partner (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save)
		: base (_save, _info, _disguise, _random, _from_save)
	{
		// Parsed with no fallback, so the save string must be a plain integer.
		target_address = int.Parse(_save.unique_data);
	}

	public override Roles role => Roles.PARTNER;

	public override string english_name => "Partner";

	public override string english_description => "I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " and corresponding identity of an " + TextHelper.toString(Keywords.UNINVESTIGATED) + " " + TextHelper.toString(Keywords.ROLE) + ".\nStarts " + TextHelper.investigated + ".";

	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get
		{
			List<(DescriptionType, string)> parts = new List<(DescriptionType, string)>();

			parts.Add((DescriptionType.SPECIAL, "I start " + TextHelper.investigated + " even when I am " + TextHelper.lying + " or " + TextHelper.tainted + "."));
			parts.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I pick a random " + TextHelper.toString(Keywords.UNINVESTIGATED) + " " + TextHelper.toString(Keywords.ADDRESS) + " and " + TextHelper.toString(Keywords.ANNOUNCE) + " they are a random " + TextHelper.toString(Keywords.NOT_IN_PLAY) + " " + TextHelper.toString(Keywords.ROLE) + "."));
			parts.Add((DescriptionType.SPECIAL, "I will say \"Hi partner\" if I trigger and all " + TextHelper.roles + " are " + TextHelper.investigated + " regardless of if I am " + TextHelper.lyingOrTainted + "."));

			return parts;
		}
	}

	public override bool hasInfo => true;

	/// <summary>
	/// Always on. checkHoverFocus matches the stored address, so nothing matches while it is -1.
	/// </summary>
	public override bool has_hover_focus => true;

	public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		if (!_occupent.is_a)
			return false;
		return _occupent.maybe_a.value.getAddress() == target_address;
	}

	public override string generateInfoString(CaseSnapshot _snap)
	{
		List<RoleData> uninvestigated = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_e => !_e.getIsInvestigated()).ToList();
		// Returned before any random draw, so target_address keeps its previous value.
		if (uninvestigated.Count == 0)
			return "Hi Partner!";
		
		// The random draw happens only when the quirk is present. In that case, one time in three,
		// the target is biased toward an uninvestigated role that appears as an underling.
		if (case_ref.hasMarkerQuirk(CaseQuirks.GOOD_INTUITION) && random.Next(0, 3) == 0) 
		{
			bool has_underlings = uninvestigated.Where(_e => _e.getVisualClassification() == RoleClassifications.UNDERLING).Count() > 0;
			
			if (has_underlings) 
			{
				// Shuffling first makes First pick a random underling rather than always the
				// earliest one in the list.
				uninvestigated.shuffle(random);
				target_address = uninvestigated.Where(_e => _e.getVisualClassification() == RoleClassifications.UNDERLING).First().getAddress();
			}
			else 
				target_address = uninvestigated.getRandomElementFromList(random).getAddress();
		}
		else 
			target_address = uninvestigated.getRandomElementFromList(random).getAddress();
		
		// Bad info keeps the real target address but names a random role absent from play. True
		// info looks the target up by address.
		string role_name = has_bad_info ? CaseHelper.getRolesNotInPlay(_snap.board, _snap.true_suspect_list).getRandomElementFromList(random).name : CaseHelper.getRolesInPlay(_snap.board)[target_address].name;
		return getInfo(target_address, role_name);
	}

	private string getInfo(int _target_address, string _target_name)
	{
		return checkTranslationWithReplace(() => getInfoEnglish(_target_address.ToString(), _target_name), () => _target_address.ToString(), () => _target_name);
	}

	private string getInfoEnglish(string _data_1, string _data_2)
	{
		return "#" + _data_1 + " is the " + _data_2;
	}

	protected override Alignments getStartingAlignment ()
	{
		return Alignments.GOOD;
	}

	protected override RoleClassifications getStartingClassification ()
	{
		return RoleClassifications.INNOCENT;
	}

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction (Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
	{
		// Runs at each round start with false and returns the board unchanged, without calling the
		// base handler.
		setInvestigatedOuter(false);
		return _board;
	}

	public override string getUniqueSaveData()
	{
		return target_address.ToString();
	}
}
