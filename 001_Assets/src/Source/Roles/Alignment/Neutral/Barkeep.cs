/*
 * The Barkeep is an evil underling. Generation transforms one innocent role into the Drunkard, and
 * at round start the Barkeep records the Drunkard's address. That address, target_address, drives
 * the truth text, the hover focus and a yellow reveal line; -1 means there is no target. The
 * address is saved as plain text and parsed back in the save constructor. forceNoTouch fixes a
 * pretend target and stops round start from overwriting it. The role runs first in execution
 * order.
 */
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Barkeep : RoleData
{
    public Barkeep(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Barkeep(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // unique_data holds the integer written by getUniqueSaveData, which is -1 when no target
        // was set.
        target_address = int.Parse(_save.unique_data);
    }

    public override Roles role => Roles.BARKEEP;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(new TransformToRoleGC(RoleClassifications.INNOCENT, Roles.DRUNKARD));
    }

    public override string english_name => "Barkeep";

    public override string english_description => "I " + TextHelper.toString(Keywords.TRANSFORM) + " one " + TextHelper.innocentRole + " into the " + TextHelper.toString(Roles.DRUNKARD) + ".\n" + TextHelper.iLieAndPretendSuspected + ".";

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override int execution_order => CaseHelper.FIRST_IN_ORDER;

    protected override Alignments getStartingAlignment()
    {
        return Alignments.EVIL;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.UNDERLING;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A tainted Barkeep, or one set by forceNoTouch, keeps whatever target it already has.
        if (tainted || force_no_touch)
            return _board;
        // Takes the first role in play whose role is DRUNKARD.
        RoleData r = CaseHelper.getRolesInPlay(_board).Values.ToList().Find((_e) => _e.role == Roles.DRUNKARD);
        // Generation is expected to guarantee a Drunkard. If none is found, an error is logged and
        // the target is cleared to -1.
        if (r == null)
        {
            Debug.LogError("COULD NOT FIND ANY DRUNK! Case generation should have failed!");
            target_address = -1;
            return _board;
        }
        target_address = r.getAddress();
        return _board;
    }

    private bool force_no_touch;
    /// <summary>
    /// Sets a pretend target and blocks onRoundStartAction from replacing it. Only the target
    /// address goes into the save data; force_no_touch does not.
    /// </summary>
    public void forceNoTouch(int _pretend_target)
    {
        target_address = _pretend_target;
        force_no_touch = true;
    }

    private int target_address = -1;

    public override string getUniqueSaveData()
    {
        return $"{target_address}";
    }

    public override string getTruthString()
    {
        // The transformed-into-Drunkard line is prefixed only when there is a target.
        return (target_address == -1 ? "" : TextHelper.transformedLocalised(target_address, Roles.DRUNKARD) + "\n") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => target_address != -1;
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Hover focus ends on the role at the target address. Locations never match.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target_address;
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        // With no target, the reveal lines fall back to the base ones.
        if(target_address != -1)
            return getRevealLineToTarget(target_address, RevealLineColour.YELLOW, _snap);
        return base.getRevealLines(_snap);
    }
}
