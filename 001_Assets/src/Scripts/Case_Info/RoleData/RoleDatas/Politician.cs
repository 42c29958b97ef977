/*
 * Lets the player pick three roles, itself included if wanted, and onAbilityUsedAction stores
 * their addresses. Only after the ability is exhausted does the role report info: the majority
 * visible alignment among the three, flipped when it has bad info. The addresses also drive the
 * hover highlight and are saved as a comma-separated list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;

public class Politician : RoleData, IHaveRoleAbility
{

	/// <summary>
	/// Addresses picked with the ability, in pick order. Empty until the ability is used or when
	/// loading fails.
	/// </summary>
	private List<int> targets = new List<int>();

	public Politician (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
		: base (_address, _board_position, _random, _true_self)
	{

	}

	public Politician (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save)
		: base (_save, _info, _disguise, _random, _from_save)
	{
		try {
			// A malformed save is logged and leaves no targets, which turns hover focus off and
			// makes info generation log an error.
			targets = StaticHelper.fromStringCommaSeperate(_save.unique_data);
		}
		catch (System.Exception e) {
			Debug.LogError(string.Format("Loading failed! {0}. Error: {1}", role, e));
			targets = new List<int>();
		}
	}

	public override Roles role => Roles.POLITICIAN;

	public override string english_name => "Politician";

	public override string english_description => string.Format("{0}: Pick {1} {2}. I {3} the majorities {4}.", TextHelper.toStringCap(Keywords.ABILITY), numberTargets, TextHelper.roles, TextHelper.toString(Keywords.ANNOUNCE), TextHelper.toString(Keywords.ALIGNMENT));

	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get
		{
			List<(DescriptionType, string)> parts = new List<(DescriptionType, string)>();
			
			parts.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue));
	
			return parts;
		}
	}

	bool IHaveAbility.abilityExhausted => ability_exhausted;

	public int numberTargets => 3;

	bool IHaveRoleAbility.allowSelfTarget => true;

	bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate)
	{
		return true;
	}

	string IHaveAbility.getAbilityPrompt()
	{
		return TextHelper.ab_selectRolesLocalised(3);
	}

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction (Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
	{
		if (_ability_user_address != address)
			return _board;
		
		// Replaces any earlier targets with the ones just picked.
		targets = _target_addresses.copy();
		
		return base.onAbilityUsedAction (_board, _payload, _ability_user_address, _target_addresses);
	}

	public override bool has_hover_focus => ability_exhausted && targets.Count > 0;

	public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		if (!_occupent.is_a)
			return false;
		return targets.Contains(_occupent.maybe_a.value.getAddress());
	}

	public override bool hasInfo => ability_exhausted;

	public override string generateInfoString(CaseSnapshot _snap)
	{
		// Guards the indexing below, which reads exactly three targets.
		if (targets.Count != numberTargets)
		{
			Debug.LogError(string.Format("Trying to get info string before targets are selected!!! {0}.", role));
			return "";
		}
		
		Dictionary<int, RoleData> in_play = _snap.address_occupents;
		// Every target must still be present in address_occupents, or the dictionary lookup
		// throws.
		List<RoleData> my_roles = targets.Select(_a => in_play[_a]).ToList();
		Alignments align = my_roles[0].getVisualAlignment();
		
		// With only GOOD and EVIL, a first role that disagrees with both others leaves the second
		// and third agreeing, so the second is the majority. EVIL, GOOD, GOOD gives GOOD, while
		// GOOD, EVIL, GOOD keeps the first role's GOOD.
		if (align != my_roles[1].getVisualAlignment() && align != my_roles[2].getVisualAlignment())
			align = my_roles[1].getVisualAlignment();
		
		if (has_bad_info)
			align = align == Alignments.GOOD ? Alignments.EVIL : Alignments.GOOD;
		
		return getInfo(targets, align);
	}

	private string getInfo(List<int> _targets, Alignments _align)
	{
		// The English text and the translation replacements both take the three addresses in pick
		// order, followed by the alignment name.
		return checkTranslationWithReplace(() => englishInfo(_targets[0].ToString(), _targets[1].ToString(), _targets[2].ToString(), TextHelper.toString(_align)), () => _targets[0].ToString(), () => _targets[1].ToString(), () => _targets[2].ToString(), () => TextHelper.toString(_align));
	}

	private string englishInfo(string _d1, string _d2, string _d3, string _d4)
	{
		return "#" + _d1 + ", #" + _d2 + ", and #" + _d3 + " are " + _d4 + " folk.";
	}

	public override string getUniqueSaveData()
	{
		return StaticHelper.toStringCommaSeperated(targets);
	}
}
