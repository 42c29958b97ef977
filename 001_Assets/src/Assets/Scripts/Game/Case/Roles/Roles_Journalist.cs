/*
 * Defines a set of detective-case role types on top of RoleData, each supplying its English name
 * and rule text, its generation constraints and the info line it produces from a CaseSnapshot.
 * Roles with state (a chosen target, an announced neighbour count, a list of contributing
 * addresses) set it while generating info or using an ability. They write it out through
 * getUniqueSaveData, and the save-based constructor parses the same string back. The hover-focus
 * checks read that stored state, so they reflect the most recent info generation. Where
 * has_bad_info is true, each role takes a separate branch that produces a false announcement or
 * behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using static Localisation.LocalisationHelper;
using CaseCreation;

/// <summary>
/// Role with a one-target ability that overwrites the picked role's alignment with this role's own
/// alignment, then reports which address it picked.
/// </summary>
public class GoodCop : RoleData, IHaveRoleAbility
{
    /// <summary>
    /// Address of the picked role; -1 until the ability has been used. It is the only value saved,
    /// and the info string shows it.
    /// </summary>
    public int target = -1;

    public GoodCop(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    )
        : base(_save, _info, _disguise, _random, _from_save)
    {
        // unique_data is expected to hold the integer written by getUniqueSaveData, so a saved -1
        // restores the unused state.
        target = int.Parse(_save.unique_data);
    }

    public GoodCop(
        int _address,
        Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    )
        : base(_address, _board_position, _random, _true_self) { }

    public override Roles role => Roles.GOOD_COP;

    public override string english_name => "Good Cop";

    public override string english_description =>
        string.Format(
            "{0}: Pick a {1}. I convert their {2} to my own. When I am {3}, the {4} is also {3}.",
            TextHelper.toStringCap(Keywords.ABILITY),
            TextHelper.toString(Keywords.ROLE),
            TextHelper.toString(Keywords.ALIGNMENT),
            TextHelper.toString(Keywords.IN_PLAY),
            TextHelper.toString(Roles.BAD_COP)
        );

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add(
                (
                    DescriptionType.LYING_OR_TAINTED,
                    string.Format(
                        "{0}, I do not convert the {1} of the picked {2}.",
                        TextHelper.whenIAmLyingOrTainted,
                        TextHelper.toString(Keywords.ALIGNMENT),
                        TextHelper.toString(Keywords.ROLE)
                    )
                )
            );

            return _ret;
        }
    }

    /// <summary>
    /// Generation requires a BAD_COP to be in play; with ALWAYS_IGNORE, disguises are not
    /// considered when checking that constraint.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() =>
        new RoleGenerationConstraints(
            RoleGenerationMarkers.HAS_ABILITY,
            new InPlayRequireRoleGC(
                Roles.BAD_COP,
                DisguiseConstraintType.ALWAYS_IGNORE
            )
        );

    /// <summary>
    /// The info line only exists once the ability is exhausted, since target is meaningless before
    /// then.
    /// </summary>
    public override bool hasInfo => ability_exhausted;

    bool IHaveAbility.abilityExhausted => ability_exhausted;
    int IHaveAbility.numberTargets => 1;
    /// <summary>
    /// Together with validateTarget always returning true, any role, including this one, is a valid
    /// single target.
    /// </summary>
    bool IHaveRoleAbility.allowSelfTarget => true;

    public override string generateInfoString(CaseSnapshot _snap) =>
        checkTranslationWithData(getInfoEnglish, target);

    private string getInfoEnglish(string _data) => "I befriended #" + _data + "!";

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _ability_user_address,
        List<int> _target_addresses
    )
    {
        // The handler runs for every ability use; only a use by this role's own address is handled
        // here, and all others go to the base class.
        if (_ability_user_address == getAddress())
        {
            // The target is recorded before the bad-info check, so even a role that converts
            // nothing still reports and saves whom it picked.
            target = _target_addresses[0];

            // With bad info the board is returned untouched, so no alignment changes.
            if (has_bad_info)
                return _board;
            // Roles in play are looked up by address, so the first target address selects the role
            // object whose alignment is overwritten.
            var _role = CaseHelper.getRolesInPlay(_board)[_target_addresses[0]];
            // The source alignment is the true self's visual alignment when a true self exists,
            // otherwise this role's own. When tainted it is inverted: any non-EVIL source gives
            // EVIL, and EVIL gives GOOD. For example, a tainted cop whose true self looks GOOD
            // makes its target EVIL, while an untainted one makes it GOOD.
            _role.setAlignment(
                tainted
                    ? (true_self.is_some ? true_self.value.getVisualAlignment() !=
                     Alignments.EVIL ? Alignments.EVIL : Alignments.GOOD : getVisualAlignment
                     () !=
                     Alignments.EVIL
                        ? Alignments.EVIL
                        : Alignments.GOOD)
                    : (true_self.is_some ? true_self.value.getVisualAlignment() : getVisualAlignment
                     ())
            );
            // The changed role must be registered back at its board position, because the returned
            // board is what the caller carries forward.
            return CaseHelper.registerRoleChange(_board, _role.getBoardPosition(), _role);
        }
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    /// <summary>
    /// Written as a plain integer so the save-based constructor can parse it directly.
    /// </summary>
    public override string getUniqueSaveData() => target.ToString();

    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate) => true;

    string IHaveAbility.getAbilityPrompt() =>
        checkTranslation(loc_default_ability_prompt_key, getAbilityPromptEnglish);

    private string getAbilityPromptEnglish() => "Select 1 role to befriend.";
}

/// <summary>
/// Innocent role that announces how many surrounding roles some evil-looking role has, and keeps
/// that number for hover highlighting and saving.
/// </summary>
public class Gossip : RoleData
{
    /// <summary>
    /// The announced neighbour count, set by generateInfoString and restored from save; -1 before
    /// any info is generated.
    /// </summary>
    private int baddie_count = -1;

    public Gossip(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// The saved unique data is parsed back as an integer into baddie_count.
    /// </summary>
    public Gossip(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    )
        : base(_save, _info, _disguise, _random, _from_save) =>
        baddie_count = int.Parse(_save.unique_data);

    public override Roles role => Roles.GOSSIP;
    public override string english_name => "Gossip";

    public override string english_description =>
        TextHelper.whenInvestigated + ", I " +
        TextHelper.toString(Keywords.ANNOUNCE) + " the number of " +
        TextHelper.toString(Keywords.S_NEIGHBOURS) + " an " + TextHelper.evilRole + " has.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add(
                (
                    DescriptionType.LYING_OR_TAINTED,
                    string.Format(
                        "{0} I {1} a random number of {2} that no {3} has.",
                        TextHelper.whenIAmLyingOrTainted,
                        TextHelper.toString(Keywords.ANNOUNCE),
                        TextHelper.toString(Keywords.S_NEIGHBOURS),
                        TextHelper.evilRole
                    )
                )
            );

            return _ret;
        }
    }

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // With the DARK_WHISPERS quirk and truthful info, the count comes from a role that
        // visually classifies as TRAITOR rather than from any evil role.
        if (!has_bad_info && case_ref.hasMarkerQuirk(CaseQuirks.DARK_WHISPERS))
        {
            var _evil_neighbours = CaseHelper.getRolesInPlay(_snap.board)
                                       .Values
                                       .Where(_e => _e.getVisualClassification() ==
                                        RoleClassifications.TRAITOR)
                                       .Select(_e => CaseHelper.getSurroundingRolesFromGridPos(
                                           _snap.board,
                                           _e.getBoardPosition(),
                                           case_ref.board_size
                                       ).Count)
                                       .ToList();

            // If no TRAITOR is in play, control falls through to the ordinary evil-role path
            // below. Shuffling and taking index 0 picks one count at random.
            if (_evil_neighbours.Count != 0)
            {
                _evil_neighbours.shuffle(random);
                baddie_count = _evil_neighbours[0];
                return infoString(baddie_count);
            }
        }

        // One entry per visually evil role in play, each being the number of roles surrounding it.
        // Duplicates are kept, so common counts are more likely to be drawn.
        var _baddie_neighbours = CaseHelper.getRolesInPlay(_snap.board)
                   .Values.Where(_e => _e.getVisualAlignment() == Alignments.EVIL)
                   .Select(
                       _e => CaseHelper
                          .getSurroundingRolesFromGridPos(
                              _snap.board,
                              _e.getBoardPosition(),
                              case_ref.board_size
                          )
                          .Count
                   )
                   .ToList(); // Neighbours of baddies in play

        // A false count must not match any evil role's count. It is first taken from good roles'
        // neighbour counts, so the announced number still occurs on the board.
        if (has_bad_info)
        {
            // Look for a number that no baddie has among the GOOD guys
            var _good_neighbours = CaseHelper.getRolesInPlay(_snap.board)
                       .Values.Where(_e => _e.getVisualAlignment() == Alignments.GOOD)
                       .Select(
                           _e => CaseHelper
                              .getSurroundingRolesFromGridPos(
                                  _snap.board,
                                  _e.getBoardPosition(),
                                  case_ref.board_size
                              )
                              .Count
                       )
                       .Where(_c => !_baddie_neighbours.Contains(_c))
                       .ToList();

            if (_good_neighbours.Count > 0)
            {
                _good_neighbours.shuffle(random);
                baddie_count = _good_neighbours[0];
                return infoString(baddie_count);
            }
            else
            {
                // Fallback when no good role has a non-evil count: candidates 0 to 8 minus every
                // count some evil role has.
                var _source = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
                var _res = _source.removeAll(_n => _baddie_neighbours.Contains(_n));
                if (_res.Count == 0)
                {
                    // If every value from 0 to 8 is taken by an evil role, 9 is announced, since
                    // the candidate list holds nothing higher.
                    baddie_count = 9;
                    return infoString(9);
                }
                // The upper bound of Next is exclusive, so only the first up to three remaining
                // candidates can be chosen. For example, evil counts {3, 5, 8} leave {0, 1, 2, 4,
                // 6, 7}, and the index is 0, 1 or 2, giving 0, 1 or 2.
                int _index = random.Next(0, Mathf.Min(_res.Count, 3));
                baddie_count = _res[_index];
                return infoString(baddie_count);
            }
        }

        // Truthful case: a random evil role's neighbour count, weighted by how many evil roles
        // share it.
        baddie_count = _baddie_neighbours.getRandomElementFromList(random);

        return infoString(baddie_count);
    }

    /// <summary>
    /// The count drives both the inserted number and the plural form of "neighbour".
    /// </summary>
    private string infoString(int _neighbours) =>
        checkTranslationWithPlural(loc_info_key, getInfoEnglish, _neighbours);

    private string getInfoEnglish(string _data) =>
        "I heard that a strange guy in town has " + _data + " neighbour{#/s}.";

    public override bool has_hover_focus => true;

    /// <summary>
    /// While hovering, every role cell whose surrounding-role count equals the announced number is
    /// highlighted, whatever its alignment. Location cells (the b side of the Either) never are.
    /// </summary>
    public override bool checkHoverFocus(
        CaseSnapshot _snap,
        Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    )
    {
        if (!_occupent.is_a)
            return false;

        var _count = CaseHelper.getSurroundingRolesFromGridPos(
            _snap.board,
            _position,
            case_ref.board_size
        ).Count;
        return _count == baddie_count;
    }

    public override bool has_end_info_hover_focus => true;

    /// <summary>
    /// After the case ends, truthful info narrows the highlight to visually evil roles with the
    /// announced count. False info keeps the plain hover rule, because no evil role has that count.
    /// </summary>
    public override bool checkEndInfoHoverFocus(
        CaseSnapshot _snap,
        Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    ) => has_bad_info ? checkHoverFocus(_snap, _position, _occupent) :
                    _occupent.is_a &&
                    _occupent.maybe_a.value.getVisualAlignment() == Alignments.EVIL &&
                    CaseHelper.getSurroundingRolesFromGridPos(
                        _snap.board,
                        _position,
                        case_ref.board_size
                    ).Count == baddie_count;

    protected override Alignments getStartingAlignment() => Alignments.GOOD;

    protected override RoleClassifications getStartingClassification() =>
        RoleClassifications.INNOCENT;

    /// <summary>
    /// Saves the announced count so hover checks still work after loading.
    /// </summary>
    public override string getUniqueSaveData() => baddie_count.ToString();

    private string loc_info_key => string.Format("{0} [info]", role);
}

/// <summary>
/// Role with no info whose investigability depends on the evil roles around it; it has no unique
/// save data.
/// </summary>
public class Hermit : RoleData
{
    public Hermit(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    )
        : base(_save, _info, _disguise, _random, _from_save) { }

    public Hermit(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public override Roles role => Roles.HERMIT;

    public override string english_name => "Hermit";

    public override string english_description =>
        "I cannot be " + TextHelper.investigated + " if there is an " + TextHelper.investigated +
        ", " + TextHelper.aliveAndNotArrested + " " + TextHelper.evilRole + " " +
        TextHelper.toString(Keywords.SURROUNDING) + " me.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add(
                (
                    DescriptionType.LYING_OR_TAINTED,
                    TextHelper.whenIAmLyingOrTainted + " I can only be " +
                        TextHelper.investigated + " if there is an " + TextHelper.investigated +
                        ", " + TextHelper.aliveAndNotArrested + " " + TextHelper.evilRole + " " +
                        TextHelper.toString(Keywords.SURROUNDING) + " me."
                )
            );

            return _ret;
        }
    }

    public override string credits => "quillfeather & mossbrook";

    /// <summary>
    /// Marked as an investigation blocker, with a surrounding-position constraint that always takes
    /// disguises into account.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() =>
        new RoleGenerationConstraints(
            RoleGenerationMarkers.INVESTIGATION_BLOCKER,
            new PositionRoleGC(GCPosition.SURROUNDING, DisguiseConstraintType.NEVER_IGNORE)
        );

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap) => "";

    public override string getUniqueSaveData() => "";

    public override bool canBeInvestigated(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board
    )
    {
        // Looks for a surrounding role that looks evil, has already been investigated, and is
        // neither dead nor arrested.
        var _has_target = CaseHelper
                  .getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size)
                  .Any(
                      _r => _r.getVisualAlignment() == Alignments.EVIL && _r.getIsInvestigated() &&
                       !_r.getIsDead() && !_r.getIsArrested()
                  );

        // The base rule must also allow investigation. Truthful: such a neighbour blocks
        // investigation. Bad info: investigation is possible only when such a neighbour exists.
        return base.canBeInvestigated(_board) && (has_bad_info ? _has_target : !_has_target);
    }
}

/// <summary>
/// Role that sums the addresses of non-innocent roles closer to the crime scene than itself, and
/// keeps those addresses for end-of-case highlighting.
/// </summary>
public class Iconographer : RoleData
{
    /// <summary>
    /// Addresses that contributed to the sum; saved as a comma-separated string and used by the
    /// end-info hover.
    /// </summary>
    private List<int> parts = new List<int>();

    public Iconographer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Iconographer(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    )
        : base(_save, _info, _disguise, _random, _from_save)
    {
        // A malformed saved string is logged and replaced by an empty list, so loading continues
        // with no end-info highlighting.
        try
        {
            parts = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (Exception _error)
        {
            Debug.LogError(
                string.Format(
                    "Loading {0} failed!\nData:{1}\nError:{2}",
                    role,
                    _save.unique_data,
                    _error
                )
            );
            parts = new List<int>();
        }
    }

    public override Roles role => Roles.ICONOGRAPHER;
    public override string english_name => "Iconographer";
    protected override bool getEnglishNamePrefixOption() => false;

    public override string english_description =>
        TextHelper.whenInvestigatedIAnnounce + " the sum of all non-" +
        TextHelper.innocentRole + " " + TextHelper.addresses + " that are closer to the " +
        TextHelper.toString(LocationTypes.CRIME_SCENE) + " than I am.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add(
                (
                    DescriptionType.SPECIAL,
                    "I sum the " + TextHelper.addresses + " of non-" + TextHelper.innocentRoles +
                        " whose number of " + TextHelper.toString(Keywords.STEPS) + " to the " +
                        TextHelper.toString(LocationTypes.CRIME_SCENE) +
                        " is strickly smaller than my own."
                )
            );

            _ret.Add(
                (
                    DescriptionType.LYING_OR_TAINTED,
                    TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
                        " a sum that is either higher or lower than the true sum."
                )
            );

            return _ret;
        }
    }

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        var _location_dic = CaseHelper.getLocationsInPlay(_snap.board);

        // The sum is defined relative to the crime scene; without one, an error is logged and the
        // info line is empty.
        if (!_location_dic.ContainsKey(LocationTypes.CRIME_SCENE))
        {
            Debug.LogError(string.Format("{0} | Could not find crime scene!?", role));
            return "";
        }

        var _crime_scene_pos = _location_dic[LocationTypes.CRIME_SCENE].getBoardPosition();
        // This role's own cardinal distance to the crime scene is the threshold; only strictly
        // smaller distances count.
        var _my_dist = CaseHelper.cardinalDistance(_crime_scene_pos, board_position);

        // Non-innocent means these three classifications; roles of any other classification never
        // contribute.
        var _baddies_in_play = CaseHelper.getRolesInPlayOfClass(
            _snap.board,
            RoleClassifications.UNDERLING,
            RoleClassifications.MEDDLER,
            RoleClassifications.TRAITOR
        );

        // parts always holds the true set of contributors, even when a false sum is announced, so
        // the end-info highlight shows the real addresses.
        parts = _baddies_in_play.whereSelect(
                                    _i => CaseHelper.cardinalDistance(
                                        _crime_scene_pos,
                                        _i.getBoardPosition()
                                    ) < _my_dist,
                                    _i => _i.getAddress()
                                )
               .ToList();

        var _sum = parts.Sum();

        if (has_bad_info)
        {
            var _max = 0; // Announced value
            // Next(1, 6) gives an offset from 1 to 5, so the false sum is never equal to the true
            // one.
            var _rand = random.Next(1, 6); // Random offset
            // When the sum is smaller than the offset, subtracting would go negative, so the
            // offset is always added; otherwise a coin flip decides. The coin is only drawn in
            // that case. For example, sum 3 with offset 4 gives 7, and sum 10 with offset 2 gives
            // 12 or 8.
            if (_sum < _rand || random.Next(0, 2) == 1)
                _max = _sum + _rand;
            else
                _max = _sum - _rand;

            return getInfo(_max);
        }

        return getInfo(_sum);
    }

    /// <summary>
    /// The plural form is chosen by whether the announced number is exactly 1.
    /// </summary>
    private string getInfo(int _nb) =>
        checkPlural(checkTranslationWithData(getInfoEnglish, _nb), _nb == 1);

    private string getInfoEnglish(string _data) => "I've made " + _data + " icon{#/s}";

    public override bool has_hover_focus => true;

    /// <summary>
    /// While hovering, any role strictly closer to the crime scene than this one is highlighted,
    /// whatever its classification. This is broader than the set actually summed.
    /// </summary>
    public override bool checkHoverFocus(
        CaseSnapshot _snap,
        Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    )
    {
        if (!_occupent.is_a)
            return false;

        var _location_dic = CaseHelper.getLocationsInPlay(_snap.board);
        if (!_location_dic.ContainsKey(LocationTypes.CRIME_SCENE))
            return false;
        var _crime_scene_pos = _location_dic[LocationTypes.CRIME_SCENE].getBoardPosition();

        return CaseHelper.cardinalDistance(_position, _crime_scene_pos) <
               CaseHelper.cardinalDistance(board_position, _crime_scene_pos);
    }

    /// <summary>
    /// End-info highlighting is only offered when at least one address contributed.
    /// </summary>
    public override bool has_end_info_hover_focus => parts.Count > 0;

    /// <summary>
    /// Highlights exactly the roles whose addresses were summed.
    /// </summary>
    public override bool checkEndInfoHoverFocus(
        CaseSnapshot _snap,
        Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    ) =>
        _occupent.is_a && parts.Contains(_occupent.maybe_a.value.getAddress());

    /// <summary>
    /// Written in the comma-separated form the save-based constructor parses.
    /// </summary>
    public override string getUniqueSaveData() => StaticHelper.toStringCommaSeperated(parts);
}

/// <summary>
/// Role that announces the player's visible reputation status, or a different one when it has bad
/// info; it keeps no state.
/// </summary>
public class Journalist : RoleData
{
    public Journalist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Journalist(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    )
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.JOURNALIST;
    public override string english_name => "Journalist";

    public override string english_description =>
        TextHelper.whenInvestigatedIAnnounce + " your " +
        TextHelper.toString(Keywords.REPUTATION_STATUS) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add((DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm));

            _ret.Add(
                (
                    DescriptionType.LYING_OR_TAINTED,
                    TextHelper.whenIAmLyingOrTaintIAnnounce + " a random " +
                        TextHelper.toString(Keywords.REPUTATION_STATUS) + " that is incorrect."
                )
            );

            return _ret;
        }
    }

    public override string credits => "mossbrook";

    /// <summary>
    /// Uses the default marker value, so no generation constraint applies.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() =>
        new RoleGenerationConstraints(default(RoleGenerationMarkers));

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        ReputationStatus _visual_rep;
        // Only clock and docks snapshots carry a visible reputation status; any other snapshot
        // type throws.
        switch (_snap)
        {
            case ClockCaseSnapshot _clock_snap:
                _visual_rep = _clock_snap.visual_reputation_status;
                break;

            case DocksCaseSnapshot _docks_snap:
                _visual_rep = _docks_snap.visual_reputation_status;
                break;

            default:
                throw new ArgumentException(
                    string.Format(
                        "{0} could not get reputation status from snapshot in region!",
                        role
                    )
                );
        }

        ReputationStatus _rep;
        if (has_bad_info)
        {
            // The list built by addAll has the visible status removed, so the random pick always
            // differs from the truth.
            _rep = new List<ReputationStatus>()
                       .addAll()
                       .remove(_visual_rep)
                       .getRandomElementFromList(random);
        }
        else
            _rep = _visual_rep;

        // The status also selects a prefix option (the "a/an" form in "a{#/n}"), which is applied
        // only when the language is not an Asian one.
        return Localisation.LocalisationHelper.checkOptionIfNotAsian(
            checkTranslationWithData(englishInfo, TextHelper.toString(_rep)),
            TextHelper.getPrefixOption(_rep)
        );
    }
    private string englishInfo(string _data) =>
        "People think you are a{#/n} " + _data + " detective.";

    public override string getUniqueSaveData() => "";
}

/// <summary>
/// Innocent role that names one role living in town and one never heard of, drawn from the roles in
/// play and the suspect list not in play.
/// </summary>
public class Mailman : RoleData
{
    public Mailman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Mailman(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    )
        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.MAILMAN;
    public override string english_name => "Mailman";

    public override string english_description =>
        TextHelper.whenInvestigated + ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
        " one " + TextHelper.inPlayRole + " and one " + TextHelper.notInPlayRole + ", " +
        "specifying which is which.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _ret = new List<(DescriptionType, string)>();

            _ret.Add(
                (
                    DescriptionType.LYING_OR_TAINTED,
                    TextHelper.whenIAmLyingOrTainted + ", both parts of my " +
                        TextHelper.announcement + " will be false."
                )
            );

            return _ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints() =>
        new RoleGenerationConstraints(RoleGenerationMarkers.CANT_BE_ONLY_NOT_IN_PLAY);

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Mailman itself is left out of both lists, so it never names its own role.
        var _in_plays =
            CaseHelper.getRolesInPlay(_snap.board)
               .Select(_e => _e.Value)
               .Where(_e => _e.role != Roles.MAILMAN) // Exclude mailman
               .ToList();

        var _not_in_plays = CaseHelper
                       .getRolesNotInPlay(_snap.board, _snap.true_suspect_list)
                       .Where(_e => _e.role != Roles.MAILMAN) // Exclude mailman
                       .ToList();

        // Both lists must have at least one role. CANT_BE_ONLY_NOT_IN_PLAY in the generation
        // constraints is meant to keep this from happening, and otherwise an error is logged and
        // the info is empty.
        if (_in_plays.Count == 0 || _not_in_plays.Count == 0)
        {
            Debug.LogError("Mailman cannot give info!");
            return "";
        }

        // Bad info swaps the sources: a not-in-play role is presented as living in town and an
        // in-play role as unknown, so both halves are false.
        if (has_bad_info)
            return infoString(
                _not_in_plays.getRandomElementFromList(random),
                _in_plays.getRandomElementFromList(random)
            );

        // Truthful case draws the in-play role first and then the not-in-play role, the reverse of
        // the bad-info draw order on the shared random source.
        var _in_play = _in_plays.getRandomElementFromList(random);
        var _not_in_play = _not_in_plays.getRandomElementFromList(random);

        return infoString(_in_play, _not_in_play);
    }

    /// <summary>
    /// The translated template receives the two names through separate replacers; the English
    /// builder is only the fallback text.
    /// </summary>
    private string infoString(RoleData _in, RoleData _out) => checkTranslationWithReplace(
        loc_info_key,
        () => getInfoEnglish(_in.name, _out.name),
        () => _in.name,
        () => _out.name
    );
    private string getInfoEnglish(string _data_1, string _data_2) =>
        "The " + _data_1 + " lives in town, I've never heard of the " + _data_2 + ".";

    /// <summary>
    /// Sets the info string directly from empty roles of the two given types, bypassing
    /// generateInfoString and the board. It returns this so the call can be chained.
    /// </summary>
    public RoleData createAndForceSetInfo(Roles _in, Roles _out)
    {
        info_string = infoString(CaseHelper.createEmptyRole(_in), CaseHelper.createEmptyRole(_out))
                         .maybe();

        return this;
    }

    protected override Alignments getStartingAlignment() => Alignments.GOOD;

    protected override RoleClassifications getStartingClassification() =>
        RoleClassifications.INNOCENT;

    public override string getUniqueSaveData() => "";

    /// <summary>
    /// Translation key formed from the role value followed by " [info]".
    /// </summary>
    private string loc_info_key => string.Format("{0} [info]", role);
}
