/*
 * Implements a role that acts on the first arrest it sees while it is alive, not arrested and has
 * good info. If the arrested role looks good, that role is made evil and set to reveal as a random
 * underling taken from the suspect list. The target field records the outcome so that later
 * arrests are ignored. It is persisted as one integer, and malformed save data is logged and reset
 * to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using Random = System.Random;

public class Egotist : RoleData {
    /// <summary>
    /// -1 means no arrest has been handled yet, -2 means the first arrest was not good, and 0 or
    /// more is the address that was turned evil.
    /// </summary>
    private int target = -1;

    public Egotist( int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) { }

    public Egotist(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        // Malformed data is logged and treated as no arrest handled, instead of failing the load.
        try {
            target = int.Parse(_save.unique_data);
        }
        catch (Exception e) {
            Debug.LogError($"Loading Failed {role}! ({_save.unique_data}) | Error: {e}");
            target = -1;
        }
    }

    public override Roles role { get { return Roles.EGOTIST; } }
    public override String english_name { get { return "Egotist"; } }

    public override String english_description {
        get {
            return $"If the first {Keywords.ROLE.toString()} you {Keywords.ARREST.toString()} is {Alignments.GOOD.toString()}, they become {Alignments.EVIL.toString()}" +
                $" and {Keywords.REVEAL.toString()} as a {TextHelper.suspectedUnderlingRole}.\n" +
                $"I can't make myself {Alignments.EVIL.toString()}. {TextHelper.ipretendNotInPlayInnocent}.";
        }
    }

    public override List<(DescriptionType, String)> english_extra_descriptions {
        get {
            List<(DescriptionType, String)> temp = new List<(DescriptionType, String)>();
            
            temp.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmTainted}, I do not affect the first {Keywords.ARREST.toString()}."));

            return temp;
        }
    }

    public override String credits { get { return "Quillmere"; } }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.NOT_IN_PLAY);
    }

    public override bool hasInfo { get { return false; } }

    public override String generateInfoString(CaseSnapshot _snap) {
        // hasInfo is false, and this returns an empty string.
        return "";
    }

    public override String getTruthString() {
        // The check > -1 excludes both -1 (nothing happened) and -2 (the first arrest was not
        // good), so the truth line names only a role that was actually converted.
        if (target > -1) {
            return checkTranslationWithData(loc_default_truth_key, getTruthEnglish, target) + "\n" + base.getTruthString();
        }
        
        return base.getTruthString();
    }
    
    private String getTruthEnglish(String _data) {
        return "I made #" + _data + " evil as you arrested them!";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address) {
        // Any value other than -1 means the first arrest was already handled, so only one arrest
        // is ever affected.
        if (dead || arrested || has_bad_info || target != -1) return _board;

        // The arrested role is looked up by address among the roles in play.
        RoleData arrested_role = CaseHelper.getRolesInPlay(_board)[_arrested_address];

        // Uses the visual alignment, so a role that only appears good is also converted.
        if (arrested_role.getVisualAlignment() == Alignments.GOOD) {
            arrested_role.setAlignment(Alignments.EVIL);
            // The reveal role is a random suspect whose role type is classified as underling.
            arrested_role.setOverrideRevealRole(
                case_ref.getSuspectList()
                    .Where(_r=>CaseHelper.getClassificationFromRoleType(_r) == RoleClassifications.UNDERLING)
                    .ToList()
                    .getRandomElementFromList(random)
            );
            // Records the address first, then continues with the base arrest handling.
            target = _arrested_address;
            return base.onArrestAction(_board, _payload, _arrested_address);
        }
        
        // Marks the first arrest as used even though nothing changed, so a later good arrest is
        // not converted.
        target = -2;

        return base.onArrestAction(_board, _payload, _arrested_address);
    }

    /// <summary>
    /// Saves -1, -2 or an address as text. The constructor parses it back.
    /// </summary>
    public override String getUniqueSaveData() { return target + ""; }
}
