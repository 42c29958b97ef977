/*
 * Defines a casino role with a paid ability that picks one role and changes its alignment. A role
 * whose visual classification is underling becomes good, and any other picked role becomes evil.
 * onAbilityUsedAction records the target address and charges chips, then, unless the role is
 * tainted, sets the alignment and stores it in ability_result. ability_target drives hasInfo, the
 * info text and the hover focus, while ability_result drives the truth text and its hover. Both
 * values are saved as "target,result" and parsed back in the loading constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class Offeror : CasinoRoleData, IHaveRoleAbility {
	/// <summary>
	/// Chips charged per use. The description fills in the literal 8 separately, so the shown cost
	/// does not follow this constant.
	/// </summary>
	private const int ability_cost = 8;
	/// <summary>
	/// -1 means the ability has not been used.
	/// </summary>
	private int ability_target = -1;
	/// <summary>
	/// Empty when the ability is unused or was used while tainted.
	/// </summary>
	private Maybe<Alignments> ability_result = new();

	public Offeror(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Offeror(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		try {
			// Expects "target,result", for example "4,f" for a tainted use on address 4, or the
			// address followed by the int of an Alignments value. A missing comma or a bad number
			// throws, and the catch resets both fields to the unused state.
			string[] args = _save.unique_data.Split(',');
			this.ability_target = int.Parse(args[0]);
			this.ability_result = args[1] == "f" ? new Maybe<Alignments>() : ((Alignments)int.Parse(args[1])).maybe();
		}catch(Exception _e) {
			Debug.LogError($"Failed to load {this.role}!\nSave: {_save.unique_data}\nError: {_e}");
			this.ability_target = -1;
			this.ability_result = new();
		}
	}

	public override Roles role => Roles.OFFEROR;
	public override string english_name => "Fixer";
	public override string english_description => $"{TextHelper.ability_with_cost_marker}: Pick a {Keywords.ROLE.toString()}. If they are an {RoleClassifications.UNDERLING.toString()}, I make them {Alignments.GOOD.toString()}. Otherwise I make them {Alignments.EVIL.toString()}. {TextHelper.otherRolesCannotPretendToBeMe}";

	protected override string defaultFillDescription(string _description)
		=> _description.Replace(loc_marker_1, 8.ToString());
	protected override string fillDescription(string _description, CaseSnapshot _snapshot)
		=> this.defaultFillDescription(_description);

	public override List<(DescriptionType type, string text)> english_extra_descriptions
		=> new() {
			(DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTainted}, I do not change the {Keywords.ALIGNMENT.toString()} of the picked {Keywords.ROLE.toString()}.")
		};

	public override bool can_be_disguise => false;

	/// <summary>
	/// The ability takes one target, allows self-targeting, and validateTarget accepts any role.
	/// </summary>
	public bool allowSelfTarget => true;
	public bool abilityExhausted => this.ability_exhausted;
	public int numberTargets => 1;
	public bool validateTarget(RoleData _roll_candidate) => true;
	public string getAbilityPrompt() => TextHelper.ab_selectRolesLocalised(1);
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses) {
		// Ability uses by other roles are ignored, and the base handler is not called.
		if(_ability_user_address != this.address) return _board;
		if(_target_addresses.Count == 0) {
			Debug.LogError($"{this.role} ability used without any roles selected!");
			return _board;
		}

		// Only the first address is used. The target and the cost are recorded before the taint
		// check. A tainted use therefore still costs chips and still produces info, but it leaves
		// the alignment and ability_result untouched.
		this.ability_target = _target_addresses[0];
		this.casino_case.spendChips(ability_cost);

		if(this.tainted) return _board;

		RoleData target = _board.getRolesInPlay()[this.ability_target];
		// The check uses getVisualClassification. Any picked role not showing UNDERLING is set to
		// EVIL, whatever its current alignment.
		if(target.getVisualClassification() == RoleClassifications.UNDERLING) {
			target.setAlignment(Alignments.GOOD);
			this.ability_result = Alignments.GOOD.maybe();
		} else {
			target.setAlignment(Alignments.EVIL);
			this.ability_result = Alignments.EVIL.maybe();
		}
		return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
	}

	public override bool hasInfo => this.ability_target != -1;
	public override string generateInfoString(CaseSnapshot _snap) {
		if(this.ability_target == -1) {
			Debug.LogError($"Trying to generate info before ability has been used! {this.role}");
			return "";
		}

		// The address itself is the data, so target 4 gives "#4 has accepted the job."
		return this.checkTranslationWithData(this.englishInfo, this.ability_target);
	}
	private string englishInfo(string _d1) {
		return $"#{_d1} has accepted the job.";
	}

	public override bool has_hover_focus => this.hasInfo;
	public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
		// Only role occupants can match, so locations never gain focus.
		return _occupent.is_a && _occupent.maybe_a.value.getAddress() == this.ability_target;
	}

	public override string getTruthString() {
		if(!this.ability_result.is_some) return base.getTruthString();
		string n = (
			this.ability_result.value == Alignments.EVIL
			? TextHelper.madeEvilOneLocalised(this.ability_target)
			: TextHelper.madeGoodOneLocalised(this.ability_target)
		);
		string s = base.getTruthString();
		// The alignment line comes first, and the newline is added only when the base text is not
		// empty.
		return n + (s == "" ? "" : "\n" + s);
	}
	public override bool has_truth_hover_focus => this.ability_result.is_some;
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
		return _occupent.is_a && _occupent.maybe_a.value.getAddress() == this.ability_target;
	}

	/// <summary>
	/// Uses the same format the loading constructor parses, so an unused role saves as "-1,f".
	/// </summary>
	public override string getUniqueSaveData()
		=> $"{this.ability_target},{(this.ability_result.is_some ? ((int)this.ability_result.value).ToString() : "f")}";
}
