/*
 * Defines an evil underling that appears suspected and, once its disguise is set, picks a random
 * traitor role that is not in play to reveal as. That choice is held in override_reveal_as and
 * returned through reveal_as. It is saved as the enum's integer value and parsed back on load.
 * While the field still holds PREACHER, getTruthString treats it as meaning no choice was made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class Preacher : RoleData
{
    /// <summary>
    /// Starts as PREACHER, so an unset value reveals as the Preacher itself; onDisguiseSet replaces
    /// it with a traitor role that is not in play.
    /// </summary>
    Roles override_reveal_as = Roles.PREACHER;

    public Preacher(int _address,
                    Vector2Int _board_position,
                    System.Random _random,
                    Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Preacher(RoleDataSave _save,
                    Maybe<RoleInfoSave> _info,
                    Maybe<RoleDataSave> _disguise,
                    System.Random _random,
                    Func<RoleDataSave, RoleData> _from_save)
    : base(_save,
           _info,
           _disguise,
           _random,
           _from_save)
    {
        // A null or empty save string keeps the default PREACHER; any other value must be the
        // integer written by getUniqueSaveData, since int.Parse throws otherwise.
        if(_save.unique_data != null
        && _save.unique_data != "")
        {
            override_reveal_as = (Roles)int.Parse(_save.unique_data);
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    => new RoleGenerationConstraints(new SuspectRequireRoleGC(RoleClassifications.TRAITOR,
                                                              2));

    public override Roles role => Roles.PREACHER;
    public override Roles reveal_as => override_reveal_as;

    public override string english_name => "Preacher";

    public override string english_description
    => TextHelper.iLieAndPretendSuspected + ". When I am " + TextHelper.arrested + ", I " + TextHelper.toString(Keywords.REVEAL) + " as a " + TextHelper.toString(Keywords.NOT_IN_PLAY) + " " + TextHelper.toString(RoleClassifications.TRAITOR) + ". An extra " + TextHelper.toString(RoleClassifications.TRAITOR) + " is " + TextHelper.toString(Keywords.SUSPECTED) + ".";

    public override bool hasInfo => false;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onDisguiseSet(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        if(tainted)
        {
            return _board;
        }

        // Candidates are roles not in play whose role type classifies as TRAITOR; no other role
        // can be revealed as.
        List<RoleData> base_roles = CaseHelper.getRolesNotInPlay(_board, _suspects).Where(_r => CaseHelper.getClassificationFromRoleType(_r.role) == RoleClassifications.TRAITOR).ToList();
        // When no candidate exists, the error lists every suspect to help trace the setup, and the
        // Preacher goes on revealing as itself.
        if(base_roles.Count == 0)
        {
            Debug.LogError("Preacher cant reveal as not in play traitor as none exists!\nSuspect List: " + case_ref.getSuspectList().Aggregate("", (_a, _r) => _a += string.Format("{0} | ", _r)));
            return _board;
        }
        // Only the role type of the random pick is kept; the picked role object is not used
        // further.
        override_reveal_as = base_roles.getRandomElementFromList(random).role;
        return _board;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    protected override Alignments getStartingAlignment()
    => Alignments.EVIL;

    protected override RoleClassifications getStartingClassification()
    => RoleClassifications.UNDERLING;

    public override string getUniqueSaveData()
    => ((int)override_reveal_as).ToString();

    public override string getTruthString()
    {
        // The reveal line appears only after arrest and only when a different role was chosen;
        // otherwise just the base truth is returned.
        if(override_reveal_as == Roles.PREACHER || !arrested)
        {
            return base.getTruthString();
        }
        // An empty role of the chosen type supplies the localised name and its name prefix option
        // for the translated sentence.
        RoleData revealed_role = CaseHelper.createEmptyRole(override_reveal_as);
        return Localisation.LocalisationHelper.checkOptionIfNotAsian(checkTranslationWithData(loc_default_truth_key, englishTruth, revealed_role.name), revealed_role.getNamePrefixOption()) + "\n" + base.getTruthString();
    }

    /// <summary>
    /// English fallback passed to checkTranslationWithData, where _data is the revealed role's
    /// name.
    /// </summary>
    string englishTruth(string _data)
    => "I revealed as a{#/n} " + _data + ".";
}
