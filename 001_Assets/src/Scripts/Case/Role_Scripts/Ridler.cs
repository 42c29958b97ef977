/*
 * At round start, makes every in-play underling good. When a role whose true alignment is good is
 * arrested, it sets the reputation to zero. Both hooks do nothing when the Ridler is tainted, dead
 * or arrested. The reputation change is applied only for ClockCase and DocksCase; any other case
 * type logs an error. No state is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Ridler : RoleData
{
    public Ridler(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Ridler(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.RIDLER;

    public override string english_name => "Ridler";

    public override string english_description => $"All {TextHelper.underlingRoles} become {TextHelper.toString(Alignments.GOOD)}. If any {TextHelper.goodRoles} are {TextHelper.arrested}, I destroy your {TextHelper.toString(Keywords.REPUTATION)}.\n{TextHelper.iLieAndPretendNotInPlay}.";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        return checkTranslation(loc_default_truth_key, getTruthEnglish) + "\n" + base.getTruthString();
    }
    string getTruthEnglish()
    {
        return "I made all underlings good.";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Tainted, dead or arrested Ridlers skip the effect and return the board unchanged.
        if (tainted || dead || arrested) return _board;

        // Underlings are chosen by visible classification; only their alignment is changed.
        CaseHelper.getRolesInPlay(_board).Values.Where(_r => _r.getVisualClassification() == RoleClassifications.UNDERLING).ToList().ForEach(_r => _r.setAlignment(Alignments.GOOD));

        return _board;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // This early return also skips base.onArrestAction, so base arrest handling does not run
        // while the Ridler is tainted, dead or arrested.
        if (tainted || dead || arrested) return _board;

        // Checks the true alignment, not the visible one, so arresting a good role in disguise
        // still triggers the penalty. The role is looked up by the arrested address in the in-play
        // map.
        if (CaseHelper.getRolesInPlay(_board)[_arrested_address].getTrueAlignment() == Alignments.GOOD)
        {
            // Reputation is set through the concrete case type, passing 0 and an empty string.
            if (case_ref is ClockCase)
            {
                (case_ref as ClockCase).setReputationExternally(0, "");
            }
            else if (case_ref is DocksCase)
            {
                (case_ref as DocksCase).setReputationExternally(0, "");
            }
            else
            {
                Debug.LogError($"{role} could not set reputation! Not the right type of case!");
            }
        }

        // In the normal path, the base arrest action runs after the reputation check.
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    public override string getUniqueSaveData()
    {
        // Nothing to persist.
        return "";
    }
}
