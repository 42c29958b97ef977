/*
 * Announces the sum of the addresses of every in-play role whose visual alignment is evil, or a
 * wrong sum when the role has bad info. generateInfoString computes the sum and, on a true reading
 * only, stores the contributing addresses in parts. Those addresses drive the end-of-case hover
 * highlight and form the save string, so a loaded instance highlights the same roles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

public class Mathematician : RoleData
{

	/// <summary>
	/// Addresses behind the last true sum. Empty until a true reading is made or when loading
	/// fails, which turns the end hover focus off.
	/// </summary>
	private List<int> parts = new List<int>();

	public Mathematician (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
		: base (_address, _board_position, _random, _true_self)
	{

	}

	public Mathematician (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save)
		: base (_save, _info, _disguise, _random, _from_save)
	{
		// A malformed save is logged and replaced by an empty list, so loading does not throw from
		// here.
		try 
		{
			parts = StaticHelper.fromStringCommaSeperate(_save.unique_data);
		}
		catch (System.Exception e)
		{
			Debug.LogError(string.Format("Loading {0} failed!\nData:{1}\nError:{2}", role, _save.unique_data, e));
			parts = new List<int>();
		}
	}

	public override Roles role => Roles.MATHEMATICIAN;

	public override string english_name => "Mathematician";

	public override string english_description => TextHelper.whenInvestigated + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " the sum of all " + TextHelper.evilRole + " " + TextHelper.asKeyword("addresses", Keywords.ADDRESS) + ".";

	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get
		{
			List<(DescriptionType, string)> parts = new List<(DescriptionType, string)>();
			
			parts.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a sum that is either higher or lower than the true sum."));

			return parts;
		}
	}

	public override bool hasInfo => true;

	public override string generateInfoString(CaseSnapshot _snap)
	{
		List<int> sum_of_parts = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_e => _e.getVisualAlignment() == Alignments.EVIL).Select(_e => _e.getAddress()).ToList();
		// Seed 0 makes an empty list sum to 0.
		int sum = sum_of_parts.Aggregate(0, (_a, _b) => _a += _b);

		if (has_bad_info)
		{
			// The offset is 35% of the sum, capped at 10 and floored at 4: sum 20 gives 7, sum 100
			// gives 10, sum 5 gives 4.
			int max_diff = Mathf.Max(Mathf.Min(10, Mathf.RoundToInt((float)sum * 0.35f)), 4);
			// Next excludes its upper bound, and values at or above the true sum are pushed up
			// one, so the true sum is skipped. For example, sum 20 with offset 7 draws 13..26 and
			// yields 13..19 or 21..27. The lower bound never drops below 1.
			int new_sum = random.Next(Mathf.Max(sum - max_diff, 1), sum + max_diff);
			if (new_sum >= sum)
				new_sum += 1;

			return infoString(new_sum);
		}
		
		// Only true readings replace parts; a false reading leaves the previous list in place.
		parts = sum_of_parts;
		return infoString(sum);
	}

	private string infoString(int _sum)
	{
		return checkTranslationWithReplace(() => getInfoEnglish(_sum.ToString()), () => _sum.ToString());
	}

	private string getInfoEnglish(string _data)
	{
		return "I have calculated the number " + _data + ".";
	}

	public RoleData createAndForceSetInfo(int _sum)
	{
		// Sets the info text directly with no random draw, bypassing generateInfoString, so parts
		// keeps whatever it held.
		info_string = infoString(_sum).maybe();
		return this;
	}

	public override bool has_end_info_hover_focus => parts.Count > 0;

	public override bool checkEndInfoHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
	{
		return _occupent.is_a && parts.Contains(_occupent.maybe_a.value.getAddress());
	}

	protected override Alignments getStartingAlignment ()
	{
		return Alignments.GOOD;
	}

	protected override RoleClassifications getStartingClassification ()
	{
		return RoleClassifications.INNOCENT;
	}

	public override string getUniqueSaveData()
	{
		return StaticHelper.toStringCommaSeperated(parts);
	}
}
