/*
 * Implements the Witness role, which reports how many steps it is from the crime scene. The
 * distance is the sum of the absolute x and y differences between the crime scene's board position
 * and this role's own. With bad info a random wrong value is reported instead. No state is kept,
 * so it has no save data.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Witness : RoleData
{
    public Witness( int _address,
                    Vector2Int _board_position,
                    System.Random _random,
                    Maybe<RoleData> _true_self)
                    : base(_address,          _board_position,    _random,    _true_self) { }
    public Witness(     Save.RoleDataSave _save,
                        Maybe<Save.RoleInfoSave> _info,
                        Maybe<Save.RoleDataSave> _disguise,
                        System.Random _random,
                        Func<Save.RoleDataSave, RoleData> _from_save)
                        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.WITNESS;

    public override string english_name => "Witness";
    public override string english_description => TextHelper.whenInvestigatedIAnnounce + 
    " how many " + TextHelper.toString(Keywords.STEPS) + " I would need to take to reach the " + TextHelper.toString(LocationTypes.CRIME_SCENE) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret_val = new List<(DescriptionType, string)>();
            ret_val.Add((DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm));
            ret_val.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + 
            " a random number of " + TextHelper.toString(Keywords.STEPS) + " between 1 and 4 that is incorrect."));
            return ret_val;
        }
    }

    public override bool hasInfo => true;

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

    public override RoleGenerationConstraints getGenerationConstraints() 
    { 
        // Passes a one-element array that holds the default RoleGenerationMarkers value.
        return new RoleGenerationConstraints(new RoleGenerationMarkers[1]);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Looks up the crime scene among the locations in play, so the snapshot must contain one.
        Vector2Int investigation_position = CaseHelper.getLocationsInPlay(_snap.board)[LocationTypes.CRIME_SCENE].getBoardPosition();
        // Example: a crime scene at (3,1) and the Witness at (1,2) give 2 + 1 = 3 steps.
        int steps = Mathf.Abs(investigation_position.x - board_position.x) + Mathf.Abs(investigation_position.y - board_position.y);
        if (!has_bad_info)
            return checkTranslationWithPlural(getInfoEnglish, steps);

        // Draws from 1 to 4, because the upper bound of Next is exclusive.
        int lie_step = random.Next(1, 5);
        // A draw equal to the true distance is raised by one. So with a true distance of 4, a draw
        // of 4 reports 5.
        if (lie_step == steps)
            lie_step += 1;

        // checkTranslationWithPlural fills in the number and handles the {#/s} plural marker in
        // the template.
        return checkTranslationWithPlural(getInfoEnglish, lie_step);
    }

    private string getInfoEnglish(string _data) => "The Crime Scene is " + _data + " step{#/s} away...";

    public override string getUniqueSaveData()
    {
        return "";
    }
}
