/*
 * Therapist announces how many of its cardinal neighbours look evil, phrased as a number of evil
 * clients. generateInfoString counts those neighbours on the snapshot board, and under the SHRINK
 * quirk it also counts roles shown as MEDDLER. A lying or tainted Therapist replaces the count
 * with a different number from 0 to 4. createAndForceSetInfo lets other code fix the info string
 * to a chosen count directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Maybe;

public class Therapist : RoleData
{
    public Therapist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Therapist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    #region base overrides
    public override Roles role => Roles.THERAPIST;

    public override string english_name => "Therapist";
    public override string english_description => $"{TextHelper.whenInvestigated}, I {TextHelper.toString(Keywords.ANNOUNCE)} how many of my {TextHelper.adjacentNeighbours} are {TextHelper.toString(Alignments.EVIL)}.";

    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>()
    {
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + $" I {TextHelper.toString(Keywords.ANNOUNCE)} a number between 0 and 4 that is incorrect.")
    };

    public override bool hasInfo => true;

    public override bool has_hover_focus => true;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        // Highlights the cardinal neighbour positions of the Therapist that lie inside the board.
        return CaseHelper.getCardinalNeighboursFromPositionWithinGrid(board_position, case_ref.board_size).Contains(_position);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Visible alignment and classification are used. Under SHRINK, a role counts if it looks
        // EVIL or is shown as a MEDDLER.
        var _count = CaseHelper.getAdjacentRolesFromGridPos(_snap.board, board_position, case_ref.board_size).Where(_e =>
        case_ref.hasMarkerQuirk(CaseQuirks.SHRINK) ? _e.getVisualAlignment() == Alignments.EVIL || _e.getVisualClassification() == RoleClassifications.MEDDLER :
        _e.getVisualAlignment() == Alignments.EVIL).Count();

        if (has_bad_info) // ignore purity
        {
            // If the roll equals the true count it is lowered by one, so the loop body runs at
            // most once: count 2 with a roll of 2 gives 1.
            int _new_count = random.Next(0, 5); // 0 - 4 inclusive
            while (_count == _new_count)
            {
                _new_count--;
            }
            // This is reached only when both the true count and the roll were 0. The reroll of 1
            // to 4 then always differs from the true count.
            if (_new_count == -1)
                _new_count = random.Next(1, 5); // can't be zero as already checked

            return infoString(_new_count);
        }

        return infoString(_count);
    }

    private string infoString(int _evil_clients)
    {
        return checkTranslationWithPlural(getInfoEnglish, _evil_clients);
    }

    private string getInfoEnglish(int _data)
    {
        return getInfoEnglish(_data.ToString());
    }

    private string getInfoEnglish(string _data)
    {
        return $"I have {_data} evil client{TextHelper.pluralReplace}.";
    }

    /// <summary>
    /// Sets info_string from the given count without reading the board, and returns this role so
    /// the call can be chained.
    /// </summary>
    public RoleData createAndForceSetInfo(int _evil_clients)
    {
        info_string = infoString(_evil_clients).maybe();
        return this;
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
    #endregion
}
