/*
 * Implements the Rebel role for the Back Alleys case; the Rebel lies when the case started with a
 * Mischevious item in the pouch. It takes an innocent not-in-play disguise. When its disguise is
 * set, it reads the payload's pouch, records whether such an item was present and, if so, switches
 * lying on. That flag is saved as "t" or "f", restored on load, and adds an explanatory line to
 * the truth string. The role gives no info of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using System.Linq;

public class Rebel : BackAlleyRoleData
{
    /// <summary>
    /// Set only in onDisguiseSet or restored from the save; it drives both setLying and the extra
    /// truth line.
    /// </summary>
    private bool had_mischevious;

    public Rebel (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base (_address, _board_position, _random, _true_self)
    {
    }

    public Rebel (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Only the exact string "t" loads as true; "f" and anything else load as false.
            had_mischevious = _save.unique_data == "t";
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            had_mischevious = false;
        }
    }

    public override Roles role => Roles.REBEL;
    public override string english_name => "Rebel";
    public override string english_description => TextHelper.ipretendNotInPlayInnocent + ". If you " + TextHelper.held + " at least 1 " + TextHelper.mischeviousItem + " when the case started, I also " + TextHelper.toString(Keywords.LIE) + ".";

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override bool hasInfo => false;

    public override string getUniqueSaveData()
    {
        if (!had_mischevious)
        {
            return "f";
        }
        return "t";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onDisguiseSet(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        if (_payload is BackAlleysCaseActionPayload _p)
        {
            // Only a Back Alleys payload carries a pouch. The flag is true if any filled slot
            // holds a Mischevious-coloured item.
            had_mischevious = _p.pouch.filled_slots.Any(_i => _i.item.value.colour == BackAlleysItemColour.MISCHEVIOUS);

            // When the flag is false, setLying is not called, so the lying state is left as it
            // was.
            if (had_mischevious)
            {
                setLying(true);
            }

            // In this branch the board is returned unchanged and the base hook is not called.
            return _board;
        }

        Debug.LogError($"Smugler is a Back Alley region unique role! Yet payload was not of the BackAlley type!");

        // Any other payload type logs an error and defers to the base hook.
        return base.onDisguiseSet(_board, _payload, _suspects);
    }

    public override string getTruthString()
    {
        return !had_mischevious ? base.getTruthString() : checkTranslation(loc_default_truth_key, englishTruth) + "\n" + base.getTruthString();
    }

    private string englishTruth()
    {
        return "You had a Mischevious Item so I lied.";
    }
}
