/*
 * Skeptic names one random role address and its alignment when investigated, or refuses when the
 * player's visible reputation is judged too low. generateInfoString reads the reputation from a
 * clock or docks snapshot and hands it to generateInfo. generateInfo consults shouldGossip, picks
 * the target and builds the text. The chosen target is kept in a field that drives hover focus and
 * is written as the unique save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using static GaldeRex.Extensions.Random.RandomExtensions;

public class Skeptic : RoleData
{
    /// <summary>
    /// This stays -1 until a target is picked, and it keeps its last value when a later call
    /// refuses to give info.
    /// </summary>
    private int target = -1;

    public Skeptic(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Skeptic(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Unique data is the target address as written by getUniqueSaveData, including -1 when no
        // target was ever picked.
        target = int.Parse(_save.unique_data);
    }

    #region base overrides
    public override Roles role => Roles.SKEPTIC;

    public override string english_name => "Skeptic";
    public override string english_description => $"{TextHelper.whenInvestigated}, I {TextHelper.toString(Keywords.ANNOUNCE)} one {TextHelper.toString(Keywords.ADDRESS)} and its {TextHelper.toString(Keywords.ALIGNMENT)}." +
        $"\nIf your {TextHelper.toString(Keywords.REPUTATION_STATUS)} is {TextHelper.toString(ReputationStatus.POOR)}, I lose faith in you.";

    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>()
    {
        (DescriptionType.SPECIAL, $"I cannot {TextHelper.toString(Keywords.TARGET)} myself with my information."),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + $", regardless of your {TextHelper.toString(Keywords.REPUTATION)}, I {TextHelper.toString(Keywords.ANNOUNCE)} one {TextHelper.toString(Keywords.ADDRESS)} and the" +
        $" opposite of its actual {TextHelper.toString(Keywords.ALIGNMENT)}.")
    };

    public override bool hasInfo => true;

    public override bool has_hover_focus => target != -1;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        return _occupent.maybe_a.value.getAddress() == target;
    }

    private bool shouldGossip(ReputationStatus _rep)
    {
        // With the PARANOIA quirk, only an EXCEPTIONAL reputation earns info; otherwise any
        // reputation except POOR does. A lying or tainted Skeptic always gives info, whatever the
        // reputation.
        return case_ref.hasMarkerQuirk(CaseQuirks.PARANOIA) ? _rep == ReputationStatus.EXCEPTIONAL || has_bad_info : _rep != ReputationStatus.POOR || has_bad_info;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Only these two snapshot types supply visual_reputation_status. Any other type logs an
        // error and yields an empty info string.
        if (_snap is ClockCaseSnapshot)
        {
            var _clock = (ClockCaseSnapshot)_snap;
            return generateInfo(_clock, _clock.visual_reputation_status);
        }
        else if (_snap is DocksCaseSnapshot) // just for testing purposes
        {
            var _docks = (DocksCaseSnapshot)_snap;
            return generateInfo(_docks, _docks.visual_reputation_status);
        }

        Debug.LogError($"No generate info string function set up for snapshot of type {_snap.GetType()}!");
        return "";
    }

    protected string generateInfo(CaseSnapshot _snap, ReputationStatus _rep_status)
    {
        if (shouldGossip(_rep_status))
        {
            // Candidates are every in-play address except the Skeptic's own and -1, so it never
            // targets itself. The roles-in-play dictionary is keyed by address, which the lookups
            // below rely on.
            target = CaseHelper.getRolesInPlay(_snap.board).Keys.Where(_e => _e != address && _e != -1).ToList().getRandomElementFromList(random);

            if (has_bad_info)
            {
                // Bad info reports the opposite: a role showing EVIL is announced as GOOD, and any
                // other visible alignment is announced as EVIL.
                return getInfo(target, CaseHelper.getRolesInPlay(_snap.board)[target].getVisualAlignment() == Alignments.EVIL ? Alignments.GOOD : Alignments.EVIL);
            }

            return getInfo(target, CaseHelper.getRolesInPlay(_snap.board)[target].getVisualAlignment());
        }
        else
        {
            return getNoInfo();
        }
    }

    private string getInfo(int _target, Alignments _alignment)
    {
        // The address and capitalised alignment are supplied both to the English builder and as
        // separate replacement values for a translated string. Target 5 gives "#5 is " followed by
        // the alignment name.
        return checkTranslationWithReplace(() => getInfoEnglish(_target.ToString(), _alignment.toStringPlainCap()),
            () => _target.ToString(), () => _alignment.toStringPlainCap());
    }

    private string getInfoEnglish(string _data_1, string _data_2)
    {
        return $"#{_data_1} is {_data_2}";
    }
    private string getNoInfo()
    {
        return checkTranslation(loc_no_info_key, getNoInfoEnglish);
    }

    private string getNoInfoEnglish()
    {
        return $"Sorry, you can't be trusted.";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    public override string getUniqueSaveData()
    {
        return target.ToString();
    }
    #endregion

    /// <summary>
    /// Key for the translated refusal line, built from the role so each role's entries stay
    /// distinct.
    /// </summary>
    private string loc_no_info_key => $"{role} [no_info]";
}
