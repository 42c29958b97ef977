/*
 * Defines a good meddler role that is marked as a liar and disguises itself as a good role that is
 * not in play. It keeps no state and produces no info text. Its effect comes entirely from the
 * disguise, the liar flag and the starting alignment and classification it hands to RoleData.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;

public class Drunkard : RoleData {
    public Drunkard(
        int _address,
        Vector2Int _board_position,
        Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) { }

    public Drunkard(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.DRUNKARD; } }
    public override String english_name { get { return "Drunkard"; } }

    public override String english_description {
        get {
            return $"{TextHelper.iLieAndPretend} to be a {Alignments.GOOD.toString()} {TextHelper.notInPlayRole}.";
        }
    }

    public override List<(DescriptionType, String)> english_extra_descriptions {
        get {
            List<(DescriptionType, String)> temp = new List<(DescriptionType, String)>();

            // Tainting does not change this role's behaviour.
            temp.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTaintedMyBehaviourRemains}"));

            return temp;
        }
    }

    public override bool hasInfo { get { return false; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        // Picks a good disguise from roles that are not in play.
        return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override String generateInfoString(CaseSnapshot _snap) {
        // hasInfo is false, and this throws if it is called.
        throw new NotImplementedException();
    }
    
    /// <summary>
    /// The true alignment and classification stay good and meddler regardless of the disguise
    /// shown.
    /// </summary>
    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.MEDDLER;
    }

    /// <summary>
    /// Marks the role as a liar. How that affects its disguised info is decided in RoleData.
    /// </summary>
    protected override bool isLiar() {
        return true;
    }

    /// <summary>
    /// There is no state to persist.
    /// </summary>
    public override String getUniqueSaveData() { return ""; }
}
