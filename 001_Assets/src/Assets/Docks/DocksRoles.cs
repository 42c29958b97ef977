/*
 * Defines five roles for the docks region, all built on DocksRoleData. Each role builds its
 * announcement from a case snapshot, and generated info is only right or wrong according to
 * has_bad_info. Each role writes its private state to a string in getUniqueSaveData, and the
 * save-loading constructor parses that string back. The roles whose announcement depends on the
 * boat, arrests or kills override the matching action hooks: they call resetInfo and then defer to
 * the base handler, except when the role is dead. Craber is the only one acting through the
 * IHaveSpecialAbility path, on a chosen empty board slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Localisation;
using UnityEngine;

/// <summary>
/// A role with an ability aimed at an empty board slot: if a role sits there, Craber dredges it and
/// later reports that role's address.
/// </summary>
public class Craber : DocksRoleData, IHaveSpecialAbility
{
    
    /// <summary>
    /// -1 means no role was dredged: the ability is unused, it hit an empty slot or a location, or
    /// it was skipped because the info is bad. Otherwise this holds the dredged role's address, and
    /// it is saved as a plain integer.
    /// </summary>
    private int target = -1;

    public Craber(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Craber(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Restores the single integer written by getUniqueSaveData, passing -1 as the default
        // value.
        target = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
    }

    public override Roles role => Roles.CRABER;
    public override string english_name => "Crabber";

    public override string english_description =>
        TextHelper.toStringCap(Keywords.ABILITY) + ": Pick an empty position on the " + TextHelper.toString(Keywords.BOARD) +
        ". If it contains a " + TextHelper.hiddenRole + ", I " + TextHelper.toString(Keywords.DREDGE) + " them.";

    public override List<(DescriptionType, string)> english_extra_descriptions =>
        new List<(DescriptionType, string)>
        {
            (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I never " + TextHelper.toString(Keywords.DREDGE) + ".")
        };

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Both generation constraints refer to the RoleGenerationMarkers.HIDES marker; their
        // numeric and boolean arguments are read by the constraint classes themselves.
        List<AdvancedGenerationConstraint> constraints = new List<AdvancedGenerationConstraint>()
        {
            new InPlayRequireRoleGC(RoleGenerationMarkers.HIDES, 1, DisguiseConstraintType.NEVER_IGNORE, true),
        };
        constraints.Add(new LeadRequireGC(new List<RoleClassifications>()
        {
            RoleClassifications.MEDDLER, RoleClassifications.UNDERLING,
        }, RoleGenerationMarkers.HIDES, 2, true));

        return new RoleGenerationConstraints(constraints);
    }

    /// <summary>
    /// Info exists only once the ability has been spent.
    /// </summary>
    public override bool hasInfo => ability_exhausted;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // A spent ability that left target at -1 reads as "nothing to dredge". This covers the
        // lying or tainted case, because onSpecialAbility returns before setting target.
        if (target == -1)
        {
            return checkTranslation(loc_no_info_key, englishNoInfo);
        }

        return checkTranslationWithData(englishInfo, target);
    }

    string englishInfo(string _data)
    {
        return "I dredged #" + _data + ".";
    }

    string englishNoInfo()
    {
        return "There is nothing to dredge there.";
    }

    /// <summary>
    /// Requires a recorded address, so no focus is shown after a dredge that found nothing.
    /// </summary>
    public override bool has_hover_focus => ability_exhausted && target > 0;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Locations have no address, so only a role occupant can match the dredged target.
        if (!_occupent.is_a)
        {
            return false;
        }
        return _occupent.maybe_a.value.getAddress() == target;
    }

    public SpecialAbilityType ability_type => SpecialAbilityType.EMPTY_SLOT;
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;
    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectEmptyPositionLocalised(numberTargets);
    }

    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        // Ignores abilities triggered by other roles. When the info is bad it does nothing at all,
        // so no dredge happens and the no-info text is shown.
        if (_user_address != address || has_bad_info)
        {
            return;
        }

        EmptySlotAbilityData ab;
        // The checks short-circuit from left to right. _data[0] is only read when the list is
        // non-empty, and ab.position only after the cast succeeded.
        if (_data.Count < 1 || ((ab = _data[0] as EmptySlotAbilityData) == null) || !_board.ContainsKey(ab.position))
        {
            Debug.LogError($"{role} got given empty ability data or data of wrong type or invalid data!");
            return;
        }

        Maybe<Either<RoleData, LocationData>> mbo = _board[ab.position];
        // An empty slot or a location occupant ends the ability without a dredge, leaving target
        // at -1.
        if (!mbo.is_some || mbo.value.is_b)
        {
            return;
        }

        // The dredge is handed to the docks case first; the dredged role's address is then kept
        // for the info string and hover focus.
        docks_case.dredgeRole(mbo.value.maybe_a.value, this);
        target = mbo.value.maybe_a.value.getAddress();
    }

    public override string getUniqueSaveData()
    {
        return (target.ToString());
    }

    string loc_no_info_key => $"{role} [info_no]";
}

/// <summary>
/// Picks one disguised role the first time it generates info and announces the boat's cardinal
/// distance to that role, regenerating when the boat moves.
/// </summary>
public class DeckCadet : DocksRoleData
{
    /// <summary>
    /// -1 means no role is picked yet, -2 means no role was disguised when the pick was made, and
    /// any other value is the picked address.
    /// </summary>
    private int target_address = -1;
    /// <summary>
    /// The last number announced, true or false, kept so hover focus highlights the same distance
    /// the player was told.
    /// </summary>
    private int last_said = -1;
    
    public DeckCadet(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public DeckCadet(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expects "target,last_said". A missing part or a bad number throws, and the catch
            // resets both to -1, so the next info generation picks a new role.
            string[] parts = _save.unique_data.Split(',');
            target_address = int.Parse(parts[0]);
            last_said = int.Parse(parts[1]);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            target_address = -1;
            last_said = -1;
        }
    }

    public override Roles role => Roles.DECK_CADET;
    public override string english_name => "Deck Cadet";

    public override string english_description =>
        TextHelper.whenInvestigated + " I choose a random " + TextHelper.pretendingRole + ". I " + TextHelper.toString(Keywords.ANNOUNCE) +
        " how many " + TextHelper.toString(Keywords.STEPS) + " the " + TextHelper.toString(Keywords.BOAT) +
        " is from my chosen " + TextHelper.toString(Keywords.ROLE) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions =>
        new List<(DescriptionType, string)>
        {
            (DescriptionType.SPECIAL, "I chose a random " + TextHelper.toString(Keywords.ROLE) + " that was " + TextHelper.pretending +
                                             " when I was investigated. Even if my chosen " + TextHelper.toString(Keywords.ROLE) + " stops " + TextHelper.pretending + ", I do not pick a new " + TextHelper.toString(Keywords.ROLE) + ".\nIf there are no " + TextHelper.pretendingRoles + ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
                                             " \"" + loc_marker_1 + "\"."),
            (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
            (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random value between 1 and 4. This value can at times point to a " + TextHelper.pretendingRole + ".")
        };

    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if (_type != DescriptionType.SPECIAL)
        {
            return _description;
        }

        return _description.Replace(loc_marker_1, checkTranslation(loc_no_info_key, englishInfoNoPretend));
    }

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        if (target_address == -1)
        {
            // The pick happens only while target_address is -1. It is then kept even if that role
            // later stops being disguised, matching the extra description.
            List<KeyValuePair<int, RoleData>> valid_targets = _snap.address_occupents.Where(_r => _r.Value.getIsDisguised()).ToList();
            if (valid_targets.Count == 0)
            {
                // -2 stops later generations from retrying the pick when nobody was disguised.
                target_address = -2;
            }
            else
            {
                target_address = valid_targets.getRandomElementFromList(random).Key;
            }
        }
        
        // Bad info skips the target entirely. random.Next(1, 5) yields 1 to 4 inclusive, and the
        // value is still stored in last_said so hover focus agrees with it.
        if (has_bad_info)
        {
            last_said = random.Next(1, 5);
            return checkTranslationWithPlural(englishInfo, last_said);
        }

        if (target_address == -2)
        {
            return checkTranslation(loc_no_info_key, englishInfoNoPretend);
        }
        // The distance is measured from the picked role's current board position to the boat's
        // current position.
        int dist =
            CaseHelper.cardinalDistance(_snap.address_occupents[target_address].getBoardPosition(),
                _snap.docks_payload.boat.position);
        last_said = dist;
        return checkTranslationWithPlural(englishInfo, dist);
    }

    string englishInfo(string _data)
    {
        return $"You are {_data} step{{#/s}} away from a suspicious individual.";
    }

    string englishInfoNoPretend()
    {
        return "The waters are calm.";
    }

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!(_snap.payload is DocksCaseActionPayload dpay))
        {
            Debug.LogError($"Trying to check hover focus for role in the wrong region!!! {role}!");
            return false;
        }
        // Highlights every role tile whose cardinal distance to the boat equals the last announced
        // value, so several tiles can light up. It logs an error outside the docks region.
        return CaseHelper.cardinalDistance(_position, dpay.boat.position) == last_said && _occupent.is_a;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        if (dead)
        {
            return _board;
        }
        
        // A dead Cadet keeps its final announcement. Otherwise the info is reset, so it can be
        // regenerated against the new boat position.
        resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        // Written in the order the save-loading constructor parses it.
        return ($"{target_address},{last_said}");
    }

    string loc_no_info_key => $"{role} [info_no]";
}

/// <summary>
/// Announces how many visibly innocent, living, unarrested roles are strictly closer to the boat
/// than the nearest visibly evil, living, unarrested role.
/// </summary>
public class Deckhand : DocksRoleData
{
    public Deckhand(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }
    public Deckhand(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.DECKHAND;
    public override string english_name => "Deckhand";

    public override string english_description =>
        "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.aliveAndNotArrested + " " + TextHelper.innocentRoles + " are closer to the " +
        TextHelper.toString(Keywords.BOAT) + " than the nearest " + TextHelper.aliveAndNotArrested + " " + TextHelper.evilRole + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions =>
        new List<(DescriptionType, string)>
        {
            (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
            (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random number that is incorrect.")
        };

    public override bool hasInfo => true;


    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        Dictionary<int, RoleData> board = _snap.address_occupents;
        Vector2Int boat_pos = _snap.docks_payload.boat.position;
        // Uses visual alignment, so disguised roles count as what they appear to be.
        List<KeyValuePair<int, RoleData>> evils = board
            .Where(_r => _r.Value.getVisualAlignment() == Alignments.EVIL && !_r.Value.getIsArrested() && !_r.Value.getIsDead()).ToList();
        // With no visible evil left, the truthful answer is the no-danger text. A lying Deckhand
        // instead gives random.Next(0, ratio), so an innocent ratio of 3 yields 0, 1 or 2.
        if (evils.Count == 0)
        {
            if (has_bad_info)
            {
                int innocent_ratio2 = _snap.classification_ratio[RoleClassifications.INNOCENT];
                return checkTranslationWithPlural(englishInfo, random.Next(0, innocent_ratio2));
            }
            return checkTranslation(loc_no_info_key, englishNoInfo);
        }
        // The fold is seeded with -1; the first evil replaces the seed and each later one keeps
        // the minimum distance. evils is non-empty here, so the seed never survives.
        int closest_evil =
            evils.Aggregate(-1, (_a, _r) =>
                {
                    if (_a == -1)
                    {
                        return CaseHelper.cardinalDistance(_r.Value.getBoardPosition(), boat_pos);
                    }
                    return Mathf.Min(_a, CaseHelper.cardinalDistance(_r.Value.getBoardPosition(), boat_pos));
                }
            );

        // Counts across the whole board, the Deckhand itself included. The comparison is strict,
        // so with the nearest evil at distance 2 and innocents at distances 1 and 2 the answer is
        // 1.
        int correct = board.Count(_r =>
            _r.Value.getVisualClassification() == RoleClassifications.INNOCENT && CaseHelper.cardinalDistance(
                    _r.Value.getBoardPosition(),
                    boat_pos) < closest_evil && !_r.Value.getIsArrested() && !_r.Value.getIsDead());

        if (has_bad_info)
        {
            // The lie is drawn from 0 up to the innocent ratio inclusive. On a clash it becomes
            // (lie % ratio) + 1: with a ratio of 3, a clash at 0 gives 1, at 2 gives 3, and at 3
            // gives 1.
            int innocent_ratio = _snap.classification_ratio[RoleClassifications.INNOCENT] + 1;
            int lie = random.Next(0, innocent_ratio);
            if (lie == correct)
            {
                lie = (lie % (innocent_ratio - 1)) + 1;
            }
            return checkTranslationWithPlural(englishInfo, lie);
        }

        return checkTranslationWithPlural(englishInfo, correct);
    }

    string englishInfo(string _data)
    {
        return $"I can see {_data} helper{{#/s}}.";
    }

    string englishNoInfo()
    {
        return "There is no more danger.";
    }

    /// <summary>
    /// Arrests, kills and boat moves can all change which roles qualify, so each hook resets the
    /// info unless the Deckhand is dead.
    /// </summary>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        if (dead)
        {
            return _board;
        }
        
        resetInfo();
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        if (dead)
        {
            return _board;
        }
        
        resetInfo();
        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        if (dead)
        {
            return _board;
        }
        
        resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        // No private state to save.
        return ("");
    }

    string loc_no_info_key => $"{role} [info_no]";
}

public class Diver : DocksRoleData
{
    /// <summary>
    /// Once set by createAndForceSetInfo, round starts stop re-picking the target.
    /// </summary>
    private bool forced_target = false;
    private int target = -1;
    /// <summary>
    /// A value of -1 in claim_class and claim_role means no lie has been chosen yet; both are
    /// cleared whenever a new target is picked.
    /// </summary>
    private RoleClassifications claim_class = (RoleClassifications) (-1);
    private Roles claim_role = (Roles) (-1);
    
    public Diver(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Diver(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            string[] parts = _save.unique_data.Split(',');
            target = int.Parse(parts[0]);
            // The three comma-separated integers are stored in the order getUniqueSaveData writes
            // them, with the enums kept as their integer values. Any parse failure resets all
            // three.
            claim_class = (RoleClassifications) int.Parse(parts[1]);
            claim_role = (Roles) int.Parse(parts[2]);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) | Error: {_e}");
            target = -1;
            claim_class = (RoleClassifications) (-1);
            claim_role = (Roles) (-1);
        }
    }

    public override Roles role => Roles.DIVER;
    public override string english_name => "Diver";

    public override string english_description =>
        "I pick a " + TextHelper.toString(Keywords.ROLE) + ". If I am on the " + TextHelper.toString(Keywords.BOAT) + ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
        " the " + TextHelper.toString(Keywords.ADDRESS) + " and identity of my picked " + TextHelper.toString(Keywords.ROLE) +
        ". Otherwise, I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.CLASSIFICATION) +
        " of my picked " + TextHelper.toString(Keywords.ROLE) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions =>
        new List<(DescriptionType, string)>
        {
            (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
            (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I pick a random " + TextHelper.toString(Keywords.ADDRESS) + " and a random " +
                                               TextHelper.suspectedRole + " that is not of the correct " + TextHelper.toString(Keywords.CLASSIFICATION) + ".")
        };

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        if (forced_target)
        {
            return _board;
        }
        
        // Draws a target from 1 to the number of roles in play. If the draw hits the Diver's own
        // address, it moves up by one, or down when the Diver holds the highest address. With 5
        // roles, a Diver at 5 that rolls 5 gets 4, and a Diver at 2 that rolls 2 gets 3.
        int rip_count = CaseHelper.getRolesInPlay(_board).Count;
        target = random.Next(1, rip_count + 1);
        claim_class = (RoleClassifications) (-1);
        claim_role = (Roles) (-1);
        if (target == address)
        {
            target += address == rip_count ? -1 : 1;
        }
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        if (dead)
        {
            return _board;
        }
        
        // Only a move onto or off the Diver's own tile switches between the address-and-identity
        // form and the classification form, so other moves keep the info.
        if (_old_pos == board_position || _new_pos == board_position)
        {
            resetInfo();
        }
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override bool hasInfo => true;
    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        RoleData real_role = _snap.address_occupents[target];
        // The lie is built once per target and then reused, so the boat and off-boat announcements
        // stay consistent with each other.
        if (has_bad_info && claim_class == (RoleClassifications) (-1))
        {
            // The candidate classes are those present on the board, excluding the target's visible
            // classification, taken in shuffled order. For each one it looks for a suspect-list
            // role of that class, other than the Diver's own role or the target's role. A class
            // with no such role is dropped and logged, and running out of classes throws.
            List<RoleClassifications> valid_classes = CaseHelper.getOnBoardRatio(_snap.board, true).Where(_kvp => _kvp.Value > 0 && _kvp.Key != real_role.getVisualClassification()).Select(_kvp => _kvp.Key).ToList();
            valid_classes.shuffle(random);
            bool found = false;
            while (valid_classes.Count > 0 && !found)
            {
                claim_class = valid_classes[0];
                List<RoleData> valid_roles = _snap.true_suspect_list.Where(_s => CaseHelper.getClassificationFromRoleType(_s.role) == claim_class && _s.role != role && _s.role != real_role.role).ToList();
                if (valid_roles.Count > 0)
                {
                    claim_role = valid_roles.getRandomElementFromList(random).role;
                    found = true;
                }
                else
                {
                    valid_classes.RemoveAt(0);
                    Debug.LogError($"Diver could not find valid role of class {claim_class}!");
                }
            }

            if (!found)
            {
                throw new System.ArgumentException("Diver could not find any valid lie!???");
            }
        }
        
        // On the boat, a lying Diver names the chosen false role through an empty role instance,
        // while a truthful one names the target's actual role.
        if (_snap.docks_payload.boat.position == board_position)
        {
            RoleData empty_claim = has_bad_info ? CaseHelper.createEmptyRole(claim_role) : real_role;
            return checkTranslationWithReplace(loc_boat_info_key,
                () => englishBoatInfo(target.ToString(), empty_claim.english_name),
                () => target.ToString(), () => empty_claim.name);
        }
        
        if (has_bad_info)
        {
            // checkOption with the classification's prefix option resolves the {#/n} marker in
            // englishInfo.
            return checkTranslationWithData(englishInfo, TextHelper.toStringPlain(claim_class)).checkOption(TextHelper.getPrefixOption(claim_class));
        }
        return checkTranslationWithData(englishInfo, TextHelper.toStringPlain(real_role.getVisualClassification())).checkOption(TextHelper.getPrefixOption(real_role.getVisualClassification()));
    }

    string englishInfo(string _data)
    {
        return $"I see a{{#/n}} " + _data + ".";
    }

    string englishBoatInfo(string _data_1, string _data_2)
    {
        return $"#" + _data_1 + " is the " + _data_2 + ".";
    }

    /// <summary>
    /// Fixes the target and blocks round-start re-picks; the claim fields are left as they are.
    /// </summary>
    public void createAndForceSetInfo(int _address)
    {
        forced_target = true;
        target = _address;
    }
    public override string getUniqueSaveData()
    {
        return ($"{target},{(int)claim_class},{(int)claim_role}");
    }

    /// <summary>
    /// Diver and Fisherman both start good and innocent.
    /// </summary>
    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    string loc_boat_info_key => $"{role} [info_boat]";
}

public class Fisherman : DocksRoleData
{
    public Fisherman(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Fisherman(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.FISHERMAN;
    public override string english_name => "Fisherman";

    public override string english_description =>
        "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.underlings + " are " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT) + " to the " +
        TextHelper.toString(Keywords.BOAT) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions =>
        new List<(DescriptionType, string)>
        {
            (DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves),
            (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random number that is incorrect.")
        };

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
    {
        // Takes the roles cardinally adjacent to the boat and counts those that visibly look like
        // underlings.
        List<RoleData> adjacent = _snap.board.getAdjacentRolesFromGridPos(_snap.docks_payload.boat.position, case_ref.board_size);
        int real_amount = adjacent.Count(_r => _r.getVisualClassification() == RoleClassifications.UNDERLING);
        
        if (has_bad_info)
        {
            // With nobody adjacent the true answer is 0, so the lie is fixed at 1.
            if (adjacent.Count == 0)
            {
                return checkTranslationWithPlural(englishInfo, 1);
            }
            // The lie is drawn from 0 up to the adjacent count. On a clash it steps down by one,
            // and -1 wraps to 1: with 3 adjacent and a true count of 1, a roll of 1 gives 0, while
            // a true count of 0 and a roll of 0 gives 1.
            int lie = random.Next(0, adjacent.Count + 1);
            if (lie == real_amount)
            {
                lie--;
                if (lie == -1)
                {
                    lie = 1;
                }
            }
            return checkTranslationWithPlural(englishInfo, lie);
        }
        
        return checkTranslationWithPlural(englishInfo, real_amount);
    }

    string englishInfo(string _data)
    {
        return $"I can catch " + _data + " fish.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        if (dead)
        {
            return _board;
        }
        
        // The boat's neighbours change with each move, so a living Fisherman resets its info.
        resetInfo();
        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData()
    {
        // No private state to save.
        return ("");
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }
}
