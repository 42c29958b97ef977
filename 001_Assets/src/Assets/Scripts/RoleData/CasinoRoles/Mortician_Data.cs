/*
 * Defines a casino role that may kill one living innocent at random when cards are discarded, at
 * most once, and later reports which role it killed. onCardDrawnAction receives the discarded
 * cards. A kill stores the victim's address in killed_target, and that field then blocks further
 * kills and drives hasInfo and the info text. generateInfoString looks the victim up in a snapshot
 * by that address. The address is saved as its number, or as "f" when no kill has happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using UnityEngine;
using GaldeRex.Maybe;

public class Mortician : CasinoRoleData {
	/// <summary>
	/// Address of the killed role. It is empty until a kill, and once set it blocks any further
	/// kill.
	/// </summary>
	private Maybe<int> killed_target = new();

	public Mortician(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Mortician(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		// getUniqueSaveData writes "f" when no kill happened, so loading it leaves the target
		// empty.
		if(_save.unique_data == "f") {
			killed_target = new();
			return;
		}
		// Any other text is read as the stored address, with -1 passed to the loader as its
		// fallback value.
		killed_target = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1).maybe();
	}

	public override Roles role => Roles.MORTICIAN;
	public override string english_name => "Mortician";
	public override string english_description => $"When a {Keywords.CARD.toString()} is discarded, I might {Keywords.KILL.toString()} an {TextHelper.innocentRole}. I {Keywords.ANNOUNCE.toString()} the {Keywords.ROLE.toString()} I {TextHelper.killed}.";
	public override List<(DescriptionType type, string text)> english_extra_descriptions
		=> new() {
			(DescriptionType.SPECIAL, $"I have a 50% chance to {Keywords.KILL.toString()} each time a {Keywords.CARD.toString()} is discarded. I can only {Keywords.KILL.toString()} once."),
			(DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I never {Keywords.KILL.toString()}."),
		};
	public override RoleGenerationConstraints getGenerationConstraints()
		=> new(
			// The player must have one card ability role in play
			new InPlayRequireRoleGC(this.checkRoleForConstraints, new RequirementEEB(()=> LevelEditorHelper.cardAbilityRole), 1)
		);

	/// <summary>
	/// Builds an empty instance of the role only to read its ability type. Roles that do not
	/// implement IHaveSpecialAbility fail the check.
	/// </summary>
	private bool checkRoleForConstraints(Roles _role) {
		if(CaseHelper.createEmptyRole(_role) is IHaveSpecialAbility ha) return ha.ability_type == SpecialAbilityType.CARD_ABILITY;
		else return false;
	}
	/// <summary>
	/// Each discarded card acts as a coin flip, and one success is enough to kill. Next(0, 2^n)
	/// returns a value from 0 to 2^n-1, and only 1 cancels. With one card, Next(0, 2) cancels half
	/// the time. With three cards, Next(0, 8) cancels one time in eight, so the kill chance is 7/8.
	/// </summary>
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCardDrawnAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload, List<CasinoCard> _discarded, List<CasinoCard> _new_cards) {
		// If there are no cards discarded or we are dead, or we have disintegrated info, or if there is already a kill target
		if(_discarded.Count == 0 || this.dead || this.arrested || this.has_bad_info || this.killed_target.is_some) return _board;
		// One in 2^(cards discarded) is negative, we keep flipping coins while negative
		if(this.random.Next(0, Mathf.RoundToInt(Mathf.Pow(2, _discarded.Count))) == 1) return _board;
		// Randomly select a non-dead innocent role if it exists
		List<int> living_roles = _board.getRolesInPlayOfClass(RoleClassifications.INNOCENT).whereSelect(_r => !_r.getIsDead(), _r => _r.getAddress());
		// With no living innocent nothing happens and killed_target stays empty, so a later
		// discard can still kill.
		if(living_roles.Count == 0) return _board;
		// The target is stored before killAddress, which reads it back through
		// killed_target.value.
		this.killed_target = living_roles.getRandomElementFromList(this.random).maybe();
		this.casino_case.killAddress(this.killed_target.value, this);
		return _board;
	}

	public override bool hasInfo => killed_target.is_some;
	public override string generateInfoString(CaseSnapshot _snap) {
		// Callers should check hasInfo first, because without a kill this only logs an error and
		// returns empty text.
		if(!this.killed_target.is_some) {
			Debug.LogError($"Trying to get info before target has been killed! {this.role}");

			return "";
		}

		// The victim is looked up in the snapshot by the stored address, and its coloured name
		// fills the text.
		RoleData data = _snap.address_occupents[this.killed_target.value];
		return this.checkTranslationWithData(this.englishInfo, data.name_coloured);
	}
	private string englishInfo(string _d1) {
		return $"I took the {_d1} out.";
	}

	public override string getUniqueSaveData() {
		return this.killed_target.is_some ? this.killed_target.value.ToString() : "f";
	}
}
