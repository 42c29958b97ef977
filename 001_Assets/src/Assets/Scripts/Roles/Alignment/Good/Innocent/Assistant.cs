/*
 * Defines a good innocent role that, when investigated, announces how many roles with a visible
 * evil alignment occupy addresses above its own. True results are stored in parts, saved, and used
 * to highlight the matching roles after the case. False results pick a different count and leave
 * parts as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Assistant : RoleData
{
    /// <summary>
    /// Addresses of the evil roles counted in the last true announcement; an empty list turns the
    /// end hover off.
    /// </summary>
    List<int> parts = new List<int>();
    public Assistant(
        int _address,
        Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) {}

    public Assistant(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            parts = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch(Exception __e) {
            Debug.LogError("Loading " + role + " failed!\nData:" + _save.unique_data + "\nError:" + __e);
            parts = new List<int>();
        }
    }

    public override Roles role => Roles.ASSISTANT;
    public override string english_name => "Assistant";
    public override string english_description =>
        TextHelper.whenInvestigatedIAnnounce + " how many " + TextHelper.evilRoles + " live at an "
            + TextHelper.toString(Keywords.ADDRESS) + " that is higher than my own.";
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> __ret = new List<(DescriptionType, string)>();
            __ret.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + " I "
                + TextHelper.toString(Keywords.ANNOUNCE) + " a random number between 0 and the number of "
                + TextHelper.toString(Keywords.IN_PLAY) + " " + TextHelper.evilRoles + " that is incorrect."
            ));
            return __ret;
        }
    }

    public override bool hasInfo => true;
    public override string generateInfoString(CaseSnapshot _snap) {
        List<int> evil_addresses = _snap.address_occupents.Where(
            (KeyValuePair<int, RoleData> _r) => _r.Value.getVisualAlignment() == Alignments.EVIL
        ).Select((KeyValuePair<int, RoleData> _r) => _r.Key).ToList();

        // Strictly greater, so the Assistant's own address never counts.
        List<int> reals = evil_addresses.Where(_a => _a > address).ToList();

        if(!has_bad_info) {
            parts = reals;
            return checkTranslationWithPlural(getInfoEnglish, reals.Count);
        } else {
            // Draws 0..total evil inclusive and skips the true count with wraparound. With 3 evil
            // in total and 2 above, a draw of 2 becomes 3; with a true count of 3, a draw of 3
            // becomes (3+1)%4 = 0.
            int __spot = random.Next(0, evil_addresses.Count+1);
            if(__spot == reals.Count) {
                __spot = (__spot + 1) % (evil_addresses.Count+1);
            }
            return checkTranslationWithPlural(getInfoEnglish, __spot);
        }
    }
    private string getInfoEnglish(string _data) {
        return "I've spotted " + _data + " evil role{#/s}.";
    }

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(
        CaseSnapshot _snap,
        UnityEngine.Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    ) {
        // Before the end of the case, hover matches every role with a higher address.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() > address;
    }

    public override bool has_end_info_hover_focus => parts.Count > 0;
    public override bool checkEndInfoHoverFocus(
        CaseSnapshot _snap,
        Vector2Int _position,
        Either<RoleData, LocationData> _occupent
    ) {
        // After the case, only the addresses recorded by the last true result are matched.
        return _occupent.is_a && parts.Contains(_occupent.maybe_a.value.getAddress());
    }

    public override string getUniqueSaveData()
        => StaticHelper.toStringCommaSeperated(parts);
}
