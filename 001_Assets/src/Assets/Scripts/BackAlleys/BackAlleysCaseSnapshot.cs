/*
 * A case snapshot that also carries health. The shared payload is read back as the back-alleys
 * payload, the case counts as lost once current health reaches zero or below, and both debug
 * printouts put a "Health: current/max" line ahead of the base class output.
 */
using System.Collections.Generic;

public class BackAlleysCaseSnapshot : CaseSnapshot
{
    public BackAlleysCaseActionPayload back_alleys_payload
    {
        get
        {
            // The `as` cast gives null when the payload is of another type, so case_lost and both
            // debug printouts need the snapshot to be built with a BackAlleysCaseActionPayload.
            return payload as BackAlleysCaseActionPayload;
        }
    }

    public BackAlleysCaseSnapshot(
        BackAlleysCaseActionPayload _payload,
        bool _case_solved,
        Dictionary<RoleClassifications, int> _classification_ratio,
        HashSet<RoleData> _suspect_list,
        HashSet<RoleData> _true_suspect_list,
        Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board) :
            base(
                _case_solved,
                _payload,
                _classification_ratio,
                _suspect_list,
                _true_suspect_list,
                _board
            )
    {
    }

    public override bool case_lost
    {
        get 
        {
            // For example, 0/5 and -2/5 both count as lost, while 1/5 does not.
            return this.back_alleys_payload.current_health <= 0;
        }
    }

    public override string debugPrint(List<CaseQuirks> _case_quirks)
    {
        return $"Health: {back_alleys_payload.current_health}/{back_alleys_payload.max_health}\n" + base.debugPrint(_case_quirks);
    }

    public override string debugPrintExtra(List<CaseQuirks> _case_quirks)
    {
        return $"Health: {back_alleys_payload.current_health}/{back_alleys_payload.max_health}\n" + base.debugPrintExtra(_case_quirks);
    }
}
