/*
 * Defines six docks-case roles, each a DocksRoleData subclass that overrides event hooks such as
 * round start, boat moves, dredging and ability use. The board dictionary passed into each hook is
 * returned, either unchanged or through the base handler. Along the way a role may change its own
 * or other roles' hidden, tainted or disguise state, reset info, or change fuel through
 * docks_case. Roles with extra state write it into a string in getUniqueSaveData, and the save
 * constructor parses it back, falling back to defaults if parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions;
using Save;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using CaseCreation;

/// <summary>
/// Reports how many hidden roles show an evil visual alignment, or a good one when has_bad_info is
/// set, and refreshes that count after boat moves and dredges.
/// </summary>
public class Submariner : DocksRoleData
{
	#region constructor
	public Submariner(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
	: base (_address, _board_position, _random, _true_self) {}
	public Submariner(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save)
	: base(_save, _info, _disguise, _random, _from_save) {}
	#endregion

	#region base data
	public override Roles role { get { return Roles.SUBMARINE; } }
	#endregion

	#region english
	public override string english_name { get { return "Submariner"; } }
	public override string english_description { get {	return "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.evilRoles + " are " + TextHelper.hidden + ". " + TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.goodRoles + " are " + TextHelper.hidden + " instead."; } }
	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get 
		{
			List<(DescriptionType, string)> l = new List<(DescriptionType, string)>();
			l.Add(( DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves ));
			return l;
		}
	}
	#endregion

	#region generation
	public override RoleGenerationConstraints getGenerationConstraints() 
	{
		List<AdvancedGenerationConstraint> ags = new List<AdvancedGenerationConstraint>();
		// Both constraints name the HIDES marker, which ties this role's generation to the
		// presence of roles that hide.
		ags.Add(new InPlayRequireRoleGC(RoleGenerationMarkers.HIDES, 1, DisguiseConstraintType.IGNORE_WHEN_LYING, true));
		ags.Add(new LeadRequireGC(new List<RoleClassifications>{ RoleClassifications.MEDDLER, RoleClassifications.UNDERLING }, RoleGenerationMarkers.HIDES, 2, true));
		return new RoleGenerationConstraints(ags);
	}
	#endregion

	#region info
	// always generates info
	public override bool hasInfo { get { return true; } }
	protected override string generateDocksInfoString(DocksCaseSnapshot _snap) 
	{
		// Counts in-play roles that are hidden and whose visual alignment matches the sought side.
		// For example, with two hidden evil roles and one hidden good role, a truthful Submariner
		// counts 2, and one with bad info counts 1.
		int count = CaseHelper.getRolesInPlay(_snap.board).Count( (_r) => { return _r.Value.getIsHidden() && _r.Value.getVisualAlignment() == (has_bad_info ? Alignments.GOOD : Alignments.EVIL); } );
		// englishInfo gives the English template, and the computed count is passed along with it
		// as the plural-sensitive data.
		return checkTranslationWithPlural(englishInfo, count);
	}
	private string englishInfo( string _data ) { return _data + " anomal{#y/ies} spotted."; } 
	#endregion

	#region role actions
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos )
	{
		// A dead Submariner keeps its last info and also skips the base handler.
		if (dead) { return _board; }
		// Resetting before the base call discards info computed from the previous board, so the
		// count can be produced again from the board after the move.
		resetInfo();
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoleDredgedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, RoleData _dredged, Maybe<RoleData> _dredger )
	{
		if (dead) { return _board; }
		resetInfo();
		return base.onRoleDredgedAction(_board, _payload, _dredged, _dredger);
	}
    /// <summary>
    /// No state beyond the base save is needed, so the unique data is empty.
    /// </summary>
    public override string getUniqueSaveData() { return ""; }
    #endregion
}


/// <summary>
/// A liar disguised as a good suspected role. It hides at every round start and hides again when
/// the boat leaves its neighbourhood.
/// </summary>
public class Absconder : DocksRoleData
{
	#region constructor
	public Absconder(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
	: base (_address, _board_position, _random, _true_self) {}
	public Absconder(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save)
	: base(_save, _info, _disguise, _random, _from_save) {}
	#endregion

	#region base data
	public override Roles role { get { return Roles.ABSCONDER; } }
	#endregion

	#region english
	public override string english_name { get { return "Absconder"; } }
	public override string english_description { get { return "I " + TextHelper.toString(Keywords.HIDE) + ". " + TextHelper.iLieAndPretendSuspected + ". Whenever I am " + TextHelper.adjacentOrOnTheBoat + " and it moves away, I " + TextHelper.toString(Keywords.HIDE) + " myself once more."; } }
	public override List<(DescriptionType, string)> english_extra_descriptions { get {
		List<(DescriptionType, string)> result = new List<(DescriptionType, string)>();
		result.Add((DescriptionType.SPECIAL, "I " + TextHelper.toString(Keywords.HIDE) + " when the " + TextHelper.toString(Keywords.BOAT) + " moves from a position that was " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " or on me to a position that is 2 or more " + TextHelper.toString(Keywords.STEPS) + " away from me."));
		return result;
	} }
	#endregion

	#region info
	// never produces info
	public override bool hasInfo { get { return false; } }
	#endregion

	#region generation
	public override RoleGenerationConstraints getGenerationConstraints() 
	{ 
		return new RoleGenerationConstraints(RoleGenerationMarkers.HIDES);
	}
	#endregion

	#region generate disguise
	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED); }
	#endregion

	#region liar
	/// <summary>
	/// Marks the role as a liar for whatever base logic consults isLiar.
	/// </summary>
	protected override bool isLiar() { return true; }
	#endregion

	#region role actions on roll
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects )
	{
		// Dead or arrested Absconders stop hiding. Otherwise hidden is forced true at every round
		// start, even if something revealed it earlier.
		if (dead || arrested) { return _board; }
		hidden = true;
		return base.onRoundStartAction(_board, _payload, _suspects);
	}
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos )
	{
		if ( dead || arrested ) { return _board; }
		// Hides only when the boat goes from distance 0 or 1 to distance 2 or more. With the
		// Absconder at (3,3): a move from (3,4) to (3,5) goes from 1 to 2 and hides it. A move
		// from (3,5) to (3,7) starts at 2 and does nothing.
		if (CaseHelper.cardinalDistance(_old_pos, board_position) <= 1 && CaseHelper.cardinalDistance(_new_pos, board_position) >= 2) { hidden = true; }
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}
    public override string getUniqueSaveData() { return ""; }
    #endregion
}


/// <summary>
/// A one-target ability that kills the chosen role and then gives or steals fuel. The outcome is
/// kept in targets and fuel_returned, which feed info, hover focus and the save string.
/// </summary>
public class Cultist : DocksRoleData, IHaveRoleAbility
{
	#region constants
	/// <summary>
	/// Amount gained or lost. It is also what both description markers are filled with.
	/// </summary>
	private const int fuel_at_stake = 2;
	private const int nb_targets = 1;
	#endregion

	#region variables
	/// <summary>
	/// Signed result of the ability: positive means fuel was given, negative means it was stolen,
	/// and 0 means not used yet or a failed load.
	/// </summary>
	private int fuel_returned;
	private List<int> targets = new List<int>();
	#endregion

	#region constructor
	public Cultist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
	: base (_address, _board_position, _random, _true_self) {}
	public Cultist(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save)
	: base(_save, _info, _disguise, _random, _from_save)
	{
		try {
			// Save format is "targets#fuel", for example "5#-2". A missing '#' makes split[1]
			// throw, which lands in the catch and resets to no target and 0 fuel.
			string[] split = _save.unique_data.Split('#');
			targets = StaticHelper.fromStringCommaSeperate(split[0]);
			fuel_returned = int.Parse(split[1]);
		} catch (Exception e) {
			Debug.LogError(string.Format("Loading Failed! {0}!\nSave: {1}\nError: {2}", role, _save.unique_data, e));
			targets = new List<int>();
			fuel_returned = 0;
		}
	}
	#endregion

	#region base data
	public override Roles role { get { return Roles.CULTIST; } }
	#endregion

	#region english
	public override string english_name { get { return "Cultist"; } }
	public override string english_description { get { return TextHelper.toStringCap(Keywords.ABILITY) + ": Pick a " + TextHelper.toString(Keywords.ROLE) + ". I " + TextHelper.toString(Keywords.KILL) + " them. If they were " + TextHelper.pretending + ", I give you " + loc_marker_1 + " " + TextHelper.toString(Keywords.FUEL) + ". Otherwise, I steal " + loc_marker_2 + " " + TextHelper.toString(Keywords.FUEL) + ". " + TextHelper.whenIAmLyingOrTainted + ", I always steal " + loc_marker_2 + " " + TextHelper.toString(Keywords.FUEL) + ".";  } }
	/// <summary>
	/// Both markers get the same value, so the give and steal amounts shown are always equal.
	/// </summary>
	protected override string defaultFillDescription( string desc ) { return desc.Replace(loc_marker_1, fuel_at_stake.ToString()).Replace(loc_marker_2, fuel_at_stake.ToString()); }
	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get 
		{
			List<(DescriptionType, string)> l = new List<(DescriptionType, string)>();
			l.Add(( DescriptionType.LYING_OR_TAINTED, "I always truthfully " + TextHelper.toString(Keywords.ANNOUNCE) + " if I gave or stole " + TextHelper.toString(Keywords.FUEL) + ", even when I am " + TextHelper.lyingOrTainted + "." ));
			return l;
		}
	}
	#endregion

	#region info
	/// <summary>
	/// Info only exists once the ability has been spent.
	/// </summary>
	public override bool hasInfo { get { return ability_exhausted; } }
	public override string generateInfoString( CaseSnapshot _snap ) {
		// Guards the case of a spent ability with no stored target, such as after a load that fell
		// back to an empty list.
		if (targets.Count < 1) {
			Debug.LogError(string.Format("{0} failed to generate info. Targets no set up!", role));
			return "";
		}
		// The sign of fuel_returned picks the wording. A failure uses its own translation key so
		// that both sentences can be translated separately.
		if ( fuel_returned > 0 ) { return checkTranslationWithData(englishInfo, targets[0]); }
		return checkTranslationWithData(loc_empty_info_key, englishFailInfo, targets[0]);
	}
	private string englishInfo( string _d1 ) { return "The sacrifice of #"+_d1+" was a success."; }
	private string englishFailInfo( string _d1 ) { return "The sacrifice of #"+_d1+" was a failure."; }
	#endregion

	#region abilities
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses )
	{
		// The hook is ignored unless this Cultist is the one that used the ability.
		if ( _ability_user_address != address ) { return _board; }
		// A wrong number of targets is logged and leaves board, fuel and stored targets untouched.
		if ( _target_addresses.Count != nb_targets ) { Debug.LogError(string.Format("{0} ability failed to be used. Expecting {1} targets, got {2}!", role, nb_targets, _target_addresses.Count)); return _board; }
		// Copies the list so later changes to the caller's list cannot alter the stored target.
		targets = new List<int>(_target_addresses);
		docks_case.killAddress(targets[0], this);
		// With bad info the disguise check is skipped: fuel_returned becomes -2 and 2 fuel is
		// removed. The returned result is still reported truthfully as a steal.
		if ( has_bad_info ) {
			fuel_returned = -fuel_at_stake;
			docks_case.loseFuel(-fuel_returned);
			return _board;
		}
		// truth abilities
		Dictionary<int,RoleData> all_in_play_roles = CaseHelper.getRolesInPlay(_board);
		// The target is looked up by address among the in-play roles. A disguised target yields +2
		// and addFuel(2); any other yields -2 and loseFuel(2).
		fuel_returned = all_in_play_roles[targets[0]].getIsDisguised() ? fuel_at_stake : -fuel_at_stake;
		if (fuel_returned > 0) {
			docks_case.addFuel(fuel_returned);
		} else if (fuel_returned < 0) {
			docks_case.loseFuel(-fuel_returned);
		}
		return _board;
	}
	#endregion

	#region hover focus
	/// <summary>
	/// After use, hovering highlights the sacrificed role.
	/// </summary>
	public override bool has_hover_focus { get { return ability_exhausted && targets.Count > 0; } }
	public override bool checkHoverFocus( CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent ) { return _occupent.is_a && targets.Contains(_occupent.maybe_a.value.getAddress()); }
	#endregion

	#region have role ability
	bool IHaveAbility.abilityExhausted { get { return ability_exhausted; } }
	int IHaveAbility.numberTargets { get { return nb_targets; } }
	bool IHaveRoleAbility.allowSelfTarget { get { return false; } }
	/// <summary>
	/// Rejects self-targeting and dead roles, so the kill always hits a living other role.
	/// </summary>
	bool IHaveRoleAbility.validateTarget( RoleData _roll_candidate ) { return _roll_candidate.getAddress() != address && !_roll_candidate.getIsDead(); }
	string IHaveAbility.getAbilityPrompt() { return TextHelper.ab_selectRolesLocalised(nb_targets); }
	#endregion

	#region save / load
	/// <summary>
	/// Mirrors the load format, for example targets [5] and -2 give "5#-2".
	/// </summary>
	public override string getUniqueSaveData() { return string.Format("{0}#{1}", StaticHelper.toStringCommaSeperated(targets), fuel_returned); }
	private string loc_empty_info_key { get { return string.Format("{0} [info_empty]", role); } }
	#endregion
}


/// <summary>
/// Poses as an in-play innocent. Each boat move onto a visually innocent role taints that role and
/// records its address. The boat landing on the Chef ends the disguise instead.
/// </summary>
public class DubiousChef : DocksRoleData
{
	#region variables
	/// <summary>
	/// Addresses of every role this Chef tainted, without duplicates, saved as a comma-separated
	/// list. Nothing is removed when the boat moves on.
	/// </summary>
	private List<int> tainted_roles = new List<int>();
	#endregion

	#region constructor
	public DubiousChef(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
	: base (_address, _board_position, _random, _true_self) {}
	public DubiousChef(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save)
	: base(_save, _info, _disguise, _random, _from_save)
	{
		try {
			tainted_roles = StaticHelper.fromStringCommaSeperate(_save.unique_data);
		} catch (Exception e) {
			Debug.LogError(string.Format("Loading Failed! {0}! ({1}) Error: {2}", role, _save.unique_data, e));
			tainted_roles = new List<int>();
		}
	}
	#endregion

	#region base data
	public override Roles role { get { return Roles.DUBIOUS_CHEF; } }
	#endregion

	#region english
	public override string english_name { get { return "Dubious Chef"; } }
	public override string english_description { get { return "Everytime you move the " + TextHelper.toString(Keywords.BOAT) + " onto an " + TextHelper.innocentRole + ", I " + TextHelper.toString(Keywords.TAINT) + " them if I am not " + TextHelper.revealed + ". If you move the " + TextHelper.toString(Keywords.BOAT) + " onto me, I " + TextHelper.toString(Keywords.REVEAL) + " myself. " + TextHelper.ipretendInPlayInnocent + "."; } }
	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get 
		{
			List<(DescriptionType, string)> l = new List<(DescriptionType, string)>();
			l.Add(( DescriptionType.SPECIAL, "When the " + TextHelper.toString(Keywords.BOAT) + " moves off of a " + TextHelper.toString(Keywords.ROLE) + ", I do not un-" + TextHelper.toString(Keywords.TAINT) + " them." ));
			l.Add(( DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I will not " + TextHelper.toString(Keywords.TAINT) + " any " + TextHelper.toString(Keywords.ROLE) + " but I will still " + TextHelper.toString(Keywords.REVEAL) + " myself." ));
			return l;
		}
	}
	#endregion

	#region generation
	public override RoleGenerationConstraints getGenerationConstraints() 
	{ 
		return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS);
	}
	#endregion

	#region generate disguise
	protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getInnocentDisguise(DisguiseTarget.IN_PLAY); } 
	#endregion

	#region info
	/// <summary>
	/// Info appears only after the disguise has been removed, which happens when the boat lands on
	/// the Chef.
	/// </summary>
	public override bool hasInfo { get { return !disguise.is_some; } }
	protected override string generateDocksInfoString(DocksCaseSnapshot _snap) { return checkTranslation(englishInfo); }
	private string englishInfo() { return "Did you like my soup?"; }
	#endregion

	#region boat
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos )
	{
		// Once revealed, arrested or dead, the Chef does nothing further on boat moves.
		if (!disguise.is_some || arrested || dead) { return _board; }
		// Reveals by clearing the disguise and resetting info, which hasInfo now allows. It
		// returns without calling the base handler.
		if ( _new_pos == board_position ) {
			setDisguise(new Maybe<RoleData>(), false);
			resetInfo();
			return _board;
		}
		// This check comes after the reveal check, so a tainted Chef can still reveal itself but
		// never taints.
		if ( tainted ) { return _board; }// cannot taint anyone if tainted!
		Maybe<RoleData> possible_target = CaseHelper.getRoleAtBoardPosition(_new_pos, _board);
		// Classification is judged by what the role shows, so a role disguised as innocent can be
		// tainted too.
		if ( possible_target.is_some && possible_target.value.getVisualClassification() == RoleClassifications.INNOCENT ) {
			// Read before setTainted, which would change what this reports. A role that was
			// truthful gets its info reset, while a role that was already lying or tainted keeps
			// its current info.
			bool lying_or_tainted = possible_target.value.getIsLyingOrTainted();
			possible_target.value.setTainted(true);
			tainted_roles.addIfNotDuplicate(possible_target.value.getAddress());
			if ( !lying_or_tainted ) { possible_target.value.resetInfo(); }	// may trigger info
		}
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}
	#endregion

	#region truth actions
	public override string getUniqueSaveData() { return StaticHelper.toStringCommaSeperated(tainted_roles); }
	/// <summary>
	/// Lists the tainted addresses on their own line ahead of the base truth text, and only when
	/// there are any.
	/// </summary>
	public override string getTruthString() { return (tainted_roles.Count > 0 ? TextHelper.taintedManyLocalised(tainted_roles)+"\n" : "") + base.getTruthString(); }
	public override bool has_truth_hover_focus { get { return tainted_roles.Count > 0; } }
	public override bool checkEndHoverTruthFocus( CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent ) { return _occupent.is_a && tainted_roles.Contains(_occupent.maybe_a.value.getAddress()); }
	#endregion
}

/// <summary>
/// Taints one non-adjacent innocent at round start and names that role's address once the boat
/// lands on the Gunner. With bad info it taints no one and names a random other address.
/// </summary>
public class Gunner : DocksRoleData
{
	#region variable
	/// <summary>
	/// Set by setForcedTarget. Round start then taints that exact address, skipping the random pick
	/// and the adjacency filter.
	/// </summary>
	private bool forced_target = false;
	/// <summary>
	/// Becomes true the first time the boat lands on the Gunner and is never cleared. It is saved
	/// as "t" or "f".
	/// </summary>
	private bool info_triggered = false;
	/// <summary>
	/// An address, or -1 when no role has been tainted.
	/// </summary>
	private int target = -1;
	#endregion

	#region constructor
	public Gunner(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
	: base (_address, _board_position, _random, _true_self) {}
	public Gunner(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save)
	: base(_save, _info, _disguise, _random, _from_save) 
	{
		try {
			// Save format is "target,flag", for example "7,t". On a parse failure the target
			// becomes -1 and the flag is inferred from whether an info string already exists.
			string[] split = _save.unique_data.Split(',');
			target = int.Parse(split[0]);
			info_triggered = split[1] == "t";
		} catch (Exception e) {
			Debug.LogError(string.Format("Loading Failed! {0}! ({1}) Error: {2}", role, _save.unique_data, e));
			target = -1;
			info_triggered = info_string.is_some;
		}
	}
	#endregion

	#region base data
	public override Roles role { get { return Roles.GUNNER; } }
	#endregion

	#region english
	public override string english_name { get { return "Gunner"; } }
	public override string english_description { get { return "I " + TextHelper.toString(Keywords.TAINT) + " an " + TextHelper.innocentRole + " that is not " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to me. When the " + TextHelper.toString(Keywords.BOAT) + " is moved onto me, I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of the " + TextHelper.toString(Keywords.ROLE) + " I " + TextHelper.tainted + "."; } }
	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get 
		{
			List<(DescriptionType, string)> l = new List<(DescriptionType, string)>();
			l.Add(( DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.TAINT) + " no one and I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of a random " + TextHelper.truthfulRole + "." ));
			return l;
		}
	}
	#endregion

	#region generation
	public override RoleGenerationConstraints getGenerationConstraints() 
	{ 
		return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS, new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.NOT_ADJACENT, DisguiseConstraintType.IGNORE_WHEN_LYING, 1, false, true));
	}
	#endregion

	#region info
	public override bool hasInfo { get { return info_triggered; } }
	protected override string generateDocksInfoString(DocksCaseSnapshot _snap) 
	{
		if (has_bad_info) 
		{
			// Candidates are roles without bad info, excluding the tainted target. For example,
			// with target 4 and truthful roles 2, 4 and 6, the Gunner names 2 or 6 at random.
			List<KeyValuePair<int,RoleData>> rs = _snap.address_occupents.Where((_r) => { return !_r.Value.has_bad_info && _r.Key != target; }).ToList();
			// If no candidate remains, the Gunner reports tainting no one.
			if ( rs.Count == 0 ) { return checkTranslation(loc_no_taint_key, englishNoTaint); }
			return checkTranslationWithData(englishInfo, rs.getRandomElementFromList(random).Key);
		}
		// A truthful Gunner can reach this with no target, for example when round start found no
		// valid innocent.
		if ( target == -1 ) {
			Debug.LogError("Feel like this should not be possible?");
			return checkTranslation(loc_no_taint_key, englishNoTaint);
		}
		return checkTranslationWithData(englishInfo, target);
	}
	private string englishInfo( string _data ) { return "I tainted #" + _data; } 
	private string englishNoTaint() { return "I tainted no one."; }
	#endregion

	#region taint done on roll
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects )
	{
		// A Gunner with bad info never taints, even if a target was forced, though a forced target
		// stays stored.
		if ( has_bad_info || dead ) { return _board; }
		// The forced branch taints by address lookup and returns without calling the base handler.
		if ( forced_target ) { CaseHelper.getRolesInPlay(_board)[target].setTainted(true); return _board; }
		// get valid targets
		List<KeyValuePair<int,RoleData>> innocents = CaseHelper.getRolesInPlay(_board).Where( (_r) => { return _r.Value.getVisualClassification() == RoleClassifications.INNOCENT && !CaseHelper.isAdjacent(_r.Value.getBoardPosition(), board_position); } ).ToList();
		// With no candidates the Gunner logs the problem, returns early and leaves target at -1.
		if (innocents.Count == 0) { Debug.LogError(string.Format("{0} found no targets to taint!!!", role)); return _board; }
		// taint a random one
		RoleData target_role = innocents.getRandomElementFromList(random).Value;
		target_role.setTainted(true);
		// The stored address later drives info, the truth string and hover focus.
		target = target_role.getAddress();
		return base.onRoundStartAction(_board, _payload, _suspects);
	}
	#endregion

	#region boat
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos )
	{
		// Only a boat arriving on the Gunner's own square triggers info, and this happens even
		// while arrested.
		if ( dead || _new_pos != board_position ) { return _board; }
		info_triggered = true;
		return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
	}
	#endregion

	#region setter
	/// <summary>
	/// Must be called before round start to take effect, because onRoundStartAction reads the flag
	/// at that point.
	/// </summary>
	public void setForcedTarget( int _address ) { forced_target = true; target = _address; }
	#endregion

	#region truth actions
	/// <summary>
	/// Adds a "tainted" line only when a target exists.
	/// </summary>
	public override string getTruthString() { return (target == -1 ? "" : TextHelper.taintedOneLocalised(target)+"\n") + base.getTruthString(); }
	public override bool has_truth_hover_focus { get { return target != -1; } }
	public override bool checkEndHoverTruthFocus( CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent ) { return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target; }
	#endregion

	#region save / load
	public override string getUniqueSaveData() { return string.Format("{0},{1}", target, info_triggered ? "t": "f"); }
	private string loc_no_taint_key { get { return string.Format("{0} [info_no]", role); } }
	#endregion
}


/// <summary>
/// Raises the fuel cost of moving the boat while it is alive, unarrested and without bad info, by
/// registering a cost modifier on the boat.
/// </summary>
public class IncompetentHelmsman : DocksRoleData, ISpecialLoad
{
	#region constants
	public const int cost_increase = 1;
	#endregion

	#region constructor
	public IncompetentHelmsman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
	: base (_address, _board_position, _random, _true_self) {}
	public IncompetentHelmsman(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save)
	: base(_save, _info, _disguise, _random, _from_save) {}
	/// <summary>
	/// The modifier is a closure that is not part of this role's empty save string, so it is
	/// registered again when a saved case loads.
	/// </summary>
	public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseLoaded(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
	{ 
		// setup boat move fuel cost
		docks_case.doBoatConstructorAction(( _b ) => { _b.fuel_cost_changes.Add((_boat, _p) => { return has_bad_info || arrested || dead ? 0 : cost_increase; } ); });
		return _board;
	}
	#endregion

	#region base data
	public override Roles role { get { return Roles.INCOMPETENT_HELMSMAN; } }
	#endregion

	#region english
	public override string english_name { get { return "Incompetent Helmsman"; } }
	public override string english_description { get { return "While I am " + TextHelper.toString(Keywords.ALIVE) + " and " + TextHelper.toString(Keywords.UNARRESTED) + ", moving the " + TextHelper.toString(Keywords.BOAT) + " costs " + cost_increase + " additional " + TextHelper.toString(Keywords.FUEL) + "."; } }
	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get 
		{
			List<(DescriptionType, string)> l = new List<(DescriptionType, string)>();
			l.Add(( DescriptionType.SPECIAL, "Any movement done by the " + TextHelper.toString(Keywords.BOAT) + ", regardless of how many " + TextHelper.toString(Keywords.STEPS) + " were travelled, will cost " + cost_increase + " addtional " + TextHelper.toString(Keywords.FUEL) + "." ));
			l.Add(( DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I do not increase the " + TextHelper.toString(Keywords.FUEL) + " cost of moving the " + TextHelper.toString(Keywords.BOAT) + "."));
			return l;
		}
	}
	#endregion

	#region info
	// never produces info
	public override bool hasInfo { get { return false; } }
	#endregion

	#region overrides
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
	{
		// needs to be done on start, just in case we copied someone else who's already set up!
		docks_case.doBoatConstructorAction(( _b ) => { _b.fuel_cost_changes.Add((_boat, _p) => { return has_bad_info || arrested || dead ? 0 : cost_increase; } ); });
		return base.onRoundStartAction(_board, _payload, _suspects);
	}
	public override string getUniqueSaveData() { return ""; }
	#endregion
}
