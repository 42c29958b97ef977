/*
 * Defines a good, innocent role whose only info is a fixed self-announcement. When it has bad
 * info, that announcement is replaced by one of eight alternative lines. generateInfoString picks
 * one of these lines at random from getPossibleBadInfoEnglish, and fillExtraDescription lists the
 * same lines in the lying-or-tainted help text. Both therefore depend on that list's order
 * matching the localisation keys built by getLocBadInfoKey. No unique save data is kept.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;

public class Priest : RoleData
{
  public Priest(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
  {
  }

  public Priest(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
  }

  public override Roles role => Roles.PRIEST;
  public override RoleGenerationConstraints getGenerationConstraints()
  {
      return new(
        RoleGenerationMarkers.IMPACTS_TOWN_KNOWLEDGE
      );
  }

  public override string english_name => "Priest";
  public override string english_description => TextHelper.whenInvestigatedIAnnounce + $" \"I am the Priest.\" When I am {TextHelper.lying} or {TextHelper.tainted}, I will {TextHelper.toString(Keywords.ANNOUNCE)} something else.";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> ret = new();
      ret.Add((DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm));
      ret.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " one of the following statements:" + loc_marker_1));
      return ret;
    }
  }

  /// <summary>
  /// Only the lying-or-tainted entry has loc_marker_1 substituted. Each bad line becomes its own
  /// quoted line, translated through its index key with the English text as fallback; for example,
  /// entry 2 uses the key ending in [ib2].
  /// </summary>
  protected override string fillExtraDescription(string _description, DescriptionType _type)
  {
    if (_type == DescriptionType.LYING_OR_TAINTED)
    {
      List<string> possible_bad_english = getPossibleBadInfoEnglish();
      string report = "";
      for(int i=0; i<possible_bad_english.Count; ++i)
      {
        report += $"\n{Localisation.LocalisationHelper.getQuotationMark(true)}{checkTranslation(getLocBadInfoKey(i), ()=>possible_bad_english[i])}{Localisation.LocalisationHelper.getQuotationMark(false)}";
      }

      return _description.Replace(loc_marker_1, report);
    }
    return _description;
  }

  public override bool hasInfo => true;
  public override string generateInfoString(CaseSnapshot _snap)
  {
    if (has_bad_info)
    {
      List<string> possible_bad_english = getPossibleBadInfoEnglish();
      // The upper bound is exclusive, so with eight entries the index falls in 0..7 and always
      // names an existing line and key.
      int random_bad = random.Next(0, possible_bad_english.Count);
      return checkTranslation(getLocBadInfoKey(random_bad), ()=>getPossibleBadInfoEnglish()[random_bad]);
    }
    return checkTranslation(getInfoEnglish);
  }

  private List<string> getPossibleBadInfoEnglish()
  {
    List<string> ret = new();
    ret.Add("I am the prest.");
    ret.Add("I am the monk.");
    ret.Add("I don't feel so good...");
    ret.Add("Am I a good priest?");
    ret.Add("Am I a holy priest?");
    ret.Add("Have you come to pray?");
    ret.Add("I was the priest.");
    ret.Add("I'll be the priest.");
    return ret;
  }

  private string getInfoEnglish()
  {
    return "I am the Priest.";
  }

  protected override Alignments getStartingAlignment() => Alignments.GOOD;
  protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

  public override string getUniqueSaveData()
  {
    return "";
  }

  /// <summary>
  /// The key is built from the index: pattern 3 gives the role value followed by [ib3]. Reordering
  /// or inserting lines in the list therefore changes which translation each index maps to.
  /// </summary>
  private string getLocBadInfoKey(int _pattern) => $"{role} [ib{_pattern}]";
}
