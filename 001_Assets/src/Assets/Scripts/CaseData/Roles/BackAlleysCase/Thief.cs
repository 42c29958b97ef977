/*
 * Implements the Thief role for the Back Alleys case. At round start, unless it is tainted, dead
 * or arrested, it takes an item from the pouch and remembers it. When the Thief itself is
 * arrested, the item goes back into the pouch once; dying does not return it. The role takes a
 * good, suspected disguise and gives no info. The stolen item and the returned flag are saved as
 * "no_item" or as t/f followed by item data, restored on load, and shown in the truth string.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;

public class Thief : BackAlleyRoleData
{
    /// <summary>
    /// Guards the return so that the item is added back into the pouch at most once.
    /// </summary>
    private bool returned_item;

    private Maybe<BackAlleysItem> stolen_item = new Maybe<BackAlleysItem>();

    public Thief (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Thief (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // "no_item" marks that nothing was stolen. Otherwise the first character is the
            // returned flag ('t' or 'f') and the rest is the item's save data, so "f" plus item
            // data means the item is still taken.
            if (_save.unique_data == "no_item")
            {
                stolen_item = new Maybe<BackAlleysItem>();
            }
            else
            {
                returned_item = _save.unique_data[0] == 't';

                stolen_item = BackAlleysItem.load(_save.unique_data.Substring(1), () => { }, random).maybe();
            }
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            // On failure only stolen_item is reset; returned_item keeps any value parsed before
            // the error.
            stolen_item = new Maybe<BackAlleysItem>();
        }
    }

    public override Roles role => Roles.THIEF;
    public override string english_name => "Thief";
    public override string english_description => "When I am " + TextHelper.toString(Keywords.IN_PLAY) + ", I " + TextHelper.toString(Keywords.STEAL) + " an " + TextHelper.toString(Keywords.ITEM) + " from you at the start of the case. When I am " + TextHelper.arrested + ", I return the " + TextHelper.toString(Keywords.ITEM) + ".\n" + TextHelper.iLieAndPretendSuspected + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _to_return = new List<(DescriptionType, string)>();

            _to_return.Add((DescriptionType.SPECIAL, "I only return the " + TextHelper.toString(Keywords.ITEM) + " when I am " + TextHelper.arrested + ". If I am " + TextHelper.killed + ", I do not return the " + TextHelper.toString(Keywords.ITEM) + " I " + TextHelper.stole + "."));
            _to_return.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", I do not " + TextHelper.toString(Keywords.STEAL) + " an " + TextHelper.toString(Keywords.ITEM) + "."));

            return _to_return;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;

    public override string getUniqueSaveData()
    {
        // Inverse of the save constructor: "no_item" when nothing is held, otherwise t/f followed
        // by the item data.
        return !stolen_item.is_some ? "no_item" : (returned_item ? "t" : "f") + stolen_item.value.toSaveData();
    }

    public override string getTruthString()
    {
        return stolen_item.is_some ? checkTranslationWithData(loc_default_truth_key, englishTruth, stolen_item.value.name) + "\n" + base.getTruthString() : base.getTruthString();
    }

    private string englishTruth (string _data)
    {
        return "I stole your " + _data + ".";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // Being tainted skips the theft, which matches the lying-or-tainted description. Each call
        // that gets past this check steals again and replaces stolen_item.
        if (tainted || dead || arrested)
        {
            return _board;
        }

        stolen_item = back_alley_case.pouch.stealItem(random);

        return _board;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Only this Thief's own arrest, with an item held that has not yet been returned, puts the
        // item back. That path returns the board without calling the base hook; every other arrest
        // goes to the base hook.
        if (_arrested_address == address && stolen_item.is_some && !returned_item)
        {
            back_alley_case.pouch.gainItem(stolen_item.value, false);

            returned_item = true;
            return _board;
        }

        return base.onArrestAction(_board, _payload, _arrested_address);
    }
}
