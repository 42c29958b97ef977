/*
 * Defines a good innocent role whose special ability picks a location. It later announces how many
 * roles with an evil visible alignment are among those CaseHelper.getAdjacentRolesFromGridPos
 * returns for that location. onSpecialAbility stores the chosen location type, generateInfoString
 * turns it into the count, and the stored value is saved as an int. With bad info it reports a
 * different number within the range of possible counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;

public class Alerter : RoleData, IHaveSpecialAbility {
    /// <summary>
    /// Empty until the ability is used or a saved value loads; generateInfoString logs and returns
    /// empty text while it is empty.
    /// </summary>
    Maybe<LocationTypes> ability_result = new Maybe<LocationTypes>();
    public Alerter(
        int _address,
        UnityEngine.Vector2Int _board_position,
        System.Random _random,
        Maybe<RoleData> _true_self
    ) : base(_address, _board_position, _random, _true_self) {}

    public Alerter(
        RoleDataSave _save,
        Maybe<RoleInfoSave> _info,
        Maybe<RoleDataSave> _disguise,
        System.Random _random,
        Func<RoleDataSave, RoleData> _from_save
    ) : base(_save, _info, _disguise, _random, _from_save) {
        ability_result = RoleHelper.tryLoadSimpleMaybeFromUniqueData(
            role, _save, (int _i) => (LocationTypes)_i
        );
    }

    public override Roles role => Roles.ALERTER;

    public override string english_name => "Alerter";
    public override string english_description =>
        TextHelper.toStringCap(Keywords.ABILITY) + ": Pick a "
            + TextHelper.toString(Keywords.LOCATION) + ". I "
            + TextHelper.toString(Keywords.ANNOUNCE) + " how many "
            + TextHelper.evilRoles + " are " + TextHelper.toString(Keywords.CARDINALLY_ADJACENT)
            + " to it.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            List<(DescriptionType, string)> __desc =
                new List<(DescriptionType, string)>();
            __desc.Add((DescriptionType.LYING_OR_TAINTED,
                TextHelper.whenIAmLyingOrTaintIAnnounce + " a random number between 0 and 4 that is incorrect."
            ));
            return __desc;
        }
    }
    public override string credits => "Robin Vale";

    public override bool hasInfo => abilityExhausted;
    public SpecialAbilityType ability_type => SpecialAbilityType.LOCATION;
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;
    public string getAbilityPrompt() =>
        TextHelper.ab_selectALocationLocalised;
    public void onSpecialAbility(
        Dictionary<UnityEngine.Vector2Int, Maybe<Either<RoleData, LocationData>>> _board,
        CaseActionPayload _payload,
        int _user_address,
        List<AbilityData> _data
    ) {
        if(_user_address != address) {
            return;
        }

        // The first entry must be LocationAbilityData; no entry or any other type is logged and
        // ignored, leaving ability_result unchanged.
        if(_data.Count == 0 || _data[0] as LocationAbilityData == null) {
            UnityEngine.Debug.LogError(role + " ability data was empty or not of the correct type!");
            return;
        }

        LocationAbilityData __ability = _data[0] as LocationAbilityData;
        ability_result = __ability.location.maybe();
    }
    public override string generateInfoString(CaseSnapshot _snap) {
        if(!ability_result.is_some) {
            UnityEngine.Debug.LogError(role + " trying to generate info string before ability has been used.");
            return "";
        }

        // The stored location type is looked up among the locations in play; a type not on the
        // board makes the indexer throw.
        LocationData __loc = CaseHelper.getLocationsInPlay(_snap.board)[ability_result.value];
        List<RoleData> surround = CaseHelper.getAdjacentRolesFromGridPos(
            _snap.board, __loc.getBoardPosition(), case_ref.board_size
        );
        // Counts by visual alignment, so disguised roles count as they appear.
        int __amount = surround.Count(
            (RoleData _r) => _r.getVisualAlignment() == Alignments.EVIL
        );

        if(has_bad_info) {
            // With no neighbours the true count is 0, so random.Next(1, 5) yields 1 to 4 and never
            // the truth.
            if(surround.Count == 0) {
                return info(random.Next(1, 5), __loc);
            }

            // Draws 0..Count inclusive and steps past the true value with wraparound. With 3
            // neighbours and 1 evil, a draw of 1 becomes 2; with 3 evil, a draw of 3 wraps to
            // (3+1)%4 = 0.
            int __shuffled = random.Next(0, surround.Count+1);
            if(__shuffled == __amount) {
                __shuffled = (__shuffled + 1) % (surround.Count+1);
            }
            return info(__shuffled, __loc);
        }
        return info(__amount, __loc);
    }
    private string info(int _nb, LocationData _loc) {
        // The count and location name feed the English template and the translation replacements,
        // and checkPlural then picks forms from _nb.
        return Localisation.LocalisationHelper.checkPlural(
            checkTranslationWithReplace(
                () => englishInfo(_nb.ToString(), _loc.name),
                () => _nb.ToString(),
                () => _loc.name
            ),
            _nb
        );
    }

    private string englishInfo(string _d1, string _d2) {
        return "There {#is/are} " + _d1 + " evil{#/s} beside the " + _d2 + ".";
    }

    public override string getUniqueSaveData() {
        return RoleHelper.saveSimpleMaybe(
            ability_result, (LocationTypes _l) => (int)_l
        );
    }
}
