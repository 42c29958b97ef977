using UnityEngine;

using GaldeRex.Maybe;

using Save;

/// <summary>
/// Role Card for the Casino - <see cref="Roles.CROUPIER"/>
/// </summary>
public class Croupier : CasinoRoleData
{
    /// <summary>
    /// Configuration Constructor for the Role
    /// </summary>
    public Croupier(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }

    /// <summary>
    /// Save Constructor for the Role
    /// </summary>
    public Croupier(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) :
        base(_save, _info, _disguise, _random, _from_save)
    {

    }

    /// <summary>
    /// Cost of discarding a card as the Croupier
    /// </summary>
    private static int discard_cost = 2;

    /// <inheritdoc cref="RoleData.role"/>
    public override Roles role => Roles.CROUPIER;

    /// <inheritdoc cref="RoleData.english_name"/>
    public override string english_name => "Croupier";

    /// <inheritdoc cref="RoleData.english_description"/>
    public override string english_description => string.Format(
        "While I am {0}, {1}, discarding a {2} costs {3} {4}. {5}.",
        TextHelper.investigated, TextHelper.aliveAndNotArrested, TextHelper.toString(Keywords.CARD),
        discard_cost, TextHelper.chips_with_link, TextHelper.iLieAndPretendSuspected
    );

    /// <inheritdoc cref="RoleData.english_extra_descriptions"/>
    public override System.Collections.Generic.List<(DescriptionType, string)> english_extra_descriptions
    {
        get
        {
            var _output = new System.Collections.Generic.List<(DescriptionType, string)>();

            _output.Add(
                (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmTainted + ", discarding a " + TextHelper.toString(Keywords.CARD) + " will not cost you any " + TextHelper.chips_with_link)
            );

            return _output;
        }
    }

    /// <inheritdoc cref="RoleData.credits"/>
    public override string credits => "Fernwhistle";

    /// <inheritdoc cref="RoleData.getGenerationConstraints"/>
    public override RoleGenerationConstraints getGenerationConstraints() => new RoleGenerationConstraints(
        new InPlayRequireRoleGC(checkRoleForConstraints, new RequirementEEB(() => LevelEditorHelper.cardAbilityRole), 1, DisguiseConstraintType.ALWAYS_IGNORE)
    );

    /// <summary>
    /// Test to see if a <see cref="Roles"/> can be forced in play by this <see cref="Croupier"/>
    /// </summary>
    private bool checkRoleForConstraints(Roles _role) => CaseHelper.createEmptyRole(_role) is IHaveSpecialAbility _casted && _casted.ability_type == SpecialAbilityType.CARD_ABILITY;

    /// <inheritdoc cref="RoleData.generateDisguiseCharacteristics"/>
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) => CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);

    /// <inheritdoc cref="CasinoRoleData.onCardDrawnAction(System.Collections.Generic.Dictionary{Vector2Int, Maybe{Either{RoleData, LocationData}}}, CasinoCaseActionPayload, System.Collections.Generic.List{CasinoCard}, System.Collections.Generic.List{CasinoCard})"/>
    protected override System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCardDrawnAction(
        System.Collections.Generic.Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CasinoCaseActionPayload _payload,
        System.Collections.Generic.List<CasinoCard> _discarded, System.Collections.Generic.List<CasinoCard> _new_cards
    )
    {
        // Discards are charged only while this card is investigated, untainted, alive and not
        // arrested, and only when at least one card is discarded. Otherwise the base handler is
        // skipped.
        if (!investigated || tainted || dead || arrested || _discarded.Count == 0)
        {
            return _board;
        }

        // Each discarded card costs 2 chips; for example, 3 discards cost 6.
        casino_case.spendChips(discard_cost * _discarded.Count);

        return base.onCardDrawnAction(_board, _payload, _discarded, _new_cards);
    }

    /// <inheritdoc cref="RoleData.hasInfo"/>
    public override bool hasInfo => false;

    /// <inheritdoc cref="RoleData.generateInfoString(CaseSnapshot)"/>
    public override string generateInfoString(CaseSnapshot _snap) => "";

    /// <inheritdoc cref="RoleData.getUniqueSaveData"/>
    public override string getUniqueSaveData() => "";
}
