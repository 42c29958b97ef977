/*
 * Defines a good role that announces the address of a random uninvestigated role. At case end it
 * grants 1 reputation if that role is still uninvestigated, alive and not arrested.
 * generateInfoString sets target, which checkHoverFocus, onCaseOverAction and the save string all
 * read. onCaseOverAction sets regained, which getTruthString uses to add an extra line. Both
 * fields are saved and restored through a "target,t" or "target,f" string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class Publisher : RoleData
{
  public Publisher(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
  {
  }

  public Publisher(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
    // Parses the string written by getUniqueSaveData; for example, "7,t" gives target 7 with
    // regained true. Malformed data logs an error and falls back to no target and not regained.
    try
    {
      var _target_data = _save.unique_data.Split(',');
      target = int.Parse(_target_data[0]);
      regained = _target_data[1] == "t";
    }
    catch(Exception e)
    {
      Debug.LogError($"Failed to load {role}!\nData: {_save.unique_data}\nError: {e}");
      target = -1;
      regained = false;
    }
  }

  public override Roles role => Roles.PUBLISHER;

  public override string english_name => "Publisher";

  public override string english_description => $"I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of an {TextHelper.uninvestigatedGoodRole}. If they are still {TextHelper.toString(Keywords.UNINVESTIGATED)}, {TextHelper.aliveAndNotArrested} when you solve the case, regain 1 {TextHelper.toString(Keywords.REPUTATION)}. Starts {TextHelper.investigated}";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> ret = new();
      ret.Add((DescriptionType.SPECIAL, $"I start {TextHelper.investigated} even when I am {TextHelper.lying} or {TextHelper.tainted}."));
      ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounce + $" the {TextHelper.toString(Keywords.ADDRESS)} of an {TextHelper.uninvestigatedEvilRole}."));
      return ret;
    }
  }

  public override bool hasInfo => true;
  public override string generateInfoString(CaseSnapshot _snap)
  {
    // Candidates are uninvestigated occupants whose visual alignment has the numeric value 0 when
    // truthful and 1 with bad info. When none qualify, the no-client line is returned and target
    // keeps its previous value.
    var valid_targets = _snap.address_occupents.Where(_kvp => !_kvp.Value.getIsInvestigated() && (int)_kvp.Value.getVisualAlignment() == (has_bad_info ? 1 : 0)).ToList();
    if (valid_targets.Count == 0)
    {
      return checkTranslation(loc_no_info_key, englishNoInfo);
    }

    target = valid_targets.getRandomElementFromList(random).Key;
    return checkTranslationWithData(englishInfo, target);
  }

  private string loc_no_info_key => $"{role} [noinfo]";

  private string englishNoInfo()
  {
    return "I have no client.";
  }
  private string englishInfo(string _data)
  {
    return "Please don't bother #" + _data + "!";
  }


  private int target = -1;
  /// <summary>
  /// Hover focus is enabled only once a target has been chosen or loaded.
  /// </summary>
  public override bool has_hover_focus => target != -1;
  public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target;
  }

  public override string getTruthString()
  {
    if (regained == false)
      return base.getTruthString();
    else
      return checkTranslation(loc_default_truth_key, englishTruthRegained) + "\n" + base.getTruthString();
  }

  private string englishTruthRegained()
  {
    return "I gave you back 1 reputation for trusting me!";
  }

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
  {
    // Runs at every round start and hands back the same board dictionary it received.
    setInvestigatedOuter(false);
    return _board;
  }

  private bool regained = false;
  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseOverAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, bool _won)
  {
    // There is no reward when no target was chosen, when the info was bad, or when the case was
    // lost; these cases go straight to the base action.
    if (target == -1 || has_bad_info || _won == false)
      return base.onCaseOverAction(_board, _payload, _won);

    var target_role = CaseHelper.getRolesInPlay(_board)[target];
    // If the target is investigated, arrested or dead, the reward is forfeited and the board is
    // returned directly, skipping the base case-over action.
    if (target_role.getIsInvestigated() || 
      target_role.getIsArrested() || 
      target_role.getIsDead())
        return _board;

    // Reputation can only be added through ClockCase or DocksCase. Any other case type logs an
    // error, and regained is still set below in that case too.
    if (case_ref is ClockCase clock)
    {
      clock.addReputation(1);
    }
    else if (case_ref is DocksCase docks)
    {
      docks.addReputation(1);
    }
    else
    {
      Debug.LogError($"{role} failed to add reputation as case ref is not of expected type!");
    }

    regained = true;
    return base.onCaseOverAction(_board, _payload, _won);
  }

  public override string getUniqueSaveData()
  {
    return $"{target},{(regained ? "t" : "f")}";
  }
}
