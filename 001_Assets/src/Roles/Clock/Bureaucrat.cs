/*
 * A clock-case role that, while it is not arrested, dead or tainted, adds a fixed number of hours
 * to the case clock each time an arrest happens. It is disguised as a suspected good role and
 * keeps no state of its own, so its save string is empty and it gives no info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

public class Bureaucrat : ClockRoleData
{
    /// <summary>
    /// Hours added per arrest. The same constant appears in the description, so the text and the
    /// effect stay in step.
    /// </summary>
    const int arresting_time = 2;

    public Bureaucrat(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Bureaucrat(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {

    }

    public override Roles role { get { return Roles.BUREAUCRAT; } }
    public override string english_name { get { return "Bureaucrat"; } }
    public override string english_description
    {
        get { return string.Format(
            "{0}, {1} a {2} takes an additional {3} hours. {4}.",
            TextHelper.whileIAmAliveAndNotArrested, TextHelper.arresting, TextHelper.toString(Keywords.ROLE), arresting_time,
            TextHelper.iLieAndPretendSuspected
            );
        }
    }

    public override string credits { get { return "QuietFox (lanternmoth)"; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED); }

    public override bool hasInfo { get { return false; } }
    public override string generateInfoString(CaseSnapshot _snap) { throw new NotImplementedException(); }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // An arrested, dead or tainted Bureaucrat passes the board back untouched, skipping both
        // the extra wait and the base handler.
        if (arrested || dead || tainted) { return _board; }

        // The wait is added before the base arrest handling runs, and it does not depend on which
        // role was arrested.
        clock_case.waitTime(arresting_time);

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    public override string getUniqueSaveData()
    {
        return "";
    }
}
