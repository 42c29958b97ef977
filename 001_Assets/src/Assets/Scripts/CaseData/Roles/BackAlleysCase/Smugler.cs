using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;
using System.Linq;

public class Smugler : BackAlleyRoleData
{
    /// <summary>
    /// -1 means nobody has been tainted, which is also the fallback when loading fails.
    /// </summary>
    private int tainted_target = -1;

    public Smugler (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Smugler (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // unique_data is the integer text written by getUniqueSaveData, for example "-1" or
            // "12".
            tainted_target = int.Parse(_save.unique_data);
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            tainted_target = -1;
        }
    }

    public override Roles role => Roles.SMUGLER;
    public override string english_name => "Smugler";
    public override string english_description => "I " + TextHelper.toString(Keywords.TAINT) + " the furthest " + TextHelper.innocentRole + " from me. " + TextHelper.iLieAndPretendSuspected + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _to_return = new List<(DescriptionType, string)>();

            _to_return.Add((DescriptionType.SPECIAL, "I can only be " + TextHelper.toString(Keywords.SUSPECTED) + " if you " + TextHelper.held + " both a " + TextHelper.toString(BackAlleysItemColour.ILLEGAL) + " and " + TextHelper.toString(BackAlleysItemColour.BLACKMARKET) + " " + TextHelper.toString(Keywords.ITEM) + " when you started the case."));

            return _to_return;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    public override string getUniqueSaveData()
    {
        return tainted_target.ToString();
    }

    public override string getTruthString()
    {
        // The taint line is added only when a real target was recorded; otherwise only the base
        // truth is returned.
        return tainted_target != -1 ? checkTranslationWithData(loc_default_truth_key, englishTruth, tainted_target) + "\n" + base.getTruthString() : base.getTruthString();
    }

    private string englishTruth (string _data)
    {
        return "I tainted #" + _data + ".";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // A Smugler that is tainted, dead or arrested does nothing this round and leaves
        // tainted_target unchanged.
        if (tainted || dead || arrested)
        {
            return _board;
        }

        // The fold carries (best distance so far, roles at that distance), seeded with (0, empty).
        // A larger distance starts a new list, an equal distance appends, and a smaller distance
        // is ignored. Innocents at distances 2, 4 and 4 therefore end as (4, [second, third]).
        List<RoleData> _candidates = CaseHelper.getRolesInPlayOfClass(_board, new RoleClassifications[] { RoleClassifications.INNOCENT }).Aggregate((0, new List<RoleData>()), (_a, _r) =>
        {
            int _dist = CaseHelper.cardinalDistance(_r.getBoardPosition(), board_position);

            if (_dist > _a.Item1)
            {
                return (_dist, new List<RoleData> { _r });
            }

            if (_dist == _a.Item1)
            {
                return (_dist, _a.Item2.add(_r, 1));
            }

            return _a;
        }).Item2;

        // Ties between equally distant roles are broken with this role's random.
        RoleData _target = _candidates.getRandomElementFromList(random);

        _target.setTainted(true);

        // Each round start that reaches this point overwrites the recorded address with the newest
        // target.
        tainted_target = _target.getAddress();

        return _board;
    }
}
