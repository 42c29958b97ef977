/*
 * Defines a good role that works in two phases. Before its ability is used, it announces a random
 * classification present on the board. Afterwards, it announces whether the single picked role has
 * that classification. researching_class is chosen in the first phase and reused in the second,
 * while onAbilityUsedAction sets target, which switches phases and enables hover focus. Both
 * values are saved as target and classification number, with -1 meaning unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class Researcher : RoleData, IHaveRoleAbility, IHaveAbility
{
  public Researcher(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
  {
  }

  public Researcher(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
    // Reads back the output of getUniqueSaveData; for example, "4,2" gives target 4 and the
    // classification with numeric value 2. On failure, both fields return to -1.
    try
    {
      var _target_data = _save.unique_data.Split(',');
      target = int.Parse(_target_data[0]);
      researching_class = (RoleClassifications)int.Parse(_target_data[1]);
    }
    catch(Exception e)
    {
      Debug.LogError($"Loading Failed! {role}! Error: {e}");
      target = -1;
      researching_class = (RoleClassifications)(-1);
    }
  }

  public override Roles role => Roles.RESEARCHER;
  public override RoleGenerationConstraints getGenerationConstraints()
  {
      return new(
        RoleGenerationMarkers.HAS_ABILITY
      );
  }

  public override string english_name => "Researcher";
  public override string english_description => TextHelper.whenInvestigatedIAnnounce + $" a random {TextHelper.toString(Keywords.CLASSIFICATION)}.\n{TextHelper.toStringCap(Keywords.ABILITY)}: Pick a {TextHelper.toString(Keywords.ROLE)}. I {TextHelper.toString(Keywords.ANNOUNCE)} if they are of that {TextHelper.toString(Keywords.CLASSIFICATION)}.";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> ret = new();
      ret.Add((DescriptionType.SPECIAL, $"I can {TextHelper.toString(Keywords.TARGET)} myself with my {TextHelper.toString(Keywords.ABILITY)}."));
      ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue));
      return ret;
    }
  }

  public override string credits => "Tinkerer58";

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
  {
    // Only this role's own ability use records the target, and only the first address is read
    // since numberTargets is 1. The board is returned without calling the base action.
    if (_ability_user_address == address)
    {
      target = _target_addresses[0];
      resetInfo();
    }

    return _board;
  }

  /// <summary>
  /// Highlighting requires both an exhausted ability and a recorded target.
  /// </summary>
  public override bool has_hover_focus => ability_exhausted && target != -1;

  public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    if (!_occupent.is_a) return false;

    return _occupent.maybe_a.value.getAddress() == target;
  }

  public override bool hasInfo => true;

  public override string generateInfoString(CaseSnapshot _snap)
  {
    if (target == -1)
    {
      // Keeps only classifications whose board value is above zero, so the announced class is one
      // present on the board. It is stored for the later match check.
      researching_class = CaseHelper.getOnBoardRatio(_snap.board, true)
        .where((_c, _n) => _n > 0)
        .ToList()
        .getRandomElementFromList(random).Key;
      return checkTranslationWithData(englishInfo, TextHelper.toString(researching_class));
    }
    // Reached when a target exists but no classification was ever picked, for example after a
    // failed load. The comparison below still runs against the unset value.
    if (researching_class == (RoleClassifications)(-1))
      Debug.LogError("Researching class not set up but generating ability info!");

    // Compares the target's visual classification, and bad info then inverts the result. A target
    // that really is INNOCENT, researched as INNOCENT, is reported as not one.
    bool match = _snap.address_occupents[target].getVisualClassification() == researching_class;

    if (has_bad_info)
      match = !match;

    // Both branches build the line from the target address and the class name, then pass it to
    // checkOptionIfNotAsian together with the prefix option for that classification.
    if (match)
      return Localisation.LocalisationHelper.checkOptionIfNotAsian(checkTranslationWithReplace(loc_match_info_key, ()=>englishInfoMatch(target.ToString(), TextHelper.toString(researching_class)), 
        ()=>target.ToString(),
        ()=>TextHelper.toString(researching_class)),
        TextHelper.getPrefixOption(researching_class));
    else
      return Localisation.LocalisationHelper.checkOptionIfNotAsian(checkTranslationWithReplace(loc_no_match_info_key, ()=>englishInfoNoMatch(target.ToString(), TextHelper.toString(researching_class)), 
        ()=>target.ToString(),
        ()=>TextHelper.toString(researching_class)),
        TextHelper.getPrefixOption(researching_class));
  }
  private string englishInfo(string _data)
  {
    return "I study the towns " + _data + ".";
  }
  private string englishInfoMatch(string _d1, string _d2)
  {
    return "#" + _d1 + " is a{#/n} " + _d2 + ".";
  }
  private string englishInfoNoMatch(string _d1, string _d2)
  {
    return "#" + _d1 + " is not a{#/n} " + _d2 + ".";
  }

  private string loc_match_info_key => $"{role} [info_mtch]";
  private string loc_no_match_info_key => $"{role} [info_nm]";

  /// <summary>
  /// These are explicit interface implementations, reachable only through IHaveAbility or
  /// IHaveRoleAbility references. They allow self-targeting and accept every candidate.
  /// </summary>
  bool IHaveAbility.abilityExhausted => ability_exhausted;

  int IHaveAbility.numberTargets => 1;

  bool IHaveRoleAbility.allowSelfTarget => true;
  bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate)
  {
    return true;
  }

  string IHaveAbility.getAbilityPrompt()
  {
    return TextHelper.ab_selectRolesLocalised(1);
  }

  private int target = -1;
  private RoleClassifications researching_class = (RoleClassifications)(-1);
  public override string getUniqueSaveData()
  {
    return $"{target},{(int)researching_class}";
  }
}
