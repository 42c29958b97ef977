/*
 * The Charmer taints any innocent or meddler whose ability targets it, while the Charmer itself is
 * untainted, free and alive. Each tainted user's address is collected in tainted_targets. That
 * list drives the truth text and the hover focus, and it is saved as a comma-separated string and
 * parsed back in the save constructor. Generation marks the role as one that taints and requires
 * at least one role with an ability in play.
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;

public class Charmer : RoleData
{
    /// <summary>
    /// Addresses of the roles this Charmer has tainted, with no duplicates.
    /// </summary>
    private List<int> tainted_targets = new List<int>();

    public Charmer(int _address, UnityEngine.Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {

    }

    public Charmer(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // If the save data cannot be read, the error is logged and replaced by an empty list, so
        // loading goes on without targets.
        try
        {
            tainted_targets = StaticHelper.fromStringCommaSeperate(_save.unique_data);
        }
        catch (Exception _e)
        {
            UnityEngine.Debug.LogError($"Could not load {role}!\nSave: {_save.unique_data}\nError: {_e}");
            tainted_targets = new List<int>();
        }

    }

    public override Roles role => Roles.CHARMER;

    public override string english_name => "Charmer";

    public override string english_description => "I " + TextHelper.toString(Keywords.TAINT) + " every " + TextHelper.innocentOrMeddlerRole + " that targets me with an " + TextHelper.toString(Keywords.ABILITY) + ". " + TextHelper.iLieAndPretendSuspected;

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> l = new List<(DescriptionType, string)>()
            {
                (DescriptionType.SPECIAL, "If I am " + TextHelper.tainted + ", " + TextHelper.deadOrArrested+ ", I do not " + TextHelper.toString(Keywords.TAINT)+" any "+ TextHelper.toString(Keywords.ROLE) + ".")
            };
            return l;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        // The predicate builds an empty instance of each candidate role just to ask whether it has
        // an ability.
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS,
            new InPlayRequireRoleGC((Roles _r) => CaseHelper.createEmptyRole(_r).getHasRoleAbility(), new RequirementEEB(RoleGenerationMarkers.HAS_ABILITY), 1, DisguiseConstraintType.ALWAYS_IGNORE, true)
            );
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    protected override Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        if (tainted || arrested || dead)
            return _board;

        // Only abilities whose targets include this Charmer's own address matter.
        if (!_target_addresses.Contains(address))
            return _board;

        var user = CaseHelper.getRolesInPlay(_board)[_ability_user_address];
        // The visual classification is used, so the check follows what the user appears to be.
        if(!user.getVisualClassification().equalToAny(RoleClassifications.INNOCENT, RoleClassifications.MEDDLER))
        {
            return _board;
        }

        // Taints the user, then records its address. addIfNotDuplicate keeps a user that targets
        // the Charmer twice from being listed twice.
        user.setTainted(true);
        tainted_targets.addIfNotDuplicate(user.getAddress());

        return base.onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);
    }

    public override bool hasInfo => false;

    public override string getTruthString()
    {
        // One localised line names all tainted addresses, and it is added only when there are any.
        return (tainted_targets.Count > 0 ? TextHelper.taintedManyLocalised(tainted_targets) + "\n" : "") + base.getTruthString();
    }

    public override bool has_truth_hover_focus => tainted_targets.Count > 0;

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, UnityEngine.Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        // Hover focus ends on any role whose address is in the list. Locations never match.
        return _occupent.is_a && tainted_targets.Contains(_occupent.maybe_a.value.getAddress());
    }

    public override string getUniqueSaveData()
    {
        // This is the same comma-separated format that the save constructor parses.
        return StaticHelper.toStringCommaSeperated(tainted_targets);
    }
}
