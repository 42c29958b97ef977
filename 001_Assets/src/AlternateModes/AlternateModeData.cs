/*
 * Base for every alternate mode, plus the per-mode stats record. Static factories turn
 * AlternateModeTypes values into concrete modes: createData gives a fresh mode, and loadData
 * rebuilds the modes that carry run state from a save string. Subclasses supply the type, English
 * texts, startMode and onModeCompleted. The base adds localised name and description lookups, an
 * unlock rule based on region tiers, and helpers that build a basic lead for a region. Shared
 * "Mode_G" strings give modes a common way to format highscores and counts for
 * getExtraDescription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;
using UnityEngine;
using Leads;
using Save;
using Visual;
using GaldeRexLocalisation = BraleRo;
using Random = System.Random;
using GaldeRex.Generic;
using Localisation;

namespace AlternateModes {
    public abstract class AlternateModeData : GaldeRexLocalisation.IAmLocalised {
        
        
        public abstract AlternateModeTypes mode_type { get; }

        protected abstract string english_name { get; }
        
        protected abstract string english_description { get; }
        
        /// <summary>
        /// Looks up the translated name under loc_name_key in the misc localisation asset, with
        /// english_name as the fallback text.
        /// </summary>
        public string name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, () => english_name, false);

        public string description => LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, () => english_description);


        public abstract void startMode(Regions _region, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng);

        public abstract void onModeCompleted(GameState _state, bool _success);


        /// <summary>
        /// Builds one instance per mode type in the list CollectionsExtension.addAll fills, each
        /// through createData; a type with no case in createData makes this throw.
        /// </summary>
        public static List<AlternateModeData> createAllModes() => GaldeRex.Extensions.Collections.CollectionsExtension.addAll(new List<AlternateModeTypes>())
                                                                        .Select(createData)
                                                                        .ToList();

        /// <summary>
        /// Same as createAllModes, but keeps only modes whose modeUnlocked returns true; each call
        /// builds fresh instances.
        /// </summary>
        public static List<AlternateModeData> createAllUnlockedModes() => GaldeRex.Extensions.Collections.CollectionsExtension.addAll(new List<AlternateModeTypes>())
                                                                                .Select(createData)
                                                                                .Where(_m => _m.modeUnlocked())
                                                                                .ToList();
        
        /// <summary>
        /// Returns a mode with default state; SURVIVAL and COUNTDOWN also have save-string
        /// constructors, which loadData uses.
        /// </summary>
        public static AlternateModeData createData(AlternateModeTypes _mode) {
            return _mode switch {
                AlternateModeTypes.ONLY_QUIRKS    => new OnlyQuirksALMD(),
                AlternateModeTypes.RANDOM_QUIRKS  => new RandomQuirksALMD(),
                AlternateModeTypes.SPECTRES_DREAM => new SpectresDreamALMD(),
                AlternateModeTypes.TRAITOR_ONLY   => new TraitorsOnlyALMD(),
                
                AlternateModeTypes.SURVIVAL  => new SurvivalAMD(),
                AlternateModeTypes.COUNTDOWN => new CountdownAMD(),
                
                AlternateModeTypes.BANKRUPT_HERO => new BankruptHeroALMD(),
                
                AlternateModeTypes.HIDE_AND_SEEK => new HideAndSeekALMD(),
                
                _ => throw new ArgumentException($"No AlternateModeData set up for mode {_mode}!")
            };
        }
        
        /// <summary>
        /// Only modes that keep run state between sessions parse _save; every other type ignores it
        /// and gets a fresh instance from createData.
        /// </summary>
        public static AlternateModeData loadData(AlternateModeTypes _mode, string _save) {
            return _mode switch {
                AlternateModeTypes.SURVIVAL => new SurvivalAMD(_save),
                AlternateModeTypes.COUNTDOWN => new CountdownAMD(_save),
                
                _ => createData(_mode)
            };
        }


        /// <summary>
        /// Default extra text is the localised "Completed!" once the region is in the stats'
        /// completed list, otherwise empty; modes that keep a highscore in stats.data override
        /// this.
        /// </summary>
        public virtual string getExtraDescription(Regions _region, AlternateModeStatsData _stats) {
            if (!_stats.completed.Contains(_region)) { return ""; }
            return completed_localised;
        }


        /// <summary>
        /// A mode unlocks when any of its regions has reached tier 2; e.g. Countdown lists only
        /// OFFICE, so it unlocks once the office is at tier 2 or above.
        /// </summary>
        public virtual bool modeUnlocked() {
            return getAvailableRegions().Any(_r => GameHandler.MetaData.getTierOfRegion(_r) >= 2);
        }

        /// <summary>
        /// Single-region modes override this, which also narrows what modeUnlocked checks.
        /// </summary>
        public virtual List<Regions> getAvailableRegions() {
            return new List<Regions>() {
                Regions.OFFICE,
                Regions.CASINO,
                Regions.DOCKS,
            };
        }

        /// <summary>
        /// Builds the region's available roles for the tier, starting from an empty role list and
        /// an empty prime-suspect set, then delegates to the overload below.
        /// </summary>
        protected Lead createBasicLead(Regions _region, RegionsSO _regions_data, int _tier, Vector2Int _board, MinMaxFloat _difficulty, int _length, Random _rng) {
            RegionDataSO reg = _regions_data[_region];
            RoleSetInfoStruct prime = _regions_data.getEmptyPrimeSuspectSet();
            return createBasicLead(_region, reg.createAvailableRoles(_tier, _rng, new List<Roles>()), _board, _difficulty, _length, prime);
        }
        
        protected Lead createBasicLead(Regions _region, List<Roles> _available, Vector2Int _board, MinMaxFloat _difficulty, int _length, RoleSetInfoStruct _prime) {
            // CasinoLead takes one extra argument, 250 here; BankruptHeroALMD passes its
            // starting_chips in the same position. Unsupported regions throw ArgumentException.
            return _region switch {
                Regions.OFFICE => new OfficeLead(_available, _board, _difficulty, _length, _prime),
                Regions.CASINO => new CasinoLead(_available, _board, _difficulty, _length, _prime, 250),
                Regions.DOCKS => new DocksLead(_available, _board, _difficulty, _length, _prime),
                _ => throw new ArgumentException($"Not sure how to create custom lead of region {_region}!"),
            };
        }
        
        
        /// <summary>
        /// Inserts _d1 into the translation under the shared key; englishCasesSolved supplies the
        /// English fallback.
        /// </summary>
        protected string casesSolvedLocalised(string _d1) => LocalisationHelper.checkTranslationWithData(localisation_asset, loc_cases_solved_key, englishCasesSolved, _d1);

        private string englishCasesSolved(string _d1) => $"{_d1} cases solved!";

        

        protected string arrestedLocalised(string _d1) => LocalisationHelper.checkTranslationWithData(localisation_asset, loc_arrested_key, englishArrested, _d1);

        private string englishArrested(string _d1) => $"{_d1} arrested!";

        

        protected string highscoreLocalised(string _d1) => LocalisationHelper.checkTranslationWithData(localisation_asset, loc_highscore_key, englishHighscore, _d1);

        private string englishHighscore(string _d1) => $"Highscore: {_d1}";
        

        protected string completed_localised => LocalisationHelper.checkTranslation(localisation_asset, loc_completed_key, englishCompleted);

        private string englishCompleted() => "Completed!";
        

        // Localisation
        private GaldeRexLocalisation.AssetKey localisation_asset => LocalisationHelper.misc_asset;

        /// <summary>
        /// ":d" formats the enum as its underlying number, so keys look like "Mode_3 [name]" rather
        /// than using the enum name.
        /// </summary>
        protected string loc_name_key => $"Mode_{mode_type:d} [name]";

        protected string loc_desc_key => $"Mode_{mode_type:d} [desc]";

        /// <summary>
        /// These "Mode_G" keys are shared by all modes, unlike the per-mode name and description
        /// keys.
        /// </summary>
        protected string loc_highscore_key => "Mode_G [highscore]";

        protected string loc_cases_solved_key => "Mode_G [cas_sol]";

        protected string loc_arrested_key => "Mode_G [arr]";

        protected string loc_completed_key => "Mode_G [completed]";

    }


    
    
    /// <summary>
    /// Per-mode record in the stats: the regions completed, plus a free-form data string that each
    /// mode reads its own way (BankruptHeroALMD and CountdownAMD store an integer highscore there).
    /// </summary>
    [Serializable]
    public class AlternateModeStatsData {
        
        
        /// <summary>
        /// addIfNotDuplicate keeps each region at most once.
        /// </summary>
        public List<Regions> completed = new List<Regions>();

        /// <summary>
        /// An empty string means no data yet; the highscore overrides of getExtraDescription show
        /// nothing in that case.
        /// </summary>
        public string data = "";


        public AlternateModeStatsData(Regions _completed) {
            completed.addIfNotDuplicate(_completed);
        }

        /// <summary>
        /// _check_override receives the initial empty data, and its return becomes the stored data;
        /// e.g. with a current CasinoLead, BankruptHeroALMD's override fails int.TryParse on "" and
        /// so stores the run's chip count.
        /// </summary>
        public AlternateModeStatsData(Regions _completed, Func<string, string> _check_override) {
            completed.addIfNotDuplicate(_completed);
            data = _check_override(data);
        }
    }
    
}
