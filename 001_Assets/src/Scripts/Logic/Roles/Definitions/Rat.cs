using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Rat : RoleData
{
    private Maybe<Roles> victim = new Maybe<Roles>();

    public Rat(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(
        _address, _board_position, _random, _true_self)
    {
    }

    public Rat(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random,
        Func<RoleDataSave, RoleData> _from_save) : base(_save,
        _info, _disguise,
        _random, _from_save)
    {
        // Null or empty saved text means there is no former role.
        if (_save.unique_data == null || _save.unique_data == "")
        {
            victim = new Maybe<Roles>();
            return;
        }

        victim = ((Roles)Int32.Parse(_save.unique_data)).maybe();
    }

    public void setVictim(RoleData _data)
    {
        // Only the Roles value of the given role is kept, not its address.
        victim = _data.role.maybe();
    }

    public override Roles role => Roles.RAT;
    public override string english_name => "Rat";

    public override string english_description =>
        $"I {TextHelper.toString(Keywords.ANNOUNCE)} \"Squeak Squeak\".";


    public override List<(DescriptionType type, string text)> english_extra_descriptions => new List<(DescriptionType
        type, string text)>
    {
        (DescriptionType.SPECIAL,
            $"{TextHelper.iCannotNaturallyBeInPlay}"),
    };

    public override bool hasInfo => true;

    public override string getTruthString()
    {
        // With a victim, the truth is the former-role line, a newline, and then the squeak;
        // without one, it is only the squeak.
        return (victim.is_some
                   ? $"{checkTranslationWithData(loc_default_truth_key, getTruthEnglish, TextHelper.toStringPlain(victim.value))}\n"
                   : "") +
               checkTranslation(getInfoEnglish);
    }

    private string getTruthEnglish(string _data)
    {
        return $"I used to be the {_data}.";
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        return checkTranslation(getInfoEnglish);
    }

    private string getInfoEnglish()
    {
        return $"Squeak Squeak";
    }

    public override string getUniqueSaveData()
    {
        if (!victim.is_some)
        {
            return "";
        }

        return $"{(int)victim.value}";
    }

    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.MEDDLER;
    }

    public override bool can_be_disguise => false;
}
