/*
 * The Cleanup Crew, unless tainted, disguises the crime scene as a blood trace at every round
 * start. Generation requires a blood trace location in play. It has no info and stores no unique
 * save data.
 */
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;

public class CleanupCrew : RoleData
{
    public CleanupCrew(int _address, UnityEngine.Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public CleanupCrew(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.CLEANUP_CREW;

    public override string english_name => "Cleanup Crew";

    public override string english_description => "I hide the " + TextHelper.toString(LocationTypes.CRIME_SCENE) + " as a " + TextHelper.toString(LocationTypes.BLOOD_TRACE) + ". I add a " + TextHelper.toString(LocationTypes.BLOOD_TRACE) + " to the " + TextHelper.toString(Keywords.BOARD) + ". " + TextHelper.iLieAndPretendSuspected + ".";

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(new InPlayLocationGC(LocationTypes.BLOOD_TRACE, DisguiseConstraintType.ALWAYS_IGNORE));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        // This adds no truth text of its own.
        return base.getTruthString();
    }

    protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Only taint stops the disguise; being arrested or dead is not checked here.
        if (tainted)
            return _board;
        var locations = CaseHelper.getLocationsInPlay(_board);
        // Indexing assumes a CRIME_SCENE is among the locations in play. The base round start
        // action is not called.
        locations[LocationTypes.CRIME_SCENE].setDisguise(LocationTypes.BLOOD_TRACE);
        return _board;
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
