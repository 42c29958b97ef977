/*
 * Fills a single text box with localised codex information for one of three uses: a roles
 * selection prompt, a quirks selection prompt (minimum or maximum), or a description of a role
 * class or of quirks followed by a discovered count. Each text is looked up under a fixed key in
 * the UI localisation asset, and an English builder method gives the fallback wording. Progress
 * counts come from the global stats data held by GameHandler.
 */
using System.Linq;
using System.Collections.Generic;
using BraleRo;
using Localisation;
using TMPro;

namespace Codex {
    public class CodexClassInfo : UnityEngine.MonoBehaviour, IAmLocalised
    {
        [UnityEngine.Header("References")]
        [UnityEngine.SerializeField]
        private TMP_Text description;

        BraleRo.AssetKey localisation_asset { get { return LocalisationHelper.ui_asset; } }

        string loc_discovered_key { get { return "Codex [disc]"; } }
        string loc_selectedRoles_key { get { return "Codex [sele_R]"; } }
        string loc_selectedQuirks_key { get { return "Codex [sele_Q]"; } }
        string loc_selectedQuirksMost_key { get { return "Codex [sele_QM]"; } }


        /// <summary>
        /// _roles picks the roles prompt, otherwise the quirks minimum prompt. Both fill in the
        /// required and current counts, for example "Select at least 3 roles. (1 currently
        /// selected)".
        /// </summary>
        public void setUpAsSelection(int _min_required, int _current_selected, bool _roles)
        {
            description.text = _roles ? getSelectRolesText(_min_required, _current_selected)
                                      : getSelectQuirksText(_min_required, _current_selected);
        }
        public void setUpAsMaxQuirkSelection(int _max_required, int _current_selected)
        {
            description.text = getSelectQuirksMaxText(_max_required, _current_selected);
        }

        /// <summary>
        /// Replaces the text with the class description, then appends a blank line and the
        /// discovered count. Only roles in _roles whose classification matches are counted.
        /// </summary>
        public void setUpClass(RoleClassifications _classification, List<Roles> _roles)
        {
            description.text = GameHandler.Text.getDescription(_classification);

            var classifications = _roles.Where(_r => CaseHelper.getClassificationFromRoleType(_r) == _classification)
                                        .ToList();
            var discovered_all  = GameHandler.StatsData.roles_discovered;
            // Counts the filtered roles that appear in the stats' discovered set. For example, 5
            // matching roles of which 3 are discovered gives "Discovered: 3/5".
            int discovered = classifications.Aggregate(0, (_a, _r) => _a + (discovered_all.Contains(_r) ? 1 : 0));
            description.text += "\n\n"+getDiscoveredText(discovered, classifications.Count);
        }
        public void setUpQuirks(List<CaseQuirks> _quirks)
        {
            description.text = GameHandler.Text.getQuirksDescription();
            // The numerator counts the played quirks that are also in _quirks. The denominator is
            // the size of _quirks.
            description.text += $"\n\n{getDiscoveredText(GameHandler.StatsData.played_case_quirks.Count(_q => _quirks.Contains(_q)), _quirks.Count)}";
        }

        /// <summary>
        /// Builds the count as one "x/y" string before lookup. The translated line therefore gets a
        /// single data value, not two.
        /// </summary>
        private string getDiscoveredText(int _discovered, int _total)
        {
            return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_discovered_key, englishDiscovered, $"{_discovered}/{_total}");
        }
        private string englishDiscovered(string _data)
        {
            return $"Discovered: {_data}";
        }

        private string getSelectRolesText(int _min, int _selected)
        {
            return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_selectedRoles_key, englishSelectRoles, _min.ToString(), _selected.ToString());
        }
        private string getSelectQuirksText(int _min, int _selected)
        {
            return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_selectedQuirks_key, englishSelectQuirks, _min.ToString(), _selected.ToString());
        }
        /// <summary>
        /// The first argument is placed where the limit goes in "Select at most {_d1} quirks", so
        /// here it carries the maximum.
        /// </summary>
        private string getSelectQuirksMaxText(int _min, int _selected)
        {
            return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_selectedQuirksMost_key, englishSelectQuirksMax, _min.ToString(), _selected.ToString());
        }

        private string englishSelectRoles(string _d1, string _d2)
        {
            return $"Select at least {_d1} roles. ({_d2} currently selected)";
        }
        private string englishSelectQuirks(string _d1, string _d2)
        {
            return $"Select at least {_d1} quirks. ({_d2} currently selected)";
        }
        private string englishSelectQuirksMax(string _d1, string _d2)
        {
            return $"Select at most {_d1} quirks. ({_d2} currently selected)";
        }
    }
}
