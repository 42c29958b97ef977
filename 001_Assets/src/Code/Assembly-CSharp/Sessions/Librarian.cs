/*
 * Librarian role for the clock variant, which announces a growing list of addresses drawn from one
 * board column. The first target is picked either on investigation or when info is first
 * generated, which also fixes starting_hour to the clock's true hours passed. After that, each
 * time-passed tick can append one more address from the same column, with one new address due
 * every five hours. With good info it picks the column with the most apparent evils and lists good
 * roles first; with bad info it swaps the two alignments. starting_hour and targets are saved as
 * "hour#addr,addr".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Save;
using UnityEngine;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

public class Librarian : ClockRoleData {
    const int trigger_hour = 5;

    /// <summary>
    /// Addresses announced so far, in announcement order. targets[0] fixes the column that later
    /// picks come from.
    /// </summary>
    List<int> targets = new List<int>();
    /// <summary>
    /// -1 means not started, and onTimePassedAction does nothing until it is set.
    /// </summary>
    int starting_hour = -1;

    public Librarian(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self) { }
    /// <summary>
    /// Parses the "hour#list" string from getUniqueSaveData. Any malformed piece resets both
    /// fields, so the role behaves as if never started.
    /// </summary>
    public Librarian(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save) {
        try {
            string[] s = _save.unique_data.Split('#');
            starting_hour = int.Parse(s[0]);
            targets = StaticHelper.fromStringCommaSeperate(s[1]);
        } catch (Exception e) {
            Debug.LogError($"Loading Failed! {role}! ({_save.unique_data}) Error: {e}");
            targets = new List<int>();
            starting_hour = -1;
        }
    }

    public override Roles role => Roles.LIBRARIAN;
    public override string english_name => "Librarian";
    public override string english_description => $"{TextHelper.whenInvestigated} and every {trigger_hour} hours after that, I {TextHelper.toString(Keywords.ANNOUNCE)} an {TextHelper.toString(Keywords.ADDRESS)} from the column containing the most {TextHelper.evilRoles}. " +
        $"I will {TextHelper.toString(Keywords.ANNOUNCE)} the {TextHelper.addresses} of the {TextHelper.goodRoles} in that column first.";
    public override List<(DescriptionType type, string text)> english_extra_descriptions {
        get {
            return new List<(DescriptionType, string)>() {
                (DescriptionType.LYING_OR_TAINTED, $"{TextHelper.whenIAmLyingOrTainted} I {TextHelper.toString(Keywords.ANNOUNCE)} {TextHelper.addresses} from the column containing the most {TextHelper.goodRoles} starting with the {TextHelper.addresses} of the {TextHelper.evilRoles}."),
            };
        }
    }

    public override bool hasInfo => true;

    protected override string generateClockInfoString(ClockCaseSnapshot _snap) {
        // Info can be requested before the investigation hook has set a start, so in that case the
        // start hour and first target are created here.
        if (starting_hour == -1) {
            starting_hour = clock_case.getTrueHoursPassed();
            createInitialTarget(_snap.board);
        }
        if (targets.Count > 0) {
            return getInfo(targets);
        }
        // Reached only if targets is still empty after the start was set; it logs and yields an
        // empty string.
        Debug.LogError($"No targets set but trying to generate info? {role}!");
        return "";
    }

    string getInfo(List<int> _targets) {
        // Both delegates build the same address text from the target list, one wrapped in the
        // English sentence and one bare.
        return checkTranslationWithReplace(
            () => getInfoEnglish(CaseHelper.getSimpleMultiAddress(_targets)),
            () => CaseHelper.getSimpleMultiAddress(_targets)
        );
    }

    string getInfoEnglish(string _data) {
        return $"I read about {_data}.";
    }

    public override string getUniqueSaveData() {
        return $"{starting_hour}#{StaticHelper.toStringCommaSeperated(targets)}";
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address) {
        // Every investigation of this role resets starting_hour to the current true hour and
        // appends a fresh initial target.
        if (_investigated_address == address) {
            starting_hour = clock_case.getTrueHoursPassed();
            createInitialTarget(_board);
        }
        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    void createInitialTarget(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board) {
        (List<RoleData> evils, List<RoleData> goods) = CaseHelper.getRolesInPlay(_board).Values.split(_r => _r.getVisualAlignment() == Alignments.EVIL);

        Dictionary<int, List<int>> column_goods = new Dictionary<int, List<int>>();
        Dictionary<int, List<int>> column_evils = new Dictionary<int, List<int>>();

        evils.ForEach(_r => column_evils.addOrCreate(_r.getBoardPosition().x, _r.getAddress()));
        goods.ForEach(_r => column_goods.addOrCreate(_r.getBoardPosition().x, _r.getAddress()));

        // With bad info the column is chosen by its count of apparent goods instead of evils.
        Dictionary<int, List<int>> collection_used = has_bad_info ? column_goods : column_evils;
        
        List<int> maxed_x_values = new List<int>();
        // Starts at 0, so any column with members qualifies. A new higher count replaces the list
        // and a tie is appended. Example: counts {0:2, 2:1, 3:2} give maxed_x_values [0,3].
        int max_so_far = 0;
        foreach(KeyValuePair<int, List<int>> element in collection_used) {
            if (element.Value.Count > max_so_far) {
                maxed_x_values = CollectionsExtension.makeListFromItem(element.Key);
                max_so_far = element.Value.Count;
            }
            else if (element.Value.Count == max_so_far) {
                maxed_x_values.Add(element.Key);
            }
        }

        int x = maxed_x_values.getRandomElementFromList(random);
        // Holds the addresses in column x of the alignment announced first: goods with good info,
        // evils with bad info, or an empty list when the column has none.
        List<int> in_good_row = has_bad_info ? (column_evils.ContainsKey(x) ? column_evils[x] : new List<int>()) : (column_goods.ContainsKey(x) ? column_goods[x] : new List<int>());

        if (in_good_row.Count > 0) {
            targets.Add(in_good_row.getRandomElementFromList(random));
        }
        else {
            // Falls back to the column's members from the collection used to pick it, which
            // contains x because x came from its keys.
            List<int> chosen_row = has_bad_info ? column_goods[x] : column_evils[x];
            targets.Add(chosen_row.getRandomElementFromList(random));
        }
        
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onTimePassedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _rep, int _new_time) {
        // Requires the role to be investigated, alive and started, so ticks before investigation
        // add nothing.
        if (!investigated || dead || starting_hour == -1) { return _board; }
        checkAddTarget(_board, _new_time);
        return base.onTimePassedAction(_board, _rep, _new_time);
    }

    void checkAddTarget(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, int _time) {
        // The expected count is (hours since start) / 5 + 1 with integer division. Example: start
        // 3 and time 12 give 9/5 + 1 = 2, so with one target a second is added. At most one target
        // is added per call.
        if ((_time - starting_hour) / trigger_hour + 1 == targets.Count) { return; }

        // Candidates are the roles in targets[0]'s column that are not yet announced. The
        // roles-in-play dictionary is indexed by address to find that first target.
        List<RoleData> in_column = CaseHelper.getRolesInColumn(_board, CaseHelper.getRolesInPlay(_board)[targets[0]].getBoardPosition(), case_ref.board_size).Where(_r => !targets.Contains(_r.getAddress())).ToList();

        if (in_column.Count > 0) {
            Alignments prioritise = has_bad_info ? Alignments.EVIL : Alignments.GOOD;
            // Good info prefers apparent goods and bad info prefers apparent evils. If none of
            // those remain in the column, any remaining role is picked.
            List<RoleData> prioritised = in_column.Where(_r => _r.getVisualAlignment() == prioritise).toListSafe();

            if (prioritised.Count == 0) {
                targets.Add(in_column.getRandomElementFromList(random).getAddress());
            }
            else {
                targets.Add(prioritised.getRandomElementFromList(random).getAddress());
            }
            
            // Info is reset only when a target was added. A column with no unannounced roles
            // leaves targets and info unchanged, and later ticks check again.
            resetInfo();
        }
    }

    public override bool has_hover_focus => true;
    public override bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent) {
        if (!_occupent.is_a) { return false; }
        // Highlights every role already announced.
        return targets.Contains(_occupent.maybe_a.value.getAddress());
    }
}
