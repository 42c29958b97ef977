/*
 * Implements a role that kills a random other role when it is itself arrested or killed, and
 * remembers the victim's address for the truth text and save data. Both trigger handlers check the
 * event address and bad info, then share killRandomRole. It disguises as a suspected innocent and
 * produces no info text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;
using static CaseHelper;
using static TextHelper;
using Random = System.Random;

public class Clutz : RoleData {
    /// <summary>
    /// Holds -1 until a kill happens. Otherwise it holds the victim's address, which is saved as a
    /// plain integer string.
    /// </summary>
    private int killed_target = -1;
    
    public Clutz(
        int _address,
        Vector2Int _board_position,
        Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) { }

    public Clutz(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        // Parses the whole unique_data string as one integer. A malformed value throws.
        killed_target = int.Parse(_save.unique_data);
    }

    public override Roles role { get { return Roles.CLUTZ; } }
    public override String english_name { get { return "Clutz"; } }

    public override String english_description {
        get {
            return "When I am " + TextHelper.arrested + " or " + TextHelper.die + ", I " + Keywords.KILL.toString() + " " +
                "a random " + Keywords.ROLE.toString() + ". " + ipretendSuspectedInnocent;
        }
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) {
        return getInnocentDisguise(DisguiseTarget.SUSPECTED);
    }

    public override Boolean hasInfo { get { return false; } }

    /// <summary>
    /// hasInfo is false, and this throws if it is called anyway.
    /// </summary>
    public override String generateInfoString(CaseSnapshot _snap) {
        throw new NotImplementedException();
    }

    public override string getTruthString() {
        return (killed_target == -1 ? "" : TextHelper.killedOneLocalised(killed_target) + "\n") + base.getTruthString();
    }

    public override String getUniqueSaveData() {
        return killed_target.ToString();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _arrested_address
    ) {
        // Reacts only when the arrested address is its own. Bad info suppresses the kill.
        if (has_bad_info || _arrested_address != address) return _board;
        
        killRandomRole(_board);
        
        return _board;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(
        Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _murdered_address,
        Maybe<RoleData> _killer
    ) {
        // Same guard as the arrest handler, applied to deaths. Only its own death triggers the
        // kill.
        if (has_bad_info || _murdered_address != address) return _board;
        
        killRandomRole(_board);
        
        return _board;
    }
    
    private void killRandomRole(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board) {
        // Victims exclude the Clutz itself and any role already dead or arrested. One of the
        // remaining entries is chosen at random.
        RoleData kill_target = CaseHelper.getRolesInPlay(_board)
            .Where(_r => _r.Value.getAddress() != address && !_r.Value.getIsDead() && !_r.Value.getIsArrested())
            .ToList()
            .getRandomElementFromList(random).Value;
        
        // The kill goes through the case with the Clutz passed as the killer, and only then is the
        // victim's address recorded for the truth text.
        case_ref.killAddress(kill_target.getAddress(), this.maybe<RoleData>());
        killed_target = kill_target.getAddress();
    }
}
