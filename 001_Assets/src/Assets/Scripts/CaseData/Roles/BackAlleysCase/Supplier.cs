/*
 * Implements the Supplier role for the Back Alleys case, which has a self-targeted ability. Using
 * the ability adds an item of a random type to the pouch, or, when has_bad_info is set, steals an
 * item from the pouch instead. If the Supplier is later arrested, a stolen item goes back into the
 * pouch once. The state is packed into one save string ("f", "s" plus t/f plus item data, or "g"
 * plus the type number) that the save constructor unpacks, and it also drives the truth line.
 * Generation marks the role as self-confirming and as having an ability.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Collections;

public class Supplier : BackAlleyRoleData, IHaveRoleAbility, IHaveAbility
{
    /// <summary>
    /// Set once the stolen item has been returned, so a later arrest event does not add it to the
    /// pouch a second time.
    /// </summary>
    private bool returned_stolen_item;

    /// <summary>
    /// The save and truth methods check stolen_item before item_given, so it takes precedence if
    /// both hold values.
    /// </summary>
    private GaldeRex.Maybe.Maybe<BackAlleysItem> stolen_item = new GaldeRex.Maybe.Maybe<BackAlleysItem>();
    private GaldeRex.Maybe.Maybe<BackAlleysItemType> item_given = new GaldeRex.Maybe.Maybe<BackAlleysItemType>();

    public Supplier (int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Supplier (Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Format examples: "f" means nothing happened; "sf" or "st" followed by item data
            // means an item was stolen, with t meaning it was returned; "g3" means the item type
            // with integer value 3 was given. Any other first character leaves the field defaults
            // in place, and an empty string throws into the catch.
            if (_save.unique_data == "f")
            {
                stolen_item = new GaldeRex.Maybe.Maybe<BackAlleysItem>();
                item_given = new GaldeRex.Maybe.Maybe<BackAlleysItemType>();
            }
            else
            {
                switch (_save.unique_data[0])
                {
                    case 's':
                        {
                            item_given = new GaldeRex.Maybe.Maybe<BackAlleysItemType>();
                            returned_stolen_item = _save.unique_data[1] == 't';
                            // The item data starts after the two-character "s?" prefix.
                            stolen_item = BackAlleysItem.load(_save.unique_data.Substring(2), () => { }, random).maybe();
                            return;
                        }
                    case 'g':
                        {
                            // The type is parsed from the digits after "g" and cast to the enum.
                            item_given = ((BackAlleysItemType)(int.Parse(_save.unique_data.Substring(1)))).maybe();
                            stolen_item = new GaldeRex.Maybe.Maybe<BackAlleysItem>();
                            return;
                        }
                }
            }
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            stolen_item = new GaldeRex.Maybe.Maybe<BackAlleysItem>();
            item_given = new GaldeRex.Maybe.Maybe<BackAlleysItemType>();
        }
    }

    public override Roles role => Roles.SUPPLIER;
    public override string english_name => "Supplier";
    public override string english_description => TextHelper.toStringCap(Keywords.ABILITY) + ": I give you a random " + TextHelper.toString(Keywords.ITEM) + ". " + TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.STEAL) + " a random " + TextHelper.toString(Keywords.ITEM) + " instead.";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _to_return = new List<(DescriptionType, string)>();

            _to_return.Add((DescriptionType.SPECIAL, TextHelper.iAmSelfConfirm));

            return _to_return;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        HashSet<RoleGenerationMarkers> _set = new HashSet<RoleGenerationMarkers>();

        _set.Add(RoleGenerationMarkers.SELF_CONFIRM);
        _set.Add(RoleGenerationMarkers.HAS_ABILITY);

        return new RoleGenerationConstraints(_set);
    }

    public override bool hasInfo => false;

    public bool abilityExhausted => ability_exhausted;

    public int numberTargets => 1;

    public bool allowSelfTarget => true;

    /// <summary>
    /// Together with numberTargets 1 and allowSelfTarget, this makes the Supplier's own address the
    /// only valid target.
    /// </summary>
    public bool validateTarget(RoleData _roll_candidate)
    {
        return _roll_candidate.getAddress() == address;
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_reselectToConfirmLocalised;
    }

    protected override Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        // This hook runs for every ability use, so it reacts only when the Supplier is the user.
        if (_ability_user_address != address)
        {
            return _board;
        }

        if (has_bad_info)
        {
            // A lying or tainted Supplier steals. The Maybe returned by stealItem is stored as-is,
            // and item_given stays empty.
            stolen_item = back_alley_case.pouch.stealItem(random);

            return _board;
        }

        Debug.Log("Probably want to change how I choose the item to give...");
        // The given type is drawn at random from the list that addAll fills, and it is stored
        // before being added to the pouch.
        item_given = new List<BackAlleysItemType>().addAll().getRandomElementFromList(random).maybe();

        back_alley_case.pouch.gainItem(item_given.value, random, false);

        return _board;
    }

    protected override Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Nothing happens, and the base hook is skipped, when another role is arrested, when
        // nothing was stolen, or when the item has already been returned.
        if (_arrested_address != address || !stolen_item.is_some || returned_stolen_item)
        {
            return _board;
        }

        back_alley_case.pouch.gainItem(stolen_item.value, false);

        returned_stolen_item = true;

        // Only after the item has been returned does the arrest also run the base hook.
        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    public override string getTruthString()
    {
        // The stolen line wins, then the given line, then no extra line, and the base truth always
        // follows. For the given case, a fresh item is created from the stored type only to obtain
        // its display name.
        return (stolen_item.is_some ? checkTranslationWithData(loc_stolen_truth, englishTruthStolen, stolen_item.value.name) + "\n" : item_given.is_some ? checkTranslationWithData(loc_default_truth_key, englishTruthGave, BackAlleysHelper.createItem(item_given.value, random).name) + "\n" : "") + base.getTruthString();
    }

    private string englishTruthGave (string _data)
    {
        return "I gave you a " + _data + "!";
    }
    private string englishTruthStolen (string _data)
    {
        return "I stole your " + _data + "!";
    }

    public override string getUniqueSaveData()
    {
        // Inverse of the save constructor; for example, a stolen item that has been returned saves
        // as "st" followed by that item's save data.
        return stolen_item.is_some ? (returned_stolen_item ? "st" : "sf") + stolen_item.value.toSaveData() : item_given.is_some ? $"g{(int)item_given.value}" : "f";
    }

    private string loc_stolen_truth => $"{role} [t_stolen]";
}
