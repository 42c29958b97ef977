/*
 * An evil traitor role that, at round start, sets every in-play role whose visible classification
 * is meddler to evil. It keeps no state, so its save data is empty. The truth text, hover focus
 * and reveal lines find meddlers again from the classification visible at that moment. Generation
 * asks for meddlers in play through a classification ratio constraint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;
using Save;

public class Recruiter : RoleData
{
    public Recruiter(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Recruiter(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }

    public override Roles role => Roles.RECRUITER;

    public override string english_name => "Recruiter";

    public override string english_description => $"I make all {TextHelper.meddlerRoles} {TextHelper.toString(Alignments.EVIL)}.\n{TextHelper.iLieAndPretendNotInPlay}.";

    public override string credits => "Quillfeather";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // A ratio constraint on the meddler classification with value 1. Disguises are ignored.
        return new RoleGenerationConstraints(new InPlayClassificationRatioGC(RoleClassifications.MEDDLER, 1, DisguiseConstraintType.ALWAYS_IGNORE));
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        // Localised text by the default truth key, with getTruthEnglish as the English fallback,
        // followed by the base truth on the next line.
        return checkTranslation(loc_default_truth_key, getTruthEnglish) + "\n" + base.getTruthString();
    }
    string getTruthEnglish()
    {
        return $"I made all meddlers evil.";
    }

    /// <summary>
    /// Always true, because hover matches are decided by classification at hover time rather than
    /// from a stored list.
    /// </summary>
    public override bool has_truth_hover_focus => true;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && _occupent.maybe_a.value.getVisualClassification() == RoleClassifications.MEDDLER;
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        // Scans the snapshot's address-to-role map. With no meddler the base lines are used;
        // otherwise one red line goes to each meddler address.
        List<KeyValuePair<int, RoleData>> _meddlers = _snap.address_occupents.Where(_kvp => _kvp.Value.getVisualClassification() == RoleClassifications.MEDDLER).ToList();
        if (_meddlers.Count == 0)
        {
            return base.getRevealLines(_snap);
        }
        else
        {
            return getRevealLineToTargets(RevealLineColour.RED, _snap, _meddlers.Select(_m => _m.Key).ToList());
        }
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.EVIL;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.TRAITOR;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A tainted Recruiter changes no alignments.
        if (tainted) return _board;

        // getRolesInPlay is keyed by address. ToList fixes the filtered set before ForEach changes
        // alignments.
        CaseHelper.getRolesInPlay(_board).Values.Where(_r => _r.getVisualClassification() == RoleClassifications.MEDDLER).ToList().ForEach(_r => _r.setAlignment(Alignments.EVIL));

        return _board;
    }

    public override string getUniqueSaveData()
    {
        // Nothing to persist, because the targets are recomputed from classifications.
        return "";
    }
}
