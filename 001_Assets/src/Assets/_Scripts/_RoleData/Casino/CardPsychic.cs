/*
 * Provides a one-target paid ability whose result is a number taken from the player's two cards.
 * If the picked role looks like a meddler or traitor, the truthful result is the sum of both
 * cards, with each card capped at 10; otherwise it is the lower card's value. Bad info swaps the
 * two outcomes. onAbilityUsedAction charges the chips and records the target. The target is also
 * saved and reloaded, which is why hasInfo needs both a spent ability and a recorded target before
 * generateCasinoInfoString runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using UnityEngine;
using Save;

    public class CardPsychic : CasinoRoleData, IHaveRoleAbility
    {
        /// <summary>
        /// Base cost, scaled by the multiplier and floored: a multiplier of 1.5 gives floor(1.5) =
        /// 1, and a multiplier of 2 gives 2.
        /// </summary>
        private const int ability_cost = 1;

        public CardPsychic(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
        {
        }

        public CardPsychic(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise,
            System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random,
            _from_save)
        {
            // Restores the picked address, using -1 when the save has none, so a loaded game can
            // still produce info.
            target = RoleHelper.tryLoadSingleValueFromUniqueData(role, _save, -1);
        }

        public override Roles role => Roles.CARD_PSYCHIC;
        public override string english_name => "Card Psychic";
        public override string english_description => TextHelper.ability_with_cost_marker + ": " + "Pick a " +
                                                      TextHelper.toString(Keywords.ROLE) + ", if they are a " +
                                                      TextHelper.toString(RoleClassifications.MEDDLER) + " or " +
                                                      TextHelper.toString(RoleClassifications.TRAITOR) + ", I " +
                                                      TextHelper.toString(Keywords.ANNOUNCE) +
                                                      " the sum of your " + TextHelper.cardsValues +
                                                      ". If not, I announce the " + TextHelper.value +
                                                      " of your lowest " +
                                                      TextHelper.toString(Keywords.CARD) + ".";

        protected override string fillDescription(string _description, CaseSnapshot _snapshot)
        {
            return _description.Replace(loc_marker_1,
                (Mathf.FloorToInt(ability_cost * ((CasinoCaseSnapshot) _snapshot).casino_payload.cost_multi))
                .ToString());
        }

        protected override string defaultFillDescription(string _description)
        {
            return _description.Replace(loc_marker_1, ability_cost.ToString());
        }

        public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string
        )>
        {
            (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + ", I " +
                                               TextHelper.toString(Keywords.ANNOUNCE) + " the " +
                                               TextHelper.value + " of your lowest " +
                                               TextHelper.toString(Keywords.CARD) +
                                               " if you pick a " +
                                               TextHelper.toString(RoleClassifications.MEDDLER) + " or " +
                                               TextHelper.traitorRole + ". Otherwise I " +
                                               TextHelper.toString(Keywords.ANNOUNCE) +
                                               " the sum of the " + TextHelper.cardsValues + " in your hand.")
        };

        /// <summary>
        /// Both conditions are required, because generateCasinoInfoString looks up the stored
        /// target directly.
        /// </summary>
        public override bool hasInfo => ability_exhausted && !(target == -1);
        public bool abilityExhausted => ability_exhausted;
        public int numberTargets => 1;
        public bool allowSelfTarget => true;

        public bool validateTarget(RoleData _roll_candidate)
        {
            return true;
        }

        public string getAbilityPrompt()
        {
            return TextHelper.ab_selectRolesLocalised(1);
        }

        protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(
            Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload,
            int _ability_user_address, List<int> _target_addresses)
        {
            // Ability uses by other addresses leave the board and the target unchanged.
            if (_ability_user_address != address)
            {
                return _board;
            }

            // Chips are spent first, then the first picked address is stored. The board itself is
            // not altered.
            casino_case.spendChips(Mathf.FloorToInt(ability_cost * casino_case.cost_multiplyer));
            target = _target_addresses[0];
            return _board;
        }

        private int target = -1;

        protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
        {
            // Uses visual classification, so a disguised role counts as the class it shows.
            bool is_target_bad = _snap.address_occupents[target].getVisualClassification().equalToAny(
                RoleClassifications.MEDDLER, RoleClassifications.TRAITOR);
            int number = -1;
            // The lowest card is announced when has_bad_info equals is_target_bad. With good info
            // that means a non-meddler, non-traitor target; bad info flips the result for both
            // kinds of target.
            if ((has_bad_info && is_target_bad) || (!has_bad_info && !is_target_bad))
            {
                // Lowest raw value: cards of 3 and 12 give 3.
                number = Mathf.Min(_snap.casino_payload.left_card.value, _snap.casino_payload.right_card.value);
            }
            else
            {
                // Each card counts as at most 10: cards of 3 and 12 give 3 + 10 = 13, and any two
                // cards of 10 or more give 20.
                number = Mathf.Min(_snap.casino_payload.left_card.value, 10) +
                         Mathf.Min(_snap.casino_payload.right_card.value, 10);
            }
            // The computed number is passed as data into the translated "The cards read" text.
            return checkTranslationWithData(englishInfo, number);
        }
        
        private string englishInfo(string _data)
        {
            return "The cards read " + _data + ".";
        }
        protected override Alignments getStartingAlignment()
        {
            return Alignments.GOOD;
        }

        protected override RoleClassifications getStartingClassification()
        {
            return RoleClassifications.INNOCENT;
        }
        
        /// <summary>
        /// Saved as a plain integer, which the save constructor reads back.
        /// </summary>
        public override string getUniqueSaveData()
        {
            return target.ToString();
        }
    }
