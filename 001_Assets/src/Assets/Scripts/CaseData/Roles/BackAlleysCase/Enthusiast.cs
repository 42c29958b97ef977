using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex.Extensions.Random;
using CaseCreation;

public class Enthusiast : BackAlleyRoleData
{
    /// <summary>
    /// -1 means no neighbour has been announced yet; the save constructor also falls back to it
    /// when parsing fails.
    /// </summary>
    private int target = -1;

    public Enthusiast (int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base (_address, _board_position, _random, _true_self)
    {
    }
    public Enthusiast (Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base (_save, _info, _disguise, _random, _from_save)
    {
        // unique_data holds the plain integer written by getUniqueSaveData, so "7" restores target
        // 7; a non-numeric or null string lands in the catch.
        try
        {
            target = int.Parse(_save.unique_data);
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            target = -1;
        }
    }

    public override Roles role => Roles.ENTHUSIAST;
    public override string english_name => "Enthusiast";
    public override string english_description => TextHelper.whenInvestigatedIAnnounce + " the " + TextHelper.toString(Keywords.ADDRESS) + " of an " + TextHelper.toString(Alignments.EVIL) + " " + TextHelper.adjacentNeighbour + ". If I have no " + TextHelper.toString(Alignments.EVIL) + " " + TextHelper.adjacentNeighbour + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of a random " + TextHelper.adjacentNeighbour + " instead.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _to_return = new List<(DescriptionType, string)>();

            _to_return.Add((DescriptionType.SPECIAL, "I can only be " + TextHelper.toString(Keywords.SUSPECTED) + " if you " + TextHelper.held + " both a " + TextHelper.toString(BackAlleysItemColour.LAWFUL) + " and " + TextHelper.mischeviousItem + " at the start of the case."));

            _to_return.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of a " + TextHelper.toString(Alignments.GOOD) + " " + TextHelper.adjacentNeighbour + ". If none exist, I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of a random " + TextHelper.adjacentNeighbour + "."));

            return _to_return;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        List<AdvancedGenerationConstraint> _list = new List<AdvancedGenerationConstraint>();

        // The role's only generation constraint is positional, keyed to ADJACENT with NEVER_IGNORE
        // disguise handling.
        _list.Add(new PositionRoleGC(GCPosition.ADJACENT, DisguiseConstraintType.NEVER_IGNORE, 1, true));

        return new RoleGenerationConstraints(_list);
    }

    public override bool hasInfo => true;

    public override bool has_hover_focus => true;

    /// <summary>
    /// Only role occupants (the a side of the Either) can match; locations never highlight. It is
    /// true exactly when the hovered role's address equals the stored target.
    /// </summary>
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
        {
            return false;
        }

        return target == _occupent.maybe_a.value.getAddress();
    }

    protected override string generateBackAlleysInfoString(BackAlleysCaseSnapshot _snap)
    {
        List<RoleData> _adjacent = CaseHelper.getAdjacentRolesFromGridPos(_snap.board, board_position, case_ref.board_size);

        // Alignment is read through getVisualAlignment, so disguised neighbours count as they
        // appear. With neighbours #3 (shows evil) and #4 and #5 (show good), the honest case picks
        // #3, while the lying case picks randomly between #4 and #5.
        List<RoleData> _suitable_targets = _adjacent.Where(_r => _r.getVisualAlignment() == (has_bad_info ? Alignments.GOOD : Alignments.EVIL)).ToList();

        if (_suitable_targets.Count > 0)
        {
            target = _suitable_targets.getRandomElementFromList(random).getAddress();
            return getInfo(target);
        }

        // Fallback when no neighbour matches. target is overwritten on every call, so the latest
        // announcement is what gets saved and highlighted.
        target = _adjacent.getRandomElementFromList(random).getAddress();
        return getInfo(target);
    }

    private string getInfo (int _data)
    {
        return checkTranslationWithData(englishInfo, _data);
    }
    private string englishInfo (string _data)
    {
        return "I don't trust #" + _data;
    }

    /// <summary>
    /// Uses the same integer-text format that the save constructor parses.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return target.ToString();
    }
}
