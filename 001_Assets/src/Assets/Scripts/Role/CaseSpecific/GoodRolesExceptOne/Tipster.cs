/*
 * Implements the Tipster role, which reports how many visually evil roles are among the
 * uninvestigated roles in the snapshot. Nothing is stored between calls, so it has no save data.
 * The count is worked out again from the snapshot each time the info string is generated. With bad
 * info it draws a random count that skips the true one.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tipster : RoleData
{
    public Tipster( int _address,
                    Vector2Int _board_position,
                    System.Random _random,
                    Maybe<RoleData> _true_self)
                    : base(_address,          _board_position,    _random,    _true_self) { }
    public Tipster(     Save.RoleDataSave _save,
                        Maybe<Save.RoleInfoSave> _info,
                        Maybe<Save.RoleDataSave> _disguise,
                        System.Random _random,
                        Func<Save.RoleDataSave, RoleData> _from_save)
                        : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.TIPSTER;

    public override string english_name => "Tipster";
    public override string english_description => TextHelper.whenInvestigated + 
                                ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.evilRoles + " are " + TextHelper.toString(Keywords.UNINVESTIGATED) + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret_val = new List<(DescriptionType, string)>();
            ret_val.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
                " a random number of " + TextHelper.evilRoles + " that is incorrect."));
            return ret_val;
        }
    }

    public override bool hasInfo => true;
    public override string generateInfoString(CaseSnapshot _snap)
    {
        Dictionary<int, RoleData> board = _snap.address_occupents;
        // Holds every uninvestigated role, evil or not. Its size bounds the false counts below.
        List<RoleData> uninvestigated_evils = board.Values.Where(_r => !_r.getIsInvestigated()).ToList();
        // The true answer: visually evil roles that have not been investigated.
        int num_of_evils = uninvestigated_evils.Count(_r => _r.getVisualAlignment() == Alignments.EVIL);

        if (has_bad_info)
        {
            int number_of_total_evils = board.Values.Count(_r => _r.getVisualAlignment() == Alignments.EVIL);
            // False counts come from 0 up to the smaller of two numbers: the uninvestigated count
            // and the total count of visually evil roles.
            int number_of_possible_evil_lies = Mathf.Min(uninvestigated_evils.Count, number_of_total_evils);
            // If that bound is 0, it becomes the total evil count, or 1 when there are none, so
            // the draw below always has a range.
            if (number_of_possible_evil_lies == 0)
                number_of_possible_evil_lies = Mathf.Max(1, number_of_total_evils);

            // Draws from 0 to one less than the bound.
            int number = random.Next(0, number_of_possible_evil_lies);
            // Moving every draw at or above the true count up by one skips the true count. With
            // bound 3 and a true count of 1, draws 0, 1 and 2 become 0, 2 and 3. With no evils at
            // all the bound is 1, the draw is 0, and the report becomes 1.
            if (number >= num_of_evils)
                number = (number + 1) % (number_of_possible_evil_lies + 1);

            return info(number);
        }
        return info(num_of_evils);
    }

    /// <summary>
    /// Passes the count to the translation lookup, which fills it into the English template.
    /// </summary>
    private string info(int _data)
    {
        return checkTranslationWithData(englishEvilInfo, _data);
    }

    private string englishEvilInfo(string _data) => "I count " + _data + " evil!";

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

    public override string getUniqueSaveData()
    {
        return "";
    }
}
