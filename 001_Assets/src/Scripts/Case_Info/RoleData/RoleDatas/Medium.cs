/*
 * When investigated with true info, unobscures one random obscured in-play role and remembers its
 * address; generateInfoString then names that role, or with bad info a random other in-play role.
 * The announced role is kept in said so the hover focus can highlight visible, investigated,
 * unhidden roles appearing as that role. Both fields use -1 as unset and are saved as
 * "target,role". Investigation must run before info generation for a true reading to have a
 * target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

public class Medium : RoleData
{

	/// <summary>
	/// -1 means no role has been unobscured; generateInfoString treats any value at or below 0 as
	/// no target.
	/// </summary>
	private int unobscured_target = -1;
	/// <summary>
	/// -1 keeps has_hover_focus false until a role is announced.
	/// </summary>
	private Roles said = (Roles)(-1);
	
	public Medium (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
		: base (_address, _board_position, _random, _true_self)
	{
	}

	public Medium (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save)
		: base (_save, _info, _disguise, _random, _from_save)
	{
		// Expects the two comma-separated integers written by getUniqueSaveData. Any parse error
		// or missing part resets both fields to -1.
		try {
			string[] parts = _save.unique_data.Split(',');
			unobscured_target = int.Parse(parts[0]);
			said = (Roles)int.Parse(parts[1]);
		}
		catch (System.Exception e) {
			Debug.LogError(string.Format("Failed to load {0}!\nSave: {1}\nError: {2}", role, _save.unique_data, e));
			unobscured_target = -1;
			said = (Roles)(-1);
		}
	}

	public override Roles role => Roles.MEDIUM;

	public override string english_name => "Medium";

	public override string english_description => TextHelper.whenInvestigated + " I " + TextHelper.unobscure + " a random " + TextHelper.toString(Keywords.ROLE) + " and " + TextHelper.toString(Keywords.ANNOUNCE) + " their identity.";

	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get
		{
			List<(DescriptionType, string)> parts = new List<(DescriptionType, string)>();
			
			parts.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I do not " + TextHelper.unobscure + " any " + TextHelper.toString(Keywords.ROLE) + " and I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random " + TextHelper.inPlayRole + "."));

			return parts;
		}
	}

	public override RoleGenerationConstraints getGenerationConstraints()
	{
		// Two constraints, both tied to the OBSCURES generation marker.
		List<AdvancedGenerationConstraint> cons = new List<AdvancedGenerationConstraint>();
		
		cons.Add(new InPlayRequireRoleGC(
			RoleGenerationMarkers.OBSCURES
			, 1
			, DisguiseConstraintType.IGNORE_WHEN_LYING
			, true
		));
		cons.Add(new LeadRequireGC(
			new List<RoleClassifications>() { RoleClassifications.MEDDLER, RoleClassifications.UNDERLING }
			, RoleGenerationMarkers.OBSCURES
			, 2
			, true
		));
		
		return new RoleGenerationConstraints(cons);
	}

	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction (Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
	{
		// Ignores other roles' investigations. With bad info nothing is unobscured and the base
		// handler is skipped as well.
		if (has_bad_info || _investigated_address != address)
			return _board;
		
		List<RoleData> in_play = CaseHelper.getRolesInPlay(_board).Values.Where(_r => _r.getIsObscured()).ToList();
		
		// With no obscured roles, unobscured_target keeps its old value, so a true reading reports
		// no info while it is still -1.
		if (in_play.Count == 0)
			return _board;
		
		RoleData unobscured = in_play.getRandomElementFromList(random);
		unobscured.setObscured(false);
		// Clears the temporary obscured state too, so the role is not left partly hidden.
		unobscured.clearTempObscured();
		unobscured_target = unobscured.getAddress();
		
		return base.onInvestigationAction (_board, _payload, _investigated_address);
	}

	public override bool hasInfo => true;

	public override string generateInfoString(CaseSnapshot _snap)
	{
		if (has_bad_info)
		{
			// Excludes the unobscured role so a false reading does not name it; the chosen role's
			// address is not stored.
			RoleData rand = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_r => _r.getAddress() != unobscured_target).ToList().getRandomElementFromList(random);
			said = rand.role;
			return checkTranslationWithData(englishInfo, rand.name_coloured);
		}
		else 
		{
			if (unobscured_target <= 0)
				return checkTranslation(loc_no_info_key, englishNoInfo);
			
			// Indexed by address, so the target must still be in play.
			RoleData real = CaseHelper.getRolesInPlay(_snap.board)[unobscured_target];
			said = real.role;
			return checkTranslationWithData(englishInfo, real.name_coloured);
		}
	}

	private string englishInfo(string _data)
	{
		return "I've spoken to a " + _data + ".";
	}

	private string englishNoInfo()
	{
		return "I found no soul to speak to.";
	}

	/// <summary>
	/// Enum values at or below 0 never produce a highlight.
	/// </summary>
	public override bool has_hover_focus => said > 0;

	public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		// Highlights only roles a player could currently see as the announced role.
		return _occupent.is_a 
				&& !_occupent.maybe_a.value.getIsObscured() 
				&& _occupent.maybe_a.value.getIsInvestigated()
				&& !_occupent.maybe_a.value.getIsHidden()
				&& _occupent.maybe_a.value.getVisualAppearance() == said;
	}

	public override string getUniqueSaveData()
	{
		return string.Format("{0},{1}", unobscured_target, (int)said);
	}

	private string loc_no_info_key => string.Format("{0} [info_no]", role);
}
