/*
 * Announces how many lying or tainted good roles sit cardinally adjacent to the boat, and recounts
 * after each boat move. The true count comes from the snapshot board around the boat's position. A
 * lying or tainted Sailor instead picks a number, between zero and the number of adjacent roles,
 * that differs from it. Both generation constraints reference the TAINTS marker, since the true
 * count can only be above zero when some good role has bad info.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Sailor : DocksRoleData
{
    public Sailor(int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    public Sailor(Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role => Roles.SAILOR;
    public override string english_name => "Sailor";

    public override string english_description => $"I {TextHelper.toString(Keywords.ANNOUNCE)} how many {TextHelper.lyingOrTainted} {TextHelper.goodRoles} are {TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} to the {TextHelper.toString(Keywords.BOAT)}.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, TextHelper.iUpdateWhenBoatMoves));
            ret.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I {TextHelper.toString(Keywords.ANNOUNCE)} a random number that is incorrect."));
            return ret;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(
                 new List<AdvancedGenerationConstraint>()
                {
                    new InPlayRequireRoleGC(RoleGenerationMarkers.TAINTS, 1, DisguiseConstraintType.IGNORE_WHEN_LYING, true),

                    new LeadRequireGC(new List<RoleClassifications>() {RoleClassifications.MEDDLER, RoleClassifications.UNDERLING}, RoleGenerationMarkers.TAINTS, 2, true),
                });
    }

    public override bool hasInfo => true;
    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) 
    {
        var adjacent = CaseHelper.getAdjacentRolesFromGridPos(_snap.board, _snap.docks_payload.boat.position, case_ref.board_size);

        // A role counts only if it has bad info and shows a good visual alignment. Truthful good
        // roles and roles with other alignments are ignored.
        var good = adjacent.Count(_r => _r.has_bad_info && _r.getVisualAlignment() == Alignments.GOOD);

        if (has_bad_info)
        {
            // With no neighbours the true count is 0, so 1 is always a wrong answer.
            if (adjacent.Count == 0) return checkTranslationWithPlural(englishInfo, 1);
            else
            {
                // Rolls 0 to Count inclusive. On hitting the true count it steps down one, and a
                // true count of 0 turns into 1. Example: 3 neighbours with a true count of 2 and a
                // roll of 2 gives 1; a true count of 0 with a roll of 0 gives -1, then 1.
                var bad = random.Next(0, adjacent.Count + 1);

                if (bad == good)
                {
                    bad -= 1;
                    if (bad == -1) bad = 1;
                }

                return checkTranslationWithPlural(englishInfo, bad);
            }
        }
        else
        {
            return checkTranslationWithPlural(englishInfo, good);
        }

        // checkTranslationWithPlural passes the count in as _data.
        string englishInfo(string _data)
        {
            return $"I see {_data} fool{{#/s}}.";
        }
    }

    protected override Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> onBoatMoveAction(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, DocksCaseActionPayload _payload, Vector2Int _old_pos, Vector2Int _new_pos)
    {
        // Dead Sailors keep their info and leave the board untouched. Living ones clear their info
        // so it is recounted around the new boat tile.
        if (dead) return _board;

        resetInfo();

        return base.onBoatMoveAction(_board, _payload, _old_pos, _new_pos);
    }

    public override string getUniqueSaveData() => "";
}
