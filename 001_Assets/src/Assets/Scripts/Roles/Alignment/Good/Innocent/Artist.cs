/*
 * Defines a good innocent role that, when investigated, announces the shown role of one disguised
 * role whose visible alignment is evil, or a blank canvas if there is none. With bad info it
 * instead names an undisguised innocent role in play whose role matches no such pretender's shown
 * role. The announced role is kept in said_role, which drives the hover highlight and is saved as
 * its enum integer. The extra description text substitutes the blank-canvas sentence for a marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;

public class Artist : RoleData {
    /// <summary>
    /// Sentinel meaning nothing has been announced; has_hover_focus compares against it.
    /// </summary>
    private const Roles NO_ROLE = (Roles)(-1);
    private Roles said_role = NO_ROLE;

    public Artist(
        int _address,
        UnityEngine.Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) {}

    public Artist(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        // The save holds the enum's integer; a non-numeric string logs and falls back to NO_ROLE.
        try {
            said_role = (Roles)int.Parse(_save.unique_data);
        }
        catch(Exception __e) {
            UnityEngine.Debug.LogError("Failed to load " + role + "! '" + _save.unique_data + "' | Error: " + __e);
            said_role = NO_ROLE;
        }
    }

    public override Roles role => Roles.ARTIST;
    public override string english_name => "Artist";
    protected override bool getEnglishNamePrefixOption()
        => false;
    public override string english_description =>
        TextHelper.whenInvestigatedIAnnounce + " a " + TextHelper.toString(Keywords.ROLE)
            + " an " + TextHelper.evilRole + " is " + TextHelper.pretending + " to be.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> __desc =
                new List<(DescriptionType, string)>();
            __desc.Add((DescriptionType.SPECIAL,
                "If there are no " + TextHelper.pretending + " " + TextHelper.evilRoles
                    + ", I will " + TextHelper.toString(Keywords.ANNOUNCE)
                    + " \"" + RoleData.loc_marker_1 + "\"."
            ));
            __desc.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + ", I "
                    + TextHelper.toString(Keywords.ANNOUNCE)
                    + " an " + TextHelper.inPlayInnocentRole + " no "
                    + TextHelper.evilRole + " is "
                    + TextHelper.pretending + " to be."
            ));
            return __desc;
        }
    }
    protected override string fillExtraDescription(string _description, DescriptionType _type) {
        switch(_type) {
            // Only SPECIAL entries carry the marker, which is replaced by the blank-canvas text
            // through the translation lookup.
            case DescriptionType.SPECIAL: return _description.Replace(RoleData.loc_marker_1, getInfoBlank());
            default: return _description;
        }
    }


    public override bool has_hover_focus => said_role != NO_ROLE;
    public override bool checkHoverFocus(
        CaseSnapshot _snap,
        UnityEngine.Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    ) {
        // Matches investigated, unarrested, unobscured roles whose shown role equals the announced
        // one.
        return _occupent.is_a && _occupent.maybe_a.value.getIsInvestigated()
            && !_occupent.maybe_a.value.getIsArrested()
            && (_occupent.maybe_a.value.getVisualRole().role == said_role)
            && !_occupent.maybe_a.value.getIsObscured();
    }

    public override bool hasInfo => true;
    public override string generateInfoString(CaseSnapshot _snap) {
        // Collects the shown role of each disguised role whose visual alignment is evil; the true
        // info picks from these.
        List<RoleData> pretending_evil_roles = CaseHelper.getRolesInPlay(_snap.board).Where(
            (KeyValuePair<int, RoleData> _r) => _r.Value.getIsDisguised() && _r.Value.getVisualAlignment() == Alignments.EVIL
        ).Select((KeyValuePair<int, RoleData> _r) => _r.Value.getVisualRole()).ToList();

        if(has_bad_info) {
            // Candidates are undisguised roles whose actual role type classifies as innocent and
            // whose role no pretender is showing.
            List<RoleData> remaining_roles = CaseHelper.getRolesInPlay(_snap.board).Where(
                (KeyValuePair<int, RoleData> _r) => CaseHelper.getClassificationFromRoleType(_r.Value.role) == RoleClassifications.INNOCENT
                    && !_r.Value.getIsDisguised() && !pretending_evil_roles.Exists(_pr => _pr.role == _r.Value.role)
            ).Select((KeyValuePair<int, RoleData> _r) => _r.Value).ToList();

            // Blank results leave said_role untouched, so an earlier announcement keeps its hover
            // focus.
            if(remaining_roles.Count == 0) {
                return getInfoBlank();
            } else {
                RoleData __random_role = remaining_roles.getRandomElementFromList(random);
                said_role = __random_role.role;
                return getInfo(__random_role);
            }
        } else {
            if(pretending_evil_roles.Count == 0) {
                return getInfoBlank();
            }

            // With several pretenders, one is drawn at random and its shown role goes into
            // said_role.
            RoleData __random_pretending_role
                = pretending_evil_roles.getRandomElementFromList(random);
            said_role = __random_pretending_role.role;
            return getInfo(__random_pretending_role);
        }
    }
    private string getInfo(RoleData _role) {
        // The role's name-prefix option is passed along with the text, matching the {#/n} choice
        // in the English template.
        return Localisation.LocalisationHelper.checkOptionIfNotAsian(
            checkTranslationWithData(
                getInfoEnglish, _role.name
            ),
            _role.getNamePrefixOption()
        );
    }
    private string getInfoBlank() {
        return checkTranslation(loc_blank_key, getInfoBlankEnglish);
    }
    private string getInfoEnglish(string _data) {
        return "I have painted a{#/n} " + _data + ".";
    }
    private string getInfoBlankEnglish() {
        return "I have painted a blank canvas.";
    }

    public override string getUniqueSaveData() {
        return ((int)said_role).ToString();
    }

    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.INNOCENT;
    }

    /// <summary>
    /// Translation key for the blank line, formed from the role followed by " [blank]".
    /// </summary>
    string loc_blank_key => role + " [blank]";
}
