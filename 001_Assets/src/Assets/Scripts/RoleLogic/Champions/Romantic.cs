/*
 * Romantic picks a partner address each time its info is generated, then announces that address, a
 * line for when an untainted Casanova is in play, or a self-love line. generateInfoString calls
 * checkForPartner on the snapshot board, which sets partner_address and is_jelly. Hover focus, the
 * info text and the save string all read those two fields afterwards. setForcedPartner pins a
 * partner and makes checkForPartner return early until onInfoReset clears the partner and the
 * forced flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using UnityEngine;
using static GaldeRex.Extensions.Random.RandomExtensions;

public class Romantic : RoleData
{
    /// <summary>
    /// -1 means no partner has been chosen yet. A value equal to address means the Romantic picked
    /// itself, which selects the self-love line.
    /// </summary>
    public int partner_address = -1;
    /// <summary>
    /// Set only by setForcedPartner. While true, checkForPartner leaves partner_address and
    /// is_jelly exactly as they are.
    /// </summary>
    private bool partner_forced = false;
    /// <summary>
    /// Recomputed on each unforced checkForPartner call. It is true when any in-play Casanova is
    /// untainted.
    /// </summary>
    public bool is_jelly = false;

    public Romantic(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Romantic(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        // Unique data has the form written by getUniqueSaveData, so "7,1" restores partner 7 with
        // is_jelly true. partner_forced is not part of that string and starts false.
        var _split = _save.unique_data.Split(',');
        if (_split.Length == 0)
            return;

        partner_address = int.Parse(_split[0]);
        is_jelly = int.Parse(_split[1]) == 1;
    }

    #region base overrides
    public override Roles role => Roles.ROMANTIC;

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(new RomanticGC());
    }

    public override string english_name => "Romantic";
    public override string english_description => $"I pick an {TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} {TextHelper.innocentRole} to be my lover. " +
        $"{TextHelper.whenInvestigated}, I {TextHelper.toString(Keywords.ANNOUNCE)} their {TextHelper.toString(Keywords.ADDRESS)}.";

    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>()
    {
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + $", my lover is an {TextHelper.toString(RoleClassifications.UNDERLING)} and I may or may not be " +
        $"{TextHelper.toString(Keywords.CARDINALLY_ADJACENT)} to them."),
        (DescriptionType.SPECIAL, $"When the {TextHelper.toString(Roles.CASANOVA)} is {TextHelper.toString(Keywords.IN_PLAY)} and I am not {TextHelper.lyingOrTainted}, I will {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_1}\"."),
        (DescriptionType.SPECIAL, $"If I find no valid {TextHelper.roles} that satisfy these rules, I will {TextHelper.toString(Keywords.ANNOUNCE)} \"{loc_marker_2}\".")
    };

    /// <summary>
    /// Only SPECIAL entries are rewritten. Their marker placeholders are swapped for the translated
    /// jelly and self-love lines, so the description quotes the same text generateInfoString can
    /// produce.
    /// </summary>
    protected override string fillExtraDescription(string _description, DescriptionType _type)
    {
        return _type != DescriptionType.SPECIAL ? _description :
            _description.Replace(loc_marker_1, checkTranslation(loc_jelly_key, getJellyEnglish))
                        .Replace(loc_marker_2, checkTranslation(loc_self_love_key, getSelfLoveEnglish));
    }

    public override bool hasInfo => true;

    /// <summary>
    /// There is no focus before a partner is chosen (-1) or when the Romantic chose itself, because
    /// there is no other role to highlight.
    /// </summary>
    public override bool has_hover_focus => partner_address != address && partner_address != -1;

    /// <summary>
    /// Only role occupants can match. The hovered role is highlighted when its address equals the
    /// stored partner.
    /// </summary>
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        if (!_occupent.is_a)
            return false;

        return _occupent.maybe_a.value.getAddress() == partner_address;
    }

    private void checkForPartner(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        // A partner set by setForcedPartner survives every later call until onInfoReset.
        if (partner_forced) // ignore checks
            return;

        // Jelly logic
        is_jelly = CaseHelper.getRolesInPlay(_board).Values.Any(_e => _e.role == Roles.CASANOVA && !_e.getIsTainted());

        // Neighbours are taken around the Romantic's own board_position. They feed both the
        // underling preference below and the innocent candidate list.
        var _neighbours = CaseHelper.getAdjacentRolesFromGridPos(_board, board_position, case_ref.board_size);

        // When lying or tainted, the partner must look like an underling and may come from
        // anywhere on the board. The jelly branch below is skipped in this case.
        if (has_bad_info) // only pick underling
        {
            var _n_maybes = CaseHelper.getRolesInPlay(_board).Select(_e => _e.Value).Where(_e => _e.getAddress() != address && _e.getVisualClassification() == RoleClassifications.UNDERLING).ToList();

            // If no role other than itself looks like an underling, the Romantic falls back to its
            // own address and so announces the self-love line.
            if (_n_maybes.Count == 0) // This is only really going to happen in weird testing scenarios!!
            {
                partner_address = address;
                return;
            }

            // see if any of our neighbours are underlings first and pick them - adhear to positional rules
            foreach (var _n_pos in _neighbours.Select(_e => _e.getBoardPosition()))
            {
                if (_n_maybes.Select(_e => _e.getBoardPosition()).Contains(_n_pos))
                {
                    partner_address = _neighbours.Where(_e => _e.getBoardPosition() == _n_pos).First().getAddress();
                    return;
                }
            }

            // no underlings near us - and our neighbours are not candidates as their grid positions don't match with candidates - select randomly
            _n_maybes.shuffle(random);
            partner_address = _n_maybes[0].getAddress();
            return;
        }

        // If truthful with an untainted Casanova in play, the partner is set to self.
        // generateInfoString checks is_jelly first, so it announces the jelly line rather than
        // self-love.
        if (is_jelly)
        {
            partner_address = address;
            return;
        }

        // Candidates are cardinally adjacent roles whose visible classification is INNOCENT. For
        // example, neighbours shown as innocent, innocent and underling give two candidates, and
        // one is picked at random.
        var _neighbour_maybes = _neighbours.Where(_r => _r.getVisualClassification() == RoleClassifications.INNOCENT).ToList();

        // If no neighbour looks innocent, partner_address becomes the Romantic's own address,
        // which produces the self-love line.
        if (_neighbour_maybes.Count == 0)
        {
            partner_address = getAddress();
            return;
        }

        partner_address = _neighbour_maybes.getRandomElementFromList(random).getAddress();
    }

    /// <summary>
    /// is_jelly keeps its previous value, because checkForPartner returns before recomputing it
    /// while the partner is forced.
    /// </summary>
    public void setForcedPartner(int _partner)
    {
        partner_address = _partner;
        partner_forced = true;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Partner selection runs on every call, so an unforced partner can change between calls
        // when the random choices differ.
        checkForPartner(_snap.board);

        // The priority is the jelly line when truthful and is_jelly is set, then self-love when
        // the partner is self, then the partner's address. With bad info the jelly line is never
        // used.
        return is_jelly && !has_bad_info ? checkTranslation(loc_jelly_key, getJellyEnglish)
            : partner_address == address ? checkTranslation(loc_self_love_key, getSelfLoveEnglish) : checkTranslationWithData(getInfoEnglish, partner_address);
    }

    private string getSelfLoveEnglish()
    {
        return "I love myself!";
    }

    private string getJellyEnglish()
    {
        return "My lover ran away with somebody else?!";
    }

    private string getInfoEnglish(string _data)
    {
        return $"I love #{_data}!";
    }

    /// <summary>
    /// Clearing the forced flag makes the next generateInfoString reselect the partner and
    /// recompute is_jelly.
    /// </summary>
    protected override void onInfoReset()
    {
        partner_address = -1;
        partner_forced = false;
    }

    public override string getTruthString()
    {
        return base.getTruthString();
    }

    public override string getUniqueSaveData()
    {
        return $"{partner_address}," + (is_jelly ? "1" : "0");
    }
    #endregion
    private string loc_self_love_key => $"{role} [self_love]";
    private string loc_jelly_key => $"{role} [jelly]";
}
