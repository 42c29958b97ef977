/*
 * Defines a good, innocent role that announces its step distance to the closest evil-aligned role,
 * or a wrong number when it has bad info. generateInfoString stores the announced number in
 * steps_said, which the two hover checks, the save string and createAndForceSetInfo share. A value
 * of -1 means no evil role was found and produces the no-evil line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

public class Reporter : RoleData
{
  public Reporter(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
  {
  }

  public Reporter(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
    // Restores steps_said from the number written by getUniqueSaveData.
    steps_said = int.Parse(_save.unique_data);
  }

  public override Roles role => Roles.REPORTER;

  public override string english_name => "Reporter";
  public override string english_description => TextHelper.whenInvestigated + $", I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.toString(Keywords.STEPS)} I'd need to take to reach the closest {TextHelper.evilRole}.";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> ret = new();
      ret.Add((DescriptionType.SPECIAL, "I cannot report myself."));
      ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted
        + $" I {TextHelper.toString(Keywords.ANNOUNCE)} a random number of {TextHelper.toString(Keywords.STEPS)} between 1 and 4 that is incorrect."));
      return ret;
    }
  }

  public override bool has_hover_focus => true;
  public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    if (!_occupent.is_a) return false;

    // Highlights each role cell whose cardinalDistance from this role equals the announced number.
    return CaseHelper.cardinalDistance(_position, board_position) == steps_said;
  }

  public override bool has_end_info_hover_focus => true;
  public override bool checkEndInfoHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    // At end of case, truthful info narrows the highlight to roles that look evil, while bad info
    // keeps every role at that distance highlighted.
    return checkHoverFocus(_snap, _position, _occupent) && (has_bad_info || _occupent.maybe_a.value.getVisualAlignment() == Alignments.EVIL);
  }

  public override bool hasInfo => true;

  public override string generateInfoString(CaseSnapshot _snap)
  {
    Maybe<RoleData> closest_evil = CaseHelper.getClosestEvilAlignedFromCurrentPos(_snap.board, board_position, false);

    int steps = -1;
    if (closest_evil.is_some)
    {
      var distance = closest_evil.value.getBoardPosition() - board_position;
      // Steps are the Manhattan distance. From (2,2) to an evil role at (4,1) the difference is
      // (2,-1), giving 3 steps.
      steps = Mathf.Abs(distance.x) + Mathf.Abs(distance.y);
    }

    if (has_bad_info)
    {
      // Draws 1..3 because the upper bound is exclusive. A draw equal to the true count is bumped
      // by one, so a true 3 drawn as 3 becomes 4. A true -1 never matches a draw, so bad info
      // never gives the no-evil line.
      int false_steps = random.Next(1, 4);
      if (false_steps == steps)
        false_steps += 1;

      steps_said = false_steps;
      return infoString(false_steps);
    }
    else
    {
      steps_said = steps;
      return infoString(steps);
    }
  }
  private string infoString(int _steps)
  {
    if (_steps == -1)
      return checkTranslation(loc_no_info_key, getNoInfoEnglish);

    return checkTranslationWithPlural(getInfoEnglish, _steps);
  }
  private string getInfoEnglish(int _data)
  {
    return getInfoEnglish(_data.ToString());
  }
  private string getInfoEnglish(string _data)
  {
    return "I'm " + _data + " step{#/s} away from closest evil!";
  }
  private string getNoInfoEnglish()
  {
    return "I did not find any evil.";
  }
  /// <summary>
  /// Sets the displayed info and the stored count directly, without going through
  /// generateInfoString, and returns this role so the call can be chained.
  /// </summary>
  public RoleData createAndForceSetInfo(int _steps)
  {
    info_string = infoString(_steps).maybe();
    steps_said = _steps;

    return this;
  }

  protected override Alignments getStartingAlignment() => Alignments.GOOD;
  protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

  private int steps_said = -1;
  public override string getUniqueSaveData()
  {
    return steps_said.ToString();
  }

  private string loc_no_info_key => $"{role} [no_info]";
}
