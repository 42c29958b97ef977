/*
 * Defines an evil underling that cannot be killed or arrested while any other living, unarrested
 * role in play is evil in both true and visual alignment. isLastEvilAlive scans the board for such
 * roles. canBeKilled and canBeArrested both allow the action when the Scoundrel is tainted or that
 * scan finds none. It stores no role-specific save data.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using Save;
using System;
using UnityEngine;

public class Scoundrel : RoleData
{
    public Scoundrel(int _address,
                     Vector2Int _board_position,
                     System.Random _random,
                     Maybe<RoleData> _true_self)
    : base(_address,
           _board_position,
           _random,
           _true_self)
    {
    }

    public Scoundrel(RoleDataSave _save,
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
    }

    public override Roles role => Roles.SCOUNDREL;

    /// <summary>
    /// Generation constraint on the UNDERLING classification ratio, with the disguise constraint
    /// set to be ignored.
    /// </summary>
    public override RoleGenerationConstraints getGenerationConstraints()
    => new RoleGenerationConstraints(new ClassificationRatioGC(RoleClassifications.UNDERLING, 2, DisguiseConstraintType.ALWAYS_IGNORE));
    public override string english_name => "Scoundrel";

    public override string english_description => "I cannot " + TextHelper.die + " or be " + TextHelper.arrested + " unless I am the only " + TextHelper.toString(Keywords.UNARRESTED) + " and " + TextHelper.toString(Keywords.ALIVE) + " " + TextHelper.toString(Alignments.EVIL) + ".";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> ret = new List<(DescriptionType, string)>();
            ret.Add((DescriptionType.SPECIAL, "Attempting to " + TextHelper.toString(Keywords.ARREST) + " me still passes time."));
            ret.Add((DescriptionType.SPECIAL, "I ignore all " + TextHelper.goodRoles + " that appear to be " + TextHelper.toString(Alignments.EVIL) + ". I can always be " + TextHelper.arrested + " or " + TextHelper.killed + " if I am the only true " + TextHelper.toString(Keywords.UNARRESTED) + " and " + TextHelper.toString(Keywords.ALIVE) + " " + TextHelper.toString(Alignments.EVIL) + "."));
            ret.Add((DescriptionType.LYING_OR_TAINTED, "When I am " + TextHelper.tainted + " I can be " + TextHelper.arrested + " or " + TextHelper.killed + " even when I am not the last " + TextHelper.evilRole + "."));
            return ret;
        }
    }

    public override bool hasInfo => false;

    public override string generateInfoString(CaseSnapshot _snap)
    => throw new System.NotImplementedException();

    protected override Alignments getStartingAlignment()
    => Alignments.EVIL;

    protected override RoleClassifications getStartingClassification()
    => RoleClassifications.UNDERLING;

    /// <summary>
    /// True when no other in-play role is unarrested, alive and evil in both true and visual
    /// alignment. Example: if one other evil is arrested and a second evil appears good, neither
    /// counts and the result is true. A good role that appears evil is likewise ignored.
    /// </summary>
    bool isLastEvilAlive(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    => CaseHelper.getRolesInPlay(_board).Values.Where(_e => !_e.getIsArrested() && !_e.getIsDead()
                                                            && _e.getAddress() != address
                                                            && _e.getTrueAlignment() == Alignments.EVIL
                                                            && _e.getVisualAlignment() == Alignments.EVIL
                                                            ).Count() == 0;

    /// <summary>
    /// Tainting overrides the protection, so a tainted Scoundrel can be killed however many evils
    /// remain.
    /// </summary>
    public override bool canBeKilled(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    => tainted || isLastEvilAlive(_board);

    /// <summary>
    /// Same rule as canBeKilled, so for a given board death and arrest are either both allowed or
    /// both refused.
    /// </summary>
    public override bool canBeArrested(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    => tainted || isLastEvilAlive(_board);

    public override string getUniqueSaveData()
    => "";

    protected override bool isLiar()
    => false;
}
