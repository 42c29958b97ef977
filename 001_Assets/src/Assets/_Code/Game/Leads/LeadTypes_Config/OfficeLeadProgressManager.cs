/*
 * Builds the office region's leads and picks which event choices are offered between cases.
 * createRegionLeads calls createLead once per wanted lead and passes in the prime suspect sets
 * already chosen, so later leads roll a different set; createQuickCase reuses createLead for a
 * one-off case. tryGetWantedChoices checks fixed milestones first (board growth, public unrest,
 * the second-to-last case). Otherwise it picks a weighted builder list by case number, tier and
 * game difficulty. The get...Choice helpers roll the same Random to choose between lists, and
 * getBackupEventChoices covers leads that are not OfficeLead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;

namespace Leads
{
	public class OfficeLeadProgressionManager : LeadProgressionManager
	{
		public OfficeLeadProgressionManager(RegionsSO _regions_data, in int _tier) : base(_regions_data[Regions.OFFICE], _tier) { }

		/// <summary>
		/// With _wanted 3 and _force_new true, lead 0 is random, lead 1 uses tryGetRandomNewSet's
		/// set if it returns one, and lead 2 is random but must differ from both earlier prime
		/// sets.
		/// </summary>
		public override List<Lead> createRegionLeads(Random _rng, bool _force_new, int _wanted = 3)
		{
			List<Lead> out_leads = new List<Lead>();
			List<RoleSetInfoStruct> used_primes = new List<RoleSetInfoStruct>();

      //Create Clock Leads
			for (int i = 0; i < _wanted; i++)
			{
				// An empty Maybe tells createLead to roll the prime set itself; a forced set skips
				// the duplicate check entirely.
				Lead l = createLead(_rng, used_primes, i == 1 && _force_new ? tryGetRandomNewSet(_rng) : new Maybe<RoleSetInfoStruct>());
				// Each prime set is recorded so createLead can reject it for the leads that
				// follow.
				used_primes.Add(l.prime_suspect_set);
				out_leads.Add(l);
			}

			return out_leads;
		}

		private Lead createLead(Random _rng, List<RoleSetInfoStruct> _other_primes, in Maybe<RoleSetInfoStruct> _forced_prime)
		{
			RoleSetInfoStruct prime_suspects;
			if (_forced_prime.is_some) prime_suspects = _forced_prime.value;
			else
			{
				prime_suspects = new RoleSetInfoStruct(region_data.getTierSets(tier, true, false).getRandomElementFromList(_rng));
				// A candidate is rerolled while some earlier set has the same role count and all
				// of its roles appear in the candidate. This loop only ends once the tier offers a
				// set not yet used.
				while (_other_primes.Any(_p => _p.set_roles.Count == prime_suspects.set_roles.Count && _p.set_roles.All(_sr => prime_suspects.set_roles.Contains(_sr))))
					prime_suspects = new RoleSetInfoStruct(region_data.getTierSets(tier, true, false).getRandomElementFromList(_rng));
			}

			List<Roles> available_roles = region_data.createAvailableRoles(tier, _rng, prime_suspects.set_roles);
			// getLeadDifficulty is applied twice: first to the tier alone, then to that result
			// together with the Random.
			MinMaxFloat difficulty = getLeadDifficulty(getLeadDifficulty(tier), _rng);
			int length = getLeadLengthPossibleRange(tier).get(_rng);
			Vector2Int board_size = getStartingBoardSize(tier);
			// Syndicate leads are shorter, always 4x4, and harder. A rolled length of 9 becomes 6,
			// and 7 becomes 5 because of the floor. A range of (0.3, 0.6) is raised to (0.4, 0.8).
			if(is_syndicate_lead)
			{
				length = Mathf.Max(length - 3, 5);
				board_size = new Vector2Int(4, 4);
				difficulty.min = Mathf.Max(difficulty.min, 0.4f);
				difficulty.max = Mathf.Max(difficulty.max, 0.8f);
			}

      return new OfficeLead(available_roles, board_size, difficulty, length, prime_suspects);
		}

		public override Case createQuickCase(Random _rng)
		{
			// Builds a throwaway lead with no earlier primes and no forced set, only to draw one
			// random case from it.
			return createLead(_rng, new List<RoleSetInfoStruct>(), new Maybe<RoleSetInfoStruct>()).createRandomCase(_rng);
		}

    /// <summary>
    /// Checks run in priority order, and the first match wins. Non-office leads fall back to the
    /// backup list; board growth happens only while the board is 3 wide. Public unrest is offered
    /// only if no PUBLIC_UNREST quirk clue exists yet.
    /// </summary>
    protected override List<LeadEvent> tryGetWantedChoices(Lead _lead, Random _rng)
		{
			if (!(_lead is OfficeLead ol))
			{
				Debug.LogError($"OfficeLeadProgressionManager cannot get wanted choices for a {_lead.case_type} lead! Can only do office lead!");
				return getBackupEventChoices(_lead, _rng);
			}
			if (_lead.current_case == getSizeIncreaseProgress(tier) && _lead.current_board_size.x == 3) return getBoardSizeIncrease(_lead, _rng);
			// getPublicUnrestProgress returns -1 when no unrest case applies, such as on EASY.
			if (_lead.current_case == getPublicUnrestProgress(tier, _lead.max_case) && !_lead.clues.Any(_c => _c is QuirkClue qc && qc.quirk_in_focus == CaseQuirks.PUBLIC_UNREST))
				return getEventChoicesFromWeightedList(new List<(LeadEventBuilderData, int)> { (new LeadEventBuilderData(LeadEventType.PUBLIC_UNREST), 100) }, _lead, _rng);

			// On the second-to-last case, syndicate leads grow the board instead of getting the
			// traitor choice.
			if (_lead.current_case == _lead.max_case - 1)
			{
				if (is_syndicate_lead) return getBoardSizeIncrease(_lead, _rng);
				return getTraitorChoice(_lead, _rng);
			}

			bool challenge = GameHandler.MetaData.difficulty == GameMetaData.Difficulty.CHALLENGE;

			if (_lead.current_case > 5 && _lead.current_case == _lead.max_case - 2)
			{ 
				// Only reached when the lead is long enough that max_case - 2 is past case 5. At
				// tier 3 there is a 30% chance of the complex positive list.
				return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 10 * tier, challenge), _lead, _rng);
			}

			switch (_lead.current_case)
			{
				//PROGRESS EVENTS
				//1-2 : Easy pos - easy neg - mid
				//3-4 : Mid pos - (challenge)Neg : (default)Mixed(low)
				//5-6 : Mixed (1) - (4+ or 6+)Easy - (1-4 and challenge)Hard : (default)Mixed (2)
				//7-9 : Mid easy (1-2 : mid else) - (hard tier 3+) - (3+)Mid pos
				//10+ : Rotate negative - chaotic(easy trade off) - (tier odds) Mixed (3-4)
				case 1:
					if (challenge && tier > 4) return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 5 * tier), _lead, _rng);
					return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 5 * tier, challenge), _lead, _rng);
				case 2:
					return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 45 + 6 * tier, challenge), _lead, _rng);
				case 3:
					return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 50), _lead, _rng);
				case 4:
					List<LeadEvent> pos = new List<LeadEvent>();
					// The reputation gain is the gap to ClockCase.max_reputation, at least 1 and
					// capped at 3 (2 above tier 4). A gap of 4 at tier 6 gives 2; a gap of 0 still
					// gives 1.
					pos.Add(new ReputationGainEvent(_rng, _lead, true, Mathf.Min(Mathf.Max(1, ClockCase.max_reputation - ol.reputation), tier > 4 ? 2 : 3)));
					pos.Add(new AddSingleRandomRoleEvent(_lead, new List<LeadEvent>(), _rng, true, new List<ClueTypes> { ClueTypes.ROLE_IN_PLAY }, default(RoleClassifications)));
					pos.Add(new AddSingleRandomQuirkEvent(_rng, _lead, new List<LeadEvent>(), region_data.getAvailableQuirks(tier), _q => CaseQuirkHelper.isGoodQuirk(_q), true));
					pos.Add(new AddSingleRandomRoleEvent(_lead, new List<LeadEvent>(), _rng, true, new List<ClueTypes> { ClueTypes.ROLE_NOT_IN_PLAY }, RoleClassifications.UNDERLING));
					pos.Add(new AddSingleRandomRoleWithAbilityEvent(_rng, _lead, new List<LeadEvent>(), true));
					pos.Add(new RemoveRandomClueEvent(_rng, _lead, new List<LeadEvent>(), true));
					// Invalid events are dropped before the removeAllAfterIndex(3) trim, so the
					// order of the adds decides which events survive.
					return pos.Where(_e => _e.isValidForCurrentLead(_lead)).ToList().removeAllAfterIndex(3);
				case 5:
					return getEventChoicesFromWeightedList(negativeRoleOrQuirkChoiceComplexWithExtraCase(), _lead, _rng);
				case 6:
					if (tier < 3 && !challenge) return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 20 + tier * 7, challenge), _lead, _rng);
					return getEventChoicesFromWeightedList(getRandomMidChoice(_rng, 50), _lead, _rng);
				case 7:
					return getEventChoicesFromWeightedList((tier < 3 && !challenge) ? getRandomMidChoice(_rng, 30) : negativeQuirkChoice(), _lead, _rng);
				case 8:
					return getEventChoicesFromWeightedList(neutralChaoticChoice(), _lead, _rng);
				// Catches every case number not handled above and cycles by remainder. Case 9 is
				// negative, 10 chaotic, 11 mixed, 12 negative again.
				default:
					if(_lead.current_case % 3 == 0) return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 50), _lead, _rng);
					if(_lead.current_case % 3 == 1) return getEventChoicesFromWeightedList(neutralChaoticChoice(), _lead, _rng);
					return getEventChoicesFromWeightedList(getRandomChoice(_rng, 50, 35, challenge), _lead, _rng);
			}
		}

		/// <summary>
		/// val is 0..99. With negative 50 and mid 35, values 0-34 pick mid (35%), 35-84 negative
		/// (50%), and 85-99 positive (15%).
		/// </summary>
		protected List<(LeadEventBuilderData _event, int _odd)> getRandomChoice(Random _rng, int _negative_odds, int _mid_odds, bool _is_challenge)
		{
			int val = _rng.Next(0, 100);
			if (val < _mid_odds) return getRandomMidChoice(_rng);
			if (val < (_negative_odds + _mid_odds)) return getRandomNegativeChoice(_rng);
			return getRandomPositiveChoice(_rng, 50, _is_challenge);
    }

		/// <summary>
		/// _odds is the percent chance of the complex list (getPositiveChoice2). Odds of 100 or
		/// more always pick it.
		/// </summary>
		protected List<(LeadEventBuilderData _event, int _odd)> getRandomPositiveChoice(Random _rng, int _odds, bool _challenge)
		{
			if (_rng.Next(0, 100) >= _odds) return getPositiveChoice1(_challenge);
			return getPositiveChoice2(_challenge);
		}

		/// <summary>
		/// _odds is the percent chance of neutralRoleAndManipChoice; otherwise the plain
		/// manipulation list is used.
		/// </summary>
		protected List<(LeadEventBuilderData _event, int _odd)> getRandomMidChoice(Random _rng, in int _odds = 50)
		{
			if (_rng.Next(0, 100) >= _odds) return manipulationChoice();
			return neutralRoleAndManipChoice();
		}

		/// <summary>
		/// _odds is the percent chance of negativeQuirkChoice; otherwise the role-or-quirk list is
		/// used.
		/// </summary>
		protected List<(LeadEventBuilderData _event, int _odd)> getRandomNegativeChoice(Random _rng, int _odds = 50)
		{
			if (_rng.Next(0, 100) >= _odds) return negativeRoleOrQuirkChoice();
			return negativeQuirkChoice();
		}

		protected List<(LeadEventBuilderData _event, int _odd)> getPositiveChoice1(in bool _challenge)
		{
			// The reputation gain weight falls with tier and shifts with difficulty. At tier 4 it
			// is 1080 on DEFAULT, 1230 on EASY and 980 on CHALLENGE. Choice2 adds 100 to each.
			return positiveRoleOrQuirkChoice().add((new LeadEventBuilderData(LeadEventType.REPUTATION_GAIN, tier > 5 || _challenge ? "7,4" : "6,3,1"), 1100 - (tier * 5) + getRepGainOddsDiffFromDifficulty()), 1);
		}

		protected List<(LeadEventBuilderData _event, int _odd)> getPositiveChoice2(in bool _challenge)
		{
			return positiveRoleOrQuirkChoiceComplex().add((new LeadEventBuilderData(LeadEventType.REPUTATION_GAIN, tier > 5 || _challenge ? "7,4" : "6,3,1"), 1200 - (tier * 5) + getRepGainOddsDiffFromDifficulty()), 1);
		}

		/// <summary>
		/// Added to the reputation gain weights in getPositiveChoice1 and getPositiveChoice2,
		/// making reputation gain more likely on EASY and less likely on CHALLENGE.
		/// </summary>
		private int getRepGainOddsDiffFromDifficulty()
		{
			switch(GameHandler.MetaData.difficulty)
			{
				case GameMetaData.Difficulty.EASY: return 150;
				case GameMetaData.Difficulty.DEFAULT: return 0;
				case GameMetaData.Difficulty.CHALLENGE: return -100;
				default: return 0;
			}
		}

		protected override List<LeadEvent> getBackupEventChoices(Lead _lead, Random _rng)
		{
			// Weights move with tier. At tier 5 the role clue is 1160, quirk 850, quirk (true) 250
			// and reputation 720, while the last four weights are fixed.
			List<(LeadEventBuilderData _event, int _odds)> backup_event_options = new List<(LeadEventBuilderData, int)> {

				(new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING)), 1200 - 8 * tier),
				(new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, false)), 800 + 10 * tier),
				(new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, true)), 200 + 10 * tier),
				(new LeadEventBuilderData(LeadEventType.REPUTATION_GAIN, tier > 5 ? "7,3" : "6,4"), 750 - 6 * tier),
				(new LeadEventBuilderData(LeadEventType.REPLACE_QUIRK_CLUE), 700),
				(new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 600),
				(new LeadEventBuilderData(LeadEventType.REPLACE_MULTI_ROLE_CLUES), 500),
				(new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 400)
			};

			return getEventChoicesFromWeightedList(backup_event_options, _lead, _rng);
		}

		/// <summary>
		/// The result is the case index at which unrest is forced, or -1 for none. EASY never
		/// forces it, CHALLENGE starts at tier 5, and DEFAULT starts at tier 7.
		/// </summary>
		private static int getPublicUnrestProgress(in int _tier, in int _max_cases)
		{
			if (GameHandler.MetaData.difficulty == GameMetaData.Difficulty.EASY) return -1;
			if (GameHandler.MetaData.difficulty == GameMetaData.Difficulty.CHALLENGE) return getChallengePublicUnrestProgress(_tier, _max_cases);
			return getDefaultPublicUnrestProgress(_tier, _max_cases);
		}

		private static int getDefaultPublicUnrestProgress(in int _tier, in int _max_cases)
		{
			switch (_tier)
			{
				case 7: return _max_cases - 3;
				case 8: return _max_cases - 3;
				case 9: return _max_cases - 4;
				default: return -1;
			}
		}

		/// <summary>
		/// Higher tiers trigger unrest earlier. At tier 8 with 12 cases it triggers at case 7; at
		/// tier 9 it triggers at case 6.
		/// </summary>
		private static int getChallengePublicUnrestProgress(in int _tier, in int _max_cases)
		{
			switch (_tier)
			{
				case 5: return _max_cases - 3;
				case 6: return _max_cases - 3;
				case 7: return _max_cases - 4;
				case 8: return _max_cases - 5;
				case 9: return _max_cases - 6;
				default: return -1;
			}
		}

    public override Regions region => Regions.OFFICE;
	}
}
