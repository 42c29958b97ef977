/*
 * An investigated role's info that counts innocent-class roles in play that are tainted, and how
 * many of those have been investigated. A truthful reading stores the tainted roles' addresses in
 * parts, which drives the end-of-case highlight and the save data. A bad-info reading reports a
 * wrong total and a random investigated count, and leaves parts as it was.
 */
using GaldeRex.Maybe;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using GaldeRex;
using Localisation;

public class Physiognomist : RoleData
{
    /// <summary>
    /// Addresses of the tainted innocents found on the last truthful reading.
    /// </summary>
    List<int> parts = new List<int>();

    public Physiognomist(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public Physiognomist(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        parts = RoleHelper.tryLoadListFromUniqueData(role, _save);
    }

    public override Roles role => Roles.PHYSIOGNOMIST;

    public override string english_name => "Physiognomist";
    public override string english_description => $"{TextHelper.whenInvestigatedIAnnounce} how many {TextHelper.innocentRoles} are {TextHelper.tainted} specifying how many are {TextHelper.investigated}.";
    public override List<(DescriptionType, string)> english_extra_descriptions 
    { 
        get
        {
            List<(DescriptionType, string)> _ret = new List<(DescriptionType, string)>();
            _ret.Add((DescriptionType.LYING_OR_TAINTED, 
                $"{TextHelper.whenIAmLyingOrTainted}, I will {TextHelper.toString(Keywords.ANNOUNCE)} that a random incorrect number of {TextHelper.innocentRoles} are {TextHelper.tainted}, and that a random number of them are {TextHelper.investigated}. The second part of my statement can be true."));
            return _ret;
        }
    }

    public override bool hasInfo => true;
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Filters the innocent-class roles on the board down to those that report being tainted.
        IEnumerable<RoleData> _class = CaseHelper.getRolesInPlayOfClass(_snap.board, RoleClassifications.INNOCENT).Where(_r => _r.getIsTainted());
        List<RoleData> _cln = _class.ToList();

        int _total = _cln.Count;
        int _inv = _cln.Count(_r => _r.getIsInvestigated());

        if (has_bad_info)
        {
            // The offset is 1 or 2. It is added when it exceeds the total or a coin flip gives 1,
            // and subtracted otherwise, so the result never equals the truth. For example, a total
            // of 1 with an offset of 2 gives 3, while a total of 2 with an offset of 2 that is
            // subtracted gives 0, which means "No one is tainted".
            int _diff = random.Next(1, 3);
            int _actual_diff = _diff > _total || random.Next(0, 2) == 1 ? _total + _diff : _total - _diff;
            if (_actual_diff == 0)
                return checkTranslation(loc_no_taint_key, infoNoTaintEnglish);

            // Counts investigated roles among all occupants, not just the tainted innocents.
            int _total_inv = _snap.address_occupents.Values.Count(_r => _r.getIsInvestigated());

            // Random.Next excludes its upper bound. For example, 4 investigated roles and a wrong
            // total of 3 pick from 0 to 2. Zero investigated roles always reports 0.
            int _inv_amount = _total_inv == 0 ? 0 : random.Next(0, Mathf.Min(_total_inv, _actual_diff));
            
            return getInfo(_actual_diff, _inv_amount);
        }

        // Runs before the zero check, so a truthful reading with no tainted innocents empties
        // parts.
        parts = _cln.Select(_r => _r.getAddress()).ToList();

        if (_total == 0)
            return checkTranslation(loc_no_taint_key, infoNoTaintEnglish);

        return getInfo(_total, _inv);
    }

    string getInfo(int _total, int _inv)
    {
        int _total_c = _total;
        int _inv_c = _inv;
        // The counts are copied into locals for the English fallback. The total chooses the
        // singular or plural wording.
        return LocalisationHelper.checkPlural(checkTranslationWithReplace(() => infoEnglish(_total_c.ToString(), _inv_c.ToString()), new int[2]{_total, _inv}), _total);
    }

    string infoEnglish(string _d1, string _d2)
    {
        return $"{_d1} role{{#/s}} {{#is/are}} tainted. You've spoken to {_d2} of them.";
    }

    string infoNoTaintEnglish()
    {
        return "No one is tainted.";
    }

    /// <summary>
    /// The highlight is active only while parts holds addresses from a truthful reading or from a
    /// save.
    /// </summary>
    public override bool has_end_info_hover_focus => parts.Count > 0;

    public override bool checkEndInfoHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a && parts.Contains(_occupent.maybe_a.value.getAddress());
    }

    public override string getUniqueSaveData()
    {
        return StaticHelper.toStringCommaSeperated(parts);
    }

    string loc_no_taint_key => $"{role} [info_nt]";
}
