/*
 * Announces the address of another role, and the classification it points to depends on the
 * player's current chip count. Under 40 chips it names an underling or traitor, from 40 to 100 a
 * meddler, and above 100 an innocent. Bad info instead names a role outside that set.
 * Classification is judged by what roles appear to be. The announced address is kept in a field
 * that is saved, restored on load, and used to highlight that role on hover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using Save;

public class Buyout : CasinoRoleData
{
    /// <summary>
    /// Chip bands: fewer than 40 → underling or traitor; 40 to 100 inclusive → meddler; more than
    /// 100 → innocent.
    /// </summary>
    private const int low_threshold = 40;
    private const int high_threshold = 100;
    /// <summary>
    /// The last announced address, or -1 before any announcement. It is saved as the role's unique
    /// data and drives hover focus.
    /// </summary>
    private int said = -1;

    public Buyout(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }
    public Buyout(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Restores the announced address from the save, falling back to -1 when it cannot be
        // loaded.
        said = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
    }

    public override Roles role => Roles.BUYOUT;
    public override string english_name => "Buyout";
    public override string english_description => $"{TextHelper.whenInvestigated}, if you have less than {low_threshold} {TextHelper.toString(Keywords.CHIPS)}, I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of an {TextHelper.underlingOrTraitorRole}. If you have more than {high_threshold} {TextHelper.toString(Keywords.CHIPS)}, I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of an {TextHelper.innocentRole}. Otherwise, I {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.toString(Keywords.ADDRESS)} of a {TextHelper.meddlerRole}.";

    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>
    {
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of a " + TextHelper.toString(Keywords.ROLE) + " that is of the incorrect " + TextHelper.toString(Keywords.CLASSIFICATION) +".")
    };

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // Both constraints involve the MEDDLER classification with a count of 1, which is the
        // class the middle chip band points to.
        return new RoleGenerationConstraints(new List<AdvancedGenerationConstraint>
        {
            new VisualClassificationRatioGC(RoleClassifications.MEDDLER, 1,
                DisguiseConstraintType.NEVER_IGNORE),
            new InPlayRequireRoleGC(RoleClassifications.MEDDLER, 1, false, DisguiseConstraintType.IGNORE_WHEN_LYING,
                true)
        });
    }
    public override bool hasInfo => true;
    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        HashSet<RoleClassifications> class_wanted;
        // Examples: 39 chips asks for an underling or traitor, both 40 and 100 ask for a meddler,
        // and 101 asks for an innocent.
        if (_snap.casino_payload.chips < low_threshold)
        {
            class_wanted = new HashSet<RoleClassifications>
            {
                RoleClassifications.UNDERLING,
                RoleClassifications.TRAITOR
            };
        }
        else if (_snap.casino_payload.chips <= high_threshold)
        {
            class_wanted = new HashSet<RoleClassifications>
            {
                RoleClassifications.MEDDLER
            };
        }
        else
        {
            class_wanted = new HashSet<RoleClassifications>
            {
                RoleClassifications.INNOCENT
            };
        }
        List<int> valid_targets;
        // Bad info inverts the filter. In both cases the role's own address is excluded, and each
        // candidate's visual classification is tested.
        if (has_bad_info)
        {
            valid_targets = _snap.address_occupents.Where(_ao => _ao.Key!=address && !class_wanted.Contains(_ao.Value.getVisualClassification())).Select(_ao => _ao.Key).ToList();
        }
        else
        {
            valid_targets = _snap.address_occupents.Where(_ao => _ao.Key!=address && class_wanted.Contains(_ao.Value.getVisualClassification())).Select(_ao => _ao.Key).ToList();
        }

        // If no other role qualifies, the role falls back to itself when its own visual
        // classification passes the same test. Otherwise it logs an error and returns empty,
        // leaving said as it was.
        if (valid_targets.Count == 0)
        {
            if (has_bad_info && !class_wanted.Contains(getVisualClassification()))
            {
                valid_targets.Add(address);
            }
            else if(!has_bad_info && class_wanted.Contains(getVisualClassification()))
            {
                valid_targets.Add(address);
            }
            else
            {
                Debug.LogError($"{role} No valid targets found!");
                return "";
            }
        }

        // A random qualifying address is stored before the text is built, so the save and the
        // hover focus match the announcement.
        said = valid_targets.getRandomElementFromList(random);
        return checkTranslationWithData(englishInfo, said);
    }
    
    private string englishInfo(string _data)
    {
        return "You should check #" + _data+".";
    }
    
    /// <summary>
    /// True once a positive address has been announced. checkHoverFocus then highlights only the
    /// role occupant at that address; location occupants never match.
    /// </summary>
    public override bool has_hover_focus => said > 0;

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return _occupent.is_a&&_occupent.maybe_a.value.getAddress() == said;
    }
    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    public override string getUniqueSaveData()
    {
        return said.ToString();
    }
}
