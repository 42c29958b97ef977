/*
 * Implements the Weatherman role, which announces three addresses based on the visible
 * classifications of roles in play, leaving itself out. With good info it picks one innocent, one
 * underling or traitor, and one meddler. It turns to its true self when one of these groups is
 * empty, and uses -1 when no meddler is found. With bad info all three come from innocents and
 * meddlers. The addresses are sorted, then stored for hover highlighting and saving. A leading -1
 * switches to the 'no meddler' text.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;

public class Weatherman : RoleData
{
    /// <summary>
    /// The three announced addresses, in ascending order once generated; -1 marks an empty slot.
    /// </summary>
    private int[] addresses_said = new int[3] { -1, -1, -1 };

    public Weatherman(  int _address,
                        Vector2Int _board_position,
                        System.Random _random,
                        Maybe<RoleData> _true_self)
                        : base(_address,          _board_position,    _random,    _true_self) { }
    public Weatherman(  Save.RoleDataSave _save,
                        Maybe<Save.RoleInfoSave> _info,
                        Maybe<Save.RoleDataSave> _disguise,
                        System.Random _random,
                        Func<Save.RoleDataSave, RoleData> _from_save)
                        : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            // Expects unique_data such as "2,5,7". Fewer than three numbers, or text that is not a
            // number, falls to the catch, which resets all three to -1.
            string[] split = _save.unique_data.Split(',');
            addresses_said = new int[]  {   int.Parse(split[0]),
                                            int.Parse(split[1]),
                                            int.Parse(split[2]) };
        }
        catch(Exception e)
        {
            Debug.LogError($"Failed to load {role}! '{_save.unique_data}' | Error: {e}");
            addresses_said = new int[3] { -1, -1, -1 };
        }
    }


    public override Roles role => Roles.WEATHERMAN;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        List<AdvancedGenerationConstraint> constraints = new List<AdvancedGenerationConstraint>();
        // Both constraints concern the MEDDLER classification with a count of 1. This one uses
        // NEVER_IGNORE, and the next one uses IGNORE_WHEN_LYING.
        constraints.Add(new VisualClassificationRatioGC(RoleClassifications.MEDDLER, 1, DisguiseConstraintType.NEVER_IGNORE));
        constraints.Add(new InPlayRequireRoleGC(RoleClassifications.MEDDLER, 1, false, DisguiseConstraintType.IGNORE_WHEN_LYING, true));
        return new RoleGenerationConstraints(constraints);
    }

    public override string english_name => "Weatherman";
    public override string english_description => TextHelper.whenInvestigated + 
    ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " three " + TextHelper.addresses + ".\n" +
    "One " + TextHelper.toString(Keywords.ADDRESS) + " leads to an " + TextHelper.toString(RoleClassifications.INNOCENT) +
    ", one leads to a " + TextHelper.toString(RoleClassifications.MEDDLER) +
    ", and one leads to an " + TextHelper.toString(RoleClassifications.UNDERLING) + " or " + TextHelper.toString(RoleClassifications.TRAITOR) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret_val = new List<(DescriptionType, string)>();
            ret_val.Add((DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + 
            " three " + TextHelper.addresses + ", all " + TextHelper.addresses + " are either " + TextHelper.innocent + " or " + TextHelper.meddlerRoles + "."));
            return ret_val;
        }
    }

    public override bool hasInfo => true;
    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        // Highlights any role whose address is one of the three announced.
        return addresses_said.Contains(_occupent.maybe_a.value.getAddress());
    }
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Each list draws from the current board and leaves out this role's own address, so these
        // lists never name the Weatherman itself.
        List<RoleData> good_addresses = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_e => _e.getVisualClassification() == RoleClassifications.INNOCENT && _e.getAddress() != address).ToList();
        List<RoleData> meddler_addresses = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_e => _e.getVisualClassification() == RoleClassifications.MEDDLER && _e.getAddress() != address).ToList();
        List<RoleData> evil_addresses = CaseHelper.getRolesInPlay(_snap.board).Values.Where(_e => _e.getVisualClassification().equalToAny(RoleClassifications.UNDERLING, RoleClassifications.TRAITOR) && _e.getAddress() != address).ToList();

        List<int> new_addresses = new List<int>();

        if(has_bad_info)
        {
            // Bad info merges the meddlers into the innocent list, so all three picks are
            // non-evil.
            good_addresses.AddRange(meddler_addresses);
            good_addresses.shuffle(random);

            // With fewer than three candidates, the role adds itself if it shows as innocent or
            // meddler, then fills any remaining slots with -1.
            if(good_addresses.Count < 3)
            {
                // Add myself to the list if there are too few candidates
                if (getVisualClassification().equalToAny(RoleClassifications.INNOCENT, RoleClassifications.MEDDLER))
                    good_addresses.Add(is_true_self ? this : true_self.value);

                // Example: two candidates plus itself give three addresses. With only one
                // candidate and an evil-looking self, the second and third slots become -1.
                for(int i = 0; i <  3; i++)
                    new_addresses.Add((i >= good_addresses.Count) ? -1 : good_addresses[i].getAddress());
            }
            else
            {
                // The list was shuffled, so its first three entries are a random pick.
                new_addresses.Add(good_addresses[0].getAddress());
                new_addresses.Add(good_addresses[1].getAddress());
                new_addresses.Add(good_addresses[2].getAddress());
            }
        }
        else
        {
            good_addresses.shuffle(random);
            meddler_addresses.shuffle(random);
            evil_addresses.shuffle(random);

            // If no other role shows as a meddler, a true self that shows as one fills that slot.
            // The next check does the same for underlings and traitors.
            if (meddler_addresses.Count == 0 && true_self.is_some && true_self.value.getVisualClassification() == RoleClassifications.MEDDLER)
                meddler_addresses.Add(true_self.value);

            if (evil_addresses.Count == 0 && true_self.is_some && true_self.value.getVisualClassification().equalToAny(RoleClassifications.UNDERLING, RoleClassifications.TRAITOR))
                evil_addresses.Add(true_self.value);

            // The first innocent and evil entries are read directly by index, so this path needs
            // at least one of each.
            new_addresses.Add(good_addresses[0].getAddress());
            new_addresses.Add(evil_addresses[0].getAddress());
            // Only the meddler slot falls back to -1.
            new_addresses.Add(meddler_addresses.Count == 0 ? -1 : meddler_addresses[0].getAddress());
        }
        // Sorting hides which address belongs to which class, and moves any -1 to the front, where
        // infoString checks for it.
        new_addresses.Sort();

        // Stored before the text is built, so hover and saving use the same three addresses that
        // are announced.
        addresses_said = new_addresses.ToArray();
        return infoString(new_addresses);
    }

    private string infoString(List<int> _addresses)
    {
        // A -1 in the first slot selects the no-meddler text, which prints only the second and
        // third addresses.
        if (_addresses[0] != -1)
            return checkTranslationWithReplace(()=>getInfoEnglish(_addresses[0], _addresses[1], _addresses[2]), _addresses[0], _addresses[1], _addresses[2]);
        else
            return checkTranslationWithReplace(loc_no_meddler_info_key, ()=>getInfoNoMeddlerEnglish(_addresses[1].ToString(), _addresses[2].ToString()), _addresses[1], _addresses[2]);
    
    }
    private string getInfoEnglish(int _data_1, int _data_2, int _data_3) => getInfoEnglish(_data_1.ToString(), _data_2.ToString(), _data_3.ToString());
    private string getInfoEnglish(string _data_1, string _data_2, string _data_3) => "The forecast today! #"  + _data_1 + ", #" + _data_2 + ", #" + _data_3 + ".";
    private string getInfoNoMeddlerEnglish(string _data_2, string _data_3) => "The forecast today! No meddler!, #" + _data_2 + ", #" + _data_3 + ".";

    /// <summary>
    /// Sets the info string and the stored addresses directly from the given list, then returns
    /// this same instance. Callers should pass at least three addresses, sorted with any -1 first,
    /// because infoString reads indexes 0 to 2.
    /// </summary>
    public RoleData createAndForceSetInfo(List<int> _addresses)
    {
        info_string = infoString(_addresses).maybe();
        addresses_said = _addresses.ToArray();
        return this;
    }

    protected override Alignments getStartingAlignment() => Alignments.GOOD;
    protected override RoleClassifications getStartingClassification() => RoleClassifications.INNOCENT;

    /// <summary>
    /// Written as three comma-separated numbers, the form the save constructor parses.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return $"{addresses_said[0]},{addresses_said[1]},{addresses_said[2]}";
    }

    private string loc_no_meddler_info_key => $"{role} [info_nm]";
}
