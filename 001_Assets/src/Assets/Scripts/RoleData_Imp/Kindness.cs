/*
 * Defines a good meddler role whose arrest costs double reputation. On an arrest it checks that
 * the arrested address is its own, that it is good and that it holds no bad info. If so, it writes
 * the reputation back into the clock or docks case as the payload value minus 2. It keeps no
 * state, so its unique save data is empty and both constructors only forward to the base.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;
public class Youngster : RoleData
{
    public Youngster(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Youngster(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
    }
    public override Roles role => Roles.YOUNGSTER;

    public override string english_name => "Youngster";

    public override string english_description => $"When {TextHelper.arrested} reduce your {TextHelper.toString(Keywords.REPUTATION)} by twice as much as normal.";

    public override List<(DescriptionType type, string text)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType type, string description)> list = new List<(DescriptionType type, string description)>();
            list.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} arresting me causes {TextHelper.toString(Keywords.REPUTATION)} to be lost like normal."));
            return list;
        }
    }

    public override bool hasInfo => false;

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // A lying or tainted Youngster leaves reputation to the normal arrest handling, matching
        // its extra description.
        if (has_bad_info)
            return _board;
        // The address check limits the penalty to this role's own arrest.
        if(_arrested_address == address && alignment == Alignments.GOOD)
        {
            // Each case type carries its reputation in its own payload type, so the payload and
            // the case must match; for example, a clock payload reputation of 5 is set to 3.
            if(_payload is ClockCaseActionPayload _clock_data && case_ref is ClockCase _clock_case)
            {
                // Reduce by - 1 normally, so -2 here
                _clock_case.setReputationExternally(_clock_data.reputation - 2);
            }
            else if(_payload is DocksCaseActionPayload _docks_data && case_ref is DocksCase _docks_case)
            {
                _docks_case.setReputationExternally(_docks_data.reputation - 2);
            }
            else
            {
                Debug.LogError("Youngster found in a case with no valid payload/case type");
            }

        }

        return _board;
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
