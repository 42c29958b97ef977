/*
 * Defines a good, innocent role that reports how many of its surrounding roles are lying or
 * tainted, or a different number when it has bad info. generateInfoString counts these roles from
 * the snapshot board. checkHoverFocus highlights role cells among the direct neighbours of the
 * role's board position. No unique save data is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

public class Psychiatrist : RoleData
{
  public Psychiatrist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
  {
  }

  public Psychiatrist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
  }

  public override Roles role => Roles.PSYCHIATRIST;

  public override string english_name => "Psychiatrist";

  public override string english_description => TextHelper.whenInvestigatedIAnnounce + $" how many {TextHelper.toString(Keywords.S_NEIGHBOURS)} are {TextHelper.lyingOrTainted}.";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> ret = new();
      ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + $" I {TextHelper.toString(Keywords.ANNOUNCE)} a number between 0 and 4 that is incorrect."));
      return ret;
    }
  }

  public override bool hasInfo => true;
  public override bool has_hover_focus => true;

  /// <summary>
  /// Location cells are never highlighted. A role cell is highlighted only if its position is in
  /// the neighbour list computed from this role's position and the board size.
  /// </summary>
  public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    if (!_occupent.is_a) return false;

    List<Vector2Int> direct_neighbours = CaseHelper.getNeighboursFromPositionWithinGrid(board_position, case_ref.board_size);
    return direct_neighbours.Contains(_position);
  }

  public override string generateInfoString(CaseSnapshot _snap)
  {
    var neighbours = CaseHelper.getSurroundingRolesFromGridPos(_snap.board, board_position, case_ref.board_size);
    var lying = neighbours
      .Where(_r => _r.getIsLying() || _r.getIsTainted())
      .ToList().Count;

    if (has_bad_info)
    {
      // The range is 0..3 when there are three or fewer neighbours, and 0..count otherwise. A draw
      // that equals the true count is shifted with %4+1. For example, with 8 neighbours of which 5
      // are untrustworthy, a draw of 5 becomes 2, and with a true count of 0 a draw of 0 becomes
      // 1.
      int rand_false_number = random.Next(0, Mathf.Max(4, neighbours.Count + 1));
      if (rand_false_number == lying)
        rand_false_number = rand_false_number % 4 + 1;

      return getInfo(rand_false_number);
    }
    else
    {
      return getInfo(lying);
    }
  }

  private string getInfo(int _number)
  {
    return checkTranslationWithPlural(getInfoEnglish, _number);
  }

  private string getInfoEnglish(string _data)
  {
    // The {#/s} token is passed on unexpanded, together with the number, to
    // checkTranslationWithPlural.
    return $"I have {_data} untrustworthy neighbour{{#/s}}.";
  }

  public override string getUniqueSaveData()
  {
    return "";
  }

  protected override Alignments getStartingAlignment() => Alignments.GOOD;
  protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;
}
