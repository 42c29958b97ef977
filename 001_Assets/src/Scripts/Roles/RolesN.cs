/*
 * Six docks-case roles are defined here, each a subclass of DocksRoleData. Most override event
 * hooks such as round start, boat move, investigation, arrest, kill and player end. Those hooks
 * take the board dictionary and return it, usually handing it on to the base hook after acting.
 * Roles that keep state write it as a string in getUniqueSaveData and read it back in their
 * save-restoring constructor. Truth strings put role-specific lines in front of the base truth
 * string. The hover-focus overrides highlight the roles whose addresses a role acted on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine.UI;
using TMPro;
using BraleRo;

#region Turncoat
/// <summary>
/// Shows an innocent disguise in play, turns evil when the boat lands on its square, and while evil
/// costs reputation each time the player ends.
/// </summary>
public class Turncoat : DocksRoleData 
{
  /// <summary>
  /// Set only when the boat move made this role evil, so the truth string can say so; saved as "t"
  /// or "f".
  /// </summary>
  private bool became_evil_from_boat;

  public Turncoat(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
    _address, _board_position, _random, _true_self) { }
  public Turncoat(
    Save.RoleDataSave _save, 
    Maybe<Save.RoleInfoSave> _info, 
    Maybe<Save.RoleDataSave> _disguise, 
    System.Random _random, 
    Func<Save.RoleDataSave, RoleData> _from_save) :
    base(_save, _info, _disguise, _random, _from_save)
  {
    // Reads back the flag written by getUniqueSaveData, passing false as the helper's fallback
    // value.
    became_evil_from_boat = RoleHelper.tryLoadSingleBoolFromUniqueData(role, _save, false);
  }

  public override Roles role => Roles.TURNCOAT;

  public override string english_name => "Turncoat";

  public override string english_description => TextHelper.ipretendInPlayInnocent + ". When the " + TextHelper.toString(Keywords.BOAT) + " is moved onto me, " + 
    "I become " + TextHelper.toString(Alignments.EVIL) + ". If I am " + TextHelper.toString(Alignments.EVIL) + ", " + 
    TextHelper.aliveAndNotArrested + " when you end the " + TextHelper.toString(Keywords.CASE) + ", you lose 1 " + 
    TextHelper.toString(Keywords.REPUTATION) + ".";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> data = new List<(DescriptionType, string)>();
      data.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I do not become " + TextHelper.toString(Alignments.EVIL) + "."));
      return data;
    }
  }

  protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
  {
    // The disguise is an innocent role that is shown as in play.
    return CaseHelper.getInnocentDisguise(DisguiseTarget.IN_PLAY);
  }

  public override bool hasInfo => false;

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
    DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
  {
    // Acts only when the boat's destination is this role's own square. A tainted, dead, arrested
    // or already evil Turncoat returns the board unchanged and skips the base hook. Because of the
    // evil check the flag can only flip once. For example, a boat moving from (1,2) onto
    // board_position turns an alive, good Turncoat evil.
    if (_new_pos != board_position || tainted || dead || arrested || alignment == Alignments.EVIL)
      return _board;
    setAlignment(Alignments.EVIL);
    became_evil_from_boat = true;
    return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
  }
  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onPlayerEndAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload)
  {
    // Reputation drops by exactly 1 per call, and only while the Turncoat is evil and neither
    // arrested, dead nor tainted. In every other case the board is returned without calling the
    // base hook.
    if (alignment != Alignments.EVIL || arrested || dead || tainted)
      return _board;
    docks_case.setReputationExternally(docks_case.reputation - 1, "");
    return base.onPlayerEndAction(_board, _payload);
  }

  /// <summary>
  /// The localised line, falling back to englishTruth, is added in front only when the boat turned
  /// this role evil; otherwise only the base truth string is returned.
  /// </summary>
  public override string getTruthString() => (became_evil_from_boat ? 
    checkTranslation(
      loc_default_truth_key, 
      englishTruth) + "\n" : 
      "") + base.getTruthString();

  private string englishTruth() => 
    "I became " + TextHelper.toString(Alignments.EVIL) + " when the boat was moved onto me.";

  public override string getUniqueSaveData()
  {
    // This encoding must match what the save constructor expects when it reads the flag back.
    return became_evil_from_boat ? "t" : "f";
  }
}
#endregion


#region Whale
/// <summary>
/// When investigated, hides one random unhidden role of the alignment it targets and remembers
/// which one.
/// </summary>
public class Whale : DocksRoleData
{
  /// <summary>
  /// Address of the last role this Whale hid, or -1 if none. It is saved as a decimal string and
  /// reloaded with -1 as the fallback.
  /// </summary>
  private int role_hidden = -1;

  public Whale(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
    _address, _board_position, _random, _true_self) { }
  public Whale(
    Save.RoleDataSave _save, 
    Maybe<Save.RoleInfoSave> _info,
    Maybe<Save.RoleDataSave> _disguise, 
    System.Random _random, 
    Func<Save.RoleDataSave, RoleData> _from_save) : base(
      _save, 
      _info, 
      _disguise, 
      _random, 
      _from_save) 
  {
    role_hidden = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
  }

  public override Roles role => Roles.WHALE;

  public override string english_name => "Whale";

  public override string english_description => 
    TextHelper.whenInvestigated + ", I " + TextHelper.toString(Keywords.HIDE) + " a random " + TextHelper.unhidden 
      + " " + TextHelper.goodRole + " if possible. If I am " + TextHelper.lyingOrTainted + ", I " + TextHelper.toString(
        Keywords.HIDE) 
        + " a random " + TextHelper.unhidden + " " + TextHelper.evilRole + " instead.";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> data = new List<(DescriptionType, string)>();
      data.Add((DescriptionType.SPECIAL, "I cannot " + TextHelper.toString(Keywords.HIDE) + " myself."));
      return data;
    }
  }

  public override bool hasInfo => false;

  public override RoleGenerationConstraints getGenerationConstraints()
  {
    return new RoleGenerationConstraints(RoleGenerationMarkers.HIDES);
  }

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
  {
    // Triggers only when this Whale is the investigated address and it is neither dead nor
    // arrested.
    if (_investigated_address != address || dead || arrested)
      return _board;
    // Candidates are in-play roles that are good, or evil when has_bad_info is true. Roles already
    // hidden and the Whale's own address are left out.
    List<RoleData> true_options = CaseHelper.getRolesInPlayOfAlignment(
      _board, 
      has_bad_info ? Alignments.EVIL : Alignments.GOOD)
      .Where(_r => !_r.getIsHidden() && _r.getAddress() != address).ToList();
    // With no candidate the board is returned unchanged, role_hidden keeps its earlier value, and
    // the base hook is skipped.
    if (true_options.Count == 0)
      return _board;
    RoleData hide = true_options.getRandomElementFromList(random);
    // Each successful investigation overwrites this, so only the latest hidden address is kept for
    // the truth string, hover focus and save data.
    role_hidden = hide.getAddress();
    hide.setHidden(true);
    return base.onInvestigationAction(_board, _payload, _investigated_address);
  }

  /// <summary>
  /// The hid line is shown only for a positive role_hidden, so the -1 default adds nothing.
  /// </summary>
  public override string getTruthString() => (role_hidden > 0 ? TextHelper.hidOneLocalised(
    role_hidden) + "\n" : "") + base.getTruthString();
  public override bool has_truth_hover_focus => role_hidden > 0;
  public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    // Matches only occupants that are roles (is_a) with exactly the hidden address; locations
    // never match.
    return _occupent.is_a && _occupent.maybe_a.value.getAddress() == role_hidden;
  }

  public override string getUniqueSaveData()
  {
    return role_hidden.ToString();
  }
}
#endregion


#region HOOK
/// <summary>
/// Shown as good and innocent to other roles unless the boat is on or next to it; unlike the other
/// roles here it is not a liar.
/// </summary>
public class Hook : DocksRoleData
{
  public Hook(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
    _address, _board_position, _random, _true_self) { }
  public Hook(
    Save.RoleDataSave _save, 
    Maybe<Save.RoleInfoSave> _info,
    Maybe<Save.RoleDataSave> _disguise, 
    System.Random _random, 
    Func<Save.RoleDataSave, RoleData> _from_save) : base(
      _save, 
      _info, 
      _disguise, 
      _random, 
      _from_save)
  {
  }

  public override Roles role => Roles.HOOK;

  public override string english_name => "Hook";

  public override string english_description => "All " + TextHelper.roles + " consider me as a " + TextHelper.toString(
    Alignments.GOOD) + " " + TextHelper.toString(RoleClassifications.INNOCENT)
    + " unless I am " + TextHelper.adjacentOrOnTheBoat + ". " + TextHelper.ipretendInPlay + ".";
  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> data = new List<(DescriptionType, string)>();
      data.Add((
        DescriptionType.SPECIAL,
        "I trick " + TextHelper.roles + " that specifically check my " + TextHelper.toString(Keywords.ALIGNMENT) + " or " + TextHelper.toString(
          Keywords.CLASSIFICATION) + "."));
      data.Add((
        DescriptionType.SPECIAL,
        "Unlike most other " + TextHelper.traitorRoles + ", I do not " + TextHelper.toString(Keywords.LIE) + "!"));
      return data;
    }
  }

  protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
  {
    // The disguise is a good role that is shown as in play.
    return CaseHelper.getGoodDisguise(DisguiseTarget.IN_PLAY);
  }

  public override Alignments getVisualAlignment()
  {
    // Evil when there is no docks case or isAdjacentOrOnBoat holds, otherwise good. The
    // classification below uses the same test, so the visible alignment and visible classification
    // always change together.
    return (docks_case == null || isAdjacentOrOnBoat())
      ? Alignments.EVIL : Alignments.GOOD;
  }
  public override RoleClassifications getVisualClassification()
  {
    return (docks_case == null || isAdjacentOrOnBoat())
      ? RoleClassifications.TRAITOR : RoleClassifications.INNOCENT;
  }

  /// <summary>
  /// Counts a missing boat as on or adjacent, so a case without a boat also reveals the Hook. It is
  /// only reached after docks_case has been found non-null, through the short-circuit in the
  /// callers.
  /// </summary>
  private bool isAdjacentOrOnBoat()
  {
    return docks_case.boat == null || CaseHelper.isAdjacentOrOn(docks_case.boat.position, board_position);
  }

  public override bool hasInfo => false;

  /// <summary>
  /// It has no info, so the docks info string is empty.
  /// </summary>
  protected override string generateDocksInfoString(DocksCaseSnapshot _snap) => "";

  protected override bool isLiar() => false;

  public override string getUniqueSaveData() => "";
}
#endregion


#region Jellyfish
/// <summary>
/// At each round start, hides one to three innocents and has an even chance to hide itself. Every
/// hidden address is recorded for the truth string.
/// </summary>
public class Jellyfish : DocksRoleData
{
  /// <summary>
  /// Upper bound on the innocents hidden in one round start. It is also shown in the description.
  /// </summary>
  private const int max_hide = 3;
  
  /// <summary>
  /// Addresses hidden so far. Each round start appends to it and nothing in this class removes
  /// entries, so it grows across rounds and can repeat an address.
  /// </summary>
  private List<int> targets = new List<int>();

  public Jellyfish(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self
  ) : base(_address, _board_position, _random, _true_self) { }
  public Jellyfish(
    Save.RoleDataSave _save, 
    Maybe<Save.RoleInfoSave> _info,
    Maybe<Save.RoleDataSave> _disguise, 
    System.Random _random, 
    Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
    // Parses the comma-separated addresses that getUniqueSaveData wrote. Any exception is logged
    // and the list starts empty instead of breaking the load.
    try
    {
      targets = StaticHelper.fromStringCommaSeperate(_save.unique_data);
    }
    catch (Exception e)
    {
      Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
      targets = new List<int>();
    }
  }

  public override Roles role => Roles.JELLYFISH;

  public override string english_name => "Jellyfish";

  public override string english_description => $"I {TextHelper.toString(Keywords.HIDE)} " +
    $"up to {max_hide} {TextHelper.innocentRoles}. I might {TextHelper.toString(Keywords.HIDE)}. {TextHelper.iLieAndPretendNotInPlay}.";

  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> data = new List<(DescriptionType, string)>();
      data.Add((
        DescriptionType.SPECIAL,
        "I have a 50% chance to " + TextHelper.toString(Keywords.HIDE) + ".\n" + "I always " + TextHelper.toString(
          Keywords.HIDE) + 
        " at least 1 " + TextHelper.innocentRole + "."));
      return data;
    }
  }

  public override RoleGenerationConstraints getGenerationConstraints()
  {
    return new RoleGenerationConstraints(RoleGenerationMarkers.HIDES);
  }

  protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
  {
    return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
  }

  public override bool hasInfo => false;

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
  {
    // A tainted or dead Jellyfish returns the board without acting or calling the base hook.
    if (tainted || dead)
      return _board;
    List<RoleData> options = CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.INNOCENT);
    // Prefers innocents that are not yet hidden, but falls back to every in-play innocent when all
    // of them are already hidden.
    List<RoleData> notHidOptions = options.Where(r => !r.getIsHidden()).ToList();
    if (notHidOptions.Count > 0)
      options = notHidOptions;
    // No innocent in play at all is logged as an error and the round start is skipped.
    if (options.Count == 0)
    {
      Debug.LogError($"{role} found no innocent to hide!");
      return _board;
    }
    // The upper bound of Random.Next is exclusive, so the count runs from 1 to min(3, options).
    // For example, with two options Next(1, 3) gives 1 or 2.
    int amountHide = random.Next(1, Mathf.Min(max_hide, options.Count) + 1);
    options.getRandomElementsFromList(random, amountHide).ForEach(r =>
    {
      r.setHidden(true);
      targets.Add(r.getAddress());
    });
    // Next(0, 2) returns 0 or 1, which gives the 50% chance to set its own hidden flag.
    if (random.Next(0, 2) == 1)
    {
      hidden = true;
    }
    return base.onRoundStartAction(_board, _payload, _suspects);
  }

  /// <summary>
  /// The hid line covers every recorded target and is left out when none are recorded.
  /// </summary>
  public override string getTruthString() => (targets.Count == 0 ? "" : TextHelper.hidManyLocalised(
    targets) + "\n") + base.getTruthString();

  public override bool has_truth_hover_focus => targets.Count > 0;

  public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    return _occupent.is_a && targets.Contains(_occupent.maybe_a.value.getAddress());
  }

  public override string getUniqueSaveData()
  {
    // Written comma-separated, the same form the save constructor parses with
    // fromStringCommaSeperate.
    return StaticHelper.toStringCommaSeperated(targets);
  }
}
#endregion


#region Kraken
/// <summary>
/// Obscures every role not on or next to the boat, unobscures them when it is arrested or killed,
/// and drains fuel when the boat leaves its square.
/// </summary>
public class Kraken : DocksRoleData
{
  /// <summary>
  /// Static, so it is shared by every Kraken. The same value is subtracted in onBoatMoveAction and
  /// printed in the description.
  /// </summary>
  private static int fuel_lost_on_move_away = 3;

  public Kraken(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
    _address, _board_position, _random, _true_self) { }
  public Kraken(
    Save.RoleDataSave _save, 
    Maybe<Save.RoleInfoSave> _info,
    Maybe<Save.RoleDataSave> _disguise, 
    System.Random _random, 
    Func<Save.RoleDataSave, RoleData> _from_save) : base(
      _save, 
      _info, 
      _disguise, 
      _random, 
      _from_save) { }

  public override Roles role => Roles.KRAKEN;

  public override string english_name => "Kraken";

  public override string english_description => 
    $"All {TextHelper.roles} that are not on or {TextHelper.adjacentToTheBoat} are {TextHelper.obscured}. " + "If the " + TextHelper.toString(Keywords.BOAT) + " moves off of me while I am " + TextHelper.aliveAndNotArrested + ", lose " + fuel_lost_on_move_away + " " + TextHelper.toString(Keywords.FUEL) + ". " + TextHelper.iLieAndPretendNotInPlay + ".";
  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> data = new List<(DescriptionType, string)>();
      data.Add((
        DescriptionType.SPECIAL,
        "" + TextHelper.whenIAmArrestedOrKilled + ", I " + TextHelper.unobscure + " all " + TextHelper.roles + " I " + TextHelper.obscured
        + "."));
      return data;
    }
  }

  public override RoleGenerationConstraints getGenerationConstraints()
  {
    return new RoleGenerationConstraints(RoleGenerationMarkers.OBSCURES);
  }

  protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
  {
    return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
  }

  public override bool hasInfo => false;

  protected override string generateDocksInfoString(DocksCaseSnapshot _snap)
  {
    return "";
  }

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
  {
    // Applies the obscure pass around the boat's position through the callback given to
    // doBoatConstructorAction. Unlike the boat-move hook, there is no tainted, dead or arrested
    // check here.
    docks_case.doBoatConstructorAction(_b => { checkObscures(_board, _b.position); });
    return base.onRoundStartAction(_board, _payload, _suspects);
  }

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
    DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
  {
    // A tainted Kraken never acts. A dead or arrested one also stops, unless the case has the
    // HAUNTED quirk, in which case it keeps obscuring and draining fuel.
    if (tainted || ((dead || arrested) && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)))
      return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    checkObscures(_board, _new_pos);
    // Fuel is lost only when the boat's old position is the Kraken's own square. Arriving on it or
    // passing nearby costs nothing.
    if (_old_pos == board_position)
    {
      docks_case.loseFuel(fuel_lost_on_move_away);
    }
    return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
  }
  private void checkObscures(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, Vector2Int _boat_position)
  {
    // Covers every role in play, the Kraken included. Obscuring is tagged with this Kraken, so its
    // unobscure only clears its own effect.
    foreach (KeyValuePair<int, RoleData> p in CaseHelper.getRolesInPlay(_board))
    {
      // A distance of at most 1 means on or next to the boat. For example, with the boat at (2,2),
      // a role at (2,3) is unobscured and a role at (4,2) is obscured.
      if (CaseHelper.cardinalDistance(p.Value.getBoardPosition(), _boat_position) <= 1)
      {
        p.Value.setTempObscured(this, false);
      }
      else if (!p.Value.isTempObscureBy(this))
      {
        p.Value.setTempObscured(this, true);
      }
    }
  }
  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
  {
    // When the Kraken itself is arrested, every role it obscured is cleared, unless the case is
    // HAUNTED. The base hook runs in every case.
    if (_arrested_address == address && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED))
    {
      foreach (KeyValuePair<int, RoleData> p in CaseHelper.getRolesInPlay(_board))
      {
        p.Value.setTempObscured(this, false);
      }
    }
    return base.onArrestAction(_board, _payload, _arrested_address);
  }
  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, 
    int _murdered_address, Maybe<RoleData> _killer)
  {
    // The same clearing happens when the Kraken is killed, again skipped under HAUNTED.
    if (_murdered_address == address && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED))
    {
      foreach (KeyValuePair<int, RoleData> p in CaseHelper.getRolesInPlay(_board))
      {
        p.Value.setTempObscured(this, false);
      }
    }
    return base.onKillAction(_board, _payload, _murdered_address, _killer);
  }

  public override string getUniqueSaveData()
  {
    // Nothing is persisted. Obscuring is reapplied from the boat's position at round start and
    // after each boat move.
    return "";
  }
}
#endregion


#region Octopus
/// <summary>
/// Adds fuel to the boat each round. If arrested while evil roles are still free at case end, it
/// undoes its arrest and records those roles.
/// </summary>
public class Octopus : DocksRoleData
{
  /// <summary>
  /// Addresses of the evil roles that were still free when the Octopus escaped. They feed the truth
  /// string, hover focus and save data.
  /// </summary>
  private List<int> remaining = new List<int>();

  public Octopus(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
    _address, _board_position, _random, _true_self) { }
  public Octopus(
    Save.RoleDataSave _save, 
    Maybe<Save.RoleInfoSave> _info,
    Maybe<Save.RoleDataSave> _disguise, 
    System.Random _random, 
    Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
  {
    remaining = RoleHelper.tryLoadListFromUniqueData(role, _save);
  }

  public override Roles role => Roles.OCTOPUS;

  public override string english_name => "Octopus";

  public override string english_description => "If I am " + TextHelper.toString(
    Keywords.ALIVE) + " and you have not " + TextHelper.arrested + " all " + TextHelper.evilRoles + " when you end the " + TextHelper.toString(
    Keywords.CASE) + ", I escape and ruin your " + TextHelper.toString(Keywords.REPUTATION) + ". " + TextHelper.iLieAndPretendNotInPlay + ".";
  public override List<(DescriptionType, string)> english_extra_descriptions
  {
    get
    {
      List<(DescriptionType, string)> data = new List<(DescriptionType, string)>();
      data.Add((
        DescriptionType.SPECIAL,
        "I only check for true " + TextHelper.evilRoles + ", meaning I ignore all " + TextHelper.roles + " that appear as " + TextHelper.toString(
          Alignments.EVIL) + " that are not."));
      return data;
    }
  }
  public override string credits
  {
    get
    {
      return "Tidewriter";
    }
  }

  protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
  {
    return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
  }

  public override bool hasInfo => false;

  protected override string generateDocksInfoString(DocksCaseSnapshot _snap) => "";

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
  {
    // Only an untainted Octopus that is its true self acts. Otherwise the board comes back without
    // the base hook.
    if (tainted || !is_true_self)
      return _board;
    docks_case.doBoatConstructorAction(_b =>
    {
      // Both maximum fuel and current fuel rise by 2 at every round start, so the gain stacks
      // across rounds.
      _b.max_fuel += 2;
      _b.fuel += 2;
    }
    );
    return base.onRoundStartAction(_board, _payload, _suspects);
  }

  protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onPlayerEndAction(
    Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload)
  {
    // Acts only when arrested, not dead and not tainted; an Octopus that is free or dead does
    // nothing here.
    if (!arrested || dead || tainted)
      return _board;
    List<RoleData> remaining_evil = CaseHelper.getAllNotArrestedOrDeadEvil(_board);
    // If any evil role is neither arrested nor dead, the Octopus clears its own arrest and stores
    // their addresses. For example, evil roles 3 and 7 still free give arrested false and
    // remaining [3, 7]. With none free it stays arrested and remaining is unchanged.
    if (remaining_evil.Count > 0)
    {
      arrested = false;
      remaining = remaining_evil.Select(_r => _r.getAddress()).ToList();
    }
    return base.onPlayerEndAction(_board, _payload);
  }

  /// <summary>
  /// The escape line puts getSimpleMultiAddress of the remaining addresses into englishTruth. It is
  /// left out when the Octopus never escaped.
  /// </summary>
  public override string getTruthString() => (remaining.Count > 0 ? checkTranslationWithData(
    loc_default_truth_key,
    englishTruth,
    CaseHelper.getSimpleMultiAddress(remaining)) : "") + base.getTruthString();

  private string englishTruth(string _data) => "I escaped with the help of " + _data + "!";

  public override bool has_truth_hover_focus => remaining.Count > 0;

  public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
  {
    // Highlights only role occupants whose address is one of the evil roles that helped the
    // escape.
    return _occupent.is_a && remaining.Contains(_occupent.maybe_a.value.getAddress());
  }

  public override string getUniqueSaveData()
  {
    // Written comma-separated and read back by tryLoadListFromUniqueData in the save constructor.
    return StaticHelper.toStringCommaSeperated(remaining);
  }
}
#endregion
