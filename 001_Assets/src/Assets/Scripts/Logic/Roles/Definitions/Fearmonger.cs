/*
 * Counts how often a clock tower location triggers and, on exactly the fifth trigger, sets the
 * clock case's reputation to zero with a localised message. The count in rings is the only saved
 * state: getUniqueSaveData writes it as decimal text and the save constructor parses it back.
 * Generation asks for a clock tower suspect location, and the generated disguise is a good role of
 * a not-in-play kind.
 */
using System.Collections.Generic;
using GaldeRex.Maybe;
using Localisation;
using Save;
using UnityEngine;

public class Fearmonger : ClockRoleData
{
    /// <summary>
    /// Clock tower triggers seen so far; it starts at zero and only the value 5 has an effect.
    /// </summary>
    private int rings = 0;
    public static int ring_gaps = 6;
    public static int total_ring_times = 5;

    public Fearmonger(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) :
        base(
            _address,
            _board_position, _random, _true_self)
    {
        rings = 0;
    }

    public Fearmonger(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        System.Func<RoleDataSave, RoleData> _from_save) : base(_save,
        _info, _disguise,
        _random, _from_save)
    {
        try
        {
            // int.Parse throws on null, empty or non-numeric text; the catch logs it and restarts
            // the count at zero so the role still loads.
            rings = int.Parse(_save.unique_data);
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Failed to load {role}!\nData: {_save.unique_data}\nError: {e}");
            rings = 0;
        }
    }

    public override Roles role => Roles.FEARMONGER;

    public override string english_name => "Fearmonger";

    public override string english_description =>
        $"The {TextHelper.toString(LocationTypes.CLOCK_TOWER)} will ring every {ring_gaps} hours instead of its standard single random ring.\n" +
        $"After the fifth ring, if I am not {TextHelper.deadOrArrested}, I will destroy your {TextHelper.toString(Keywords.REPUTATION)}.\n" +
        $"I add a {TextHelper.toString(LocationTypes.CLOCK_TOWER)} on the {TextHelper.toString(Keywords.BOARD)} when I am {TextHelper.toString(Keywords.SUSPECTED)}.\n" +
        $"{TextHelper.iLieAndPretendNotInPlay}";

    public override string credits => "SampleContributor";

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(new SuspectLocationGC(LocationTypes.CLOCK_TOWER));
    }

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onLocationTriggeredAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
        List<RoleData> _suspects, LocationData _location)
    {
        if (_location.location_type != LocationTypes.CLOCK_TOWER)
        {
            return _board;
        }

        // The count rises before the checks, so rings while tainted, dead or arrested still count.
        // Because the test is != 5, only the fifth ring fires: going from 4 to 5 with the role
        // active wipes reputation, while going from 5 to 6 returns the board unchanged.
        rings += 1;
        // Being tainted always blocks the effect. Being dead or arrested blocks it unless the case
        // carries the HAUNTED marker quirk.
        if (rings != 5 || tainted || ((dead || arrested) && !case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)))
        {
            return _board;
        }

        clock_case.setReputationExternally(0,
            checkTranslation(loc_last_ring_key, englishLastRing));
        return base.onLocationTriggeredAction(_board, _payload, _suspects, _location);
    }

    private string englishLastRing()
    {
        return $"CLOCKTOWER TOLLS FOR THE LAST TIME";
    }

    public override string getUniqueSaveData()
    {
        return rings.ToString();
    }

    private string loc_last_ring_key => $"{role} [lr]";
}
