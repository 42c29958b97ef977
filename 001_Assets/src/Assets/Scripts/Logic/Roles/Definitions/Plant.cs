/*
 * A liar meddler that, once its disguise is set, copies the visible role of a random disguised
 * traitor or underling in play. It drops that disguise when the clock reaches undercover_time. The
 * copied role's Roles value and display name are kept in was_disguised_as and disguise_name. Only
 * the Roles value is saved, and the name is rebuilt from it on load. Its info, and its truth once
 * a target was found, both come from getInfoString, which names the copied role or says no target
 * was found.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Localisation;
using Save;
using UnityEngine;

public class Plant : ClockRoleData
{
    private static int undercover_time = 18;
    /// <summary>
    /// PLANT doubles as the no-target marker: on load it maps back to an empty disguise_name.
    /// </summary>
    private Roles was_disguised_as = Roles.PLANT;
    private string disguise_name = "";

    public Plant(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
        _address, _board_position, _random, _true_self)
    {
    }

    public Plant(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        was_disguised_as = (Roles)int.Parse(_save.unique_data);
        disguise_name = was_disguised_as == Roles.PLANT ? "" : TextHelper.toString(was_disguised_as);
    }

    public override Roles role => Roles.PLANT;

    public override int execution_order => CaseHelper.LAST_MEDDLER;

    public override string english_name => "Plant";

    protected override bool getEnglishNamePrefixOption()
    {
        return false;
    }

    public override string english_description =>
        $"{TextHelper.iLieAndPretend} to be a {TextHelper.toString(Keywords.ROLE)} an {TextHelper.underlingOrTraitorRole} is {TextHelper.pretending} to be. " +
        $"After the {undercover_time}{StaticHelper.getOrdinalSuffix(undercover_time)} hour, I stop {TextHelper.pretending}, {TextHelper.toString(Keywords.REVEAL)} my true identity and {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ROLE)} I was {TextHelper.pretending} to be.";

    public override List<(DescriptionType type, string text)> english_extra_descriptions =>
        new List<(DescriptionType type, string text)>
        {
            (DescriptionType.LYING_OR_TAINTED,
                $"{TextHelper.whenIAmTainted} I do not change my behaviour."),
        };

    public override bool hasInfo => true;
    /// <summary>
    /// Stalker.validateTarget checks this flag on a target's visible role, so a target whose
    /// visible role is a Plant cannot be picked there.
    /// </summary>
    public override bool can_be_disguise => false;

    protected override bool isLiar()
    {
        return true;
    }

    public override string getTruthString()
    {
        // When a target was copied, the truth matches the info text; otherwise the base truth is
        // used.
        return disguise_name != "" ? getInfoString() : base.getTruthString();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onDisguiseSet(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Only roles whose visible classification is traitor or underling, and that are currently
        // disguised, qualify.
        List<RoleData> available = CaseHelper.getRolesInPlay(_board).Values
            .Where(_r => _r.getVisualClassification().equalToAny(RoleClassifications.TRAITOR,
                RoleClassifications.UNDERLING))
            .Where(_r => _r.getIsDisguised()).ToList();
        if (available.Count == 0)
        {
            // With no candidates no disguise is set and was_disguised_as keeps its previous value.
            disguise_name = "";
            return _board;
        }

        // Shuffling and then taking the first entry picks one candidate at random.
        available.shuffle(random);

        // The alias is built from the candidate's visible role at the Plant's own address and
        // position, with this Plant as its true self. It is then tainted and set as the disguise.
        RoleData alias = CaseHelper.createRole(available[0].getVisualRole().role, address, board_position, random,
            this.maybe<RoleData>());

        alias.setTainted(true);

        setDisguise(alias.maybe(), false);

        disguise_name = alias.name;
        was_disguised_as = alias.role;

        return CaseHelper.registerRoleChange(_board, board_position, this);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time)
    {
        // Acts only from hour 18 onward and only while disguised. Because the disguise is cleared
        // here, the reveal happens once: time 17 returns the board, and time 18 reveals.
        if (_new_time < undercover_time || !disguise.is_some)
        {
            return _board;
        }

        setDisguise(new Maybe<RoleData>(), false);
        // checkAddSuspect with the Plant's role is called only when the Plant was investigated and
        // is alive.
        if (investigated && !dead)
        {
            case_ref.checkAddSuspect(role);
        }

        resetInfo();

        return CaseHelper.registerRoleChange(_board, board_position, this);
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return getInfoString();
    }

    private string getInfoString()
    {
        // The name-prefix option comes from a blank role of the copied type made with
        // createEmptyRole, and it is passed to checkOptionIfNotAsian along with the translated
        // text.
        return disguise_name != ""
            ? checkTranslationWithData(getInfoEnglish, disguise_name)
                .checkOptionIfNotAsian(CaseHelper.createEmptyRole(was_disguised_as).getNamePrefixOption())
            : checkTranslation(loc_no_target_info_key, getNoInfoEnglish);
    }

    private string getInfoEnglish(string _data)
    {
        return $"I was pretending to be a{{#/n}} {_data}!";
    }

    private string getNoInfoEnglish()
    {
        return $"I couldn't find any targets!";
    }

    public override string getUniqueSaveData()
    {
        return ((int)was_disguised_as).ToString();
    }

    private string loc_no_target_info_key => $"{role} [info_nt]";
}
