using Leads;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using GaldeRex;
using GaldeRex.Save.Json;
using GaldeRex.UI;
using TMPro;

using CollectionExtension = GaldeRex.Extensions.Collections.CollectionsExtension;

namespace MainMenu
{
    /// <summary>
    /// Serialisable snapshot of a lead's settings, written and read as JSON by SaveCustomMenu and
    /// LoadCustomMenu.
    /// </summary>
    [System.Serializable]
    public struct CustomLeadPreset
    {
        /// <summary>Which region this lead takes place in.</summary>
        public Regions region;

        /// <summary>The length of the lead in cases.</summary>
        public int lead_length;

        /// <summary>The size of the board.</summary>
        public Vector2Int board_size;

        /// <summary>The range of difficulties</summary>
        public MinMaxFloat difficulty;

        /// <summary>The Prime Suspects set for the lead.</summary>
        public RoleSetInfoStruct prime_suspects;

        /// <summary>The roles that can be in every case in the lead.</summary>
        public List<Roles> available_roles;

        /// <summary>The quirks that can appear throughout the lead.</summary>
        public List<CaseQuirks> available_quirks;

        /// <summary>Any quirks that you wish to appear at the start of the lead.</summary>
        public List<CaseQuirks> starting_quirks;

        /// <summary>
        /// Taken as is from the progression manager's getOverrideSaveData when the preset is built
        /// from a lead.
        /// </summary>
        public string override_settings;

        /// <summary>How many traitor cases in the lead?</summary>
        public int traitor_cases;


        /// <summary>
        /// Builds a preset from a running lead and its progression manager so it can be saved and
        /// replayed later.
        /// </summary>
        public CustomLeadPreset(Lead _lead, LeadProgressionManager _prog)
        {
            this.region = StaticHelper.fromType(_lead.case_type);
            this.lead_length = _lead.max_case;
            this.board_size = _lead.current_board_size;
            this.difficulty = _lead.lead_difficulty;
            this.prime_suspects = _lead.prime_suspect_set;
            this.available_roles = _lead.lead_roles.copy();
            // With no available quirks on the progression manager, an empty list is stored instead
            // of null.
            this.available_quirks = _prog.available_quirks.is_some ? _prog.available_quirks.value.copy() : new List<CaseQuirks>();
            // Only QuirkClue clues contribute, each giving its quirk in focus; other clue types
            // are skipped.
            this.starting_quirks = _lead.clues.whereSelect(_c => _c is QuirkClue, _q => (_q as QuirkClue).quirk_in_focus).ToList();
            this.override_settings = _prog.getOverrideSaveData();
            this.traitor_cases = _lead.forced_end_traitor_cases;
        }
    }
}
