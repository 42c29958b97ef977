/*
 * Implements a casino role that, at round start, turns one randomly chosen meddler in play evil
 * and remembers that role's address in made_evil. If that turned role is arrested while the
 * Sellout is not, onArrestAction reveals the Sellout, sets come_clean and pays out reward chips.
 * If the Sellout itself is arrested before coming clean, it drops its disguise instead.
 * generateInfoString then reports the turned role's address, its coloured name, or a solo message
 * when no meddler was found. made_evil and come_clean are saved as "<address|f>,<t|f>" and parsed
 * back by the save constructor, and the hover and truth-hover checks compare board occupants
 * against made_evil.
 */
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

using System;
using System.Collections.Generic;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.SELLOUT"/>
/// </summary>
public class Sellout : CasinoRoleData
{
    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public Sellout(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public Sellout(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expected text looks like "5,f" for a turned role at address 5 with no payout yet, or
            // "f,f" when no role was turned.
            var _split = _save.unique_data.Split(',');

            // "f" marks an empty Maybe, matching what getUniqueSaveData writes when made_evil has
            // no value.
            if(_split[0] == "f")
            {
                made_evil = new Maybe<int>();
            }
            else
            {
                made_evil = int.Parse(_split[0]).maybe();
            }

            // Only exactly "t" counts as having come clean.
            come_clean = _split[1] == "t";
        }
        catch(Exception _e)
        {
            // A malformed string, such as one with no comma or a non-numeric address, is logged.
            // The role then falls back to having turned no one and not having come clean.
            Debug.LogError($"Failed to load {role}!\nSave: {_save.unique_data}\nError: {_e}");
            made_evil = new Maybe<int>();
            come_clean = false;
        }
    }

    /// <summary>
    /// Amount of chips given when being arrested while having made an <see cref="Alignments.EVIL"/> <see cref="RoleData"/>
    /// </summary>
    private static int reward = 20;

    /// <summary>
    /// If this <see cref="RoleData"/> has been arrested in the case that they made an <see cref="Alignments.EVIL"/> <see cref="RoleData"/>
    /// </summary>
    private bool come_clean;

    /// <summary>
    /// <see langword="int"/> <see cref="RoleData.address"/> pointer to the <see cref="RoleData"/> that was turned evil by this <see cref="Sellout"/>
    /// </summary>
    private Maybe<int> made_evil = new Maybe<int>();

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role => Roles.SELLOUT;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Sellout";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => $"I make a {TextHelper.meddlerRole} {TextHelper.toString(Alignments.EVIL)}. " +
        $"If you {TextHelper.toString(Keywords.ARREST)} them while I am {TextHelper.aliveAndNotArrested}, I {TextHelper.toString(Keywords.REVEAL)} myself and give you {RoleData.loc_marker_1} {TextHelper.chips_with_link}.\n" +
        $"{TextHelper.iLieAndPretendSuspected}. When I am {TextHelper.arrested}, I {TextHelper.toString(Keywords.ANNOUNCE)} the identity of the {TextHelper.toString(Keywords.ROLE)} I made {TextHelper.toString(Alignments.EVIL)}.";


    /// <inheritdoc cref="RoleData.fillDescription(string, CaseSnapshot)"/>
    protected override string fillDescription(string _description, CaseSnapshot _snapshot) => defaultFillDescription(_description);

    /// <inheritdoc cref="RoleData.defaultFillDescription(string)"/>
    protected override string defaultFillDescription(string _description) => _description.Replace(RoleData.loc_marker_1, reward.ToString());

    /// <inheritdoc cref="RoleData.english_extra_descriptions"/>
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get 
        {
            // A new list is built on each read. The SPECIAL entry keeps loc_marker_1, which
            // fillExtraDescription later replaces with the solo message.
            var _output = new List<(DescriptionType, string)>();

            _output.Add((DescriptionType.SPECIAL, $"If I find no {TextHelper.meddlerRole} to make {TextHelper.toString(Alignments.EVIL)}, I will {TextHelper.toString(Keywords.ANNOUNCE)} " +
                $"\"{RoleData.loc_marker_1}\" when I am {TextHelper.arrested}."));
            // Matches onRoundStartAction, which returns before choosing any role while tainted.
            _output.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + $", I do not make any {TextHelper.toString(Keywords.ROLE)} {TextHelper.toString(Alignments.EVIL)}."));

            return _output;
        }
    }

    /// <inheritdoc cref="RoleData.fillExtraDescription(string, DescriptionType)"/>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        // Only SPECIAL entries carry the marker; the LYING_OR_TAINTED entry passes through
        // unchanged.
        if(_type == DescriptionType.SPECIAL)
        {
            // The marker becomes the same localised solo text that generateInfoString returns when
            // no meddler was turned, so the description quotes the message the player would see.
            return _description.Replace(RoleData.loc_marker_1, checkTranslation(loc_solo_info_key, englishSolo));
        }

        return _description;
    }

    /// <inheritdoc cref="RoleData.getGenerationConstraints"/>
    public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(new List<AdvancedGenerationConstraint> {
        new ClassificationRatioGC(RoleClassifications.MEDDLER, 1, DisguiseConstraintType.ALWAYS_IGNORE),
        new AvoidSuspectRoleGC(Roles.RECRUITER)
    });

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => (arrested || come_clean) && !dead;

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // The order of checks matters. A Sellout that came clean reports the turned role's address
        // even if it is also arrested. hasInfo is true in either state as long as the Sellout is
        // not dead.
        if(come_clean)
        {
            // come_clean is only set in onArrestAction when made_evil matched the arrest, so an
            // empty value here is logged as an error and yields an empty string.
            if(!made_evil.is_some)
            {
                Debug.LogError($"Cannot come clean when I did not make any role evil! - {role}");
                return "";
            }

            // Inserts the address number, giving for example "#5 is with me." when the turned role
            // sits at address 5.
            return checkTranslationWithData(loc_clean_info_key, englishComeClean, made_evil.value);
        }
        // Reached when the Sellout is arrested without having come clean. If nobody was turned, it
        // reports being alone.
        if(!made_evil.is_some)
        {
            return checkTranslation(loc_solo_info_key, englishSolo);
        }

        // The turned role is looked up by address on the snapshot's board, and its coloured name
        // fills the arrest message.
        var _made_role = CaseHelper.getRolesInPlay(_snap.board)[made_evil.value];
        return checkTranslationWithData(englishArrest, _made_role.name_coloured);
    }

    /// <summary>
    /// Info description when the role came clean after arrest, English
    /// </summary>
    private string englishComeClean(string _data) => $"#{_data} is with me.";

    /// <summary>
    /// Info description when the <see cref="Sellout"/> was arrested, English
    /// </summary>
    private string englishArrest(string _data) => $"You'll never find my {_data} friend!";

    /// <summary>
    /// Info description when the <see cref="Sellout"/> could not find any <see cref="RoleClassifications.MEDDLER"/> to make <see cref="Alignments.EVIL"/>, English
    /// </summary>
    private string englishSolo() => $"No one was willing to join me...";

    /// <inheritdoc cref="RoleData.has_hover_focus"/>
    public override bool has_hover_focus => come_clean && !dead && !obscured && made_evil.is_some;
    
    /// <inheritdoc cref="RoleData.checkHoverFocus(CaseSnapshot, Vector2Int, Either{RoleData, LocationData})"/>
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) => _occupent.is_a && _occupent.maybe_a.value.getAddress() == made_evil.value;

    /// <inheritdoc cref="RoleData.onRoundStartAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, List{RoleData})"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects
    )
    {
        // A tainted, dead or arrested Sellout turns nobody and also skips the base handler.
        if(tainted || dead || arrested)
        {
            return _board;
        }

        // Only meddlers currently in play are candidates.
        var _in_play = CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.MEDDLER);

        // With no meddler, made_evil keeps its current value and the base handler does not run.
        if(_in_play.Count == 0)
        {
            return _board;
        }

        // One meddler is picked with the role's random source and set to EVIL. Its address is
        // stored so that later arrests, info and hovers can find it.
        var _role = _in_play.getRandomElementFromList(random);
        _role.setAlignment(Alignments.EVIL);
        made_evil = _role.getAddress().maybe();

        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    /// <inheritdoc cref="RoleData.onArrestAction(Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CaseActionPayload, int)"/>
    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address
    )
    {
        // A dead or tainted Sellout ignores every arrest, its own included.
        if(dead || tainted)
        {
            return _board;
        }

        // This branch comes before the arrested check, so it still runs if the Sellout's arrested
        // state is already set when its own arrest is handled.
        if(_arrested_address == address && !come_clean)
        {
            // Hide role
            override_reveal_role = new Maybe<Roles>();
            // Clearing the reveal override and the disguise lets the true role show on its own
            // arrest. This path returns without the payout logic below.
            setDisguise(new Maybe<RoleData>(), false);
            resetInfo();

            return _board;
        }
        // Once the Sellout is arrested, it no longer pays out for arresting the turned role.
        if(arrested)
        {
            return _board;
        }
        // A payout needs a turned role, and the arrest must be of that exact address.
        if(made_evil.is_some && _arrested_address == made_evil.value)
        {
            // Setting come_clean switches on hasInfo and hover focus, and makes generateInfoString
            // report the turned role's address.
            come_clean = true;
            override_reveal_role = new Maybe<Roles>();
            setDisguise(new Maybe<RoleData>(), false);
            // The payout is the fixed reward of 20 chips, the same number defaultFillDescription
            // writes into the description.
            casino_case.gainChips(reward);
        }

        // The board is handed back unchanged on every path of this handler.
        return _board;
    }

    /// <inheritdoc cref="RoleData.getTruthString"/>
    public override string getTruthString() => (made_evil.is_some ? TextHelper.madeEvilOneLocalised(made_evil.value) + "\n" : "") + base.getTruthString();

    /// <inheritdoc cref="RoleData.has_truth_hover_focus"/>
    public override bool has_truth_hover_focus => made_evil.is_some;

    /// <inheritdoc cref="RoleData.checkEndHoverTruthFocus(CaseSnapshot, Vector2Int, Either{RoleData, LocationData})"/>
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) => _occupent.is_a && _occupent.maybe_a.value.getAddress() == made_evil.value;

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => (made_evil.is_some ? made_evil.value.ToString() : "f") + "," + (come_clean ? "t" : "f");

    /// <inheritdoc cref="loc_solo_info_key"/>
    private string loc_solo_info_key => $"{role} [info_solo]";

    /// <inheritdoc cref="loc_clean_info_key"/>
    private string loc_clean_info_key => $"{role} [info_cln]";
}
