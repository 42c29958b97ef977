/*
 * Makes every Priest on the board lie for the whole case. canAdd and isValidForClue accept the
 * quirk only when a Priest can be in play and Unholy Land is absent. Because is_case_start_quirk
 * is true, onCaseStart sets lying on each Priest in play and returns the same board it was given.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;
using Quirks;

/// <summary>
/// The Priest, the one the town trusts, lies. Unholy Land already turns the Priest, so the two never meet.
/// </summary>
public class BreachOfTrust : CaseQuirkData
{
    public override CaseQuirks quirk_type => CaseQuirks.BREACH_OF_TRUST;
    protected override string english_name => "Breach of Trust";
    protected override string english_description => $"The {TextHelper.toString(Roles.PRIEST)} will {TextHelper.toString(Keywords.LIE)}.";

    public override bool isCompatible(CaseType _case_type) => _case_type == CaseType.CLOCK;

    /// <summary>
    /// base.canAdd runs last, so its own checks are reached only when a Priest is available and
    /// Unholy Land is not in play.
    /// </summary>
    public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type)
        => _available_roles.Contains(Roles.PRIEST) && !_in_play_quirks.Contains(CaseQuirks.UNHOLY_LAND) && base.canAdd(_available_roles, _in_play_quirks, _case_type);

    public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced)
        => canRoleAppearInPlay(Roles.PRIEST, _unforced, _forced) && !_quirks.Contains(CaseQuirks.UNHOLY_LAND);

    public override bool is_case_start_quirk => true;

    public override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, System.Random _rng)
    {
        // With no Priest in play the loop does nothing and the board comes back unchanged.
        foreach (RoleData _priest in _board.getRolesInPlay().Values.Where(_r => _r.role == Roles.PRIEST))
        {
            _priest.setLying(true);
        }
        return _board;
    }
}
