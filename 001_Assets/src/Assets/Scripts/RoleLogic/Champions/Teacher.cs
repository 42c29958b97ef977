/*
 * Teacher announces how many evil-looking roles are in the columns directly beside its own, worded
 * as a number of students with plural handling. getEvilInAdjacent scans the snapshot board for
 * that count. For a lying or tainted Teacher, it swaps the count for a different number.
 * checkHoverFocus highlights the same columns. It stores nothing, so its unique save data is
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Maybe;

public class Teacher : RoleData
{
    public Teacher(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Teacher(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    #region base overrides
    public override Roles role => Roles.TEACHER;
    public override string english_name => "Teacher";
    public override string english_description => $"{TextHelper.whenInvestigatedIAnnounce} how many {TextHelper.evilRoles} are in adjacent columns.";
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>()
    {
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounce + $" a random number that is incorrect.")
    };
    public override bool hasInfo => true;

    public override bool has_hover_focus => true;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        // Rows are ignored, so any role whose column is one step left or right is highlighted.
        return Mathf.Abs(board_position.x - _position.x) == 1;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // The count goes through the plural-aware translation helper, so the English text places
        // the plural marker after "student".
        return checkTranslationWithPlural(getInfoEnglish, getEvilInAdjacent(_snap));
    }

    private string getInfoEnglish(string _data)
    {
        return $"I have {_data} student{TextHelper.pluralReplace}";
    }

    private int getEvilInAdjacent(CaseSnapshot _snap)
    {
        int _announce = 0;
        int _neighbour_total = 0;

        // Only role occupants count. A role is a neighbour when its x differs from the Teacher's
        // by exactly 1, and it adds to _announce when its visible alignment is EVIL.
        foreach (var _role in _snap.board)
        {
            if (_role.Value.is_some)
            {
                if (_role.Value.value.is_a)
                {
                    if (Mathf.Abs(board_position.x - _role.Key.x) == 1)
                    {
                        _neighbour_total++;
                        if (_role.Value.value.maybe_a.value.getVisualAlignment() == Alignments.EVIL)
                            _announce++;
                    }
                }
            }
        }

        if (has_bad_info)
        {
            // With bad info the result never matches the truth. No neighbours gives 1 to 3, and a
            // true zero gives 1 to _neighbour_total. Otherwise the count is shifted by 1 to
            // _neighbour_total - 1 and wrapped: 1 evil of 3 with a roll of 2 gives 3 % 3 = 0.
            if (_neighbour_total == 0)
                return random.Next(1, 4);
            else if (_announce == 0)
                return random.Next(1, _neighbour_total + 1);
            else
                return (_announce + random.Next(1, _neighbour_total)) % _neighbour_total;
        }
        else
        {
            return _announce;
        }
    }

    public override string getUniqueSaveData()
    {
        return "";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }
    #endregion
}
