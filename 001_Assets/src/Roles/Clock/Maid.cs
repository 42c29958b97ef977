/*
 * A clock-case role that, when a clock tower location triggers, arms a taint that lands on the
 * next investigated role that appears innocent. The armed flag and the tainted addresses are saved
 * as a '#'-separated string, and the address list feeds the truth text and hover focus. Its
 * generation constraints carry the taint marker and a clock tower suspect-location constraint, and
 * it is disguised as a suspected good role.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Save;

public class Maid : ClockRoleData
{
    /// <summary>
    /// Addresses of roles tainted by this Maid, in order.
    /// </summary>
    List<int> targets = new List<int>();

    /// <summary>
    /// Armed by a clock tower ring and held until an innocent-looking role is investigated.
    /// Investigating other roles does not clear it.
    /// </summary>
    bool taint_next = false;

    public Maid(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Maid(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            string[] data = _save.unique_data.Split('#');

            // The save format is "t" or "f", '#', then comma-separated addresses, e.g. "t#4". A
            // bad string resets the Maid to unarmed with no targets.
            taint_next = (data[0] == "t");

            targets = StaticHelper.fromStringCommaSeperate(data[1]);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Failed to load {0}!\n{1}\nError: {2}", role, _save.unique_data, e));

            taint_next = false;
            targets = new List<int>();
        }
    }

    public override Roles role { get { return Roles.MAID; } }
    public override string english_name { get { return "Maid"; } }
    public override string english_description
    {
        get
        {
            return "When the " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " rings, I " + TextHelper.toString(Keywords.TAINT) + " the next " + TextHelper.innocent
                   + " " + TextHelper.toString(Keywords.ROLE) + " you " + TextHelper.toString(Keywords.INVESTIGATE) + ".\n"
                   + "I add a " + TextHelper.toString(LocationTypes.CLOCK_TOWER) + " on the " + TextHelper.toString(Keywords.BOARD) + " when I am "
                   + TextHelper.toString(Keywords.SUSPECTED) + ".\n" + TextHelper.iLieAndPretendSuspected;
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> retval = new List<(DescriptionType, string)>();
            retval.Add((DescriptionType.SPECIAL, "I do not " + TextHelper.toString(Keywords.TAINT) + " if I am " + TextHelper.deadOrArrested + "."));
            return retval;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS, new SuspectLocationGC(LocationTypes.CLOCK_TOWER));
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED); }

    public override bool hasInfo { get { return false; } }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onLocationTriggeredAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects, LocationData _location)
    {
        // A tower ring while the Maid is arrested, dead or tainted does not arm the taint.
        if (_location.location_type == LocationTypes.CLOCK_TOWER && !arrested && !dead && !tainted) { taint_next = true; }

        return base.onLocationTriggeredAction(_board, _payload, _suspects, _location);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        // When unarmed, dead, arrested or tainted, the Maid returns at once without calling the
        // base handler.
        if (!taint_next || dead || arrested || tainted) { return _board; }

        RoleData investigated = CaseHelper.getRolesInPlay(_board)[_investigated_address];

        // The check uses visible classification. A disguised role that looks innocent is tainted
        // too, and a real innocent shown as something else is skipped with the taint still armed.
        if (investigated.getVisualClassification() == RoleClassifications.INNOCENT)
        {
            investigated.setTainted(true);
            taint_next = false;

            // Recording the address lets the truth text and hover focus point at every role this
            // Maid tainted.
            targets.Add(investigated.getAddress());
        }
        
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    public override string getUniqueSaveData()
    {
        return (taint_next ? "t" : "f") + "#" + StaticHelper.toStringCommaSeperated(targets);
    }

    public override string getTruthString() { return (targets.Count > 0 ? TextHelper.taintedManyLocalised(targets) + "\n" : "") + base.getTruthString(); }
    public override bool has_truth_hover_focus { get { return targets.Count > 0; } }
    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && targets.Contains(_occupent.maybe_a.value.getAddress());
    }

}
