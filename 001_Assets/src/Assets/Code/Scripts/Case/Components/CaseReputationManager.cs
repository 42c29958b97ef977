/*
 * Tracks a case's reputation and its headline text. Every change through reputation is capped at
 * max_reputation, then passed as a delta to the on_reputation_change callback, which decides how
 * much actually applies. after_change runs only when something changed. onArrest takes reputation
 * when a good role is arrested, and calculateVisualReputationStatus lets roles and their disguises
 * rewrite the visual status. The level-editor and lead setters write the value directly, skipping
 * the cap and both callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraleRo;
using Leads;
using LevelEditor;
using Localisation;
using UnityEngine;


public class CaseReputationManager : IAmLocalised
{
    protected int _inner_rep;

    public int reputation
    {
        get => _inner_rep;
        set
        {
            if (value > max_reputation)
                value = max_reputation; // case at max reputation, works for DRM (reputation manager still knows what the "true" reputation is
            // Example: at 5, setting 9 is capped to 6 and a delta of 1 is offered; if the callback
            // returns 0, nothing changes and after_change is not called. There is no lower cap.
            var change = on_reputation_change(value - _inner_rep);
            _inner_rep += change;
            if (change != 0)
                after_change(_inner_rep);
        }
    }

    Func<int, int> on_reputation_change;
    Action<int> after_change;
    public bool hidden_reputation { get; private set; }
    public string reputation_comment = "";

    public CaseReputationManager(int _reputation, Func<int, int> _on_rep_change, Action<int> _after_change)
    {
        _inner_rep = _reputation;
        on_reputation_change = _on_rep_change;
        after_change = _after_change;
    }

    public void onArrest(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board,
        RoleData _arrested_role, List<RoleData> _ordered_roles_for_event_calls)
    {
        // Does nothing unless the role is actually arrested.
        if (!_arrested_role.getIsArrested()) return;

        if (_arrested_role.getTrueAlignment() == Alignments.GOOD)
        {
            // The loss is 1 if a living, investigated, unarrested S_LAWYER is in play, and 2
            // otherwise.
            int additional_losses = CaseHelper.getRolesInPlay(_board).Values.Any(_e =>
                _e.role == Roles.S_LAWYER && _e.getIsInvestigated() && !_e.getIsDead() && !_e.getIsArrested())
                ? 1
                : 2;
            reputation -= additional_losses;
            reputation_comment = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_arrests_key,
                englishDetectiveArrests, TextHelper.toStringPlain(_arrested_role.reveal_as).ToUpper(), true);
        }
    }

    public void setReputationExternally(int _new_rep, string _headline = "")
    {
        reputation = _new_rep;
        // An empty headline keeps the previous comment.
        if (_headline != "") reputation_comment = _headline;
    }

    public void addReputation(int _add)
    {
        reputation += _add;
    }

    /// <summary>
    /// Static, so this cap is shared by every manager.
    /// </summary>
    public static int max_reputation = 6;

    public void hideReputation(string _headline = "")
    {
        hidden_reputation = true;
        reputation_comment = _headline;
    }

    public void unhideReputation()
    {
        hidden_reputation = false;
        reputation_comment = "";
    }

    public ReputationStatus calculateVisualReputationStatus(
        Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        // Starts from the status for the true value; then each role in event order, and the role
        // it is disguised as, may replace it in turn, so later roles see earlier changes.
        var final_rep = RoleHelper.getTrueReputationStatus(reputation);
        var ordered = CaseHelper.getOrderdRolesForEventCalls(_board);
        foreach (var data in ordered)
        {
            if (data as IChangeReputationStatus is IChangeReputationStatus irc_role)
                final_rep = irc_role.checkVisualReputation(_board, reputation, final_rep);
            if (data.getIsDisguised())
            {
                if (data.getDisguise().value as IChangeReputationStatus is IChangeReputationStatus irc_role_disguised)
                    final_rep = irc_role_disguised.checkVisualReputation(_board, reputation, final_rep);
            }
        }

        return final_rep;
    }

    string englishDetectiveArrests(string _data) => $"DETECTIVE ARRESTS {_data}!";

    public void setReputationFromLevelEditor(LevelEditorManager _manager, int _rep)
    {
        if (_manager == null) return;
        // Writes the field directly, without the cap or callbacks, and only when a manager is
        // given.
        _inner_rep = _rep;
    }

    public void setReputationFromCBCLead(CaseToCaseLead _cbc_lead, int _rep)
    {
        if (_cbc_lead == null) return;
        _inner_rep = _rep;
    }

    AssetKey localisation_asset => LocalisationHelper.general_case_asset;

    // contexts for reputation loss / gain
    string loc_arrests_key => "Newspaper [arrest]";
}
