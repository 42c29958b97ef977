/*
 * Announces how many evil-appearing roles have at least one evil-appearing neighbour, found by
 * testing every pair of evil positions for adjacency. With bad info the count is replaced by a
 * different number between 0 and the evil count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;

public class PaperBoy : RoleData
{

	public PaperBoy (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
		: base (_address, _board_position, _random, _true_self)
	{

	}

	public PaperBoy (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save)
		: base (_save, _info, _disguise, _random, _from_save)
	{
	}

	public override Roles role => Roles.PAPER_BOY;

	public override string english_name => "Paper Boy";

	public override string english_description => TextHelper.whenInvestigatedIAnnounce + " how many " + TextHelper.evilRoles + " have at least 1 " + TextHelper.toString(Alignments.EVIL) + " " + TextHelper.toString(Keywords.CA_NEIGHBOURS) + ".";

	public override List<(DescriptionType, string)> english_extra_descriptions 
	{
		get
		{
			List<(DescriptionType, string)> parts = new List<(DescriptionType, string)>();
			
			parts.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random number between 0 and the number of " + TextHelper.toString(Keywords.IN_PLAY) + " " + TextHelper.evilRoles + " that is incorrect."));
			
			return parts;
		}
	}

	public override bool hasInfo => true;

	public override RoleGenerationConstraints getGenerationConstraints()
	{
		return new RoleGenerationConstraints(
			new ClassificationRatioGC(RoleClassifications.UNDERLING, 2, DisguiseConstraintType.NEVER_IGNORE)
		);
	}

	public override string generateInfoString(CaseSnapshot _snap)
	{
		List<Vector2Int> evil_positions = _snap.address_occupents.Where(_r => _r.Value.getVisualAlignment() == Alignments.EVIL).Select(_r => _r.Value.getBoardPosition()).ToList();
		HashSet<int> evil_adjacent_indices = new HashSet<int>();
		// Each adjacent pair adds both indices to a set, so a role with several evil neighbours
		// counts once. For example, evil A next to evil B with C alone gives {0,1}, a count of 2.
		// The count can therefore never be 1.
		for (int i = 0; i < evil_positions.Count - 1; i++)
		{
			for (int j = i + 1; j < evil_positions.Count; j++)
			{
				if (CaseHelper.isAdjacent(evil_positions[i], evil_positions[j]))
				{
					evil_adjacent_indices.Add(i);
					evil_adjacent_indices.Add(j);
				}
			}
		}
		int true_number = evil_adjacent_indices.Count;

		if (!has_bad_info)
			return checkTranslationWithPlural(getInfoEnglish, true_number);
		
		// With fewer than two evil roles the true count is 0, so 1 is always wrong.
		if (evil_positions.Count < 2)
			return checkTranslationWithPlural(getInfoEnglish, 1);
		
		// Draws 0..n-1 and shifts values from 1 upward, giving 0 or 2..n and skipping the
		// impossible 1; n = 3 gives 0, 2 or 3.
		int random_number = random.Next(0, evil_positions.Count); 
		if (random_number >= 1 && evil_positions.Count >= 2)
			random_number++;
		// A draw that hits the true count moves to the next value, wrapping past n to 0. With n =
		// 3, a true count of 2 becomes 3 and a true count of 3 becomes 0.
		if (random_number == true_number)
			random_number = (true_number + 1) % (evil_positions.Count + 1);
		return checkTranslationWithPlural(getInfoEnglish, random_number);
	}

	private string getInfoEnglish(string _data)
	{
		// The {#is/are} and {#/s} markers are left for checkTranslationWithPlural to resolve by
		// the count.
		return "There {#is/are} " + _data + " neighbouring evil role{#/s}.";
	}

	public override string getUniqueSaveData()
	{
		return "";
	}
}
