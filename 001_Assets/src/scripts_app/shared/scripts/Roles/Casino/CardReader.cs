/*
 * Defines a casino role with no ability whose info checks the two casino cards against the board.
 * Each card valued 10 or less names an address, and the role reports whether any occupant at those
 * addresses looks evil. The check reads the card payload and the address-to-occupant map from the
 * case snapshot. has_bad_info then flips the verdict before one of two fixed messages is returned
 * through checkTranslation.
 */
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Collections.Generic;
using System.Linq;

public class CardReader : CasinoRoleData
{
    #region Constructors
    public CardReader (int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) {}

    public CardReader (Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, System.Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {}
    #endregion Constructors

    #region Properties
    public override Roles role => Roles.CARD_READER;

    public override string english_name => "Card Reader";

    public override string english_description
    {
        get
        {
            string det_evil = $"{TextHelper.whenInvestigatedIAnnounce} if at least 1 {TextHelper.evilRole} is at an {TextHelper.toString(Keywords.ADDRESS)} equal to one of your {TextHelper.cardsValue}.";

            return det_evil;
        }
    }

    public override List<(DescriptionType, string)> english_extra_descriptions => new ()
    {
        (DescriptionType.SPECIAL, string.Concat(TextHelper.faceCards_cap, " have no ", TextHelper.value, " and point to no ", TextHelper.addresses, ".")),
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTaintIAnnounceOppositeOfTrue)
    };

    public override string credits => "Alex M. & J. Rowan";

    public override bool hasInfo => true;
    #endregion Properties

    #region Override Methods
    public override bool has_hover_focus => false;

    protected override string generateCasinoInfoString(CasinoCaseSnapshot _snap)
    {
        List<int> cards_picked = new List<int>();

        // Cards valued above 10 are skipped, so they point to no address. With a left card of 3
        // and a right card of 12, only address 3 is checked. If both cards share a value, that
        // value is added twice, which does not change the Any result.
        if (_snap.casino_payload.left_card.value <= 10)
            cards_picked.Add(_snap.casino_payload.left_card.value);
        if (_snap.casino_payload.right_card.value <= 10)
            cards_picked.Add(_snap.casino_payload.right_card.value);

        Dictionary<int, RoleData> occupents = _snap.address_occupents;

        // This uses the visual alignment, so a disguised role counts as whatever it appears to be.
        // A card value with no occupant at that address counts as not evil.
        bool evil_card = cards_picked.Any(_a => occupents.ContainsKey(_a) && occupents[_a].getVisualAlignment() == Alignments.EVIL);

        // A lying or tainted Card Reader announces the opposite of the true result.
        if(has_bad_info)
        {
            evil_card = !evil_card;
        }

        if (evil_card)
        {
            return checkTranslation(loc_evil_info_key, getEvilInfoEnglish);
        }

        return checkTranslation(getGoodInfoEnglish);
    }

    private string getGoodInfoEnglish()
    {
        return "Your cards show no evil.";
    }

    private string getEvilInfoEnglish()
    {
        return "Evil lurks within your cards!";
    }
    #endregion Override Methods

    public override string getUniqueSaveData()
    {
        // There is no per-instance state to save, because the verdict is recomputed from the
        // snapshot each time.
        return "";
    }

    private string loc_evil_info_key => $"{role} [info_evil]";
}
