/*
 * Defines a good meddler role that disguises itself as a role already in play, drawn from the
 * innocent and meddler classifications. It keeps no state, has no info text and adds no round
 * actions.
 */
using System;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using static TextHelper;
using Random = System.Random;

public class Copycat : RoleData {
    public Copycat(
        int _address,
        Vector2Int _board_position,
        Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) { }

    public Copycat(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) { }

    public override Roles role { get { return Roles.COPYCAT; } }
    public override string english_name { get { return "Copycat"; } }

    public override string english_description {
        get { return $"I {Keywords.PRETEND.toString()} to be a {Alignments.GOOD.toString()} {inPlayRole}."; }
    }

    public override Boolean hasInfo { get { return false; } }

    /// <summary>
    /// The disguise is taken from roles in play, with classification innocent or meddler. The role
    /// list and the final flag further shape the choice inside DisguiseCharacteristics.
    /// </summary>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        return new DisguiseCharacteristics(
            DisguiseTarget.IN_PLAY,
            new List<RoleClassifications> {
                RoleClassifications.INNOCENT,
                RoleClassifications.MEDDLER
            },
            new List<Roles> { Roles.MILKMAN },
            true
        );
    }

    public override string generateInfoString(CaseSnapshot _snap) {
        // hasInfo is false, and this throws if it is called.
        throw new NotImplementedException();
    }

    /// <summary>
    /// Starts good and meddler, while the disguise decides what it shows.
    /// </summary>
    protected override Alignments getStartingAlignment() {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification() {
        return RoleClassifications.MEDDLER;
    }

    /// <summary>
    /// No state is kept, so the saved data is empty.
    /// </summary>
    public override String getUniqueSaveData() {
        return "";
    }
}
