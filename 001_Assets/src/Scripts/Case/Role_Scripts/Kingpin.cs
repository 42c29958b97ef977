/*
 * An evil traitor role that, at round start, picks one innocent-looking surrounding neighbour to
 * taint and one to turn evil. Each pick is an independent draw from the same candidate list, so
 * both can land on the same role. The two addresses start at -1, meaning no choice was made. They
 * are saved as "tainted,evil" and parsed back in that order. getTruthString and getRevealLines
 * read the pair: the truth line appears only when both are set, and the line colours depend on
 * whether the picks match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using Save;
using UnityEngine;
using CaseCreation;

public class Kingpin : RoleData
{
    /// <summary>
    /// -1 while nothing is tainted; otherwise the address chosen in onRoundStartAction.
    /// </summary>
    int tainted_address = -1;
    /// <summary>
    /// -1 while no role has been made evil; otherwise the chosen address.
    /// </summary>
    int evil_address = -1;

    public Kingpin(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base (_address, _board_position, _random, _true_self)
    {
    }

    public Kingpin(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Expects two comma-separated integers, tainted first and evil second. For example, "5,9"
        // restores tainted 5 and evil 9, and "-1,-1" restores the unset state.
        string[] _data = _save.unique_data.Split(',');

        tainted_address = int.Parse(_data[0]);
        evil_address = int.Parse(_data[1]);
    }

    public override Roles role => Roles.KINGPIN;

    public override string english_name => "Kingpin";

    public override string english_description => $"One {TextHelper.toString(RoleClassifications.INNOCENT)} {TextHelper.surroundingNeighbour} becomes {TextHelper.toString(Alignments.EVIL)}.\nOne {TextHelper.toString(RoleClassifications.INNOCENT)} {TextHelper.surroundingNeighbour} becomes {TextHelper.tainted}.\n{TextHelper.iLieAndPretendNotInPlay}.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _output = new List<(DescriptionType, string)>();
            _output.Add((DescriptionType.SPECIAL, $"The {TextHelper.innocent} I make {TextHelper.toString(Alignments.EVIL)} and the {TextHelper.innocent} I {TextHelper.toString(Keywords.TAINT)} can be same {TextHelper.toString(Keywords.ROLE)}."));
            return _output;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS, new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.SURROUNDING, DisguiseConstraintType.ALWAYS_IGNORE, 1, false, true));
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        if (tainted_address != -1 && evil_address != -1)
        {
            // Looks up the translation by the default truth key with both addresses substituted.
            // The English fallback builds the same sentence from the two numbers.
            return checkTranslationWithReplace(loc_default_truth_key, () => getTruthEnglish(tainted_address.ToString(), evil_address.ToString()), tainted_address, evil_address) + "\n" + base.getTruthString();
        }
        else
        {
            return base.getTruthString();
        }
    }
    string getTruthEnglish(string _data, string _data_2)
    {
        return $"I tainted #{_data} and made #{_data_2} evil.";
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        // Equal addresses mean either no action (both -1) or one role that was both tainted and
        // made evil. That one role gets a single black line instead of separate red and purple
        // lines.
        if (evil_address == tainted_address)
        {
            if (evil_address == -1)
            {
                return base.getRevealLines(_snap);
            }
            else
            {
                return getRevealLineToTarget(evil_address, RevealLineColour.BLACK, _snap);
            }
        }
        else
        {
            List<RevealLineSettings> _output = new List<RevealLineSettings>();

            // When the addresses differ, the evil role gets a red line and the tainted role a
            // purple one. Each line is added only if its address is set.
            if (evil_address != -1)
            {
                _output.AddRange(getRevealLineToTarget(evil_address, RevealLineColour.RED, _snap));
            }
            
            if (tainted_address != -1)
            {
                _output.AddRange(getRevealLineToTarget(tainted_address, RevealLineColour.PURPLE, _snap));
            }

            return _output;
        }
    }

    /// <summary>
    /// Starts evil with the traitor classification, through the base class's starting hooks.
    /// </summary>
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
        // A tainted Kingpin leaves the board and both addresses untouched.
        if (tainted) return _board;

        // Uses surrounding neighbours filtered on visible classification, so a role that only
        // looks innocent can be chosen.
        List<RoleData> _candidates = CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size).Where(_e => _e.getVisualClassification() == RoleClassifications.INNOCENT).ToList();

        // With no candidates, both addresses stay -1, so the truth text and reveal lines fall back
        // to the base behaviour.
        if (_candidates.Count > 0)
        {
            RoleData _random = _candidates.getRandomElementFromList(random);
            _random.setTainted(true);
            tainted_address = _random.getAddress();

            // A second independent draw from the same list. With a single candidate, say role 12,
            // both addresses become 12 and the reveal line is black.
            RoleData _random_2 = _candidates.getRandomElementFromList(random);
            _random_2.setAlignment(Alignments.EVIL);
            evil_address = _random_2.getAddress();
        }

        return _board;
    }

    public override string getUniqueSaveData()
    {
        // Saved in the "tainted,evil" order that the save constructor splits on the comma.
        return $"{tainted_address},{evil_address}";
    }
}
