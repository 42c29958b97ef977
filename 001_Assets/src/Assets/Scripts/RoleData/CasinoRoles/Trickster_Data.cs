/*
 * Defines a casino role that, while active, swaps which hand card a card ability uses.
 * changeAbilityData sets card_picked on each CasinoCardAbilityData to the other card in the casino
 * case's hand, and changeAbilityTargets returns the targets unchanged. It pretends to be an
 * innocent that is not in play, gives no info and saves nothing.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Trickster : CasinoRoleData, IChangeAbilityTargets {
	public Trickster(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Trickster(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

	public override Roles role => Roles.TRICKSTER;
	public override string english_name => "Trickster";
	public override string english_description => $"Whenever you pick a {Keywords.CARD.toString()} for an {Keywords.ABILITY.toString()}, I make you pick the other one. {TextHelper.ipretendNotInPlayInnocent}.";
	public override List<(DescriptionType type, string text)> english_extra_descriptions
		=> new() {
			(DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTainted}, {TextHelper.deadOrArrested}, I do not change your {TextHelper.cards} selection.")
		};
	public override string credits => "CommunityDesigner";

	// The player must have a card ability in play
	public override RoleGenerationConstraints getGenerationConstraints()
		=> new(
			new InPlayRequireRoleGC(
				(_r) => {
					// An empty instance is built only to read its ability type. Roles that do not
					// implement IHaveSpecialAbility fail the check.
					if(CaseHelper.createEmptyRole(_r) is IHaveSpecialAbility hsa) return hsa.ability_type == SpecialAbilityType.CARD_ABILITY;
					return false;
				},
				new RequirementEEB(() => LevelEditorHelper.cardAbilityRole), 1
			)
		);

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
		=> CaseHelper.getInnocentDisguise(DisguiseTarget.NOT_IN_PLAY);

	public override bool hasInfo => false;
	public override string generateInfoString(CaseSnapshot _snap) => "";

	public List<int> changeAbilityTargets(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<int> _targets, int _abil_user_address) {
		// Targets are returned as given; only the picked card changes.
		return _targets;
	}
	public List<AbilityData> changeAbilityData(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<AbilityData> _data, int _abil_user_address) {
		// When tainted, dead or arrested, the data is returned untouched.
		if(tainted || dead || arrested) return _data;
		// Outside a casino case there is no hand to swap, so the data is logged and returned as
		// is.
		if(_case is not CasinoCase cc) {
			Debug.LogError($"{this.role} | Cannot change ability data when not in casino!");
			return _data;
		}
		// Edits the existing objects in place and returns the same list. Ability data that is not
		// a card ability is skipped.
		foreach(AbilityData r in _data) {
			if(r is CasinoCardAbilityData ca) {
				// Cards are compared by their info. Picking a card equal to the left one yields
				// the right card, and any other pick yields the left card. If both cards share the
				// same info, either pick becomes the right card.
				if(cc.left_card.info == ca.card_picked.info) ca.card_picked = cc.right_card;
				else ca.card_picked = cc.left_card;
			}
		}
		return _data;
	}

	public override string getUniqueSaveData() => "";
}
