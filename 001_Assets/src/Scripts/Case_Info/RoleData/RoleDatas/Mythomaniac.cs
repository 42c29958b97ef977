/*
 * Lets the player pick an innocent role from the suspect list and turns that pick into this role's
 * disguise. onSpecialAbility validates the pick and stores it in ability_result;
 * onAbilityUsedAction then applies it and clears it. The two calls must come in that order for the
 * pick to take effect. The role has no info text and no save data of its own, so a pending pick is
 * not persisted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

public class Mythomaniac : RoleData, IHaveSpecialSpecificAbility
{

	/// <summary>
	/// Holds the chosen role only between onSpecialAbility and onAbilityUsedAction; empty
	/// otherwise.
	/// </summary>
	private Maybe<Roles> ability_result = new Maybe<Roles>();

	public Mythomaniac (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
		: base (_address, _board_position, _random, _true_self)
	{

	}

	public Mythomaniac (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save)
		: base (_save, _info, _disguise, _random, _from_save)
	{
	}

	public override Roles role => Roles.MYTHOMANIAC;

	public override string english_name => "Mythomaniac";

	public override string english_description => TextHelper.toStringCap(Keywords.ABILITY) + ": Pick an " + TextHelper.innocentRole + " from the " + TextHelper.toString(Keywords.SUSPECT_LIST) + ". I " + TextHelper.toString(Keywords.PRETEND) + " to be them.";

	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get
		{
			List<(DescriptionType, string)> parts = new List<(DescriptionType, string)>();
			
			parts.Add((DescriptionType.LYING_OR_TAINTED, "I will " + TextHelper.toString(Keywords.PRETEND) + " to be the picked " + TextHelper.toString(Keywords.ROLE) + " even when I am " + TextHelper.lyingOrTainted + "."));

			return parts;
		}
	}

	public override bool hasInfo => true;

	public SpecialAbilityType ability_type => SpecialAbilityType.SUSPECT;

	public bool abilityExhausted => ability_exhausted;

	public int numberTargets => 1;

	public string getAbilityPrompt()
	{
		return TextHelper.ab_selectSuspectOfClassLocalised(RoleClassifications.INNOCENT);
	}

	public bool validateSelectedSpecialData(AbilityData _data)
	{
		// Accepts only suspect data whose role classifies as innocent; any other data type is
		// rejected.
		return _data is SuspectAbilityData ? CaseHelper.getClassificationFromRoleType(((SuspectAbilityData)_data).role) == RoleClassifications.INNOCENT : false;
	}

	public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
	{
		// Skips other users, and skips the true-self instance while it carries a disguise.
		if (_user_address != address || (is_true_self && disguise.is_some))
			return;
	
		SuspectAbilityData dat;
		// Only the first entry is read; extra entries are ignored.
		if (_data.Count == 0 || !(_data[0] is SuspectAbilityData))
		{
			Debug.LogError(string.Format("{0} special ability data list is empty or not of correct type!", role));
			return;
		}
		dat = (SuspectAbilityData)_data[0];
	
		// Repeats the innocent check, so a pick that skipped validation is logged and dropped.
		if (CaseHelper.getClassificationFromRoleType(dat.role) != RoleClassifications.INNOCENT)
		{
			Debug.LogError(string.Format("{0} chosen role with ability is not innocent!", role));
			return;
		}
		ability_result = dat.role.maybe();
	}

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction (Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
	{
		// Nothing happens unless a pick is pending for this role.
		if (_ability_user_address != address || !ability_result.is_some)
			return _board;
		
		// Applies the pick as the role's new disguise, passing the flags as they stand.
		overrideWithNewDisguise(ability_result.value, true, false);
		// Cleared so a later ability use does not reapply the same pick.
		ability_result = new Maybe<Roles>();
		
		return base.onAbilityUsedAction (_board, _payload, _ability_user_address, _target_addresses);
	}

	public override string generateInfoString(CaseSnapshot _snap)
	{
		// hasInfo is true, yet the text is empty.
		return "";
	}

	public override string getUniqueSaveData()
	{
		return "";
	}
}
