/*
 * Lets the Clairvoyant pick a suspect role and unobscure every obscured role on the board whose
 * visual appearance matches it. The addresses of those roles are recorded in unobscured. They are
 * reported by the clue once the ability is exhausted, saved as a comma-separated list and reloaded
 * by the save constructor. At round start a working Clairvoyant makes itself temporarily immune to
 * being obscured. With bad info both the immunity and the ability are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;

using Random = System.Random;

public class Clairvoyant : RoleData, IHaveSpecialAbility {
    /// <summary>
    /// Rebuilt from scratch on each ability use; an empty list produces the no-info clue.
    /// </summary>
    private List<int> unobscured = new List<int>();

    public Clairvoyant(
        int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Clairvoyant(
        Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info,
        Maybe<Save.RoleDataSave> _disguise, Random _random,
        System.Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
            unobscured = RoleHelper.tryLoadListFromUniqueData(this.role, _save);
        }

    public override Roles role { get { return Roles.CLAIRVOYANT; } }

    public override string english_name { get { return "Clairvoyant"; }}
    public override string english_description { get {
            return "I cannot be " + TextHelper.obscured + ".\n" + TextHelper.toStringCap(Keywords.ABILITY) +
            ": Pick a " + TextHelper.toString(Keywords.ROLE) + " from the " +
            TextHelper.toString(Keywords.SUSPECT_LIST) + ". I " + TextHelper.unobscure +
            " every " + TextHelper.toString(Keywords.ROLE) + " whose " + TextHelper.toString(Keywords.APPEARANCE) +
            " matches the selected " + TextHelper.toString(Keywords.ROLE) + ". I " +
            TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.addresses + " of the " + TextHelper.roles + " I " + TextHelper.unobscured + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions { get {
            var extras = new List<(DescriptionType, string)>();

            extras.Add(
                (DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + ", I can be " + TextHelper.obscured + " and my " + TextHelper.toString(Keywords.ABILITY) + " does not work. My " + TextHelper.announcement + " will be correct.")
            );

            return extras;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Used both as the role's own generation marker, through the cast below, and as an
        // argument to LeadRequireGC.
        int roleplay = 2;
        // Requires a role carrying the OBSCURES marker in play, plus a LeadRequireGC over the
        // MEDDLER and UNDERLING classifications tied to that marker.
        var advanced_constraints = new List<AdvancedGenerationConstraint>(new AdvancedGenerationConstraint[] {
            new InPlayRequireRoleGC(RoleGenerationMarkers.OBSCURES),
            new LeadRequireGC(new List<RoleClassifications> {
                    RoleClassifications.MEDDLER,
                    RoleClassifications.UNDERLING
                }, RoleGenerationMarkers.OBSCURES, roleplay
            ),
        });

        return new RoleGenerationConstraints(
            (RoleGenerationMarkers)roleplay, advanced_constraints);
    }

    // Decision: if lying or tainted it does not work.
    protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Returning the board untouched skips the base round-start action as well as the immunity.
        if (has_bad_info) {
            return _board;
        }

        setTempObscuredImmunity(this, true);
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public SpecialAbilityType ability_type { get { return SpecialAbilityType.SUSPECT; }}
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;

    public string getAbilityPrompt() { return TextHelper.ab_selectASuspectLocalised; }

    public void onSpecialAbility(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        // Ignores abilities fired by other roles, and does nothing while this role has bad info.
        if (_user_address != address || has_bad_info) {
            return;
        }
        SuspectAbilityData sus_data;
        if (_data.Count > 0 && (sus_data = _data[0] as SuspectAbilityData) != null) {
            // Only roles that are currently obscured and showing the chosen appearance are
            // affected; visible matches are not added to the list.
            var solved = CaseHelper.getRolesInPlay(_board).Values.Where(_r => _r.getIsObscured() && _r.getVisualAppearance() == sus_data.role).ToList();
            unobscured = new List<int>();
            solved.ForEach(_r => {
                // Clears both the obscured flag and any temporary obscuring so the role stays
                // visible.
                _r.setObscured(false);
                _r.clearTempObscured();
                unobscured.Add(_r.getAddress());
            });
            return;
        }
        // Reached when the first entry is missing or is not a SuspectAbilityData; unobscured keeps
        // its previous contents.
        UnityEngine.Debug.LogError(string.Format("{0} special ability data list is empty or not of correct type!", role));
    }

    /// <summary>
    /// No clue is shown until the ability has been used.
    /// </summary>
    public override bool hasInfo { get {
            return ability_exhausted;
        }
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if (unobscured.Count == 0) {
            return checkTranslation(loc_no_info_key, englishNoInfo);
        }
        // Formats the recorded addresses with the multi-address helper before inserting them into
        // the localised sentence.
        return checkTranslationWithData(englishInfo, CaseHelper.getSimpleMultiAddress(unobscured));
    }

    private string englishInfo(string _data) {
        return "I brightened " + _data + ".";
    }

    private string englishNoInfo() {
        return "I found no soul to shine my light on.";
    }

    public override string getUniqueSaveData()
    {
        return StaticHelper.toStringCommaSeperated(unobscured);
    }

    private string loc_no_info_key { get { return string.Format("{0} [info_no]", role); }}
}
