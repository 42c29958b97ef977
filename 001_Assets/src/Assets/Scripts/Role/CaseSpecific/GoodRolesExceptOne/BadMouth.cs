/*
 * Implements the Bad Mouth role. At round start it picks one random innocent in play and records
 * its address. Unless it has bad info, it also makes that role visually evil and an underling. The
 * target address, and whether the change was really applied, are its only state. They feed the
 * info string, the hover focus and the truth string. They are saved as "address,t|f" and parsed
 * back in the save constructor. A target of -1 means no innocent was found or loading failed, and
 * selects the 'arrived late' text.
 */
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BadMouth : RoleData
{
    /// <summary>
    /// True only once the target's visuals were really changed. It stays false with bad info, so
    /// the truth string makes no claim of a change.
    /// </summary>
    private bool changed_target = false;
    /// <summary>
    /// Address of the chosen innocent, or -1 when none was chosen.
    /// </summary>
    private int target = -1;
    public BadMouth(    int _address,
                        Vector2Int _board_position,
                        System.Random _random,
                        Maybe<RoleData> _true_self)
                        : base(_address,          _board_position,    _random,    _true_self) { }
    public BadMouth(    Save.RoleDataSave _save,
                        Maybe<Save.RoleInfoSave> _info,
                        Maybe<Save.RoleDataSave> _disguise,
                        System.Random _random,
                        Func<Save.RoleDataSave, RoleData> _from_save)
                        : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expects unique_data such as "4,t": the address, then "t" when the change was
            // applied. A missing second field or a non-number lands in the catch.
            string[] split = _save.unique_data.Split(',');
            target = int.Parse( split[0] );
            changed_target = split[1] == "t";
        }
        catch(Exception e)
        {
            // On any parse failure both fields fall back to the no-target state, so the role shows
            // the late text and not a wrong address.
            Debug.LogError($"Loading Failed {role}! ({_save.unique_data}) | Error: {e}");
            target = -1;
            changed_target = false;
        }
    }

    public override Roles role => Roles.BAD_MOUTH;

    public override string english_name => "Bad Mouth";
    public override string english_description => "One " + TextHelper.innocentRole + " registers as an " + TextHelper.toString(Alignments.EVIL) + 
        " " + TextHelper.toString(RoleClassifications.UNDERLING) + " to every other " + TextHelper.toString(Keywords.ROLE) +
        ". " + TextHelper.whenInvestigatedIAnnounce + " their " + TextHelper.toString(Keywords.ADDRESS) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret_val = new List<(DescriptionType, string)>();
            ret_val.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) +
                " the " + TextHelper.toString(Keywords.ADDRESS) + " of an " + TextHelper.innocentRole + " but do not change " +
                "how they register to every other " + TextHelper.toString(Keywords.ROLE) + "."));
            return ret_val;
        }
    }

    public override string credits => "Tinkerbeam";

    public override bool hasInfo => true;
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Target is -1 before round start or when no innocent was in play; the late text names no
        // one.
        if (target == -1)
            return checkTranslation(loc_info_late_key, getInfoLateEnglish);

        // Otherwise announces the target's address. With bad info this is still a real address,
        // but that role's visuals were left unchanged.
        return checkTranslationWithData(getInfoEnglish, target);
    }
    private string getInfoEnglish(string _data) => "I have badmouthed #" + _data + ".";
    private string getInfoLateEnglish() => "I arrived late. I badmouthed no one.";

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Only role occupants can match, and only the one at the target address; locations never
        // match.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == target;
    }

    public override string getTruthString()
    {
        // Without an applied change there is nothing extra to reveal, so only the base truth is
        // shown.
        if (target == -1 || !changed_target)
            return base.getTruthString();

        // Puts the claim about the changed target before the base truth text, separated by a
        // newline.
        return checkTranslationWithData(loc_default_truth_key, getTruthEnglish, target) + "\n" + base.getTruthString();
    }
    private string getTruthEnglish(string _data) => "I made #" + _data + " register as an evil underling!";

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction( Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                                                                                                         CaseActionPayload _payload,
                                                                                                         List<RoleData> _suspects)
    {
        List<RoleData> innocents = CaseHelper.getRolesInPlayOfClass(_board, RoleClassifications.INNOCENT);

        // With no innocents there is nothing to target, so the board is returned unchanged and
        // target stays -1.
        if(innocents.Count == 0)
        {
            Debug.LogError($"No innocents in play! ({role} info)");
            target = -1;
            return _board;
        }

        // The pick uses the role's own random and happens even when has_bad_info is set.
        RoleData innocent_target = innocents.getRandomElementFromList(random);
        target = innocent_target.getAddress();

        // Bad info stops here: the address will be announced, but the innocent keeps its real
        // visuals.
        if (has_bad_info)
            return _board;

        // Only the visual alignment and classification change, which is what other roles read when
        // they look at the target.
        innocent_target.setVisualAlignment(Alignments.EVIL);
        innocent_target.setVisualClassification(RoleClassifications.UNDERLING);

        changed_target = true;

        return _board;
    }

    public override string getUniqueSaveData()
    {
        // Written in the same "address,t|f" form that the save constructor splits on the comma.
        return $"{target},{ (changed_target ? "t" : "f")}";
    }

    /// <summary>
    /// Translation key for the late text. It includes the role value, so each role gets its own
    /// key.
    /// </summary>
    private string loc_info_late_key => $"{role} [late_info]";
}
