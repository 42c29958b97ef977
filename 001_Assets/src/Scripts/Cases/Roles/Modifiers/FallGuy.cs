/*
 * Defines a role whose visual alignment and classification read as evil underling, so roles that
 * inspect those values see it that way. When tainted it reads as good meddler instead. Its role
 * name and address are not overridden. It cannot be used as a disguise and produces no info text.
 */
using System;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using static TextHelper;
using Random = System.Random;

public class FallGuy : RoleData {
    public FallGuy(
        int _address,
        Vector2Int _board_position,
        Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) { }

    public FallGuy(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.FALL_GUY; } }
    /// <summary>
    /// Keeps other roles from disguising themselves as this role.
    /// </summary>
    public override Boolean can_be_disguise { get { return false; } }
    public override string english_name { get { return "Fall Guy"; } }

    public override string english_description {
        get {
            return
                $"Other {roles} consider me as an {Alignments.EVIL.toString()} {RoleClassifications.UNDERLING.toString()}. {otherRolesCannotPretendToBeMe}";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions { get {
        List<(DescriptionType, string)> temp = new List<(DescriptionType, string)>();

        temp.Add((DescriptionType.SPECIAL, $"I trick {roles} that specifically check my {Keywords.ALIGNMENT.toString()} or " +
                                           $"{Keywords.CLASSIFICATION.toString()}."));

        temp.Add((DescriptionType.SPECIAL, $"Other information they might check about me such as my {Keywords.ROLE.toString()} name and " +
                                           $"{Keywords.ADDRESS.toString()} are correct."));
    
        temp.Add((DescriptionType.LYING_OR_TAINTED, $"When I am {TextHelper.tainted} I appear as a {Alignments.GOOD.toString()} {TextHelper.meddlerRole}."));

        return temp;
    } }
    
    public override Boolean hasInfo { get { return false; } }

    /// <summary>
    /// Only the visual value is overridden. Tainted gives good; otherwise it shows evil.
    /// </summary>
    public override Alignments getVisualAlignment() { return tainted ? Alignments.GOOD : Alignments.EVIL; }

    /// <summary>
    /// Tainted gives meddler; otherwise it shows underling, in step with the alignment above.
    /// </summary>
    public override RoleClassifications getVisualClassification() {
        return tainted ? RoleClassifications.MEDDLER : RoleClassifications.UNDERLING;
    }

    /// <summary>
    /// A fixed ordering value that positions this role relative to other roles' execution_order
    /// values.
    /// </summary>
    public override int execution_order { get { return 29999; } }

    public override String generateInfoString(CaseSnapshot _snap) {
        // hasInfo is false, and this throws if it is called.
        throw new NotImplementedException();
    }

    /// <summary>
    /// There is no state to persist.
    /// </summary>
    public override String getUniqueSaveData() { return ""; }
}
