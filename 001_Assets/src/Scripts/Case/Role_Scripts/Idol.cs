/*
 * At round start, taints every neighbour whose visible classification is innocent and records each
 * tainted address. The list is filled by onRoundStartAction and saved as comma-separated text by
 * getUniqueSaveData. The save constructor reads it back, so after a reload the truth text, hover
 * focus and purple reveal lines still point at the same roles. The generation constraint asks for
 * an innocent in an adjacent position with a count of 1, which matches the extra description. A
 * tainted Idol does nothing, and its list stays empty.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;
using Save;
using CaseCreation;

public class Idol : RoleData
{
    /// <summary>
    /// Addresses of the roles this Idol tainted. Count 0 means no taint was recorded, and the
    /// truth, hover and reveal-line methods fall back to their base or empty behaviour.
    /// </summary>
    List<int> tainted_addresses = new List<int>();

    public Idol(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Idol(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Parses the text written by getUniqueSaveData. If parsing throws, the error is logged
            // with the raw save text and the role continues with an empty list instead of failing
            // the load.
            tainted_addresses = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (Exception _e)
        {
            Debug.LogError($"Could not load {role}!\nSave: {_save.unique_data}\nError: {_e}");
            tainted_addresses = new List<int>();
        }
    }

    public override Roles role => Roles.IDOL;

    public override string english_name => "Idol";

    protected override bool getEnglishNamePrefixOption()
    {
        return false;
    }

    public override string english_description => $"I {TextHelper.toString(Keywords.TAINT)} all {TextHelper.toString(RoleClassifications.INNOCENT)} {TextHelper.toString(Keywords.CA_NEIGHBOURS)}.\n{TextHelper.iLieAndPretendNotInPlay}.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _output = new List<(DescriptionType, string)>();
            _output.Add((DescriptionType.SPECIAL, $"I will always be {TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} to at least 1 {TextHelper.innocentRole}."));
            return _output;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS, new PositionRoleGC(RoleClassifications.INNOCENT, GCPosition.ADJACENT, DisguiseConstraintType.ALWAYS_IGNORE, 1, false, true));
    }

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override string getTruthString()
    {
        // Adds the localised tainted line and a newline only when at least one address is stored.
        // With addresses 4 and 7, that line sits above the base truth text; with none, only the
        // base text is returned.
        return (tainted_addresses.Count > 0 ? TextHelper.taintedManyLocalised(tainted_addresses) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => tainted_addresses.Count > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Only a role occupant can match. A location occupant, or a role whose address is not in
        // the list, returns false.
        return _occupent.is_a && tainted_addresses.Contains(_occupent.maybe_a.value.getAddress());
    }

    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        // Draws one purple line to each tainted address. With an empty list the base reveal lines
        // are used instead.
        if (tainted_addresses.Count > 0)
        {
            return getRevealLineToTargets(RevealLineColour.PURPLE, _snap, tainted_addresses);
        }
        else
        {
            return base.getRevealLines(_snap);
        }
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A tainted Idol loses its ability, so the board is returned unchanged and nothing is
        // recorded.
        if (tainted) return _board;

        // The THAT_SMILE quirk widens the search from adjacent to surrounding roles. Both helpers
        // work from this role's grid position and the case's board size.
        var _neighbours = case_ref.hasMarkerQuirk(CaseQuirks.THAT_SMILE) ? CaseHelper.getSurroundingRolesFromGridPos(_board, board_position, case_ref.board_size) : CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size);

        foreach (RoleData _role in _neighbours)
        {
            // Checks the visible classification, so a role that only appears innocent is tainted
            // as well.
            if (_role.getVisualClassification() == RoleClassifications.INNOCENT)
            {
                _role.setTainted(true);
                tainted_addresses.Add(_role.getAddress());
            }
        }

        return _board;
    }

    public override string getUniqueSaveData()
    {
        // Written as comma-separated addresses for the save constructor to parse.
        return tainted_addresses.toStringCommaSeperated();
    }
}
