/*
 * Casino-only mode where the lead starts with 30 chips and the progression manager vetoes
 * CHIPS_GAIN events, so chips cannot be regained. Every case carries a clue that a HOT_SHOT is in
 * play. The base class builds the manager first and passes it to createLead, which reads the
 * region from it. On a successful finish, the best final chip count is kept as a highscore string
 * in the mode's stats data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Generic;
using Leads;
using Save;
using UnityEngine;
using Random = System.Random;


namespace AlternateModes {

    
    public class BankruptHeroALMD : AlternateLeadModeData {
        
        /// <summary>
        /// Used both as the lead's starting chips and in the description text.
        /// </summary>
        private const int starting_chips = 30;

        public override AlternateModeTypes mode_type => AlternateModeTypes.BANKRUPT_HERO;

        protected override string english_name => "Bankrupt Dreamer";

        protected override string english_description => $"A {TextHelper.toString(Keywords.LEAD)} where every {TextHelper.toString(Keywords.CASE)} has a {TextHelper.toString(Roles.HOT_SHOT)} but you start with only {starting_chips} {TextHelper.chips_with_link}" +
            " and you cannot regain them from " + TextHelper.stamps + ".";


        public BankruptHeroALMD() { }
        
        public override string getExtraDescription(Regions _region, AlternateModeStatsData _stats) {
            // data holds an integer written by onModeCompleted; empty means no recorded run yet.
            if (_stats.data == "") { return ""; }
            int highsc = int.Parse(_stats.data);
            return highscoreLocalised(highsc + TextHelper.chips_sprite_link);
        }

        public override List<Regions> getAvailableRegions() => new List<Regions>() {
            Regions.CASINO,
        };

        public override LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng) {
            // The requested region is ignored; the manager is always built for CASINO.
            LeadProgressionManager manager = createBasicProgressionManager(Regions.CASINO, _regions_data, _progression);
            manager.addEventVetoe(LeadEventType.CHIPS_GAIN);
            return manager;
        }

        public override Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng) {
            RegionDataSO reg = _regions_data[_manager.region];
            RoleSetInfoStruct prime = _regions_data.getEmptyPrimeSuspectSet();
            // Uses a 3x3 board, a difficulty range of 0.3 to 0.88 and length 9, with
            // starting_chips in place of the usual 250.
            CasinoLead lead = new CasinoLead(reg.createAvailableRoles(_progression.using_tier, _rng, new List<Roles>()), 
                                             new Vector2Int(3, 3), new MinMaxFloat(.3f, .88f), 9, prime, starting_chips);

            lead.updateClueList(new Clue[] {
                new RoleClue(false, Roles.HOT_SHOT, ClueTypes.ROLE_IN_PLAY),
            }.ToList());
            return lead;
        }
        
        public override void onModeCompleted(GameState _state, bool _success) {
            if (!_success) { return; }
            
            // Keeps the larger value: a stored "25" with 40 chips left becomes "40", while 20 left
            // stays "25"; an empty or unparsable value is replaced by the current chips.
            GameHandler.StatsData.onAltModeFinished(mode_type, Regions.CASINO, _c => {
                // Without a current CasinoLead, the stored value is returned unchanged.
                if (!_state.current_lead.is_some || !(_state.current_lead.value is CasinoLead lead)) { return _c; }
                
                if (!int.TryParse(_c, out int highscore)) {
                    return lead.chips.ToString();
                }

                return lead.chips > highscore ? lead.chips.ToString() : _c;
            });
        }
    }

}
