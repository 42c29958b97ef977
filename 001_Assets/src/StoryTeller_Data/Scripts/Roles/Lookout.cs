/*
 * Runs a docks-case role that announces the cardinal distance from the Docks to the first
 * traitor-class role in play, and marks itself investigated at each round start. The last
 * announced distance is kept in said, which also drives hover highlighting of roles at that
 * distance and is the only value saved. With bad info it announces a random 1 to 4 that differs
 * from the true distance. With no traitor, a truthful Lookout says the beast is not seen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
using GaldeRex.Maybe;
using Localisation;
using Save;

public class Lookout : DocksRoleData {

    /// <summary>
    /// -1 until info is first generated.
    /// </summary>
    private int said = -1;

    public Lookout(int _address, Vector2Int _board_position, System.Random _random , Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self ) {
    }

    public Lookout(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, System.Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            // Reads the plain integer that getUniqueSaveData writes and falls back to -1 on
            // failure.
            this.said = int.Parse(_save.unique_data);
        }
        catch(System.Exception _e) {
            Debug.LogError(string.Format("Loading Failed! {0}! ({1}) Error: {2}", this.role, _save.unique_data, _e));
            this.said = -1;
        }
    }

    
    public override Roles role => Roles.LOOKOUT;
    public override string english_name => "Lookout";
    public override string english_description => "I " + TextHelper.toString(Keywords.ANNOUNCE) + " how many " + TextHelper.toString(Keywords.STEPS) + " the " + TextHelper.toString(RoleClassifications.TRAITOR) + " is from the " + TextHelper.toString(LocationTypes.DOCKS) + ". I start " + TextHelper.investigated + ".";
    public override List<(DescriptionType, string)> english_extra_descriptions => new List<(DescriptionType, string)>() {
        (DescriptionType.LYING_OR_TAINTED, TextHelper.whenIAmLyingOrTainted + " I " + TextHelper.toString(Keywords.ANNOUNCE) + " a random number of " + TextHelper.toString(Keywords.STEPS) + " between 1 and 4 that is incorrect.")
    };
    public override RoleGenerationConstraints getGenerationConstraints() {
        var list = new RoleGenerationConstraints(RoleGenerationMarkers.CANT_BE_ONLY_NOT_IN_PLAY, new InPlayClassificationRatioGC(RoleClassifications.TRAITOR, 1, DisguiseConstraintType.ALWAYS_IGNORE));
        return list;
    }
    /// <summary>
    /// Focus is offered only after a positive distance has been announced.
    /// </summary>
    public override bool has_hover_focus => this.said > 0 ;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        // Highlights role tiles whose cardinal distance to the Docks equals said.
        return _occupent.is_a && CaseHelper.cardinalDistance(_position, CaseHelper.getLocationsInPlay(_snap.board)[LocationTypes.DOCKS].getBoardPosition()) == this.said;
    }

    public override bool hasInfo => true;

    protected override string generateDocksInfoString(DocksCaseSnapshot _snap) {
        var potential_traitors = CaseHelper.getRolesInPlayOfClass(_snap.board, RoleClassifications.TRAITOR);
        if(potential_traitors.Count == 0) {
            if(this.has_bad_info) {
                // Next(1, 5) gives 1 to 4; with no traitor in play, any number is wrong.
                this.said = this.random.Next(1, 5);
                return this.checkTranslationWithPlural(this.englishInfo, this.said);
            }
            return this.checkTranslation(this.loc_no_info_key, this.englishNoInfo);
        }
        else {
            // Only the first traitor found is measured.
            var traitor = potential_traitors[0];
            var dist = CaseHelper.cardinalDistance(traitor.getBoardPosition(), CaseHelper.getLocationsInPlay(_snap.board)[LocationTypes.DOCKS].getBoardPosition());
            if(this.has_bad_info) {
                this.said = this.random.Next(1, 5);
                // A draw equal to the true distance is moved down by one, and 0 wraps to 4.
                // Example: true 1 and draw 1 gives 0, then 4; true 3 and draw 3 gives 2.
                if(this.said == dist) {
                    this.said--;
                    if(this.said == 0) {
                        this.said = 4;
                    }
                }
            }
            else {
                this.said = dist;
            }
            return this.checkTranslationWithPlural(this.englishInfo, this.said);
        }
    }

    private string englishInfo(string _data) {
        return "The beast is " + _data + " step{#/s} away from the docks!";
    }

    private string englishNoInfo() {
        return "The beast is nowhere to be seen...";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects) {
        this.investigated = true;
        // Unless obscured, the role also asks the case to add it as a suspect.
        if(!this.obscured) {
            this.case_ref.checkAddSuspect(this.role);
        }
        return base.onRoundStartAction(_board, _payload, _suspects);
    }

    public override string getUniqueSaveData() {
        return this.said.ToString();
    }

    private string loc_no_info_key => string.Format("{0} [info_no]", this.role);
}
