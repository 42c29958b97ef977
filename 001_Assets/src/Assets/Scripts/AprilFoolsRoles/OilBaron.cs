/*
 * Defines a lying Docks role that turns fuel use into kills. Each fuel-used event adds to a
 * running counter. For every full fuel_per_kill units it kills one living role, chosen by weights
 * that favour innocents and meddlers over underlings and traitors, and then keeps the remainder.
 * The counter and the killed addresses feed the truth text and hover highlighting and are saved as
 * the fuel count and the killed list joined by '#'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class OilBaron : DocksRoleData {
	private const int fuel_per_kill = 4;
	/// <summary>
	/// Fuel counted since the last batch of kills; after killing, only the remainder below
	/// fuel_per_kill is kept.
	/// </summary>
	private int fuel_since_last_kill;
	private List<int> killed = new List<int>();

	public OilBaron(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public OilBaron(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
		try {
			string[] _data = _save.unique_data.Split('#');
			fuel_since_last_kill = int.Parse(_data[0]);
			killed = StaticHelper.fromStringCommaSeperate(_data[1]);
		} catch (Exception e) {
			Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
			fuel_since_last_kill = 0;
			killed = new List<int>();
		}
	}

	public override Roles role { get => Roles.OIL_BARON; }
	public override string english_name => "Oil Baron";
	public override string english_description => $"I {TextHelper.toString(Keywords.KILL)} a {TextHelper.toString(Keywords.ROLE)} for every {fuel_per_kill} {TextHelper.toString(Keywords.FUEL)} used. {TextHelper.iLieAndPretendNotInPlay}.";
	public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>();

	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
	public override bool hasInfo => false;

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onFuelUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, int _fuel_used) {
		if (tainted) return _board;
		// With the HAUNTED quirk it keeps counting and killing after death or arrest; without that
		// quirk, death or arrest stops it.
		if (!case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) && (dead || arrested)) return _board;
		fuel_since_last_kill += _fuel_used;
		Debug.Log(fuel_since_last_kill);
		// Below one kill's worth, the fuel is kept and the base handler is skipped.
		if (fuel_since_last_kill < fuel_per_kill) return _board;
		List<(RoleData, int)> _targets = CaseHelper.getRolesInPlay(_board).Values
			.Where(_r => !_r.getIsDead())
			.Select(_r => (_r, getKillOddFromClassification(CaseHelper.getClassificationFromRoleType(_r.role)))).ToList();
		// With no living roles the counter is not reduced, so all the fuel carries over.
		if (_targets.Count == 0) return _board;
		// For example, 9 fuel gives 9 / 4 = 2 kills, capped by the number of living roles.
		int _max_kills = Mathf.Min(fuel_since_last_kill / fuel_per_kill, _targets.Count);
		_targets.weightedChooseMany(_max_kills, random, true).value.ForEach(_t => {
			case_ref.killAddress(_t.getAddress(), this);
			killed.Add(_t.getAddress());
		});
		// Keeps the leftover, so 9 fuel leaves 1 unit for the next event.
		fuel_since_last_kill %= fuel_per_kill;
		return base.onFuelUsedAction(_board, _payload, _fuel_used);
	}

	/// <summary>
	/// Weights for weightedChooseMany: innocents and meddlers 30, underlings 10, traitors 1, any
	/// other class 0.
	/// </summary>
	private int getKillOddFromClassification(RoleClassifications _class) {
		switch (_class) {
			case RoleClassifications.INNOCENT:
			case RoleClassifications.MEDDLER:
				return 30;
			case RoleClassifications.UNDERLING:
				return 10;
			case RoleClassifications.TRAITOR:
				return 1;
			default:
				return 0;
		}
	}

	public override string getTruthString() => (killed.Count == 0 ? "" : TextHelper.killedManyLocalised(killed) + "\n") + base.getTruthString();
	public override bool has_truth_hover_focus => killed.Count > 0;
	public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) => _occupent.is_a && killed.Contains(_occupent.maybe_a.value.getAddress());
	public override string getUniqueSaveData() => $"{fuel_since_last_kill}#{StaticHelper.toStringCommaSeperated(killed)}";
}
