/*
 * A good innocent role that gives information when investigated. It gathers roles that appear evil
 * and are shown as innocent or meddler, then picks one of their addresses at random and reports
 * it. If there are none it meows, using 0 as the marker. With bad info it picks a good-looking one
 * instead, or hisses if there are none. The chosen address is kept in tabby_num and saved as
 * unique data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;

public class TabbyCat_dep : RoleData
{

    /// <summary>
    /// -1 before any info is generated; 0 means no evil innocent or meddler was found.
    /// </summary>
    public int tabby_num = -1;


    public TabbyCat_dep(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        tabby_num = int.Parse(_save.unique_data);
    }

    public TabbyCat_dep(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    public override Roles role => Roles.S_TABBY_CAT;
    public override string english_name => "Tabby Cat";
    public override string english_description => TextHelper.whenInvestigatedIAnnounce + " the " + TextHelper.toString(Keywords.ADDRESS) + " of an " + TextHelper.toString(RoleClassifications.INNOCENT) + " or " + TextHelper.toString(RoleClassifications.MEDDLER) + " " + TextHelper.toString(Keywords.ROLE) + " that has become " + TextHelper.toString(Alignments.EVIL) + ". If all " + TextHelper.toString(RoleClassifications.INNOCENT) + " and " + TextHelper.meddlerRoles + " are " + TextHelper.toString(Alignments.GOOD) + ", I meow instead.";

    public override bool hasInfo => true;

    public override string generateInfoString(CaseSnapshot _snap)
    {

        // Filtering uses visual alignment and classification, so disguised roles are judged by how
        // they appear.
        List<RoleData> evil_roles = _snap.address_occupents.Values.Where(_e => _e.getVisualAlignment() == Alignments.EVIL && (_e.getVisualClassification() == RoleClassifications.INNOCENT || _e.getVisualClassification() == RoleClassifications.MEDDLER)).ToList();

        if (evil_roles.Count == 0)
        {
            tabby_num = 0;
        }
        else
        {
            tabby_num = evil_roles.Select(_e => _e.getAddress()).ToList().getRandomElementFromList(random);
        }

        // Bad info overrides the earlier pick; for example, if evil address 3 was chosen and good
        // address 5 exists, 5 is reported instead.
        if (has_bad_info)
        {
            List<RoleData> good_roles = _snap.address_occupents.Values.Where(_e => _e.getVisualAlignment() == Alignments.GOOD && (_e.getVisualClassification() == RoleClassifications.INNOCENT || _e.getVisualClassification() == RoleClassifications.MEDDLER)).ToList();

            if (good_roles.Count == 0)
            {
                // The hiss returns early, so tabby_num keeps the value from the evil pick.
                return checkTranslation(loc_hiss_info_key, getHissEnglish);
            }

            tabby_num = good_roles.Select(_e => _e.getAddress()).ToList().getRandomElementFromList(random);
        }

        // A nonzero value is an address, which is inserted into the translated text; 0 falls
        // through to the meow.
        if (tabby_num != 0)
        {
            return checkTranslationWithReplace(() => getInfoEnglish(tabby_num), tabby_num);
        }

        return checkTranslation(loc_meow_info_key, getMeowEnglish);
    }

    string getInfoEnglish(int _data) { return getInfoEnglish(_data.ToString()); }
    string getInfoEnglish(string _data) { return "*Wanders towards #"+ _data + "*"; }
    string getHissEnglish() { return "*Hiss!*"; }
    string getMeowEnglish() { return "Meow!"; }

    public override string getUniqueSaveData()
    {
        return tabby_num.ToString();
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }
    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }

    /// <summary>
    /// Translation keys are built from the role name, with one each for the hiss and meow lines.
    /// </summary>
    private string loc_hiss_info_key { get { return string.Format("{0} [hiss]", role); } }
    private string loc_meow_info_key { get { return string.Format("{0} [meow]", role); } }
}
