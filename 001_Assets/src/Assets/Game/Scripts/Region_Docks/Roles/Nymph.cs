/*
 * Announces the classification of the role on the board tile that mirrors the boat's position, and
 * rebuilds that line each time the boat moves. generateDocksInfoString reads the boat position
 * from the snapshot and mirrors it using the case's board size. It then reports that nobody is
 * there, or gives a true or deliberately wrong classification. checkHoverFocus highlights that
 * same tile, and onBoatMoveAction clears the stored info so it is produced again for the new
 * position.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using Localisation;
using System.Collections.Generic;
using UnityEngine;

public class Nymph : DocksRoleData
{
    public Nymph(int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public Nymph(Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.NYMPH;
    public override string english_name => "Nymph";

    public override string english_description => $"I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.CLASSIFICATION)} of the {TextHelper.toString(Keywords.ROLE)} in the mirrored position of the {TextHelper.toString(Keywords.BOAT)} on the {TextHelper.toString(Keywords.BOARD)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, $"If there is no {TextHelper.toString(Keywords.ROLE)} on the mirrored position of the {TextHelper.toString(Keywords.BOAT)} on the {TextHelper.toString(Keywords.BOARD)}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\" even when I am {TextHelper.lyingOrTainted}."));
            ret.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            ret.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, I will {TextHelper.toString(Keywords.ANNOUNCE)} a random {TextHelper.toString(Keywords.CLASSIFICATION)} that is incorrect when a {TextHelper.toString(Keywords.ROLE)} is in a mirrored position of the {TextHelper.toString(Keywords.BOAT)} on the {TextHelper.toString(Keywords.BOARD)}."));
            return ret;
        }
    }

    /// <summary>
    /// Only SPECIAL lines carry loc_marker_1, which is replaced by the same translated no-one line
    /// the info uses, so the description quotes exactly what is announced. Lines of other types
    /// come back untouched.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        if (_type != DescriptionType.SPECIAL) return _description;

        return _description.Replace(loc_marker_1, checkTranslation(loc_nothing_info_key, englishInfoNoOne));
    }

    public override bool hasInfo => true;
    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) 
    {
        var pos = CaseHelper.getMirroredPosition(_snap.docks_payload.boat.position, case_ref.board_size);

        // An empty tile, or one holding a location rather than a role, gives the no-one line
        // before has_bad_info is checked. A lying or tainted Nymph therefore says the same thing
        // here, as the extra description promises.
        if (!_snap.board[pos].is_some || !_snap.board[pos].value.is_a)
        {
            return checkTranslation(loc_nothing_info_key, englishInfoNoOne);
        }

        var role = _snap.board[pos].value.maybe_a.value.getVisualClassification();

        if (has_bad_info)
        {
            // The true classification is removed from the candidate list before the random pick,
            // so the wrong answer never equals the real one.
            var bad_role = CollectionsExtension.remove(new List<RoleClassifications>().addAll(), role).getRandomElementFromList(random);
            // The classification's prefix option goes through checkOption, pairing with the {#/n}
            // marker in englishInfo's article.
            return checkTranslationWithData(englishInfo, TextHelper.toStringPlain(bad_role)).checkOption(TextHelper.getPrefixOption(bad_role));
        }
        else
        {
            return checkTranslationWithData(englishInfo, TextHelper.toStringPlain(role)).checkOption(TextHelper.getPrefixOption(role));
        }
    }

    private string englishInfo(string _data)
    {
        return $"A{{#/n}} {_data} disturbs the sea.";
    }
    private string englishInfoNoOne()
    {
        return $"No one disturbs the sea.";
    }

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Highlights a role tile exactly when mirroring it lands on the boat, which is the tile
        // the info talks about.
        return _occupent.is_a && CaseHelper.getMirroredPosition(_position, case_ref.board_size) == docks_case.boat.position;
    }

    protected override Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        // A dead Nymph leaves the board as it is and keeps its old info. Otherwise clearing the
        // info makes the next generation use the boat's new position.
        if (dead) return _board;

        resetInfo();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData() => "";

    private string loc_nothing_info_key => $"{role} [info_no]";
}
