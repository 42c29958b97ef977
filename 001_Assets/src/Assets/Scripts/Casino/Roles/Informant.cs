/*
 * Informant names two addresses: normally one role that looks good and one that looks evil, and
 * under bad info two roles that look good. It prefers uninvestigated roles and falls back to all
 * roles of the wanted alignment, then stores the pair in ascending order in target_1 and target_2.
 * Those fields drive hover focus and make investigating either target free while chips are under
 * chips_threshold and the info is good. createAndForceSetInfo pins a pair so later info calls
 * reuse it, and the pair is saved as "t1,t2".
 */
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Informant : CasinoRoleData
{
    // Public.
    public override Roles role { get { return Roles.INFORMANT; } }
    public override string english_name { get { return "Informant"; } }
    public override string english_description {
        get {
            return "I " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.toString(Keywords.ADDRESS) + " of 2 " + TextHelper.roles + ". One of them is " +
                TextHelper.toString(Alignments.GOOD) + ", the other is " + TextHelper.toString(Alignments.EVIL) + ". " +
                String.Format("If you have fewer than {0} {1}, {2} these {3} is free.\nStarts {4}.",
                    chips_threshold, TextHelper.toString(Keywords.CHIPS), TextHelper.investigating, TextHelper.roles, TextHelper.investigated);
        }
    }
    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> _d = new List<(DescriptionType, string)>();

            _d.Add((DescriptionType.SPECIAL, "I start " + TextHelper.investigated + " even when I am " + TextHelper.lying + " or " + TextHelper.tainted + "."));

            _d.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTainted + ", I will " + TextHelper.toString(Keywords.ANNOUNCE) + " the " + TextHelper.addresses + " of 2 " + TextHelper.goodRoles +
                " and " + TextHelper.investigating + " them will not be free."));
            
            return _d;
        }
    }
    public override bool hasInfo { get { return true; } }
    public override bool has_hover_focus { get { return true; } }

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Before any targets are picked, both fields hold -1.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress().equalToAny(target_1, target_2);
    }

    /// <summary>
    /// Unless the targets were forced, every call picks a fresh pair.
    /// </summary>
    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap) {
        // Pick some new targets.
        Dictionary<int,RoleData>    _address_occupents      = _snap.address_occupents;
        // Where is lazy, so this query runs again on the current occupants each time the good and
        // evil lists are built from it.
        var                         _uninvestigated_roles   = _address_occupents.Values.Where(_r => { return !_r.getIsInvestigated(); });
        List<RoleData>              _good_roles             = _uninvestigated_roles.Where(
            _r => { return _r.getVisualAlignment() == Alignments.GOOD; }
            ).ToList();
        ///             Informants can break.
        if ( target_forced ) {
            return getInfo();
        } else if ( has_bad_info ) {
            // With fewer than two uninvestigated good roles, investigated ones are allowed too.
            // Fewer than two in total logs an error and gives no info.
            if ( _good_roles.Count < 2 ) {
                /// If we are checking for good info and don't have enough good roles we are forced to check our lists plainly.
                _good_roles     = _address_occupents.Values.Where(
                    _r => { return _r.getVisualAlignment() == Alignments.GOOD; }
                    ).ToList();
                if ( _good_roles.Count < 2 ) {
                    Debug.LogError("Informant could not find 2 good roles!!!");
                    return "";
                }
            }
            List<int>   _info_addresses   = _good_roles.getRandomElementsFromList(random, 2).Select(_t => { return _t.getAddress(); }).ToList();
            // Example: picks #7 and #2 give target_1 = 2 and target_2 = 7, so the order does not
            // show which was picked first.
            _info_addresses.Sort();


            target_1        = _info_addresses[0];
            target_2        = _info_addresses[1];

            return getInfo();
        }
        // Each list falls back on its own: an empty good or evil list is refilled from every role
        // with that visible alignment, investigated or not.
        List<RoleData>              _evil_roles             = _uninvestigated_roles.Where(
            _r => { return _r.getVisualAlignment() == Alignments.EVIL; }
            ).ToList();
        ///             Make sure we have options.
        if (_good_roles.Count == 0)
            _good_roles = _address_occupents.Values.Where(
                _r => { return _r.getVisualAlignment() == Alignments.GOOD; }
            ).ToList();

        if (_evil_roles.Count == 0)
            _evil_roles = _address_occupents.Values.Where(
                _r => { return _r.getVisualAlignment() == Alignments.EVIL; }
            ).ToList();
        ///             Fallback.
        if (_evil_roles.Count == 0 || _good_roles.Count == 0) {
            // An empty string is returned if either alignment has no role on the board at all.
            Debug.LogError("NO GOOD/BAD roles found!!! This shouldnt be possible!");
            return "";
        }
        ///             Pick and sort.
        target_1        = _good_roles.getRandomElementFromList(random).getAddress();
        target_2        = _evil_roles.getRandomElementFromList(random).getAddress();
        // Without this step the good pick would always come first. Swapping (for example, good #9
        // and evil #4 become 4 and 9) keeps the order from revealing which one is good.
        if ( target_1 > target_2) {
            int _temp   = target_1;
            target_1    = target_2;
            target_2    = _temp;
        }

        return getInfo();
    }

    private string getInfo() {
        // The English builder runs inside a lambda, and both addresses are passed for substitution
        // into a translated line.
        return checkTranslationWithReplace(() => { return getInfoEnglish(target_1.ToString(), target_2.ToString()); }, target_1, target_2);
    }

    private string getInfoEnglish(string _data_1, string _data_2) {
        return "Be careful of #"+ _data_1 +" and #"+ _data_2 +"!";
    }

    public void createAndForceSetInfo(int _t1, int _t2) {
        target_1        = _t1;
        target_2        = _t2;
        // The next info call returns these addresses instead of picking new ones.
        target_forced   = true;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // This is set even with bad info, matching the special extra description.
        investigated    = true;

        // An obscured Informant does not add its role to the suspect list.
        if ( !obscured ) case_ref.checkAddSuspect(role);

        return _board;
    }
    ///                     Casino Only
    public override int fetchInvistigationCost (int _investigating_address, int _cost, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload) {
        // Example: with good info, 40 chips and investigating target_2, the cost is 0. At 50 chips
        // or more, or for any other address, the given cost is returned unchanged.
        if ( !has_bad_info && _payload.chips < chips_threshold && _investigating_address.equalToAny(target_1, target_2) )
            return 0;
        return _cost;
    }
    public override string getUniqueSaveData() {
        // Produces, for example, "2,7", or "-1,-1" if no pair was picked.
        return target_1 + "," + target_2;
    }
    // Framework.
    public const int chips_threshold = 50;
    // Client.
    private bool              target_forced;
    private int                 target_1        = -1, target_2 = -1;

    public Informant(int _address, Vector2Int _board_position, System.Random _random,
                        Maybe<RoleData> _true_self)
        : base(_address, _board_position, _random, _true_self) {}
    public Informant(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) 
        : base(_save, _info, _disguise, _random, _from_save) {
        // A malformed string, such as one with a single part, throws; after logging, both targets
        // are reset to -1.
        try {
            string[]    _split  = _save.unique_data.Split(',');
            target_1            = int.Parse(_split[0]);
            target_2            = int.Parse(_split[1]);
        } catch (Exception _e) {
            Debug.LogError("Something went wrong parsing save data! Error: " + _e);
            target_1            = -1;
            target_2            = -1;
        }
    }
}
