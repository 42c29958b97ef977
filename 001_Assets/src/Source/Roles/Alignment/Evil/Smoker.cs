/*
 * Smoker is an evil role that keeps the detective reputation hidden while it is free and
 * untainted, and shows it again once it is arrested or killed. The rep_hidden flag is the shared
 * state. onRoundStartAction sets it through hideReputation, and onArrestAction and onKillAction
 * clear it through undoSmoke. getUniqueSaveData writes the flag as "t" or "f", the save
 * constructor reads it back, and onCaseLoaded then reapplies the hidden headline to the loaded
 * case. While the Smoker is active, an arrested underling is revealed as the role it shows rather
 * than its true role.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class Smoker : RoleData, ISpecialLoad
{
    public Smoker(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    /// <summary>
    /// True while this role keeps the reputation headline hidden. It is written to the save by
    /// getUniqueSaveData.
    /// </summary>
    private bool rep_hidden;

    public Smoker(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Only the stored flag is restored here. The case itself is updated later, in
        // onCaseLoaded.
        rep_hidden = RoleHelper.tryLoadSingleBoolFromUniqueData(role, _save, false);
    }

    /// <summary>
    /// After a load, reapplies the hidden headline if the saved flag was set. The board is returned
    /// unchanged.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseLoaded(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        if (rep_hidden)
            hideReputation();
        return _board;
    }

    public override Roles role => Roles.SMOKER;

    public override string english_name => "Smoker";

    public override string english_description => TextHelper.underlingRoles + " are not " + TextHelper.revealed + " when " + TextHelper.arrested + ". Your " + TextHelper.toString(Keywords.REPUTATION) + " is hidden. " + TextHelper.iLieAndPretendNotInPlay + ".";

    public override string credits => "Galrano";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // An arrested, dead or tainted Smoker skips both the hiding and the base action.
        if (arrested || dead || tainted)
            return _board;

        // Runs at every round start, so the headline stays hidden for as long as the Smoker is
        // active.
        hideReputation();
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <summary>
    /// Sets the flag, then pushes the localised headline to the case. Only ClockCase and DocksCase
    /// take a hidden reputation. For any other case type this logs an error, but the flag stays
    /// set.
    /// </summary>
    private void hideReputation()
    {
        rep_hidden = true;
        if (case_ref is ClockCase c)
        {
            c.setHiddenReputation(checkTranslation(loc_hidden_headline_key, englishHiddenHeadline));
        }
        else if (case_ref is DocksCase d)
        {
            d.setHiddenReputation(checkTranslation(loc_hidden_headline_key, englishHiddenHeadline));
        }
        else
        {
            Debug.LogError($"Cannot set reputation hidden when in case of type {case_ref.case_type}!");
        }
    }

    private string englishHiddenHeadline()
    {
        return "DETECTIVE REPUTATION UNKNOWN!";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // When the Smoker itself is arrested, the reputation is shown again and the base arrest
        // action is skipped. Under the HAUNTED quirk this branch is skipped and the Smoker goes on
        // acting.
        if (_arrested_address == address && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED))
        {
            undoSmoke();
            return _board;
        }
        // A tainted Smoker never acts here. An arrested or dead one acts only under HAUNTED.
        if (tainted || ((arrested || dead) && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)))
            return _board;

        var roles = CaseHelper.getRolesInPlay(_board);
        RoleData e = roles[_arrested_address];
        // The check uses the visual classification, so a role that only appears to be an underling
        // is also kept unrevealed, shown as its visual role.
        if (e.getVisualClassification() == RoleClassifications.UNDERLING)
            e.setOverrideRevealRole(e.getVisualRole().role);
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        // Reacts only to its own death, and not under HAUNTED, where the reputation stays hidden.
        if (_murdered_address != address || case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED))
            return _board;
        undoSmoke();
        return base.onKillAction(_board, _payload, _murdered_address, _killer);
    }

    /// <summary>
    /// The reverse of hideReputation: it clears the flag and unhides the reputation on ClockCase or
    /// DocksCase, and logs for any other case type.
    /// </summary>
    private void undoSmoke()
    {
        rep_hidden = false;
        if (case_ref is ClockCase c)
        {
            c.unhideReputation();
        }
        else if (case_ref is DocksCase d)
        {
            d.unhideReputation();
        }
        else
        {
            Debug.LogError($"Cannot set reputation hidden when in case of type {case_ref.case_type}!");
        }
    }

    public override bool hasInfo => false;

    public override string getUniqueSaveData()
    {
        return rep_hidden ? "t" : "f";
    }

    /// <summary>
    /// The localisation key is derived from the role, so each role gets its own headline key.
    /// </summary>
    private string loc_hidden_headline_key => $"{role} [hdhd]";
}
