/*
 * Builds casino leads and picks the events offered between their cases. createRegionLeads makes
 * several leads with distinct prime suspect sets, and createLead turns tier, syndicate status and
 * game difficulty into board size, length, difficulty range and starting chips. tryWantedChoices
 * looks at the lead's case index and chip count to choose a weighted event list. Low chip totals
 * get topped up through getEventCheckForChips. The chip thresholds and gain ranges come from
 * getMaxChipsFromDiff and getMinMaxChipsGainFromDiff, and both depend on the global difficulty
 * setting.
 */
using System;
using UnityEngine;

using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using GaldeRex.Generic;

using Random = System.Random;

using System.Collections.Generic;
using System.Linq;
using Nodes.Logic;




namespace Leads
{
public class CasinoLeadProgressionManager : LeadProgressionManager
{
    public CasinoLeadProgressionManager(RegionsSO _region_data, int _tier) : base(_region_data[Regions.CASINO], _tier) { }
    public override Regions region => Regions.CASINO;

    /// <summary>
    /// Only the first lead may take a forced new prime set, and only when _force_new is set. Every
    /// lead's prime set is recorded so that later leads avoid repeating it.
    /// </summary>
    public override List<Lead> createRegionLeads(Random _rng, bool _force_new, int _wanted = 3)
    {
        List<Lead> leads = [];
        List<RoleSetInfoStruct> existing_primes = [];

        for (int i=0; i < _wanted; ++i) {
            Lead lead = createLead(_rng, existing_primes, i == 0 && _force_new ? tryGetRandomNewSet(_rng) : new Maybe<RoleSetInfoStruct>());
            
            existing_primes.Add(lead.prime_suspect_set);
            leads.Add(lead);
        }
        return leads;
    }

    private Lead createLead(Random _rng, List<RoleSetInfoStruct> _other_primes, Maybe<RoleSetInfoStruct> _forced_prime)
    {
        RoleSetInfoStruct prime_suspects;
        if (_forced_prime.is_some) {
            prime_suspects = _forced_prime.value;
        } else {
            prime_suspects = new RoleSetInfoStruct(region_data.getTierSets(tier, true,
                                                                     _include_non_prime_sets: false).getRandomElementFromList(_rng));

            // Rerolls while an earlier lead already has a prime set with the same role count whose
            // roles are all in this one, which means the same set of roles.
            while (_other_primes.Any(_p => _p.set_roles.Count == prime_suspects.set_roles.Count && _p.set_roles.All(_sr => prime_suspects.set_roles.Contains(_sr)))) {
                prime_suspects = new RoleSetInfoStruct(region_data.getTierSets(tier, true,
                                                            _include_non_prime_sets: false).getRandomElementFromList(_rng));
            }
        }

        List<Roles> available_roles = region_data.createAvailableRoles(tier, _rng, prime_suspects.set_roles);

        MinMaxFloat lead_difficulty = getLeadDifficulty(getLeadDifficulty(tier), _rng, 0.06f);
        int lead_length = getLeadLengthPossibleRange(tier).get(_rng);
        Vector2Int board_size = getStartingBoardSize(tier);

        int start_chips = CasinoLead.starting_chips;

        // Syndicate leads are shorter but never below 5 cases, start at 4x4, and have difficulty
        // raised to at least 0.4 to 0.8. For example, a rolled length of 7 becomes 5.
        if (is_syndicate_lead) {
            lead_length = Mathf.Max(lead_length - 3, 5);
            board_size = new Vector2Int(4, 4);
            lead_difficulty.min = Mathf.Max(lead_difficulty.min, 0.4f);
            lead_difficulty.max = Mathf.Max(lead_difficulty.max, 0.8f);
            start_chips = CasinoLead.starting_syndicate_chips;
        }

        // Starting chips are 200, or 150 for syndicate leads. Easy adds 50. Challenge removes 50,
        // or 25 on syndicate leads, so a challenge syndicate lead starts with 125.
        if (GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.EASY) {
            start_chips += 50;
        }

        if (GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.CHALLENGE) {
            start_chips -= is_syndicate_lead ? 25 : 50;
        }

        return new CasinoLead(available_roles, board_size, lead_difficulty, lead_length, prime_suspects, start_chips);
    }

    public override Case createQuickCase(Random _rng)
    {
        return createLead(_rng, new(), new Maybe<RoleSetInfoStruct>()).createRandomCase(_rng);
    }

    protected override List<LeadEvent> tryGetWantedChoices(Lead _lead, Random _rng)
    {
        if (_lead is not CasinoLead casino_lead) {
            Debug.LogError($"Cannot get wanted choices for casino lead when lead is not a casino lead! {_lead.case_type}!");
            return getBackupEventChoices(_lead, _rng);
        }

        // The checks run in priority order: the board size increase, then the chip top-up near the
        // end, then the final case, then the per-index switch. An earlier match hides the later
        // ones for that case.
        if (_lead.current_case == getSizeIncreaseProgress(tier)) {
            if (_lead.current_board_size.x == 3) {
                return getBoardSizeIncrease(_lead, _rng);
            }
        }

        // Tier 2 on normal gives a max of 271. From case 6 onward, the second-to-last case then
        // offers a chip top-up when chips are below 271 - 6 - 100 = 165.
        if (_lead.current_case > 5 && _lead.current_case == _lead.max_case - 2 && casino_lead.chips < getMaxChipsFromDiff(tier) - tier * 3 - 100) {
            return getEventCheckForChips(getRandomPositiveChoice(_rng, 56 + tier*4), casino_lead, _rng);
        }

        if (_lead.current_case == _lead.max_case - 1) {
            // On the last case, syndicate leads get a board size increase instead of the traitor
            // choice.
            return is_syndicate_lead ? getBoardSizeIncrease(_lead, _rng) : getTraitorChoice(_lead, _rng); // opponent end is harder because they cant be positive enough
        }

        bool is_challenge = GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.CHALLENGE;

        switch (_lead.current_case) {
        case 1: // primes
            if (is_challenge && tier > 4) {
                return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, tier*5), _lead, _rng);
            }
            return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 20 + tier*5), _lead, _rng);

        case 2: // chips gain here
            return getEventCheckForChips(getRandomPositiveChoice(_rng, 45 + tier*5), casino_lead, _rng);

        case 3: // unclue (negative stuff allowed)
            return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 50), _lead, _rng);

        case 4:
            // Candidates failing isValidForCurrentLead are dropped before removeAllAfterIndex(3)
            // trims the list, so the list's order decides which valid events survive.
            return new List<LeadEvent>() {
                new CasinoChipsGainEvent(_lead, new MinMaxInt(61 - tier, 77 - tier*2), _rng, true),
                new AddSingleRandomRoleEvent(_lead, new List<LeadEvent>(), _rng, true, new List<ClueTypes>() { ClueTypes.ROLE_IN_PLAY }, default(RoleClassifications)),
                new AddSingleRandomQuirkEvent(_rng, _lead, new List<LeadEvent>() {}, region_data.getAvailableQuirks(tier), _q => CaseQuirkHelper.isGoodQuirk(_q), true),
                new AddSingleRandomRoleWithAbilityEvent(_rng, _lead, new List<LeadEvent>() {}, true),
                new AddSingleRandomRoleEvent(_lead, new List<LeadEvent>() {}, _rng, true, ClueTypes.ROLE_NOT_IN_PLAY.makeListFromItem(), RoleClassifications.UNDERLING),
                new RemoveRandomClueEvent(_rng, _lead, new List<LeadEvent>() {}, true),
            }.Where(_e => _e.isValidForCurrentLead(_lead)).ToList().removeAllAfterIndex(3);

        case 5: // unclue (negative stuff allowed)
            return getEventChoicesFromWeightedList(negativeRoleOrQuirkChoiceComplexWithExtraCase(), _lead, _rng);

        case 6: // show/free role
            if (tier < 3 && !is_challenge) {
                return getEventChoicesFromWeightedList(getRandomPositiveChoice(_rng, 20 + tier*7), _lead, _rng);
            }
            return getEventChoicesFromWeightedList(getRandomMidChoice(_rng, 50), _lead, _rng);

        case 7: // show/free role, unclue
            return getEventChoicesFromWeightedList(tier < 3 && !is_challenge ? getRandomMidChoice(_rng, 30) : negativeQuirkChoice(), _lead, _rng);

        case 8: // show/free role, board2x2
            return getEventChoicesFromWeightedList(neutralChaoticChoice(), _lead, _rng);

        default:
            // From case 9 onward, the choice list cycles on current_case modulo 3: negative, then
            // chaotic neutral, then a random mix.
            if (_lead.current_case % 3 == 0) { // semi-random: mid prio negative
                return getEventChoicesFromWeightedList(getRandomNegativeChoice(_rng, 50), _lead, _rng);
            }
            if (_lead.current_case % 3 == 1) { // semi-random: high prio v-chaotic neutral
                return getEventChoicesFromWeightedList(neutralChaoticChoice(), _lead, _rng);
            }
            return getEventChoicesFromWeightedList(getRandomChoice(_rng, 50, 35), _lead, _rng);
        }
    }

    protected List<(LeadEventBuilderData, int)> getRandomChoice(Random _rng, int _negative_odds, int _mid_odds)
    {
        int random_rng = _rng.Next(0, 100);
        // One roll is shared between bands. With odds 50 and 35, rolls 0 to 34 give a mid choice,
        // 35 to 84 a negative one, and 85 to 99 a positive one.
        return random_rng < _mid_odds ? getRandomMidChoice(_rng, 50) : random_rng < _negative_odds + _mid_odds ? getRandomNegativeChoice(_rng, 50) : getRandomPositiveChoice(_rng, 50);
    }

    protected List<(LeadEventBuilderData, int)> getRandomPositiveChoice(Random _rng, int _odds)
    {
        // Higher _odds favour the more complex positive option that includes abilities.
        return _rng.Next(0, 100) < _odds ? positiveRoleOrQuirkChoiceComplexWithAbility() : positiveRoleOrQuirkChoice();
    }

    protected List<(LeadEventBuilderData, int)> getRandomNegativeChoice(Random _rng, int _odds)
    {
        return _rng.Next(0, 100) < _odds ? negativeQuirkChoice() : negativeRoleOrQuirkChoice();
    }

    protected List<(LeadEventBuilderData, int)> getRandomMidChoice(Random _rng, int _odds)
    {
        return _rng.Next(0, 100) < _odds ? neutralRoleAndManipChoice() : manipulationChoice();
    }

    protected List<LeadEvent> getEventCheckForChips(List<(LeadEventBuilderData, int)> _choice, CasinoLead _lead, Random _rng)
    {
        // Above the chip ceiling, the normal choices are offered as they are. At or below it, a
        // chip gain event is appended to the weighted choices.
        if (_lead.chips > getMaxChipsFromDiff(tier)) {
            return getEventChoicesFromWeightedList(_choice, _lead, _rng);
        }

        List<LeadEvent> events = getEventChoicesFromWeightedList(_choice, _lead, _rng, true, 2);
        events.Add(new CasinoChipsGainEvent(_lead, getMinMaxChipsGainFromDiff(_lead), _rng, true));
        return events;
    }

    private int getMaxChipsFromDiff(int _tier)
    {
        // The ceiling drops 2 per tier from 275. Easy raises it by 75 and Challenge lowers it by
        // 25, so tier 2 on normal is 271.
        int max = 275 - _tier * 2;
        if (GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.EASY) {
            max += 75;
        } else if (GameHandler.MetaData.difficulty == Save.GameMetaData.Difficulty.CHALLENGE) {
            max -= 25;
        }
        return max;
    }

    private MinMaxInt getMinMaxChipsGainFromDiff(CasinoLead _lead)
    {
        switch(GameHandler.MetaData.difficulty) {
        case Save.GameMetaData.Difficulty.EASY:
            // Each bound is the chip gap to a target, clamped to a band. On normal at tier 2 with
            // 200 chips, the minimum is clamp(48, 35, 63) = 48 and the maximum is clamp(97, 45,
            // 78) = 78, so richer leads get gains near the band floor.
            return new(Mathf.Clamp(300 - tier - _lead.chips, 40, 76 - tier), Mathf.Clamp(351 - tier*2 - _lead.chips, 50, 91 - tier) );
        case Save.GameMetaData.Difficulty.CHALLENGE:
            return new(Mathf.Clamp(200 - tier - _lead.chips, 25, 51 - tier), Mathf.Clamp(251 - tier*2 - _lead.chips, 30, 66 - tier) );
        default:
            return new(Mathf.Clamp(250 - tier - _lead.chips, 35, 65 - tier), Mathf.Clamp(301 - tier*2 - _lead.chips, 45, 80 - tier) );
        }
    }

    protected override List<LeadEvent> getBackupEventChoices(Lead _lead, Random _rng)
    {
        // The weights shift with tier. At tier 2 they read 1180, 820, 220, 700, 600, 500 and 400,
        // so higher tiers move weight from the bad-neutral role event toward the quirk events.
        return getEventChoicesFromWeightedList(new() {
            (new(new RoleClueEventData(false, RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, RoleClassifications.UNDERLING)),
                                                                                                                            1200 - tier * 10),  // bad-neutral event
            (new(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, false)),                  800  + tier * 10),  // bad event
            (new(new QuirkClueEventData(QuirkClueEventData.QuirkTypeAllowed.ALL, true)),                   200  + tier * 10),  // good event
            (new(LeadEventType.REPLACE_QUIRK_CLUE),                 700), // neutral
            (new(LeadEventType.INVERT_RANDOM_ROLE_CLUE),            600), // neutral (bad-neutral these days tho)
            (new(LeadEventType.REPLACE_MULTI_ROLE_CLUES),           500), // neutral
            (new(LeadEventType.REMOVE_RANDOM_CLUE),                 400)  // neutral (bad-neutral these days tho)
        }, _lead, _rng);
    }
}
}
