/*
 * Gives the Doppelganger an ability that targets another investigated or arrested role with an
 * ability and adopts that role's visual role as a new disguise. If the Doppelganger has bad info,
 * or the target is lying or tainted, no disguise is taken. Instead override_has_info is set, which
 * turns on the fixed "Something does not make sense." clue. On load that flag is restored from
 * whether saved info exists, since no unique data is written. Every ability event re-registers
 * this role on the board through CaseHelper.registerRoleChange.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;

using Random = System.Random;

public class Doppelganger : RoleData, IHaveRoleAbility {
    /// <summary>
    /// The sole source of hasInfo, so the clue appears only after a failed copy or when loading
    /// with saved info.
    /// </summary>
    private bool override_has_info = false;
    /// <summary>
    /// Set to the chosen target's address whenever this role's ability fires.
    /// </summary>
    private int target_address = -1;

    public Doppelganger(
        int _address, UnityEngine.Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Doppelganger(
        Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info,
        Maybe<Save.RoleDataSave> _disguise, Random _random,
        System.Func<Save.RoleDataSave, RoleData> _from_save)
        : base(_save, _info, _disguise, _random, _from_save) {
            // Saved info means the failed-copy path had been taken before saving.
            override_has_info = info_string.is_some;
        }

    public override Roles role { get { return Roles.DOPPELGANGER; } }

        public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Cast below to this role's generation marker and also passed to LeadRequireGC.
        int roleplay = 2;
        // Keeps Accountant and Scrambler out of the suspect list and needs a role with the
        // HAS_ABILITY marker in play, tied to INNOCENT and MEDDLER leads.
        var advanced_constraints = new List<AdvancedGenerationConstraint>(new AdvancedGenerationConstraint[] {
            new AvoidSuspectRoleGC(new Roles[]{Roles.ACCOUNTANT, Roles.SCRAMBLER}),
            new InPlayRequireRoleGC(RoleGenerationMarkers.HAS_ABILITY), // technically shouldn't be needed...
            new LeadRequireGC(new List<RoleClassifications> {
                    RoleClassifications.INNOCENT,
                    RoleClassifications.MEDDLER
                }, RoleGenerationMarkers.HAS_ABILITY, roleplay
            ),
        });

        return new RoleGenerationConstraints(
            (RoleGenerationMarkers)roleplay, advanced_constraints);
    }

    public override string english_name { get { return "Doppelganger"; }}
    public override string english_description { get {
            return TextHelper.toStringCap(Keywords.ABILITY) +
                ": Pick a " + TextHelper.toString(Keywords.ROLE) +
                " with an " + TextHelper.toString(Keywords.ABILITY) + ".\nIf the selected " +
                TextHelper.toString(Keywords.ROLE) + " is " + TextHelper.lyingOrTainted +
                ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
                " \"Something does not make sense.\", otherwise I " +
                TextHelper.toString(Keywords.PRETEND) + " to be their " +
                TextHelper.toString(Keywords.APPEARANCE) + ".";
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions { get {
            var extras = new List<(DescriptionType, string)>();

            extras.Add(
                (DescriptionType.SPECIAL,
                "I can only " + TextHelper.toString(Keywords.TARGET) +
                " " + TextHelper.investigated +
                " " + TextHelper.roles + " with my " + TextHelper.toString(Keywords.ABILITY) + ".\n" +
                "I cannot " + TextHelper.toString(Keywords.TARGET) + " myself with my " +
                TextHelper.toString(Keywords.ABILITY) + ".")
            );
            extras.Add(
                (DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted +
                " I always " +
                TextHelper.toString(Keywords.ANNOUNCE) + " \"Something does not make sense.\""));
            return extras;
        }
    }
    public override bool hasInfo { get {
            return override_has_info;
        }
    }

    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.INNOCENT;
    }

    // Decision: if lying or tainted it does not work.
    protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // Acts only on its own ability use, and only while disguise is empty.
        if (_ability_user_address == address && !disguise.is_some) {
            // Only the first target is used, matching numberTargets of 1.
            target_address = _target_addresses[0];
            var target = CaseHelper.getRolesInPlay(_board)[target_address];
            // Any of the three conditions sends it to the clue path instead of copying.
            if (has_bad_info || target.getIsLying() || target.getIsTainted()) {
                override_has_info = true;
            } else {
                // Adopts the target's visual role as the new disguise.
                overrideWithNewDisguise(target.getVisualRole().role, true, false);
            }
        }
        // Runs for every ability event, including other users' events, re-registering this role at
        // its board position.
        return CaseHelper.registerRoleChange(_board, board_position, this);
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // The clue never varies; it is shown only when hasInfo is true.
        return checkTranslation(getInfoEnglish);
    }

    private string getInfoEnglish()
    {
        return "Something does not make sense.";
    }

    bool IHaveAbility.abilityExhausted { get { return ability_exhausted; }}
    int IHaveAbility.numberTargets => 1;

    bool IHaveRoleAbility.allowSelfTarget => false;

    /// <summary>
    /// Rejects itself, roles whose visual role has no ability, and roles that are neither
    /// investigated nor arrested.
    /// </summary>
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate) {
        return _roll_candidate.getAddress() != address &&
        _roll_candidate.getVisualRole().getHasAnyAbility() &&
        (_roll_candidate.getIsInvestigated() || _roll_candidate.getIsArrested());
    }

    string IHaveAbility.getAbilityPrompt() {
        return checkTranslation(loc_default_ability_prompt_key, getAbilityPromptEnglish);
    }

    private string getAbilityPromptEnglish() {
        return "Select one " + TextHelper.toString(Keywords.ROLE) + " with an " + TextHelper.toString(Keywords.ABILITY) + ".";
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
