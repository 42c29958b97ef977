/*
 * Implements a role that, at round start, taints one role that looks innocent and stores two
 * addresses to announce, one of them that tainted target. onRoundStartAction fills the three int
 * fields. generateInfoString turns them into text, the hover and reveal members highlight them,
 * and they are saved and loaded as a comma-separated string. setForcedTarget presets the fields so
 * that round start only applies the taint. With bad info, round start clears actual_target, and
 * the info text then names two roles that do not look innocent.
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
using static TextHelper;
using Random = System.Random;

public class BountyHunter : RoleData {
    /// <summary>
    /// Set only by setForcedTarget. When true, round start skips the random pick and the info text
    /// reuses the preset pair.
    /// </summary>
    private bool forced_targets;
    /// <summary>
    /// A value of -1 means unset. After round start target_a &lt;= target_b, and actual_target is
    /// one of the two.
    /// </summary>
    private int target_a = -1;
    private int target_b = -1;
    private int actual_target = -1;

    public BountyHunter(
        int _address,
        Vector2Int _board_position,
        Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) { }

    public BountyHunter(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        // Reads the "a,b,actual" string written by getUniqueSaveData. Fewer than three parts, or a
        // non-integer part, throws here.
        string[] split = _save.unique_data.Split(",");
        target_a = int.Parse(split[0]);
        target_b = int.Parse(split[1]);
        actual_target = int.Parse(split[2]);
    }

    public override Roles role { get { return Roles.BOUNTY_HUNTER; } }
    public override String english_name { get { return "Bounty Hunter"; } }

    public override String english_description {
        get {
            return "I pick and " + Keywords.TAINT.toString() + " an " + innocentRole + ".\n" +
                $"{whenInvestigated}, I {Keywords.ANNOUNCE.toString()} 2 {addresses}, one of which belongs to my {Keywords.TARGET.toString()}.";
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> temp = new List<(DescriptionType, string)>();

            temp.Add((DescriptionType.SPECIAL,
                $"My {Keywords.TARGET.toString()} can already be {TextHelper.tainted} when I pick them."));

            temp.Add((DescriptionType.SPECIAL,
                $"Apart from my {TextHelper.innocent} {Keywords.TARGET.toString()}, the other {addresses} can be anyone else, and can also be {TextHelper.tainted}."));

            temp.Add((DescriptionType.LYING_OR_TAINTED,
                $"{whenIAmLyingOrTainted} I will not {Keywords.TAINT.toString()} any {Keywords.ROLE.toString()} and I " +
                $"will {Keywords.ANNOUNCE.toString()} the {addresses} of 2 non-{innocentRoles}."));

            return temp;
        }
    }

    public override RoleGenerationConstraints getGenerationConstraints() {
        return new RoleGenerationConstraints(RoleGenerationMarkers.TAINTS);
    }

    public override bool hasInfo { get { return true; }}

    public override string generateInfoString(CaseSnapshot _snap) {
        // Once a target exists (forced, picked at round start, or restored from a save), the
        // stored pair is reused, so the text matches what round start tainted.
        if (forced_targets || actual_target != -1) {
            return checkTranslationWithReplace(
                () => getInfoEnglish(target_a, target_b),
                target_a,
                target_b
            );
        }
        
        // With good info but no target, round start never picked one, so the late-arrival text is
        // used.
        if (!has_bad_info) {
            return checkTranslation(loc_info_late_key, getInfoLateEnglish);
        }
        
        // Bad info draws the pair from roles that do not look innocent. The Bounty Hunter's own
        // address is dropped only when more than two remain. For example, with three such roles
        // including itself, itself is removed and the other two are shuffled.
        List<RoleData> roles_in_play = _snap.address_occupents.Values.Where(_r => _r.getVisualClassification() != RoleClassifications.INNOCENT).ToList();
        if (roles_in_play.Count > 2) roles_in_play.RemoveAll(_r => _r.getAddress() == address);
        
        roles_in_play.shuffle(random);

        target_a = roles_in_play[0].getAddress();
        target_b = roles_in_play[1].getAddress();

        // Swaps so the lower address is shown first, matching the ordering done at round start.
        if (target_a > target_b) {
            (target_a, target_b) = (target_b, target_a);
        }
        
        return checkTranslationWithReplace(
            () => getInfoEnglish(target_a, target_b),
            target_a,
            target_b
            );
    }
    
    /// <summary>
    /// Formats the numbers and delegates to the string overload. It is passed as a lambda together
    /// with the raw values so that checkTranslationWithReplace can substitute them.
    /// </summary>
    private string getInfoEnglish(int _data_1, int _data_2) {
        return getInfoEnglish(_data_1.ToString(), _data_2.ToString());
    }
    
    private string getInfoEnglish(string _data_1, string _data_2) {
        return $"My target is #{_data_1} or #{_data_2}.";
    }
    
    private string getInfoLateEnglish() {
        return "I arrived late. I have no targets.";
    }

    /// <summary>
    /// The tainted-target line is prepended only when a real target was chosen.
    /// </summary>
    public override string getTruthString() {
        return (actual_target == -1 ? "" : TextHelper.taintedOneLocalised(actual_target) + "\n") + base.getTruthString();
    }

    public override bool has_truth_hover_focus { get { return actual_target != -1; } }

    public override bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        return _occupent.is_a && _occupent.maybe_a.value.getAddress() == actual_target;
    }

    /// <summary>
    /// Draws a purple line to the tainted target. With no target it returns an empty list.
    /// </summary>
    public override List<RevealLineSettings> getRevealLines(CaseSnapshot _snap) {
        if (actual_target != -1) {
            return getRevealLineToTarget(actual_target, RevealLineColour.PURPLE, _snap);
        }
        
        return new List<RevealLineSettings>();
    }

    public override bool has_hover_focus { get { return true; } }

    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Unlike the truth focus above, this highlights both announced addresses, whichever one is
        // real.
        return _occupent.is_a && _occupent.maybe_a.value.getAddress().equalToAny(target_a, target_b);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        // Bad info taints no one and clears actual_target, which sends generateInfoString to its
        // bad-info branch.
        if (has_bad_info) {
            actual_target = -1;
            return _board;
        }

        if (forced_targets) {
            // The preset target is looked up by address. The announced pair was already stored by
            // setForcedTarget.
            CaseHelper.getRolesInPlay(_board)[actual_target].setTainted(true);
            return _board;
        }
        
        // Candidate targets are the addresses of roles in play that look innocent. Shuffling and
        // then taking First gives a random pick.
        List<int> new_actual_target = CaseHelper.getRolesInPlay(_board).Values
            .Where(_e => _e.getVisualClassification() == RoleClassifications.INNOCENT)
            .Select(_h => _h.getAddress())
            .ToList();
        new_actual_target.shuffle(random);

        int good_address = new_actual_target.First();

        // Decoy candidates are every other role in play except the target and the Bounty Hunter
        // itself. After shuffling, index 1 is still a random choice.
        List<int> blancs = CaseHelper.getRolesInPlay(_board).Values.Select(_e=>_e.getAddress())
            .Where(_e => _e != good_address && _e != getAddress())
            .ToList();
        blancs.shuffle(random);

        int[] others = { good_address, blancs[1] };
        // Sorted so that target_a <= target_b. For example, target 7 and decoy 3 give target_a 3
        // and target_b 7, so the position does not reveal which one is real.
        others = others.OrderBy(_e => _e).ToArray();
            
        target_a = others[0];
        target_b = others[1];
        actual_target = good_address;
        // Taints the target through its entry in the roles-in-play lookup, after all three fields
        // have been recorded.
        CaseHelper.getRolesInPlay(_board)[actual_target].setTainted(true);
            
        return _board;
    }

    /// <summary>
    /// This format is parsed back by the save constructor in the same order.
    /// </summary>
    public override String getUniqueSaveData() {
        return $"{target_a},{target_b},{actual_target}";
    }

    /// <summary>
    /// _announces must hold at least two addresses. The forced flag makes the next round start only
    /// apply the taint to _real_target.
    /// </summary>
    public void setForcedTarget(int _real_target, List<int> _announces) {
        actual_target = _real_target;
        target_a = _announces[0];
        target_b = _announces[1];
        forced_targets = true;
    }

    /// <summary>
    /// Translation key for the late-arrival text, built from the role enum.
    /// </summary>
    private String loc_info_late_key { get { return $"{role} [late_info]"; } }
}
