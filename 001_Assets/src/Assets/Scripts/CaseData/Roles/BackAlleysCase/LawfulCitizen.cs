/*
 * Implements the Lawful Citizen role for the Back Alleys case. It counts the Lawful items in the
 * pouch and announces that many addresses from the snapshot's address map, taken from roles whose
 * visible classification is innocent. When has_bad_info is set, it always includes at least one
 * non-innocent address. The announced addresses are kept sorted, saved as comma-separated text,
 * reloaded by the save constructor and checked by checkHoverFocus to highlight hovered roles.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex.Extensions.Random;

public class LawfulCitizen : BackAlleyRoleData
{
    /// <summary>
    /// Addresses from the last announcement, sorted ascending after generation. The list is empty
    /// when nothing was announced or when loading failed.
    /// </summary>
    private List<int> addresses = new List<int>();

    public LawfulCitizen (int _address, Vector2Int _board_position, System.Random _random, GaldeRex.Maybe.Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public LawfulCitizen (Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // unique_data is the comma-separated list written by getUniqueSaveData, for example
            // "2,5,9".
            addresses = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (System.Exception _e)
        {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {_e}");
            addresses = new List<int>();
        }
    }

    public override Roles role => Roles.LAWFUL_CITIZEN;
    public override string english_name => "Lawful Citizen";
    public override string english_description => TextHelper.whenInvestigated + ", for each " + TextHelper.lawfulItem + " in your " + TextHelper.pockets + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of an " + TextHelper.innocentRole + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _to_return = new List<(DescriptionType, string)>();

            _to_return.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I can still " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of " + TextHelper.innocentRoles + ", but I will awlays " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of at least 1 none-" + TextHelper.innocentRole + "."));

            return _to_return;
        }
    }

    public override bool hasInfo => true;

    public override bool has_hover_focus => true;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
        {
            return false;
        }

        // A hovered role highlights when its address is anywhere in the announced list; locations
        // never do.
        return addresses.Contains(_occupent.maybe_a.value.getAddress());
    }

    protected override string generateBackAlleysInfoString(BackAlleysCaseSnapshot _snap)
    {
        // Counts only filled slots whose item colour is Lawful, so a pouch holding 2 Lawful items
        // and 1 other item gives _num 2.
        int _num = _snap.back_alleys_payload.pouch.filled_slots.Count(_s => _s.item.value.colour == BackAlleysItemColour.LAWFUL);

        Dictionary<int, RoleData> _addresses = _snap.address_occupents;

        // Innocence is judged by visual classification, so a disguise changes whether an address
        // counts as innocent.
        List<int> _innocent_addresses = _addresses.Where(_kvp => _kvp.Value.getVisualClassification() == RoleClassifications.INNOCENT).Select(_kvp => _kvp.Key).ToList();

        if (has_bad_info)
        {
            List<int> _all = _addresses.Keys.ToList();

            // First pick: one address from the roles that do not show as innocent. This is what
            // guarantees the lie contains a non-innocent address.
            addresses.Add(_all.Where(_a => !_innocent_addresses.Contains(_a)).ToList().getRandomElementFromList(random));

            if (_num > 1)
            {
                // If more addresses are needed, addresses[0] is removed from the pool and the rest
                // are drawn from all remaining addresses, innocent or not, capped at the pool
                // size. With _num 3, the first pick is made and two more are drawn from the
                // remaining addresses.
                _all.Remove(addresses[0]);

                addresses.AddRange(_all.getRandomElementsFromList(random, Mathf.Min(_num - 1, _all.Count)));
            }

            addresses.Sort();
            return getInfo(addresses);
        }

        // Honest branch: replaces the list with up to _num innocent addresses. If _num is 0 or no
        // innocents show, zero are requested, and an empty list leads getInfo to the no-info line.
        addresses = _innocent_addresses.getRandomElementsFromList(random, Mathf.Min(_num, _innocent_addresses.Count));
        addresses.Sort();
        return getInfo(addresses);
    }

    private string getInfo (List<int> _data)
    {
        if (_data.Count > 0)
        {
            // The addresses are joined with getSimpleMultiAddress and translated. checkPlural is
            // told whether exactly one address is listed, which resolves the "{#is/are}" token in
            // the English text.
            return Localisation.LocalisationHelper.checkPlural(
                checkTranslationWithReplace(() => getInfoEnglish(CaseHelper.getSimpleMultiAddress(_data)), () => CaseHelper.getSimpleMultiAddress(_data)),
                _data.Count == 1
                );
        }

        return checkTranslation(loc_no_info_key, getNoInfoEnglish);
    }

    private string getInfoEnglish (string _data)
    {
        return _data + " {#is/are} innocent.";
    }

    private string getNoInfoEnglish ()
    {
        return "I have nothing for you.";
    }

    public override string getUniqueSaveData()
    {
        return StaticHelper.toStringCommaSeperated(addresses);
    }

    /// <summary>
    /// The no-info text has its own key, formed from the role followed by " [no_info]".
    /// </summary>
    private string loc_no_info_key => $"{role} [no_info]";
}
