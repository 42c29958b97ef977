/*
 * Defines five case roles, three of them on the casino role base, each giving its name,
 * description text, generation rules, info line and a string for its own saved state. Board
 * effects run through base-class hooks that take the board dictionary and return it. Big Blind
 * charges chips during investigations, Crackpot discards a chosen card and reveals or disguises
 * the role at the matching address, Director records a surrounding meddler at round start, and DJ
 * disguises adjacent roles as Dancers and later strips those disguises for a chip cost. Roles with
 * extra state write it as comma-separated text in getUniqueSaveData and parse it in their
 * save-loading constructor, so both sides must keep the same field order.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using CaseCreation;

/// <summary>
/// Casino role with no info of its own whose only effect is an extra chip charge on other roles'
/// investigations, applied in onInvestigationAction.
/// </summary>
public class BigBlind : CasinoRoleData
{
    private const int investigation_extra_cost = 2;

    public BigBlind(
      int _address,
      Vector2Int _board_position,
      System.Random _random,
      Maybe<RoleData> _true_self)
      : base(_address, _board_position, _random, _true_self)
    {
    }

    public BigBlind(
      Save.RoleDataSave _save,
      Maybe<Save.RoleInfoSave> _info,
      Maybe<Save.RoleDataSave> _disguise,
      System.Random _random,
      Func<Save.RoleDataSave, RoleData> _from_save)
      : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.BIG_BLIND;

    public override string english_name => "Big Blind";

    /// <summary>
    /// The cost shown here is the literal 2, so it and the 2 charged in onInvestigationAction must
    /// be changed together.
    /// </summary>
    public override string english_description => TextHelper.asKeyword("Investigations", Keywords.INVESTIGATE) + " cost an additional " + 2 + " " + TextHelper.chips_with_link + " while I am " + TextHelper.investigated + ", " + TextHelper.aliveAndNotArrested + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> valueTupleList = new List<(DescriptionType, string)>();
            valueTupleList.Add((DescriptionType.SPECIAL, "I do not increase the cost of " + TextHelper.investigating + " me."));
            valueTupleList.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I do not increase the cost of " + TextHelper.asKeyword("investigations", Keywords.INVESTIGATE) + "."));
            return valueTupleList;
        }
    }

    public override string credits => "pixelfern";

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap) => "";

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(
      Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
      CaseActionPayload _payload,
      int _investigated_address)
    {
        // No charge when this role is not yet investigated, is lying or tainted, is dead or
        // arrested, or is itself the one being investigated. Only when none of these hold does the
        // charge below happen.
        if (!this.investigated || this.has_bad_info || this.dead || this.arrested || _investigated_address == this.address)
            return _board;
        // Charged before the base hook runs. Example: investigating address 5 while this role at
        // address 3 is investigated, alive and truthful costs 2 extra chips.
        this.casino_case.spendChips(2);
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    public override string getUniqueSaveData() => "";
}

/// <summary>
/// Card-ability role: the player picks a card, it is discarded, and its value chooses the board
/// address acted on. The picked card is kept in card_picked both for the later info line and for
/// saving.
/// </summary>
public class CrackPot : CasinoRoleData, IHaveSpecialAbility, IHaveAbility
{
    private const int ability_cost = 2;
    /// <summary>
    /// Empty until the ability is used or a saved card is loaded. hasInfo and generateInfoString
    /// depend on it being set.
    /// </summary>
    private Maybe<CasinoCard> card_picked = new Maybe<CasinoCard>();

    public CrackPot(
      int _address,
      Vector2Int _board_position,
      System.Random _random,
      Maybe<RoleData> _true_self)
      : base(_address, _board_position, _random, _true_self)
    {
    }

    public CrackPot(
      Save.RoleDataSave _save,
      Maybe<Save.RoleInfoSave> _info,
      Maybe<Save.RoleDataSave> _disguise,
      System.Random _random,
      Func<Save.RoleDataSave, RoleData> _from_save)
      : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // An empty save string means the ability was never used, so the card stays empty.
            if (_save.unique_data == "")
            {
                this.card_picked = new Maybe<CasinoCard>();
                return;
            }
            // Expects the "value,suit" text written by getUniqueSaveData. Example: "7,2" rebuilds
            // a card of value 7 with the suit whose enum number is 2.
            string[] strArray = _save.unique_data.Split(',');
            this.card_picked = new CasinoCard(new CasinoCardInfo(int.Parse(strArray[0]), (CasinoCardInfo.Suit)int.Parse(strArray[1])), true, false).maybe();
        }
        catch (Exception ex)
        {
            // Any parse failure, such as a missing field or non-numeric text, is logged and leaves
            // the role with no card instead of breaking the load.
            Debug.LogError(string.Format("Failed to load {0}!\nSave: {1}\nError: {2}", this.role, _save.unique_data, ex));
            this.card_picked = new Maybe<CasinoCard>();
        }
    }

    public override Roles role => Roles.CRACKPOT;

    public override string english_name => "Crackpot";

    public override string english_description => TextHelper.ability_with_cost_marker + ": Pick a " + TextHelper.toString(Keywords.CARD) + " and discard it. If the " + TextHelper.toString(Keywords.ROLE) + " at the " + TextHelper.toString(Keywords.ADDRESS) + " equal to the " + TextHelper.cardsValue + " is " + TextHelper.pretending + ", I " + TextHelper.toString(Keywords.REVEAL) + " them. Otherwise, I make them " + TextHelper.toString(Keywords.PRETEND) + " to be a " + TextHelper.tainted + " " + TextHelper.suspectedUnderlingRole + ". No " + TextHelper.toString(Keywords.ROLE) + " can " + TextHelper.toString(Keywords.PRETEND) + " to be me.";

    /// <summary>
    /// Ignores the snapshot, so the shown cost stays the fixed 2 with no multiplier, unlike the DJ.
    /// </summary>
    protected override string fillDescription(
      string _description,
      CaseSnapshot _snapshot)
    {
        return this.defaultFillDescription(_description);
    }

    protected override string defaultFillDescription(string _description) => _description.Replace(RoleData.loc_marker_1, 2.ToString());

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> valueTupleList = new List<(DescriptionType, string)>();
            valueTupleList.Add((DescriptionType.SPECIAL, "If a " + TextHelper.toString(Keywords.FACE_CARD) + " or any " + TextHelper.toString(Keywords.CARD) + " whose " + TextHelper.value + " is not equal to the " + TextHelper.toString(Keywords.ADDRESS) + " of any " + TextHelper.toString(Keywords.ROLE) + " is picked, I will " + TextHelper.toString(Keywords.ANNOUNCE) + " \"" + RoleData.loc_marker_1 + "\"."));
            valueTupleList.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTaintedMyBehaviourRemains));
            return valueTupleList;
        }
    }

    protected override string fillExtraDescription(
      string _description,
      DescriptionType _type)
    {
        // Only the SPECIAL extra line carries the marker, and it is filled with the same sentence
        // the role gives as its info. All other types go to the base handling.
        return _type != DescriptionType.SPECIAL ? base.fillExtraDescription(_description, _type) : _description.Replace(RoleData.loc_marker_1, this.checkTranslation(new Func<string>(this.englishInfo)));
    }

    public override bool can_be_disguise => false;

    public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;

    public bool abilityExhausted => this.ability_exhausted;

    public int numberTargets => 1;

    public string getAbilityPrompt() => TextHelper.ab_selectACardLocalised;

    public void onSpecialAbility(
      Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
      CaseActionPayload _payload,
      int _user_address,
      List<AbilityData> _data)
    {
        // Every role receives this call; only the role whose address matches the ability user
        // acts.
        if (_user_address != this.address)
            return;
        CasinoCardAbilityData casinoCardAbilityData;
        // Only the first entry of the ability data is read, and it must be card data. Anything
        // else is only logged.
        if (_data.Count >= 1 && (casinoCardAbilityData = _data[0] as CasinoCardAbilityData) != null)
        {
            this.card_picked = casinoCardAbilityData.card_picked.maybe();
            // The card is stored before it is discarded, so info and save data still see it after
            // replaceCard.
            this.casino_case.replaceCard(casinoCardAbilityData.card_picked);
            // Cards above 10, including face cards, point at no address, so the discard is the
            // whole effect.
            if (this.card_picked.value.value > 10)
                return;
            Dictionary<int, RoleData> rolesInPlay = CaseHelper.getRolesInPlay(_board);
            // A value with no role at that address also does nothing further. generateInfoString
            // then reports that no one is there.
            if (!rolesInPlay.ContainsKey(this.card_picked.value.value))
                return;
            RoleData roleData1 = rolesInPlay[this.card_picked.value.value];
            // A role already pretending is revealed by clearing its disguise.
            if (roleData1.getDisguise().is_some)
            {
                roleData1.setDisguise(new Maybe<RoleData>());
            }
            else
            {
                // Otherwise an underling role is drawn at random from the case's suspect list and
                // placed at the target's address and board position, with the target as its true
                // self. It is tainted before being set as the target's disguise.
                RoleData roleData2 = CaseHelper.createRole(((IEnumerable<Roles>)this.case_ref.getSuspectList()).Where<Roles>((Func<Roles, bool>)(_r => RoleHelper.isUnderling(_r))).ToList<Roles>().getRandomElementFromList<Roles>(this.random), roleData1.getAddress(), roleData1.getBoardPosition(), this.random, roleData1.maybe());
                roleData2.setTainted(true);
                roleData1.setDisguise(roleData2.maybe<RoleData>());
            }
        }
        else
            Debug.LogError(string.Format("{0} ability data is empty or of wrong type!", (object)this.role));
    }

    /// <summary>
    /// True only after the ability is exhausted and a card has been stored.
    /// </summary>
    public override bool hasInfo => this.ability_exhausted && this.card_picked.is_some;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (!this.card_picked.is_some)
        {
            Debug.LogError(string.Format("{0} trying to generate info before ability has been used!", (object)this.role));
            return "";
        }
        // Empty text when the card hit an occupied address. Example: value 4 with someone at
        // address 4 gives "", while value 12 or an empty address 9 gives the "no one" line.
        return this.card_picked.value.value <= 10 && _snap.address_occupents.ContainsKey(this.card_picked.value.value) ? "" : this.checkTranslation(new Func<string>(this.englishInfo));
    }

    private string englishInfo() => "I see no one over there.";

    /// <summary>
    /// Writes "value,suit" with the suit as its enum number, or "" when no card was picked, which
    /// is the form the loading constructor parses.
    /// </summary>
    public override string getUniqueSaveData() => !this.card_picked.is_some ? "" : string.Format("{0},{1}", (object)this.card_picked.value.value, (object)(int)this.card_picked.value.suit);
}

/// <summary>
/// Role whose info is a fixed line. It only appears through other roles, such as the DJ disguising
/// its neighbours, because its generation constraints forbid natural spawning.
/// </summary>
public class Dancer : RoleData
{
    public Dancer(
      int _address,
      Vector2Int _board_position,
      System.Random _random,
      Maybe<RoleData> _true_self)
      : base(_address, _board_position, _random, _true_self)
    {
    }

    public Dancer(
      Save.RoleDataSave _save,
      Maybe<Save.RoleInfoSave> _info,
      Maybe<Save.RoleDataSave> _disguise,
      System.Random _random,
      Func<Save.RoleDataSave, RoleData> _from_save)
      : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.DANCER;

    public override string english_name => "Dancer";

    public override string english_description => "When the " + TextHelper.toString(Roles.DJ) + "'s music stops, I " + TextHelper.toString(Keywords.REVEAL) + " my true identity. I cannot natually be " + TextHelper.toString(Keywords.IN_PLAY);

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> valueTupleList = new List<(DescriptionType, string)>();
            valueTupleList.Add((DescriptionType.LYING_OR_TAINTED, "I will " + TextHelper.toString(Keywords.REVEAL) + " my true identity even when I am " + TextHelper.lyingOrTainted + "."));
            valueTupleList.Add((DescriptionType.SPECIAL, TextHelper.iCannotNaturallyBeInPlay));
            return valueTupleList;
        }
    }

    /// <summary>
    /// This marker alone keeps the Dancer from being placed when a case is generated.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(new RoleGenerationMarkers[1]
    {
      RoleGenerationMarkers.CANT_SPAWN_NATURALLY
    });

    public override bool can_be_disguise => false;

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap) => this.checkTranslation(new Func<string>(this.infoEnglish));

    private string infoEnglish() => "*Dancing*";

    protected override Alignments getStartingAlignment() => Alignments.GOOD;

    protected override RoleClassifications getStartingClassification() => RoleClassifications.MEDDLER;

    public override string getUniqueSaveData() => "";
}

/// <summary>
/// Role that speaks about a surrounding meddler and, as its true self, records one surrounding true
/// meddler as a transformation to show in the truth text. said_role feeds hover focus and
/// estimated_transformation feeds truth hover.
/// </summary>
public class Director : RoleData
{
    /// <summary>
    /// Roles.ERROR means nothing has been said yet, which turns hover focus off.
    /// </summary>
    private Roles said_role = Roles.ERROR;
    private Maybe<(int, Roles)> estimated_transformation = new Maybe<(int, Roles)>();

    public Director(
      int _address,
      Vector2Int _board_position,
      System.Random _random,
      Maybe<RoleData> _true_self)
      : base(_address, _board_position, _random, _true_self)
    {
    }

    public Director(
      Save.RoleDataSave _save,
      Maybe<Save.RoleInfoSave> _info,
      Maybe<Save.RoleDataSave> _disguise,
      System.Random _random,
      Func<Save.RoleDataSave, RoleData> _from_save)
      : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expects "said,f" or "said,address,role" from getUniqueSaveData. An empty or short
            // string throws on parsing or indexing and lands in the catch.
            string[] strArray = _save.unique_data.Split(',');
            this.said_role = (Roles)int.Parse(strArray[0]);
            if (strArray[1] == "f")
                this.estimated_transformation = new Maybe<(int, Roles)>();
            else
                this.estimated_transformation = (int.Parse(strArray[1]), (Roles)int.Parse(strArray[2])).maybe<(int, Roles)>();
        }
        catch (Exception ex)
        {
            Debug.LogError((object)string.Format("Failed to load {0}!\nSave: {1}\nError: {2}", (object)this.role, (object)_save.unique_data, (object)ex));
            this.said_role = Roles.ERROR;
            this.estimated_transformation = new Maybe<(int, Roles)>();
        }
    }

    public override Roles role => Roles.DIRECTOR;

    public override string english_name => "Director";

    public override string english_description => "I " + TextHelper.toString(Keywords.TRANSFORM) + " a " + TextHelper.toString(Keywords.SURROUNDING) + " " + TextHelper.innocentRole + " into a " + TextHelper.notInPlayMeddlerRole + ". " + TextHelper.whenInvestigatedIAnnounce + " the identity of a " + TextHelper.toString(Keywords.SURROUNDING) + " " + TextHelper.meddlerRole + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> valueTupleList = new List<(DescriptionType, string)>();
            valueTupleList.Add((DescriptionType.SPECIAL, TextHelper.asKeyword("Roles", Keywords.ROLE) + " that " + TextHelper.toString(Keywords.PRETEND) + " to be me do not " + TextHelper.toString(Keywords.TRANSFORM) + " any " + TextHelper.toString(Keywords.ROLE) + " even if " + TextHelper.toString(Keywords.TRUTHFUL) + "."));
            valueTupleList.Add((DescriptionType.LYING_OR_TAINTED, "I " + TextHelper.toString(Keywords.TRANSFORM) + " a " + TextHelper.toString(Keywords.ROLE) + " even if I am " + TextHelper.tainted + "."));
            valueTupleList.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounce + " a " + TextHelper.suspectedMeddlerRole + " that is not " + TextHelper.toString(Keywords.SURROUNDING) + " me."));
            return valueTupleList;
        }
    }

    public override string credits => "lumenquill";

    /// <summary>
    /// Generation requires an innocent in a surrounding position to become a meddler and keeps
    /// Barkeep out of the suspect list.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints()
    {
        List<AdvancedGenerationConstraint> advConstraints = new List<AdvancedGenerationConstraint>();
        advConstraints.Add(new TransformToClassPositionedGC(this.role, RoleClassifications.INNOCENT, RoleClassifications.MEDDLER, GCPosition.SURROUNDING));
        advConstraints.Add(new AvoidSuspectRoleGC(Roles.BARKEEP));
        return new RoleGenerationConstraints(advConstraints);
    }

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // When lying or tainted, the named role is drawn from true suspects that are meddlers by
        // true classification and whose role matches none of the surrounding roles. Example: a
        // surrounding DJ removes DJ from the choices even if it is a suspected meddler.
        if (this.has_bad_info)
        {
            List<RoleData> surrounding_roles = CaseHelper.getSurroundingRolesFromGridPos(_snap.board, this.board_position, this.case_ref.board_size);
            List<RoleData> list = _snap.true_suspect_list.Where<RoleData>((Func<RoleData, bool>)(_s => !((IEnumerable<RoleData>)surrounding_roles).Any<RoleData>((Func<RoleData, bool>)(_rd => _rd.role == _s.role)) && _s.getTrueClassification() == RoleClassifications.MEDDLER)).ToList<RoleData>();
            // With no such suspect the error is logged and the no-info line is returned, leaving
            // said_role unchanged.
            if (list.Count == 0)
            {
                Debug.LogError((object)string.Format("{0} is lying but there is no suspected meddler role that is not surrounding this role!", (object)this.role));
                return this.checkTranslation(this.loc_no_info_key, new Func<string>(this.englishNoInfo));
            }
            RoleData roleData = list.getRandomElementFromList<RoleData>(this.random);
            this.said_role = roleData.role;
            return this.checkTranslationWithData(new Func<string, string>(this.englishInfo), roleData.name_coloured);
        }
        // Truthful info picks among surrounding roles by their visible classification, so a
        // disguise can change what is named.
        List<RoleData> list1 = CaseHelper.getSurroundingRolesFromGridPos(_snap.board, this.board_position, this.case_ref.board_size).Where<RoleData>((Func<RoleData, bool>)(_r => _r.getVisualClassification() == RoleClassifications.MEDDLER)).ToList<RoleData>();
        if (list1.Count == 0)
            return this.checkTranslation(this.loc_no_info_key, new Func<string>(this.englishNoInfo));
        RoleData roleData1 = list1.getRandomElementFromList<RoleData>(this.random);
        // Recording the spoken role lets checkHoverFocus highlight matching roles on the board.
        this.said_role = roleData1.role;
        return this.checkTranslationWithData(new Func<string, string>(this.englishInfo), roleData1.name_coloured);
    }

    private string englishInfo(string _d1) => "I talked to the " + _d1 + ".";

    private string englishNoInfo() => "I've spoken with no one.";

    public override bool has_hover_focus => this.said_role != Roles.ERROR;

    public override bool checkHoverFocus(
      CaseSnapshot _snap,
      Vector2Int _position,
      Either<RoleData, LocationData> _occupent)
    {
        // Highlights only investigated, unobscured roles whose visible appearance equals the role
        // that was said.
        return _occupent.is_a && _occupent.maybe_a.value.getIsInvestigated() && !_occupent.maybe_a.value.getIsObscured() && _occupent.maybe_a.value.getVisualAppearance() == this.said_role;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        List<RoleData> _suspects)
    {
        // A role only pretending to be the Director records nothing at round start.
        if (!this.is_true_self)
            return _board;
        // Uses true classification, so a surrounding meddler is found even when it is disguised.
        List<RoleData> list = CaseHelper.getSurroundingRolesFromGridPos(_board, this.board_position, this.case_ref.board_size).Where<RoleData>((Func<RoleData, bool>)(_r => _r.getTrueClassification() == RoleClassifications.MEDDLER)).ToList<RoleData>();
        if (list.Count == 0)
            return _board;
        RoleData roleData = list.getRandomElementFromList<RoleData>(this.random);
        // Stores the address and role for the truth text and truth hover, then falls through to
        // the base round-start hook.
        this.estimated_transformation = (roleData.getAddress(), roleData.role).maybe<(int, Roles)>();
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <summary>
    /// Adds the transformation line in front of the base truth text only when one was recorded.
    /// </summary>
    public override string getTruthString() => !this.estimated_transformation.is_some ? base.getTruthString() : TextHelper.transformedLocalised(this.estimated_transformation.value.Item1, this.estimated_transformation.value.Item2) + "\n" + base.getTruthString();

    public override bool has_truth_hover_focus => this.estimated_transformation.is_some;

    public override bool checkEndHoverTruthFocus(
      CaseSnapshot _snap,
      Vector2Int _position,
      Either<RoleData, LocationData> _occupent)
    {
        // Reads the stored transformation without checking it, so it relies on
        // has_truth_hover_focus being true first.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == this.estimated_transformation.value.Item1;
    }

    /// <summary>
    /// Example: a said role stored as 5 and a transformation at address 3 to role 7 give "5,3,7";
    /// with no transformation the result is "5,f".
    /// </summary>
    public override string getUniqueSaveData() => string.Format("{0},{1}", (object)(int)this.said_role, (object)(this.estimated_transformation.is_some ? string.Format("{0},{1}", (object)this.estimated_transformation.value.Item1, (object)(int)this.estimated_transformation.value.Item2) : "f"));

    private string loc_no_info_key => string.Format("{0} [info_no]", (object)this.role);
}

/// <summary>
/// Casino role that makes adjacent neighbours pretend to be Dancers when disguises are set, and
/// whose paid ability, aimed only at itself, strips those disguises.
/// </summary>
public class DJ : CasinoRoleData, IHaveRoleAbility, IHaveAbility
{
    private const int ability_cost = 20;

    public DJ(
      int _address,
      Vector2Int _board_position,
      System.Random _random,
      Maybe<RoleData> _true_self)
      : base(_address, _board_position, _random, _true_self)
    {
    }

    public DJ(
      Save.RoleDataSave _save,
      Maybe<Save.RoleInfoSave> _info,
      Maybe<Save.RoleDataSave> _disguise,
      System.Random _random,
      Func<Save.RoleDataSave, RoleData> _from_save)
      : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.DJ;

    public override string english_name => "DJ";

    public override string english_description => "I force all " + TextHelper.adjacentNeighbours + " to " + TextHelper.toString(Keywords.PRETEND) + " to be " + TextHelper.toString(Roles.DANCER) + "s. Other " + TextHelper.roles + " cannot " + TextHelper.toString(Keywords.PRETEND) + " to be me.\n" + TextHelper.toStringCap(Keywords.ABILITY) + " [Cost: " + RoleData.loc_marker_1 + TextHelper.chips_sprite_link + "]: I stop the music.";

    /// <summary>
    /// The shown cost is 20 times the snapshot's casino cost multiplier, floored. Example:
    /// multiplier 1.5 shows 30. The snapshot must be a casino snapshot or the cast throws.
    /// </summary>
    protected override string fillDescription(string _description, CaseSnapshot _snapshot) => _description.Replace(RoleData.loc_marker_1, Mathf.FloorToInt(20f * ((CasinoCaseSnapshot)_snapshot).casino_payload.cost_multi).ToString());

    protected override string defaultFillDescription(string _description) => _description.Replace(RoleData.loc_marker_1, 20.ToString());

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> valueTupleList = new List<(DescriptionType, string)>();
            valueTupleList.Add((DescriptionType.SPECIAL, "When I stop the music, all " + TextHelper.adjacentNeighbours + " " + TextHelper.toString(Keywords.REVEAL) + " their true identity."));
            valueTupleList.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I do nothing."));
            return valueTupleList;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Marks the role as having an ability and adds an adjacency position constraint that never
        // ignores disguises.
        return new RoleGenerationConstraints(RoleGenerationMarkers.HAS_ABILITY, new PositionRoleGC(GCPosition.ADJACENT, DisguiseConstraintType.NEVER_IGNORE, 1, true));
    }

    public override bool can_be_disguise => false;

    public bool abilityExhausted => this.ability_exhausted;

    public int numberTargets => 1;

    public bool allowSelfTarget => true;

    /// <summary>
    /// The only valid target is this role itself, so with one target and self-targeting allowed the
    /// player confirms by selecting the DJ again.
    /// </summary>
    public bool validateTarget(RoleData _roll_candidate) => _roll_candidate.getAddress() == this.address;

    public string getAbilityPrompt() => this.checkTranslation(this.loc_default_ability_prompt_key, new Func<string>(this.getAbilityPromptEnglish));

    private string getAbilityPromptEnglish() => TextHelper.ab_reselectToConfirmLocalised;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onDisguiseSet(
      Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
      CaseActionPayload _payload,
      List<RoleData> _suspects)
    {
        // A lying or tainted DJ leaves its neighbours as they are.
        if (this.has_bad_info)
            return _board;
        CaseHelper.getAdjacentRolesFromGridPos(_board, this.board_position, this.case_ref.board_size).ForEach((Action<RoleData>)(_r =>
        {
            // Each adjacent role gets a new Dancer at its own address and position as its
            // disguise, with itself as the true self, and is flagged as forced into that disguise.
            _r.setDisguise(CaseHelper.createRole(Roles.DANCER, _r.getAddress(), _r.getBoardPosition(), this.random, _r.maybe()).maybe<RoleData>());
            _r.setForcedDisguised(true);
        }));
        return base.onDisguiseSet(_board, _payload, _suspects);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
      Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
      CaseActionPayload _payload,
      int _ability_user_address,
      List<int> _target_addresses)
    {
        if (_ability_user_address != this.address)
            return _board;
        // Chips are charged with the current multiplier before the lying check, so a lying or
        // tainted DJ still costs 20 times the multiplier, floored.
        this.casino_case.spendChips(Mathf.FloorToInt(20f * this.casino_case.cost_multiplyer));
        if (this.has_bad_info)
            return _board;
        CaseHelper.getAdjacentRolesFromGridPos(_board, this.board_position, this.case_ref.board_size).ForEach((Action<RoleData>)(_r =>
        {
            // Dead or arrested neighbours keep their disguise. Only living, free ones are
            // revealed.
            if (_r.getIsDead() || _r.getIsArrested())
                return;
            _r.setDisguise(new Maybe<RoleData>());
        }));
        // Clears the stored info string so the line from before the ability is not kept.
        this.info_string = new Maybe<string>();
        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    public override bool hasInfo => true;

    /// <summary>
    /// Gives the pre-ability line until the ability is exhausted, then the after-ability line under
    /// its own translation key.
    /// </summary>
    public override string generateInfoString(CaseSnapshot _snap) => !this.abilityExhausted ? this.checkTranslation(new Func<string>(this.infoEnglish)) : this.checkTranslation(this.loc_info_after_key, new Func<string>(this.infoAfterEnglish));

    private string infoEnglish() => "You want me to stop the music?!";

    private string infoAfterEnglish() => "Sorry everyone. Party's over.";

    protected override Alignments getStartingAlignment() => Alignments.GOOD;

    protected override RoleClassifications getStartingClassification() => RoleClassifications.MEDDLER;

    public override string getUniqueSaveData() => "";

    private string loc_info_after_key => string.Format("{0} [info_aft]", (object)this.role);
}
