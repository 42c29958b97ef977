/*
 * Defines a casino role that, when it is the role investigated, records the two cards in the
 * player's hand and then has the casino case replace them. onInvestigationAction stores the cards
 * in left_card and right_card before calling drawNewCards, and generateInfoString reports them
 * later. With bad info it reports two random cards that differ from both recorded ones instead.
 * Nothing is written to save data, and the loading constructor does not set the cards.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;
using CaseCreation;

public class Mutt : CasinoRoleData {
	/// <summary>
	/// Card infos captured from the payload at investigation. generateInfoString treats a left_card
	/// value of 0 as nothing recorded.
	/// </summary>
	private CasinoCardInfo left_card;
	private CasinoCardInfo right_card;

	public Mutt(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
	public Mutt(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) { }

	public override Roles role => Roles.MUTT;
	public override string english_name => "Mutt";
	public override string english_description => $"{TextHelper.whenInvestigated}, discard and redraw both {TextHelper.cards} in your hand. I {Keywords.ANNOUNCE.toString()} what your {TextHelper.cards} used to be.";
	public override List<(DescriptionType type, string text)> english_extra_descriptions
		=> new() {
			(DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I will still discard and redraw both {TextHelper.cards} in your hand but I will {Keywords.ANNOUNCE.toString()} 2 random {TextHelper.cards} that you did not have in your hand.")
		};
	public override RoleGenerationConstraints getGenerationConstraints()
		=> new(
			new PositionRolesIfExistsGC(GCPosition.NOT_SURROUNDING, DisguiseConstraintType.NEVER_IGNORE, Roles.EXTRAVERT)
		);
	protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address) {
		// Investigations of other roles pass through to the base handler untouched.
		if(_investigated_address != this.address) return base.onInvestigationAction(_board, _payload, _investigated_address);
		// The hand is read from the payload, so a non-casino payload leaves both the board and the
		// hand unchanged.
		if(_payload is not CasinoCaseActionPayload cp) {
			Debug.LogError($"Payload is not casino payload! This is not allowed!");
			return _board;
		}

		this.left_card = cp.left_card.info;
		this.right_card = cp.right_card.info;
		// Must come after the two reads above, or the recorded cards would be the new ones.
		this.casino_case.drawNewCards(true, true);
		return _board;
	}

	public override bool hasInfo => true;
	public override string generateInfoString(CaseSnapshot _snap) {
		if(this.has_bad_info) {
			// Each loop rerolls until its card matches neither recorded card. The loops are
			// independent, so c1 and c2 may be the same card. This branch does not check
			// investigated.
			CasinoCardInfo c1 = new(this.random), c2 = new(this.random);
			while(c1 == this.left_card || c1 == this.right_card) c1 = new(this.random);
			while(c2 == this.left_card || c2 == this.right_card) c2 = new(this.random);
			return this.getInfo(c1, c2);
		}

		// hasInfo is always true, so this empty result covers a role that has not been
		// investigated yet.
		if(!this.investigated || this.left_card.value == 0) return "";
		return this.getInfo(this.left_card, this.right_card);
	}

	private string getInfo(CasinoCardInfo _card_1, CasinoCardInfo _card_2) {
		// The English builder and the two symbol strings are passed separately, as replacement
		// values for the translated text.
		return this.checkTranslationWithReplace(() => this.infoEnglish(_card_1.toSymbolString(), _card_2.toSymbolString()), () => _card_1.toSymbolString(), () => _card_2.toSymbolString());
	}
	private string infoEnglish(string _data1, string _data2) {
		return $"I discarded the {_data1} and the {_data2}.";
	}

	public override string getUniqueSaveData() => "";
}
