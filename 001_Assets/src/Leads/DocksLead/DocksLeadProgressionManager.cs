/*
 * Builds docks-region leads and picks the events offered between their cases. createRegionLeads
 * calls createLead once per wanted lead and passes along the prime-suspect sets already chosen, so
 * each later lead rerolls until its set differs. createLead derives roles, difficulty, arrest
 * target and board size from the tier, then raises them for syndicate leads. tryGetWantedChoices
 * first checks board growth and the traitor trigger, then branches on the current case number to a
 * weighted event list. The static helpers read GameHandler.MetaData.difficulty on every call, so
 * their results follow the setting at call time.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Leads
{
    public class DocksLeadProgressionManager : LeadProgressionManager
    {
        public override Regions region => Regions.DOCKS;

        public DocksLeadProgressionManager(RegionsSO _region_data, int _tier) : base(_region_data[Regions.DOCKS], _tier)
        { }

        public override List<Lead> createRegionLeads(System.Random _rng, bool _force_new, int _wanted = 3)
        {
            List<Lead> leads = new List<Lead>();

            List<RoleSetInfoStruct> primes = new List<RoleSetInfoStruct>();

            for (int i = 0; i < _wanted; i++)
            {
                // Only the first lead can be forced to a new set; every other lead, and the first
                // when tryGetRandomNewSet yields nothing, gets an empty Maybe and is picked at
                // random in createLead.
                Maybe<RoleSetInfoStruct> random = _force_new && i == 0 ? tryGetRandomNewSet(_rng) : new Maybe<RoleSetInfoStruct>();
                Lead create_lead = createLead(_rng, primes, random);
                // Recording each prime set here is what makes the reroll loop in createLead avoid
                // repeating it in later leads of this batch.
                primes.Add(create_lead.prime_suspect_set);
                leads.Add(create_lead);
            }

            return leads;
        }

        private Lead createLead(System.Random _rng, List<RoleSetInfoStruct> _other_primes, Maybe<RoleSetInfoStruct> _forced_prime)
        {
            RoleSetInfoStruct prime_suspects;

            if (_forced_prime.is_some)
                prime_suspects = _forced_prime.value;
            else
            {
                prime_suspects = new RoleSetInfoStruct(region_data.getTierSets(tier, true, false).getRandomElementFromList(_rng));
                // Two sets count as equal when they have the same size and every role of the
                // earlier set appears in the new one, so order is ignored. This needs the tier to
                // offer more distinct sets than _other_primes holds. A forced prime skips this
                // check.
                while (_other_primes.Any(_p => _p.set_roles.Count == prime_suspects.set_roles.Count && _p.set_roles.All(_sr => prime_suspects.set_roles.Contains(_sr))))
                    prime_suspects = new RoleSetInfoStruct(region_data.getTierSets(tier, true, false).getRandomElementFromList(_rng));
            }

            List<Roles> available_roles = region_data.createAvailableRoles(tier, _rng, prime_suspects.set_roles);

            MinMaxFloat diff = getLeadDifficulty(getLeadDifficulty(tier), _rng);
            int needed_arrests = getNeededArrestsPossibleRange(tier).get(_rng);
            Vector2Int starting_board_size = getStartingBoardSize(tier);

            if (is_syndicate_lead)
            {
                // Syndicate arrests drop by 6 but never below 10: a roll of 17 gives 11, a roll of
                // 14 gives 10. Mathf.Max on the difficulty bounds only raises them, to at least
                // 0.4 and 0.8.
                needed_arrests = Mathf.Max(needed_arrests - 6, 10);
                starting_board_size = new Vector2Int(4, 4);
                diff.min = Mathf.Max(diff.min, 0.4f);
                diff.max = Mathf.Max(diff.max, 0.8f);
            }

            return new DocksLead(available_roles, starting_board_size, diff, needed_arrests, prime_suspects);
        }

        public override Case createQuickCase(System.Random _rng)
        {
            // Builds a throwaway lead with no sets to avoid and nothing forced, and returns one
            // random case from it.
            return createLead(_rng, new List<RoleSetInfoStruct>(), new Maybe<RoleSetInfoStruct>()).createRandomCase(_rng);
        }

        protected override List<LeadEvent> tryGetWantedChoices(Lead _lead, System.Random _rng)
        {
            DocksLead docks_lead = _lead as DocksLead;
            // A lead of another type cannot use the docks-specific fields below, so the generic
            // backup list is offered instead.
            if (docks_lead == null)
            {
                Debug.LogError($"DocksLeadProgressionManager cannot get wanted choices for a {_lead.case_type} lead! Can only do docks lead!");
                return getBackupEventChoices(_lead, _rng);
            }

            // The comparison is strict. On normal difficulty at tier 1 the threshold is 5, so
            // growth is offered from the 6th arrest while the board is still 3 wide.
            if (docks_lead.current_board_size.x == 3 && docks_lead.evil_arrested > getSizeIncreaseArrestProgress(tier))
                return getBoardSizeIncrease(_lead, _rng);

            // True only on CHALLENGE difficulty. It switches cases 1, 6 and 7 to harsher lists.
            bool _not_randomizer = GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.CHALLENGE;
            // The traitor choice fires once arrests come within 4 plus the extra count of the
            // target, and the lead holds no traitor role clue except ROLE_NOT_IN_PLAY ones.
            // Example: target 15 on CHALLENGE at tier 7 (extra 1) fires from 10 arrests.
            if (docks_lead.evil_arrested >= docks_lead.needed_arrested - 4 - getExtraTraitorArrests(tier) && !docks_lead.clues.Any(_c => _c is RoleClue _rc && CaseHelper.getClassificationFromRoleType(_rc.role_in_focus) == RoleClassifications.TRAITOR && _rc.clue_type != ClueTypes.ROLE_NOT_IN_PLAY))
            {
                if (is_syndicate_lead)
                {
                    // Syndicate leads get board growth instead of the traitor choice until the
                    // board is 5 wide.
                    if (_lead.current_board_size.x < 5)
                        return getBoardSizeIncrease(_lead, _rng);
                }
                return getTraitorChoice(_lead, _rng);
            }

            switch (_lead.current_case)
            {
                case 1:
                    if (_not_randomizer && tier > 4)
                        return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, tier * 5), _lead, _rng);
                    else
                        return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, tier * 5), _lead, _rng);
                case 2:
                    return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 45 + tier * 6), _lead, _rng);
                case 3:
                    return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 50), _lead, _rng);
                case 4:
                    List<LeadEvent> case4 = new List<LeadEvent>();
                    // The gain is at least 1 even when reputation is already at max. It is
                    // otherwise capped at 3 up to tier 4 and at 2 above.
                    case4.Add(new ReputationGainEvent(_rng, _lead, true, Mathf.Min(Mathf.Max(1, DocksCase.max_reputation - docks_lead.reputation), tier > 4 ? 2 : 3)));
                    case4.Add(new AddSingleRandomRoleEvent(_lead, new List<LeadEvent>(), _rng, true, new List<ClueTypes> { ClueTypes.ROLE_IN_PLAY }, new RoleClassifications[1]));
                    case4.Add(new AddSingleRandomQuirkEvent(_rng, _lead, new List<LeadEvent>(), region_data.getAvailableQuirks(tier), (_q) => CaseQuirkHelper.isGoodQuirk(_q), true));
                    case4.Add(new AddSingleRandomRoleEvent(_lead, new List<LeadEvent>(), _rng, true, new List<ClueTypes> { ClueTypes.ROLE_NOT_IN_PLAY }, new RoleClassifications[] { RoleClassifications.UNDERLING }));
                    case4.Add(new AddSingleRandomRoleWithAbilityEvent(_rng, _lead, new List<LeadEvent>(), true));
                    case4.Add(new RemoveRandomClueEvent(_rng, _lead, new List<LeadEvent>(), true));

                    // Invalid events are filtered out before trimming with removeAllAfterIndex(3),
                    // so later events can take the place of dropped ones.
                    return case4.Where(_e => _e.isValidForCurrentLead(_lead)).ToList().removeAllAfterIndex(3);
                case 5:
                    return getEventChoicesFromWeightedList(negativeRoleOrQuirkChoiceComplexWithExtraCase(), _lead, _rng);
                case 6:
                    if (tier < 3 && !_not_randomizer)
                        return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 20 + tier * 7), _lead, _rng);
                    else
                        return getEventChoicesFromWeightedList(getRandomMidChoice(_rng, 50), _lead, _rng);
                case 7:
                    return getEventChoicesFromWeightedList(tier < 3 && !_not_randomizer ? getRandomMidChoice(_rng, 30) : negativeQuirkChoice(), _lead, _rng);
                case 8:
                    return getEventChoicesFromWeightedList(neutralChaoticChoice(), _lead, _rng);
                // From case 9 the pattern cycles: cases 9 and 12 are negative, 10 and 13
                // neutral-chaotic, and 11 and 14 mixed.
                default:
                    if (_lead.current_case % 3 == 0)
                        return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 50), _lead, _rng);
                    else if (_lead.current_case % 3 == 1)
                        return getEventChoicesFromWeightedList(neutralChaoticChoice(), _lead, _rng);
                    else
                        return getEventChoicesFromWeightedList(getRandomChoice(_rng, 50, 35), _lead, _rng);
            }
        }

        protected List<(LeadEventBuilderData, int)> getRandomChoice(System.Random _rng, int _negative_odds, int _mid_odds)
        {
            // One roll in 0–99 is split into bands. With (50, 35): 0–34 gives mid, 35–84 negative,
            // and 85–99 positive.
            int rand = _rng.Next(0, 100);
            if (rand < _mid_odds)
                return getRandomMidChoice(_rng, 50);
            else if (rand < _negative_odds + _mid_odds)
                return getRandomNegativeChoice(_rng, 50);
            else
                return getRandomPositiveChoice(_rng, 50);
        }

        protected List<(LeadEventBuilderData, int)> getRandomPositiveChoice(System.Random _rng, int _odds)
        {
            // A roll at or above _odds gives list 1, so _odds is the percent chance of the complex
            // list. For case 2 at tier 3, 45 + 18 = 63%.
            if (_rng.Next(0, 100) >= _odds)
                return getPositiveChoice1();
            else
                return getPositiveChoice2();
        }

        protected List<(LeadEventBuilderData, int)> getRandomMidChoice(System.Random _rng, int _odds)
        {
            // Same rule as the positive pick: _odds is the percent chance of the neutral
            // role-and-manipulation list.
            if (_rng.Next(0, 100) >= _odds)
                return manipulationChoice();
            else
                return neutralRoleAndManipChoice();
        }

        protected List<(LeadEventBuilderData, int)> getRandomNegativeChoice(System.Random _rng, int _odds)
        {
            // _odds is the percent chance of the quirk-only negative list; otherwise the
            // role-or-quirk list is returned.
            if (_rng.Next(0, 100) >= _odds)
                return negativeRoleOrQuirkChoice();
            else
                return negativeQuirkChoice();
        }

        protected List<(LeadEventBuilderData, int)> getPositiveChoice1()
        {
            // Appends a reputation-gain entry whose weight falls by 10 per tier, for example 820
            // at tier 3. The argument string switches above tier 5.
            return positiveRoleOrQuirkChoice().add((new LeadEventBuilderData(LeadEventType.REPUTATION_GAIN, tier > 5 ? "7,4" : "6,3,1"), 850 - (tier * 10)));
        }

        protected List<(LeadEventBuilderData, int)> getPositiveChoice2()
        {
            // Same reputation entry as getPositiveChoice1 but weighted 100 lower, for example 720
            // at tier 3.
            return positiveRoleOrQuirkChoiceComplex().add((new LeadEventBuilderData(LeadEventType.REPUTATION_GAIN, tier > 5 ? "7,4" : "6,3,1"), 750 - (tier * 10)));
        }

        protected override List<LeadEvent> getBackupEventChoices(Lead _lead, System.Random _rng)
        {
            // Fixed list used for non-docks leads. The weights total 4900 and do not depend on
            // tier or difficulty.
            List<(LeadEventBuilderData, int)> backups = new List<(LeadEventBuilderData, int)>();

            //1200
            backups.Add((new LeadEventBuilderData(new RoleClueEventData(false, RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING)), 1200));
            //800
            backups.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, false)), 800));
            //200
            backups.Add((new LeadEventBuilderData(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, true)), 200));
            //700
            backups.Add((new LeadEventBuilderData(LeadEventType.REPLACE_QUIRK_CLUE), 700));
            //600
            backups.Add((new LeadEventBuilderData(LeadEventType.INVERT_RANDOM_ROLE_CLUE), 600));
            //500
            backups.Add((new LeadEventBuilderData(LeadEventType.REPLACE_MULTI_ROLE_CLUES), 500));

            //500
            backups.Add((new LeadEventBuilderData(LeadEventType.REPUTATION_GAIN, "8,6,1"), 500));

            //400
            backups.Add((new LeadEventBuilderData(LeadEventType.REMOVE_RANDOM_CLUE), 400));

            return getEventChoicesFromWeightedList(backups, _lead, _rng);
        }

        /// <summary>
        /// The base range for the tier is shifted by difficulty: EASY subtracts (1, 2) and
        /// CHALLENGE adds (2, 1). Other difficulties keep the base range.
        /// </summary>
        static MinMaxInt getNeededArrestsPossibleRange(int _tier)
        {
            MinMaxInt base_ret = getBaseNeededArrestsPossibleRange(_tier);
            switch (GameHandler.MetaData.difficulty)
            {
                case Save.GameMetaData.Difficulty.EASY:
                    base_ret -= new MinMaxInt(1, 2);
                    break;
                case Save.GameMetaData.Difficulty.CHALLENGE:
                    base_ret += new MinMaxInt(2, 1);
                    break;
            }

            return base_ret;
        }

        /// <summary>
        /// Covers tiers 1–9, with both bounds rising roughly one per tier. Tier 0, negative tiers
        /// or tiers above 9 fall back to the tier 1 range.
        /// </summary>
        static MinMaxInt getBaseNeededArrestsPossibleRange(int _tier)
        {
            switch (_tier)
            {
                case 1:
                    return new MinMaxInt(12, 15);
                case 2:
                    return new MinMaxInt(13, 15);
                case 3:
                    return new MinMaxInt(14, 16);
                case 4:
                    return new MinMaxInt(14, 17);
                case 5:
                    return new MinMaxInt(15, 18);
                case 6:
                    return new MinMaxInt(16, 19);
                case 7:
                    return new MinMaxInt(17, 20);
                case 8:
                    return new MinMaxInt(18, 20);
                case 9:
                    return new MinMaxInt(19, 21);
                default:
                    return getBaseNeededArrestsPossibleRange(1);
            }
        }

        /// <summary>
        /// On EASY the threshold is 8 minus tier, floored at 3: tier 1 gives 7 and tier 5 gives 3.
        /// CHALLENGE is always 3. Other difficulties give 5 below tier 2, otherwise 3.
        /// </summary>
        static int getSizeIncreaseArrestProgress(int _tier)
        {
            return GameHandler.MetaData.difficulty switch
            {
                Save.GameMetaData.Difficulty.EASY => Mathf.Max(8 - _tier, 3),
                Save.GameMetaData.Difficulty.CHALLENGE => 3,
                _ => _tier < 2 ? 5 : 3
            };
        }

        /// <summary>
        /// Non-zero only on CHALLENGE: tiers 4–7 add 1, tier 8 adds 2 and tier 9 adds 3.
        /// </summary>
        static int getExtraTraitorArrests(int _tier)
        {
            if (GameHandler.MetaData.difficulty != Save.GameMetaData.Difficulty.CHALLENGE)
                return 0;

            if (_tier >= 4)
            {
                if (_tier >= 7)
                    return _tier - 6;

                return 1;
            }

            return 0;
        }
    }
}
