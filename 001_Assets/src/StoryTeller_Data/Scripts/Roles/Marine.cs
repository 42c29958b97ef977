/*
 * Runs a docks-case role with a one-target ability that announces the classification of the chosen
 * role. The ability can be used only while the boat is on this role's tile. The ability event
 * stores the target address, and that address enables the info, hover focus on the target and the
 * saved value. With bad info it announces a random classification other than the true one.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using Localisation;
using Save;

public class Marine : DocksRoleData, IHaveRoleAbility {

    /// <summary>
    /// Target address; -1 means no target yet, which disables info and focus.
    /// </summary>
    private int target = -1;

    public Marine(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {
    }

    public Marine(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        // -1 is passed as the fallback when the saved value is loaded.
        this.target = RoleHelper.tryLoadSingleValueFromUniqueData( this.role, _save, -1 );
    }


    public override Roles role => Roles.MARINE;
    public override string english_name => "Marine";
    public override string english_description => TextHelper.toStringCap(Keywords.ABILITY) + ": Pick a " + TextHelper.toString(Keywords.ROLE) + ". I " + TextHelper.toString(Keywords.ANNOUNCE) + " their " + TextHelper.toString(Keywords.CLASSIFICATION) + ". My " + TextHelper.toString(Keywords.ABILITY) + " can only be used when I am on the " + TextHelper.toString(Keywords.BOAT) + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>() {
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I will always " + TextHelper.toString(Keywords.ANNOUNCE) + " an incorrect random " + TextHelper.toString(Keywords.CLASSIFICATION) + ".")
    };
    public override bool hasInfo => this.target != -1;

    public override string generateInfoString(CaseSnapshot _snap) {
        if(this.target == -1) {
            Debug.LogError(string.Format("Trying to get info before shot has been made! {0}!", this.role));
            return "";
        }
        var chosen_class = CaseHelper.getRolesInPlay(_snap.board)[this.target].getVisualClassification();
        if(this.has_bad_info) {
            // Takes every classification, removes the true one and picks at random, so a lie is
            // never right by chance.
            var bad_class = new List<RoleClassifications>().addAll().remove(chosen_class).getRandomElementFromList(this.random);
            return this.info(this.target, bad_class);
        }
        else {
            return this.info(this.target, chosen_class);
        }
    }

    private string info(int _add, RoleClassifications _class) {
        // Fills the address and class name into the message, then resolves the article option for
        // that class.
        return LocalisationHelper.checkOption(this.checkTranslationWithReplace(() => this.englishInfo(_add.ToString(), TextHelper.toStringPlain(_class)), () => _add.ToString(), () => TextHelper.toStringPlain(_class)), TextHelper.getPrefixOption(_class));
    }

    private string englishInfo(string _data, string _data_2) {
        return "#" + _data + " is a{#/n} " + _data_2 + ".";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses) {
        // Records the target only when this Marine used the ability; it takes the first address,
        // since numberTargets is 1.
        if(_ability_user_address == this.address) {
            this.target = _target_addresses[0];
        }
        return _board;
    }

    public override bool has_hover_focus => this.ability_exhausted && this.target != -1;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        if(!_occupent.is_a) {
            return false;
        }
        return _occupent.maybe_a.value.getAddress() == this.target;
    }

    bool IHaveAbility.abilityExhausted {
        get {
            // Counts as exhausted when already used, when no docks case is attached, or when the
            // boat is not on this role's tile.
            return this.ability_exhausted || (this.docks_case == null || this.docks_case.boat.position != this.board_position);
        }
    }

    int IHaveAbility.numberTargets => 1;

    bool IHaveRoleAbility.allowSelfTarget => true;

    /// <summary>
    /// Any role is a valid target, this Marine included.
    /// </summary>
    bool IHaveRoleAbility.validateTarget(RoleData _roll_candidate) {
        return true;
    }

    string IHaveAbility.getAbilityPrompt() {
        return TextHelper.ab_selectRolesLocalised(1);
    }

    public override string getUniqueSaveData() {
        return this.target.ToString();
    }
}
