/*
 * Implements the Veteran role, which answers its own death by killing an evil killer. onKillAction
 * runs for kills. It acts when this role has good info and was itself killed by another, visually
 * evil role. It then undoes its death, kills the killer through the case with itself as the
 * killer, and records the killer's address. Those addresses are its only state. They are saved
 * comma separated, read back in the save constructor, and listed in the truth string.
 */
using GaldeRex.Extensions.Collections;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Veteran : RoleData
{
    /// <summary>
    /// Addresses of killers this role killed back, in order. Duplicates are not filtered.
    /// </summary>
    private List<int> roles_tried = new List<int>();

    public Veteran(     int _address,
                        Vector2Int _board_position,
                        System.Random _random,
                        Maybe<RoleData> _true_self)
                        : base(_address,          _board_position,    _random,    _true_self) { }
    public Veteran(     Save.RoleDataSave _save,
                        Maybe<Save.RoleInfoSave> _info,
                        Maybe<Save.RoleDataSave> _disguise,
                        System.Random _random,
                        Func<Save.RoleDataSave, RoleData> _from_save)
                        : base(_save, _info, _disguise, _random, _from_save)
    {
        // Restores the list from the comma-separated text written by getUniqueSaveData.
        roles_tried = StaticHelper.fromStringCommaSeperate( _save.unique_data );
    }

    public override Roles role => Roles.VETERAN;

    public override string english_name => "Veteran";
    public override string english_description => "If an " + TextHelper.toString(Keywords.ROLE) + 
                            " attempts to " + TextHelper.toString(Keywords.KILL) + " me, I " + TextHelper.toString(Keywords.KILL) +
                            " them first. " + TextHelper.ipretendSuspectedInnocent;

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getInnocentDisguise(DisguiseTarget.SUSPECTED);
    }

    public override bool hasInfo => false;
    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    public override string getTruthString()
    {
        // Until it has killed a killer, only the base truth is shown.
        if (roles_tried.Count == 0)
            return base.getTruthString();

        // CaseHelper.getSimpleMultiAddress joins the recorded addresses, which are put before the
        // base truth.
        return checkTranslationWithData(loc_default_truth_key, englishTruth, CaseHelper.getSimpleMultiAddress(roles_tried)) + "\n" + base.getTruthString();
    }

    private string englishTruth(string _data) => "I killed " + _data;

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(  Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
                                                                                                    CaseActionPayload _payload,
                                                                                                    int _murdered_address,
                                                                                                    Maybe<RoleData> _killer)
    {
        // The kill is ignored unless four things hold: the role has good info, it was the one
        // killed, a killer is known, and that killer shows as evil. Otherwise the death stands.
        if (has_bad_info || _murdered_address != address || !_killer.is_some || _killer.value.getVisualAlignment() != Alignments.EVIL)
            return _board;

        int killer_address = _killer.value.getAddress();
        // A self-kill is not answered, so the role never kills itself back.
        if (killer_address == address)
            return _board;

        // Disguised Veteras have an edge case where thet will resurrect their true selves (aiding disguises)
        if (!is_true_self)
            true_self.value.resurrect();

        // Bypass resurrecting myself as triggers scroll/name changes and tends to cause bugs
        dead = false; 
        
        // Kills the killer's address with this role as the killer, after the death has been undone
        // above.
        case_ref.killAddress(_killer.value.getAddress(), this.maybe<RoleData>());

        // Recorded after the kill call, so the truth string lists this killer.
        roles_tried.Add(killer_address);
        return _board;
    }

    public override string getUniqueSaveData()
    {
        return StaticHelper.toStringCommaSeperated( roles_tried );
    }
}
