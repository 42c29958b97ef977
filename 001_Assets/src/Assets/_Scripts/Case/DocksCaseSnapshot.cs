using GaldeRex.Maybe;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports solved as _case_solved &amp;&amp; !_force_lost, so a forced loss is never solved.
/// case_lost also reports a loss whenever reputation is 0 or below, even if the base solved flag is
/// set. A reputation comment under two characters, including empty, is stored as no comment.
/// </summary>
public class DocksCaseSnapshot : CaseSnapshot
{
    /// <summary>
    /// Whether the case was forced to be lost.
    /// </summary>
    private bool force_lost;

    /// <summary>
    /// Null when the payload is not a Docks payload; case_lost and the debug prints dereference it.
    /// </summary>
    public DocksCaseActionPayload docks_payload => payload as DocksCaseActionPayload;

    /// <summary>
    /// Is the reputation hidden?
    /// </summary>
    public bool reputation_hidden { private set; get; }

    /// <summary>
    /// The visual rep status to use.
    /// </summary>
    public ReputationStatus visual_reputation_status { private set; get; }

    /// <summary>
    /// The comment about the reputation, if there is one.
    /// </summary>
    public Maybe<string> reputation_comment { private set; get; } = new Maybe<string>();


    /// <summary>
    /// Another snapshot override that needs the reputation status.
    /// </summary>
    public DocksCaseSnapshot(DocksCaseActionPayload _payload, bool _case_solved, Dictionary<RoleClassifications, int> _classification_ratio, HashSet<RoleData> _suspect_list,
        HashSet<RoleData> _true_suspect_list, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, ReputationStatus _visual_rep_status, CaseReputationManager _rep_manager, bool _force_lost) :
        base(_case_solved && !_force_lost, _payload, _classification_ratio, _suspect_list, _true_suspect_list, _board)
    {
        //only set the comment if there is one
        reputation_comment = _rep_manager.reputation_comment.Length < 2 ? new Maybe<string>() : _rep_manager.reputation_comment.maybe();
        reputation_hidden = _rep_manager.hidden_reputation;
        force_lost = _force_lost;

        visual_reputation_status = _visual_rep_status;
    }

    /// <summary>
    /// Reputation lost is also lost when we dont solve, this overrides that to
    /// also set it to lost when we put rep to 0.
    /// </summary>
    public override bool case_lost => force_lost || docks_payload.reputation <= 0;

    public override string debugPrint(List<CaseQuirks> _case_quirks)
    {
        return string.Format("Boat: {0} (fuel: {1})\n", docks_payload.boat.position, docks_payload.boat.fuel) +
            string.Format("Reputation: {0}\n", docks_payload.reputation) +
            "Reputation Comment: " + (reputation_comment.is_some ? reputation_comment.value : "*EMPTY*") + "\n" +
            base.debugPrint(_case_quirks);
    }

    public override string debugPrintExtra(List<CaseQuirks> _case_quirks)
    {
        return string.Format("Boat: {0} (fuel: {1})\n", docks_payload.boat.position, docks_payload.boat.fuel) +
            string.Format("Reputation: {0}\n", docks_payload.reputation) +
            "Reputation Comment: " + (reputation_comment.is_some ? reputation_comment.value : "*EMPTY*") + "\n" +
            base.debugPrintExtra(_case_quirks);
    }
}
