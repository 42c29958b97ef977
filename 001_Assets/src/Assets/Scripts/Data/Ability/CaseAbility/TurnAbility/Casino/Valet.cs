/*
 * Defines a casino role whose card ability discards a chosen card. A face card pays chips; any
 * other card names the role living at the address equal to the card's value. onSpecialAbility
 * stores the card in card_picked, hands it to the casino case for replacement and grants the
 * chips. generateInfoString later turns the stored card into a statement, giving a wrong role or a
 * refusal when this role has bad info. The card is saved as card data, or as an empty string when
 * none was picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;
using Save;

public class Valet : CasinoRoleData, IHaveSpecialAbility, IHaveAbility
{
    /// <summary>
    /// Empty until the ability runs or a save supplies a card. hasInfo and generateInfoString both
    /// depend on it being set.
    /// </summary>
    private Maybe<CasinoCard> card_picked = new Maybe<CasinoCard>();
    /// <summary>
    /// Chips paid for a face card, meaning any card whose value is 11 or more.
    /// </summary>
    private const int royalty_card = 20;

    public Valet(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
        
    }

    public Valet(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // An empty string is what getUniqueSaveData writes when no card was picked, so parsing is
        // skipped and card_picked stays empty.
        if(_save.unique_data != ""){
            try{
                card_picked = CasinoCard.parse(_save.unique_data).maybe();
            }catch(Exception e){
                Debug.LogError($"Could not parse the save data ({role} | '{_save.unique_data}')!\nError: {e}");
                card_picked = new Maybe<CasinoCard>();
            }
        }
    }

    public override Roles role => Roles.VALET;

    public override string english_name => "Valet";

    public override string english_description => $"{TextHelper.toStringCap(Keywords.ABILITY)}: Pick a {TextHelper.toString(Keywords.CARD)} and discard it. If the {TextHelper.toString(Keywords.CARD)} picked is a {TextHelper.toString(Keywords.FACE_CARD)}, gain {royalty_card} {TextHelper.chips_with_link}. Otherwise "
    + $"I {TextHelper.toString(Keywords.ANNOUNCE)} the identity of the {TextHelper.toString(Keywords.ROLE)} that lives at the {TextHelper.cardsValue} {TextHelper.toString(Keywords.ADDRESS)}.";

    public override List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            List<(DescriptionType, string)> _extras = new List<(DescriptionType, string)>();
            _extras.Add((DescriptionType.SPECIAL, $"If no {TextHelper.roles} live at the {TextHelper.toString(Keywords.ADDRESS)} of the chosen {TextHelper.cardsValue}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\"."));
            _extras.Add((DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted}, if you picked a {TextHelper.toString(Keywords.FACE_CARD)}, I {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\". Otherwise I {TextHelper.toString(Keywords.ANNOUNCE)} a random {TextHelper.suspectedRole} that is incorrect."));
            return _extras;
        }
    }

    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        switch(_type){
            case DescriptionType.SPECIAL:
                // Fills the marker with the empty-address message using blank data, so the
                // description shows the template without an address number.
                return _description.Replace(loc_marker_1, checkTranslationWithData(loc_info_empty_key, noOccupentInfoEnglish, ""));
            case DescriptionType.LYING_OR_TAINTED:
                // Shows the same refusal text that a lying Valet gives for a face card.
                return _description.Replace(loc_marker_1, checkTranslation(loc_info_lie_key, gainChipsLying));
            default:
                return _description;
        }
    }

    public override bool hasInfo => ability_exhausted && card_picked.is_some;

    public SpecialAbilityType ability_type => SpecialAbilityType.CARD_ABILITY;
    public bool abilityExhausted => ability_exhausted;
    public int numberTargets => 1;

    /// <summary>
    /// Only the acting Valet handles the event. The first data entry must be a
    /// CasinoCardAbilityData, and anything else falls through to the error log.
    /// </summary>
    public void onSpecialAbility(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _user_address, List<AbilityData> _data)
    {
        if(_user_address != address){
            return;
        }

        if(_data.Count > 0){
            CasinoCardAbilityData data_card_picked = _data[0] as CasinoCardAbilityData;
            if(data_card_picked != null){
                card_picked = data_card_picked.card_picked.maybe();
                // Hands the picked card to the casino case, which discards and replaces it as the
                // description says.
                casino_case.replaceCard(data_card_picked.card_picked);
                // A Valet with bad info still discards the card but pays nothing;
                // generateInfoString then reports the refusal.
                if(data_card_picked.card_picked.value >= 11 && !has_bad_info){
                    casino_case.gainChips(royalty_card);
                }
                // Returns here so that the error log below is reached only when the data is empty
                // or of another type.
                return;
            }
        }
        Debug.LogError($"Did not know how to parse special ability data! List was either empty or of the wrong type! ({role})");
    }

    public string getAbilityPrompt()
    {
        return TextHelper.ab_selectACardLocalised;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        if(!card_picked.is_some){
            Debug.LogError($"{role} | Trying to get info string before card is picked!");
            return "";
        }
        // Face cards never name an address: a truthful Valet reports 20 chips, and a lying one
        // reports the refusal.
        if(card_picked.value.value >= 11){ // FACE CARDS
            if(has_bad_info){
                return checkTranslation(loc_info_lie_key, gainChipsLying);
            }
            return checkTranslationWithData(gainChipsInfoEnglish, royalty_card);
        }
        Dictionary<int, RoleData> occupents = _snap.address_occupents;
        if(has_bad_info){
            // The claimed role is drawn from the case's true suspects. For a 7 of some suit, this
            // names a random suspect as living at #7.
            RoleData rng_suspect = _snap.true_suspect_list.getRandomElement(random);
            // The clash check only applies when someone lives at the address. An empty address can
            // be given any suspect, because any name is then wrong.
            if(occupents.ContainsKey(card_picked.value.value) && rng_suspect.role == occupents[card_picked.value.value].role){
                // If its the same role just get a different one! (Saves either the player or me from a soft-lock (whichever is worse...))
                rng_suspect = _snap.true_suspect_list.Where(_r => _r.role != rng_suspect.role).ToList().getRandomElementFromList(random);
            }
            return checkTranslationWithReplace(loc_info_full_key, ()=>{return occupentInfoEnglish(rng_suspect.name, card_picked.value.value.ToString());}, ()=>{return rng_suspect.name;}, card_picked.value.value.ToString);
        }else{
            // Card value is used directly as an address; a value with no entry in
            // address_occupents means nobody lives there.
            if(!occupents.ContainsKey(card_picked.value.value)){
                // Empty address!
                return checkTranslationWithData(loc_info_empty_key, noOccupentInfoEnglish, card_picked.value.value);
            }else{
                string role_name = occupents[card_picked.value.value].name;
                return checkTranslationWithReplace(loc_info_full_key, ()=>{return occupentInfoEnglish(role_name, card_picked.value.value.ToString());}, ()=>{return role_name;}, card_picked.value.value.ToString);
            }
        }
        
    }

    private string gainChipsInfoEnglish(string _data) => $"Here are your {_data} chips.";
    private string gainChipsLying() => "I am sorry. I cannot give you any chips.";

    private string noOccupentInfoEnglish(string _data) => $"No one lives at #{_data}";
    private string occupentInfoEnglish(string _data, string _data_2) => $"The {_data} lives at #{_data_2}.";

    /// <summary>
    /// Adds a line naming the picked card's value and suit sprite only after a card has been
    /// picked.
    /// </summary>
    public override string getTruthString() => $"{(card_picked.is_some ? checkTranslationWithReplace(loc_default_truth_key, englishTruth, () => {return card_picked.value.info.valueString(true);}, () => {
        
        return card_picked.value.info.suitTextSprite();}) + "\n" : "")}{base.getTruthString()}";
    private string englishTruth() => englishTruth(card_picked.value.info.valueString(true), card_picked.value.info.suitTextSprite());
    private string englishTruth(string _data, string _data_2) => $"You picked the {_data} of {_data_2}.";

    public override string getUniqueSaveData()
    {
        if(!card_picked.is_some){
            return "";
        }
        // Produces the string that CasinoCard.parse reads back in the save constructor.
        return CasinoCard.toData(card_picked.value);
    }

    private string loc_info_empty_key => $"{role} [info_empty]";
    private string loc_info_full_key => $"{role} [info_full]";
    private string loc_info_lie_key => $"{role} [info_lie]";
}
