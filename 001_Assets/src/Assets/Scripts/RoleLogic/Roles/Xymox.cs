/*
 * Defines a role that, when investigated while the case's reputation status is not neutral, kills
 * a random living role of the innocent, underling or traitor classification. It pretends to be an
 * innocent that is not in play. The address of the latest kill is kept in victim.
 * getUniqueSaveData saves it, it is reloaded with -1 as the fallback, and it feeds the killed line
 * in the truth string and the hover focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class Sawbones : RoleData
{
    /// <summary>
    /// -1 means nobody has been killed. Each new kill overwrites the previous address, so only the
    /// latest victim is reported.
    /// </summary>
    private int victim = -1;
    public Sawbones(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self)
    {
    }

    public Sawbones(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random,
        Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save)
    {
        // Falls back to -1 when the unique data cannot be loaded as a single value.
        victim = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
    }

    public override Roles role { get { return Roles.SAWBONES; } }
    public override string english_name { get { return "Sawbones"; } }

    public override string english_description
    {
        get
        {
            return TextHelper.whenInvestigated + ", if your " + TextHelper.toString(Keywords.REPUTATION_STATUS) + " is not " +
                   TextHelper.toString(ReputationStatus.NEUTRAL) +", I " + 
                   TextHelper.toString(Keywords.KILL) + " a random non-" + TextHelper.meddlerRole + ". " +
                   TextHelper.ipretendNotInPlayInnocent + ".";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _out = new List<(DescriptionType, string)>();
            _out.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + " I never " + TextHelper.toString(Keywords.KILL) + "."));
            return _out;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        int _investigated_address)
    {
        // The role reacts only to its own investigation, and only when it is not tainted, dead or
        // arrested. This early return and the empty-target one both skip
        // base.onInvestigationAction.
        if (_investigated_address != address || tainted || dead || arrested)
        {
            return _board;
        }

        // Meddlers are left out by listing only the other three classifications. Dead roles are
        // filtered out, so a kill always lands on a living role.
        List<RoleData> _possible_targets = CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.INNOCENT,
                RoleClassifications.UNDERLING, RoleClassifications.TRAITOR).Where(_r=>!_r.getIsDead()).ToList();

        if (_possible_targets.Count == 0)
        {
            return _board;
        }
        // Reputation status is read from either ClockCase or DocksCase, and both branches apply
        // the same logic. Any other case type logs an error and kills nobody, but it still reaches
        // the base call.
        ClockCase _clock_case = case_ref as ClockCase;
        if (_clock_case != null)
        {
            if (_clock_case.reputation_status != ReputationStatus.NEUTRAL)
            {
                // Example: with reputation not neutral and living targets at addresses 3 and 5,
                // one is drawn with the role's random source, stored in victim and passed to
                // case_ref.killAddress with this role as the killer.
                victim = _possible_targets.getRandomElementFromList(random).getAddress();
                case_ref.killAddress(victim, this);
            }
        }
        else
        {
            DocksCase _docks_case = case_ref as DocksCase;
            if (_docks_case != null)
            {
                if (_docks_case.reputation_status != ReputationStatus.NEUTRAL)
                {
                    victim = _possible_targets.getRandomElementFromList(random).getAddress();
                    case_ref.killAddress(victim, this);
                }
            }
            else
            {
                Debug.LogError($"{role} can no get reputation from case type {case_ref.case_type}! Pleas fix this");
            }
        }
        
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }
    public override bool hasInfo { get { return false; } }

    public override string getTruthString()
    {
        if (victim == -1)
        {
            return base.getTruthString();
        }
        return TextHelper.killedOneLocalised(victim) + "\n" +
            base.getTruthString();
    }

    public override bool has_truth_hover_focus
    {
        get { return victim > 0; }
    }

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return (_occupent.is_a && _occupent.maybe_a.value.getAddress() == victim);
    }

    public override string getUniqueSaveData()
    {
        return victim.ToString();
    }
}
