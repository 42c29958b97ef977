/*
 * Three role types hook into a shared RoleData base. One disguises nearby innocents at round
 * start, one changes reputation losses and the visible reputation status, and one kills a random
 * good role when a role that looks evil is arrested. The disguiser and the killer record addresses
 * in a list that feeds their truth strings. Each list is written by getUniqueSaveData as
 * comma-separated text and parsed back by the save-loading constructor. Behaviour runs through
 * overridden base hooks that receive the board dictionary and return it, or return the base
 * result.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CaseCreation;

public class CostumeMaker : RoleData
{
    /// <summary>
    /// Addresses of the roles this role disguised. They are added in onRoundStartAction, restored
    /// from save data, and read by getTruthString and checkEndHoverTruthFocus.
    /// </summary>
    public List<int> targets = new List<int>();

    public CostumeMaker(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public CostumeMaker(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // If the saved text fails to parse, the error is logged and the list is reset to empty, so
        // loading continues with no recorded targets.
        try
        {
            targets = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Failed to load {role}! ({_save.unique_data})\nError: {_e}");
            targets = new List<int>();
        }
    }

    public override Roles role => Roles.COSTUME_MAKER;

    public override string english_name => "Costume Maker";
    public override string english_description => $"I force an {TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} {TextHelper.innocentRole} to {TextHelper.toString(Keywords.PRETEND)} to be an {TextHelper.notInPlayRole}. I force a {TextHelper.toString(Keywords.SURROUNDING)} {TextHelper.innocentRole} to {TextHelper.toString(Keywords.PRETEND)} to be a {TextHelper.inPlayInnocentRole}. {TextHelper.iLieAndPretendNotInPlay}.";
    public override string credits => "Dana Reyes";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // One constraint targets an adjacent innocent and one a surrounding innocent, matching the
        // two disguises that onRoundStartAction tries to hand out.
        List<AdvancedGenerationConstraint> list = new List<AdvancedGenerationConstraint>()
        {
            new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.ADJACENT, DisguiseConstraintType.ALWAYS_IGNORE, 1, false, true),
            new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE, 2, false, true)
        };
        RoleGenerationConstraints ret = new RoleGenerationConstraints(list);
        return ret;
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        // With no targets, only a newline comes before the base truth string. Otherwise the
        // addresses are formatted by getSimpleMultiAddress and passed as the data for the
        // localized or English line.
        return (targets.Count > 0 ? checkTranslationWithData(loc_default_truth_key, getTruthEnglish, CaseHelper.getSimpleMultiAddress(targets)) : "") + "\n" + base.getTruthString();
    }

    private string getTruthEnglish(string _data)
    {
        return $"I made {_data} pretend to be other roles!";
    }

    public override bool has_truth_hover_focus => true;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Focus applies only when the hovered occupant is a role (is_a) whose address is in
        // targets, so location occupants never match.
        return _occupent.is_a && targets.Contains(_occupent.maybe_a.value.getAddress());
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A tainted role applies no disguises and records no targets.
        if (tainted)
            return _board;
        // Candidates are filtered on getVisualClassification, meaning how each role currently
        // classifies visually.
        List<RoleData> adjacent_roles = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
        // With no adjacent innocent, an error is logged and neither disguise is applied, including
        // the surrounding one.
        if (adjacent_roles.Count == 0)
        {
            Debug.LogError($"{role}: No adjacent innocent roles?");
            return _board;
        }
        List<RoleData> surrounding_roles = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();
        RoleData target = adjacent_roles.getRandomElementFromList(random);
        target.setDisguise(target.createDisguise(CaseHelper.getInnocentDisguise(DisguiseTarget.NOT_IN_PLAY), _board, _suspects), false);
        targets.Add(target.getAddress());
        // The adjacent pick is removed from the surrounding candidates so one role cannot receive
        // both disguises. For example, if it was the only surrounding innocent, the list empties
        // and the second disguise is skipped.
        surrounding_roles.Remove(target);
        if (surrounding_roles.Count != 0)
        {
            target = surrounding_roles.getRandomElementFromList(random);
            target.setDisguise(target.createDisguise(CaseHelper.getInnocentDisguise(DisguiseTarget.IN_PLAY), _board, _suspects), false);
            targets.Add(target.getAddress());
            // Sorting runs only when a second address was added; a single entry is already in
            // order.
            targets.Sort();
        }


        return _board;
    }

    public override string getUniqueSaveData()
    {
        // Writes targets in the comma-separated form that the loading constructor parses.
        return StaticHelper.toStringCommaSeperated(targets);
    }
}
/// <summary>
/// Implements both reputation hooks. Each hook applies only while the role is untainted and either
/// still alive and free or the case has the HAUNTED quirk.
/// </summary>
public class Critic : RoleData, IChangeReputation, IChangeReputationStatus
{
    public Critic(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Critic(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.CRITIC;

    public override string english_name => "Critic";

    public override string english_description => $"You lose twice as much {TextHelper.toString(Keywords.REPUTATION)} as normal.\nOthers treat your {TextHelper.toString(Keywords.REPUTATION_STATUS)} as {TextHelper.toString(ReputationStatus.POOR)}.\n{TextHelper.iLieAndPretendNotInPlay}.";
    public override bool hasInfo => false;

    public int checkReputationChange(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _rep_change)
    {
        // Gains and zero pass through unchanged. A loss is doubled only when the role is active,
        // e.g. -3 becomes -6.
        if (_rep_change >= 0 || tainted || (!case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED) && (dead || arrested)))
            return _rep_change;
        return _rep_change * 2;
    }

    public ReputationStatus checkVisualReputation(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _reputation, ReputationStatus _current_visual)
    {
        // While active, this reports POOR whatever the real reputation is. Otherwise the incoming
        // visual status is returned unchanged.
        if(!tainted && ((!arrested && !dead) || case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)))
            return ReputationStatus.POOR;
        return _current_visual;
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    /// <summary>
    /// This role starts EVIL and, below, TRAITOR. The other two roles in this file keep the base
    /// starting values.
    /// </summary>
    protected override Alignments getStartingAlignment()
    {
        return Alignments.EVIL;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.TRAITOR;
    }

    public override string getUniqueSaveData()
    {
        // There is no per-role state to persist.
        return "";
    }
}
public class Godfather : RoleData
{
    /// <summary>
    /// Addresses killed by this role, in kill order. They are saved and restored the same way as
    /// the disguiser's targets.
    /// </summary>
    private List<int> killed_targets = new List<int>();

    public Godfather(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Godfather(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            killed_targets = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            killed_targets = new List<int>();
        }
    }

    public override Roles role => Roles.GODFATHER;

    public override string english_name => "Godfather";

    public override string english_description => $"{TextHelper.whileIAmAliveAndNotArrested}, everytime you {TextHelper.toString(Keywords.ARREST)} an {TextHelper.evilRole}, I {TextHelper.toString(Keywords.KILL)} a random {TextHelper.goodRole} if possible.\n{TextHelper.iLieAndPretendNotInPlay}.";

    public override string credits => "Lee Carver";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        // Unlike the disguiser, no newline separates this line from the base truth string.
        return (killed_targets.Count == 0 ? "" : checkTranslationWithData(loc_default_truth_key, englishTruth, CaseHelper.getSimpleMultiAddress(killed_targets))) + base.getTruthString();
    }

    private string englishTruth(string _data)
    {
        return $"I killed {_data}.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // This early return also skips base.onArrestAction for a tainted, dead or arrested
        // godfather.
        if (tainted || dead || arrested)
            return _board;
        Dictionary<int, RoleData> roles_in_play = CaseHelper.getRolesInPlay(_board);
        // The check uses the arrested role's visual alignment, so any role that looks evil
        // triggers a kill.
        if (roles_in_play[_arrested_address].getVisualAlignment() == Alignments.EVIL)
        {
            // Candidates must be neither arrested nor dead and must show a GOOD visual alignment.
            List<KeyValuePair<int, RoleData>> other_alive_good = roles_in_play.Where(_r => !_r.Value.getIsArrested() && !_r.Value.getIsDead() && _r.Value.getVisualAlignment() == Alignments.GOOD).ToList();
            // With no candidate, the method returns before base.onArrestAction, as in the early
            // exit above.
            if (other_alive_good.Count == 0)
                return _board;
            int target = other_alive_good.getRandomElementFromList(random).Key;
            // The kill goes through case_ref.killAddress with this role as the source, and the
            // address is recorded for getTruthString.
            case_ref.killAddress(target, ((RoleData)this).maybe());
            killed_targets.Add(target);
        }
        // The base hook runs after a kill, or directly when the arrested role does not look evil.
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    public override string getUniqueSaveData()
    {
        // Writes killed_targets in the comma-separated form read back by the loading constructor.
        return StaticHelper.toStringCommaSeperated(killed_targets);
    }
}
