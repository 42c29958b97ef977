/*
 * Defines a good, innocent role with a three-target ability. When the ability is used,
 * onAbilityUsedAction records the picked addresses and decides whether they cover an innocent, a
 * meddler, and an underling or traitor. That stored boolean, not the board at info time, decides
 * which line generateInfoString returns, and info exists only once the ability is exhausted. The
 * picked addresses also drive hover focus, and both values are saved as a flag, then '#', then the
 * address list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using UnityEngine;

public class Producer : RoleData, IHaveRoleAbility, IHaveAbility
{
  public Producer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
  {
  }

  public Producer(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
    // The part before '#' is the statement flag and the part after it is the address list. On any
    // parse failure the flag becomes false and the list becomes empty.
    try
    {
      var _unique_data = _save.unique_data.Split('#');
      statement = _unique_data[0] == "t";
      selected_roles = _unique_data[1].fromStringCommaSeperate();
    }
    catch(Exception e)
    {
      Debug.LogError($"Failed to load {role}! ({_save.unique_data})\nError: {e}");
      statement = false;
      selected_roles = new();
    }
  }

  public override Roles role => Roles.PRODUCER;

  public override string english_name => "Producer";

  public override string english_description => 
    TextHelper.toStringCap(Keywords.ABILITY) + $": Pick 3 {TextHelper.roles}. If they are an {TextHelper.toString(RoleClassifications.INNOCENT)}, a {TextHelper.toString(RoleClassifications.MEDDLER)} and either an {TextHelper.toString(RoleClassifications.UNDERLING)} or {TextHelper.toString(RoleClassifications.TRAITOR)}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\". Otherwise I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_2}\"";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> ret = new();
      ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounce + " the wrong statement."));
      return ret;
    }
  }

  public bool allowSelfTarget => true;

  private bool statement = false;


  protected override Alignments getStartingAlignment() => Alignments.GOOD;
  protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;
  
  public bool abilityExhausted => ability_exhausted;

  public int numberTargets => 3;

  private List<int> selected_roles = new();
  /// <summary>
  /// Every candidate is accepted, and allowSelfTarget lets the Producer pick itself.
  /// </summary>
  public bool validateTarget(RoleData _roll_candidate)
  {
    return true;
  }

  public string getAbilityPrompt()
  {
    return TextHelper.ab_selectRolesLocalised(numberTargets);
  }
  public override bool hasInfo => ability_exhausted;
  public override string generateInfoString(CaseSnapshot _snap)
  {
    // Bad info swaps the two outcomes. A true statement with truthful info, or a false statement
    // with bad info, gives the wrap line; the other two combinations give the cut line.
    if (statement)
    {
      if (has_bad_info)
      {
        return checkTranslation(loc_wrong_key, englishCut);
      }
      return checkTranslation(englishWrap);
    }
    else
    {
      if (has_bad_info)
      {
        return checkTranslation(englishWrap);
      }
      return checkTranslation(loc_wrong_key, englishCut);
    }
  }

  private string englishWrap()
  {
    return "That's a wrap";
  }

  private string englishCut()
  {
    return "Cut cut cut!";
  }

  private string loc_wrong_key => $"{role} [iw]";

  public override bool has_hover_focus => true;

  public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    // Matching is by address, so the highlight follows the picked roles rather than board
    // positions.
    return _occupent.is_a && selected_roles.Contains(_occupent.maybe_a.value.getAddress());
  }

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
  {
    // Ability uses by any other address are ignored, and the board is returned untouched.
    if (address != _ability_user_address)
      return _board;

    var in_play = CaseHelper.getRolesInPlay(_board);
    selected_roles = _target_addresses.copy();
    // Uses visual classifications, and each condition is checked separately over the picks. Picks
    // classed INNOCENT, MEDDLER and TRAITOR give true, while INNOCENT, INNOCENT and MEDDLER give
    // false because no underling or traitor is among them.
    statement = selected_roles.Any(_a => in_play[_a].getVisualClassification() == RoleClassifications.INNOCENT)
      && selected_roles.Any(_a => in_play[_a].getVisualClassification() == RoleClassifications.MEDDLER)
      && selected_roles.Any(_a => in_play[_a].getVisualClassification().equalToAny(RoleClassifications.UNDERLING, RoleClassifications.TRAITOR));
    
    return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
  }

  public override string getUniqueSaveData()
  {
    return (statement ? "t" : "f") + "#" + selected_roles.toStringCommaSeperated();
  }
}
