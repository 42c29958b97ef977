/*
 * When a role other than itself that looks like a traitor is arrested, the Downplayer overrides
 * that role's reveal with a randomly chosen role type from the underlings in play, and records the
 * arrested address. It stops working once it is arrested, dead or tainted. The recorded addresses
 * are saved as a comma-separated string, parsed back in the save constructor, and turned into the
 * truth string, worded in the singular or the plural.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Localisation;
using Save;
using UnityEngine;
using Random = System.Random;

public class Downplayer : RoleData
{
    public override Roles role => Roles.DOWNPLAYER;
    public override string english_name => "Downplayer";

    public override string english_description =>
        "All " + TextHelper.traitorRoles + " " + TextHelper.toString(Keywords.REVEAL) + " as " +
        TextHelper.toString(Keywords.IN_PLAY) + " " + TextHelper.underlingRoles + " when " +
        TextHelper.arrested + ". " + TextHelper.iLieAndPretendSuspected + ".";

    public override string credits => "QuietLantern";

    public override RoleGenerationConstraints getGenerationConstraints()
    {
        return new RoleGenerationConstraints(new ClassificationRatioGC(RoleClassifications.TRAITOR, 1, DisguiseConstraintType.NEVER_IGNORE));
    }

    public override bool hasInfo => false;

    /// <summary>
    /// Addresses of arrested roles whose reveal this Downplayer overrode; it starts empty and only
    /// onArrestAction adds to it.
    /// </summary>
    private List<int> affected_addresses = new List<int>();
    
    public Downplayer(int _address, Vector2Int _board_position, Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }

    public Downplayer(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        //Try to parse out the saved affected addresses
        try
        {
            // Restores the list written by getUniqueSaveData.
            affected_addresses = _save.unique_data.fromStringCommaSeperate();
        }
        catch (Exception e)
        {
            Debug.LogError($"Save data could not be parsed! ({_save.unique_data}) | {role} | Error: {e}");
            // On a parse failure the error is logged and the list is reset to empty, so loading
            // continues with no recorded effects.
            affected_addresses = new List<int>();
        }
        
    }

    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return CaseHelper.getGoodDisguise(DisguiseTarget.SUSPECTED);
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        //If they are arrested, dead, or tainted then stop
        if (arrested || dead || tainted) return _board;
        //If the arrested address is the same as ourselves, then stop
        if (_arrested_address == address) return _board;
        //Get all the roles in play
        var _in_play = CaseHelper.getRolesInPlay(_board);
        //Get the arrested role
        RoleData _arrested = _in_play[_arrested_address];
        //If they aren't a traitor, then we have no effect
        if (_arrested.getVisualClassification() != RoleClassifications.TRAITOR) return _board;
        //If they are a traitor then randomly choose an underling to reveal as
        Roles _rnd_underling = _in_play.Where(_r => CaseHelper.getClassificationFromRoleType(_r.Value.role) == RoleClassifications.UNDERLING)
            .ToList().getRandomElementFromList(random).Value.role;
        // The underling is drawn by the classification of each role's true type through
        // getClassificationFromRoleType, while the arrested role was tested by its visual
        // classification.
        _arrested.setOverrideRevealRole(_rnd_underling);
        //Log what address this works on
        affected_addresses.Add(_arrested.getAddress());
        // The base arrest handling runs only when an override was applied; every earlier exit
        // returns the board directly.
        return base.onArrestAction(_board, _payload, _arrested_address);
    }
    public override string generateInfoString(CaseSnapshot _snap)
    {
        return "";
    }

    public override string getUniqueSaveData()
    {
        // Comma-separated form that fromStringCommaSeperate parses in the save constructor.
        return affected_addresses.toStringCommaSeperated();
    }

    public override string getTruthString()
    {
        if (affected_addresses.Count == 0) return base.getTruthString();
        // The flag passed to checkOption is true when more than one address is listed, and it
        // selects between the two forms in the "{#underlings/an underling}" option of the text.
        // With addresses 3 and 7 the plural form is used, with only 3 the singular. englishTruth
        // supplies the English text for the default truth key.
        return LocalisationHelper.checkOption(checkTranslationWithData(loc_default_truth_key, englishTruth, CaseHelper.getSimpleMultiAddress(affected_addresses)), affected_addresses.Count != 1);
    }

    /// <summary>
    /// _data is the address list formatted by getSimpleMultiAddress.
    /// </summary>
    private string englishTruth(string _data) =>
        "I made " + _data + " reveal as {#underlings/an underling}.";
}
