/*
 * Defines role-set descriptors, two kinds of clue, and the abstract lead that runs a sequence of
 * cases. RoleSetInfoStruct holds a named set of roles sorted by classification. RoleClue and
 * QuirkClue each report a progression score, tags, localised text and save data, and narrow
 * candidate role lists by handing off to role generation constraints or quirk data. Lead holds the
 * roles, grid sizes, difficulty range, clues and stamps for its cases. The set methods other than
 * setStartingClues only take effect while current_case is 0; onCaseFinish applies a reward and
 * then advances current_case; load picks the concrete subclass from the saved case type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.String;
using GaldeRex.Maybe;
using Leads;
using UnityEngine;

namespace Leads
{
    /// <summary>
    /// Describes a named group of roles, such as the prime suspect set a Lead stores and reads back
    /// from LeadSaveData.
    /// </summary>
    [System.Serializable]
    public struct RoleSetInfoStruct
    {
        public string set_name;
        public string lead_suffix;
        /// <summary>
        /// Kept sorted by classification once either constructor has run.
        /// </summary>
        public List<Roles> set_roles;

        private Nodes.Logic.RoleSetsGraph.SetsType set_type;

        public RoleSetInfoStruct(Nodes.Logic.RoleSetsGraph _set_graph)
        {
            set_name = _set_graph.getSetName();
            // The suffix is upper-cased here, so callers get it in capitals whatever case the
            // graph returns.
            lead_suffix = _set_graph.getLeadTitleSuffix().ToUpper();
            set_roles = _set_graph.getSetRoles();
            set_type = _set_graph.getSetType();

            // orderRoles runs last so the roles are sorted whichever source they came from.
            orderRoles();
        }

        public RoleSetInfoStruct(string _set_name, string _lead_suffix, List<Roles> _roles, Nodes.Logic.RoleSetsGraph.SetsType _type)
        {
            set_name = _set_name;
            lead_suffix = _lead_suffix.ToUpper();
            // orderRoles assigns a new list from ToList, so the caller's _roles list is not
            // reordered in place.
            set_roles = _roles;

            set_type = _type;

            orderRoles();
        }

        /// <summary>
        /// Compares roles ignoring order: equal counts, then every role here must appear in the
        /// other list. Roles are not counted one by one, so [A, A, B] and [A, B, B] compare as
        /// equal.
        /// </summary>
        public bool hasSameRolesAs(RoleSetInfoStruct _other)
        {
            if (set_roles.Count != _other.set_roles.Count)
                return false;

            return set_roles.All(_r => _other.set_roles.Contains(_r));
        }

        /// <summary>
        /// Sorts innocent, meddler, underling, traitor; any other classification keys to -1 and
        /// goes first. OrderBy is stable, so roles of one classification keep their relative order.
        /// Example: [TRAITOR role, INNOCENT role, MEDDLER role] becomes [INNOCENT, MEDDLER,
        /// TRAITOR].
        /// </summary>
        private void orderRoles()
        {
            set_roles = set_roles.OrderBy(_e => 
            {
                switch (_e.getClassificationFromRoleType())
                {
                case RoleClassifications.INNOCENT:
                    return 0;
                case RoleClassifications.MEDDLER:
                    return 1;
                case RoleClassifications.UNDERLING:
                    return 2;
                case RoleClassifications.TRAITOR:
                    return 3;
                default:
                    return -1;
                }
            }).ToList();
        }
    }

    /// <summary>
    /// A clue about one role, in one of three forms: in play, not in play or suspected. facade is
    /// an empty RoleData for that role and supplies the name, ability flag, prefix, suffix and
    /// generation constraint.
    /// </summary>
    public class RoleClue : Clue, BraleRo.IAmLocalised
    {
        private ClueTypes m_type;

        /// <summary>
        /// Each range spans the lowest and highest values of the matching per-classification table
        /// below. In play gives -1..8 (values -1, 3, 5, 8), not in play gives 0..2 (2, 1, 0, 0) and
        /// suspected gives 0..4 (0, 1, 2, 4).
        /// </summary>
        public static MinMaxInt getProgressionRange(ClueTypes _type) 
        {
            switch (_type)
            {
            case ClueTypes.ROLE_IN_PLAY:
                return new MinMaxInt(-1, 8);
            case ClueTypes.ROLE_NOT_IN_PLAY:
                return new MinMaxInt(0, 2);
            case ClueTypes.ROLE_SUSPECTED:
                return new MinMaxInt(0, 4);
            default:
                return errorAndReturn(new MinMaxInt(-1, 8), $"No Progression range set up for clue type {_type}!");
            }
        }

        /// <summary>
        /// Logs the error and passes the value through, so the default switch arm can still return
        /// a range.
        /// </summary>
        private static MinMaxInt errorAndReturn(MinMaxInt _return, string _error)
        {
            UnityEngine.Debug.LogError(_error);
            return _return;
        }

        public Roles role_in_focus { get; private set; }
        public RoleData facade { get; private set; }

        public RoleClue(bool _immutable, Roles _role, ClueTypes _type) : base(_immutable)
        {
            role_in_focus = _role;
            facade = CaseHelper.createEmptyRole(role_in_focus);

            m_type = _type;
        }

        /// <summary>
        /// unique_data starts with the role as an integer. When a comma is present, only the field
        /// before the first comma is read. The clue type comes from _save.type, not from this
        /// string.
        /// </summary>
        public RoleClue(Save.ClueSaveData _save) : base(_save)
        {
            try
            {
                if (_save.unique_data.Contains(','))
                {
                    string[] split = _save.unique_data.Split(',');
                    role_in_focus = (Roles)System.Int32.Parse(split[0]);
                }
                else
                {
                    role_in_focus = (Roles)System.Int32.Parse(_save.unique_data);
                }

                m_type = _save.type;
                facade = CaseHelper.createEmptyRole(role_in_focus);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"Failed to load RoleClue!\nData: {_save.unique_data}\nError: {e}");
                role_in_focus = Roles.PRIEST;
                facade = CaseHelper.createEmptyRole(role_in_focus);
                m_type = ClueTypes.ROLE_NOT_IN_PLAY;
            }
        }

        public override ClueTypes clue_type
        {
            get
            {
                return m_type;
            }
        }

        /// <summary>
        /// Looks up the role's classification in the table for this clue's type. Example: a traitor
        /// role scores 8 in play, 0 not in play and 4 when suspected. Types outside the three give
        /// 0, and an unknown classification throws from the table methods.
        /// </summary>
        public override int progression
        {
            get 
            {
                switch (clue_type)
                {
                case ClueTypes.ROLE_IN_PLAY:
                    return getProgressionInPlay(role_in_focus.getClassificationFromRoleType());
                case ClueTypes.ROLE_NOT_IN_PLAY:
                    return getProgressionNotInPlay(role_in_focus.getClassificationFromRoleType());
                case ClueTypes.ROLE_SUSPECTED:
                    return getProgressionSuspected(role_in_focus.getClassificationFromRoleType());
                default:
                    return 0;
                }
            }
        }

        /// <summary>
        /// Higher classes score more when confirmed in play; an innocent in play lowers the score
        /// by 1.
        /// </summary>
        private int getProgressionInPlay(RoleClassifications _class)
        {
            switch (_class)
            {
            case RoleClassifications.INNOCENT:
                return -1;
            case RoleClassifications.MEDDLER:
                return 3;
            case RoleClassifications.UNDERLING:
                return 5;
            case RoleClassifications.TRAITOR:
                return 8;
            default:
                throw new ArgumentException($"No progression set for role class {_class}!");
            }
        }
        
        /// <summary>
        /// Ruling out an innocent scores most here; ruling out an underling or traitor scores
        /// nothing.
        /// </summary>
        private int getProgressionNotInPlay(RoleClassifications _class)
        {
            switch (_class)
            {
            case RoleClassifications.INNOCENT:
                return 2;
            case RoleClassifications.MEDDLER:
                return 1;
            case RoleClassifications.UNDERLING:
                return 0;
            case RoleClassifications.TRAITOR:
                return 0;
            default:
                throw new ArgumentException($"No progression set for role class {_class}!");
            }
        }
        
        private int getProgressionSuspected(RoleClassifications _class)
        {
            switch (_class)
            {
            case RoleClassifications.INNOCENT:
                return 0;
            case RoleClassifications.MEDDLER:
                return 1;
            case RoleClassifications.UNDERLING:
                return 2;
            case RoleClassifications.TRAITOR:
                return 4;
            default:
                throw new ArgumentException($"No progression set for role class {_class}!");
            }
        }

        /// <summary>
        /// Gives the change in progression if the clue flipped between in play and not in play.
        /// Example: a meddler in play scores 3 and not in play scores 1, so the result is 1 - 3 =
        /// -2. An innocent not in play goes from 2 to -1, giving -3. Suspected clues return 0.
        /// </summary>
        public int getProgressionDiffWhenInverted()
        {
            switch (clue_type)
            {
            case ClueTypes.ROLE_IN_PLAY:
                return getProgressionNotInPlay(role_in_focus.getClassificationFromRoleType()) - progression;
            case ClueTypes.ROLE_NOT_IN_PLAY:
                return getProgressionInPlay(role_in_focus.getClassificationFromRoleType()) - progression;
            default:
                return 0;
            }
        }

        /// <summary>
        /// Always includes ROLE. Each classification check is made on its own, and ABILITY is added
        /// when the role's facade reports an ability.
        /// </summary>
        public override List<ClueTags> getClueTags()
        {
            List<ClueTags> tags = new List<ClueTags>()
            {
                ClueTags.ROLE
            };

            if (RoleHelper.isInnocent(role_in_focus))
                tags.Add(ClueTags.INNOCENT);

            if (RoleHelper.isMeddler(role_in_focus))
                tags.Add(ClueTags.MEDDLER);

            if (RoleHelper.isUnderling(role_in_focus))
                tags.Add(ClueTags.UNDERLING);

            if (RoleHelper.isTraitor(role_in_focus))
                tags.Add(ClueTags.TRAITOR);

            if (facade.getHasRoleAbility())
                tags.Add(ClueTags.ABILITY);

            return tags;
        }

        public override bool isValidInRegion(CaseType _region)
        {
            return role_in_focus.isRoleOfCaseType(_region, true);
        }

        /// <summary>
        /// Keys looked up in the shared misc localisation asset; each pairs with an English builder
        /// method below.
        /// </summary>
        private BraleRo.AssetKey localisation_asset { get { return Localisation.LocalisationHelper.misc_asset; } }
        private string loc_in_play_name { get { return "RoleClue [n_ip]"; } }
        private string loc_in_play_desc { get { return "RoleClue [d_ip]"; } }

        private string loc_not_in_play_name { get { return "RoleClue [n_nip]"; } }
        private string loc_not_in_play_desc { get { return "RoleClue [d_nip]"; } }

        private string loc_suspected_name { get { return "RoleClue [n_sus]"; } }
        private string loc_suspected_desc { get { return "RoleClue [d_sus]"; } }

        /// <summary>
        /// Passes the key, an English builder and the role name as data to the localisation helper.
        /// The English forms are "Surveil X", "Suspect X" and "Absolve X". Any other type throws.
        /// </summary>
        public override string getName()
        {
            switch (m_type)
            {
            case ClueTypes.ROLE_IN_PLAY:
                return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_in_play_name, englishIPName, facade.name, true);
            case ClueTypes.ROLE_SUSPECTED:
                return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_suspected_name, englishSusName, facade.name, true);
            case ClueTypes.ROLE_NOT_IN_PLAY:
                return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_not_in_play_name, englishNIPName, facade.name, true);
            default:
                throw new ArgumentException($"No description of roleclue set for type {m_type}!");
            }
        }

        private string englishIPName(string _data)
        {
            return $"Surveil {_data}";
        }

        private string englishNIPName(string _data)
        {
            return $"Absolve {_data}";
        }

        private string englishSusName(string _data)
        {
            return $"Suspect {_data}";
        }

        /// <summary>
        /// Same lookup as getName, but the data is the coloured role name wrapped as a hover link
        /// to that role.
        /// </summary>
        public override string getDescription()
        {
            switch (m_type)
            {
            case ClueTypes.ROLE_IN_PLAY:
                return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_in_play_desc, englishIPDesc, StringExtensions.link(facade.name_coloured, TextHelper.getHoverLink(facade.role)), true);
            case ClueTypes.ROLE_SUSPECTED:
                return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_suspected_desc, englishSusDesc, StringExtensions.link(facade.name_coloured, TextHelper.getHoverLink(facade.role)), true);
            case ClueTypes.ROLE_NOT_IN_PLAY:
                return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, loc_not_in_play_desc, englishNIPDesc, StringExtensions.link(facade.name_coloured, TextHelper.getHoverLink(facade.role)), true);
            default:
                throw new ArgumentException($"No description of roleclue set for type {m_type}!");
            }
        }

        private string englishIPDesc(string _data)
        {
            return $"{_data} is always {TextHelper.toString(Keywords.IN_PLAY)}.";
        }
        
        private string englishNIPDesc(string _data)
        {
            return $"{_data} is never {TextHelper.toString(Keywords.IN_PLAY)}.";
        }
        
        private string englishSusDesc(string _data)
        {
            return $"{_data} is always {TextHelper.toString(Keywords.SUSPECTED)}.";
        }

        public override string getPrefix()
        {
            return facade.english_clue_prefix;
        }

        public override string getSuffix()
        {
            return facade.english_clue_suffix;
        }

        /// <summary>
        /// Only the role number is written; the constructor from save data reads this back, and the
        /// clue type travels in the save record separately.
        /// </summary>
        public override string uniqueSaveData()
        {
            return $"{(int)role_in_focus}";
        }

        /// <summary>
        /// In-play clues use their role class colour; the other two forms use fixed colours from
        /// the visuals asset.
        /// </summary>
        public Color getIconColour(RoleVisualDataSO _visuals_so)
        {
            switch (clue_type)
            {
            case ClueTypes.ROLE_IN_PLAY:
                return _visuals_so[role_in_focus.getClassificationFromRoleType()].class_colour;
            case ClueTypes.ROLE_NOT_IN_PLAY:
                return _visuals_so.getIconNotInPlayColour();
            case ClueTypes.ROLE_SUSPECTED:
                return _visuals_so.getIconSuspectedColour();
            default:
                throw new ArgumentException($"No icon colour set for clue type {clue_type}!");
            }
        }

        /// <summary>
        /// Hands filtering to the generation constraint of a fresh empty role for role_in_focus,
        /// passing this clue so the constraint can see which role and form it is.
        /// </summary>
        public override List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, List<Roles> _unforced,
                Dictionary<ClueTypes, List<Roles>> _forced)
        {
            return CaseHelper.createEmptyRole(role_in_focus).generation_constraint.filterRoleCluePossibilities(_roles,
                    _type, this, _unforced, _forced);
        }

        /// <summary>
        /// Checks whether flipping this clue between in play and not in play would still leave a
        /// consistent set of clues. Suspected clues never flip.
        /// </summary>
        public bool canBeInverted(List<Roles> _lead_roles, List<Roles> _prime_suspects, List<Clue> _clues)
        {
            if (clue_type == ClueTypes.ROLE_SUSPECTED)
                return false;

            // Roles that are not prime suspects count as unforced; prime suspects are forced as
            // suspected.
            List<Roles> unforced = _lead_roles.copy();
            unforced.removeRange(_prime_suspects); 
            Dictionary<ClueTypes, List<Roles>> forced = new()
            {
                { ClueTypes.ROLE_SUSPECTED, _prime_suspects.copy() },
            };

            // Every other RoleClue about a different role forces its role under its own type.
            // Clues about this same role are left out in any form, so the check does not clash
            // with the form being replaced. Quirk clues add nothing here.
            foreach (Clue c in _clues)
            {
                if (c is RoleClue _c && _c.role_in_focus != role_in_focus)
                    forced.addOrCreate(_c.clue_type, _c.role_in_focus);
            }


            ClueTypes flipped_type = clue_type == ClueTypes.ROLE_IN_PLAY ? ClueTypes.ROLE_NOT_IN_PLAY : ClueTypes.ROLE_IN_PLAY;

            // First, the role's own constraint must allow it to be added in the flipped form.
            if (!facade.generation_constraint.canBeAddedAsRoleClue(role_in_focus, flipped_type, unforced, forced))
                return false;

            // Next, start from a list holding only this role and let each other clue filter it
            // under the flipped type; this clue is skipped through isSameAs. If any filter removes
            // the role, inversion is rejected.
            List<Roles> result = _clues.Aggregate(new List<Roles>() { role_in_focus }, (_a, _c) => 
            {
                return _c.isSameAs(this) ? _a : _c.filterRoleForClues(_a, flipped_type, unforced, forced);                
            });

            if (result.Count == 0)
                return false;

            // Last, each prime suspect's constraint filters what is left, treating that suspect as
            // suspected. An empty result rejects the flip.
            result = _prime_suspects.Aggregate(result, (_a, _r) =>
            {
                return _r.createEmptyRole().generation_constraint.filterRoleCluePossibilities(_a, flipped_type, _r, ClueTypes.ROLE_SUSPECTED, unforced, forced);
            });

            if (result.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Two role clues match when they are the same object, or when they share both the role and
        /// the clue type.
        /// </summary>
        public override bool isSameAs(Clue _clue)
        {
            if (_clue == this)
                return true;

            RoleClue rc = _clue as RoleClue;

            if (rc == null)
                return false;

            return rc.role_in_focus == role_in_focus && rc.clue_type == clue_type;
        }
    }

    /// <summary>
    /// A clue that a case quirk is in play. Progression is 4 for a quirk CaseQuirkHelper marks as
    /// bad and -1 otherwise, which is why progression_range is -1..4.
    /// </summary>
    public class QuirkClue : Clue
    {
        private Quirks.CaseQuirkData facade;

        public static MinMaxInt progression_range
        {
            get { return new MinMaxInt(-1, 4); }
        }

        public CaseQuirks quirk_in_focus { get; private set; }

        public QuirkClue(bool _immutable, CaseQuirks _quirk) : base(_immutable)
        {
            quirk_in_focus = _quirk;
            facade = CaseQuirkHelper.createQuirk(_quirk);
        }

        /// <summary>
        /// unique_data holds only the quirk number. If parsing fails, the error is logged and
        /// EVIL_GAZE is used so loading can continue.
        /// </summary>
        public QuirkClue(Save.ClueSaveData _save) : base(_save)
        {
            try
            {
                quirk_in_focus = (CaseQuirks)System.Int32.Parse(_save.unique_data);
                facade = CaseQuirkHelper.createQuirk(quirk_in_focus);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"Failed to load QuirkClue!\nData: {_save.unique_data}\nError: {e}");
                quirk_in_focus = CaseQuirks.EVIL_GAZE;
                facade = CaseQuirkHelper.createQuirk(quirk_in_focus);
            }
        }

        public override ClueTypes clue_type
        {
            get
            {
                return ClueTypes.QUIRK_IN_PLAY;
            }
        }

        public override int progression
        {
            get { return CaseQuirkHelper.isBadQuirk(quirk_in_focus) ? 4 : -1; }
        }

        public override List<ClueTags> getClueTags()
        {
            List<ClueTags> tags = new List<ClueTags>()
            {
                ClueTags.QUIRK
            };

            return tags;
        }

        public override bool isValidInRegion(CaseType _region)
        {
            return facade.isCompatible(_region);
        }

        public override string getName()
        {
            return facade.name;
        }

        public override string getDescription()
        {
            return facade.description;
        }

        public override string getPrefix()
        {
            return facade.english_clue_prefix;
        }

        public override string getSuffix()
        {
            return facade.english_clue_suffix;
        }

        public override string uniqueSaveData()
        {
            return $"{(int)quirk_in_focus}";
        }

        public override List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, List<Roles> _unforced,
                Dictionary<ClueTypes, List<Roles>> _forced)
        {
            return facade.filterRoleForClues(_roles, _type, _unforced, _forced);
        }

        /// <summary>
        /// Returns false when no quirk data was created for the quirk; otherwise the quirk data
        /// makes the decision.
        /// </summary>
        public bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced)
        {
            if (facade == null)
                return false;

            return facade.isValidForClue(_quirks, _unforced, _forced);
        }

        /// <summary>
        /// clue_type is always QUIRK_IN_PLAY, so in effect this compares only the quirk.
        /// </summary>
        public override bool isSameAs(Clue _clue)
        {
            if (_clue == this)
                return true;

            QuirkClue qc = _clue as QuirkClue;

            if (qc == null)
                return false;

            return qc.quirk_in_focus == quirk_in_focus && qc.clue_type == clue_type;
        }
    }

    /// <summary>
    /// Base for a run of cases over one set of roles. Subclasses build cases and rewards, and this
    /// class tracks which case comes next and which settings may still change.
    /// </summary>
    public abstract class Lead
    {
        /// <summary>
        /// Matches the ten slots getClueArray returns.
        /// </summary>
        public const int max_clues = 10;
        
        public abstract CaseType case_type { get; }
        public List<Roles> lead_roles { get; protected set; } = new List<Roles>();
        public List<Vector2Int> grid_sizes { get; protected set; } = new List<Vector2Int>();
        /// <summary>
        /// Difficulty range sampled across the lead by case_difficulty.
        /// </summary>
        public MinMaxFloat lead_difficulty { get; private set; } = new MinMaxFloat(0.25f, 0.75f);
        public int max_case { get; private set; } = -1;
        public int current_case { get; protected set; } = -1;
        public List<Clue> clues { get; private set; } = new List<Clue>();
        public List<StampInfo> stamps { get; private set; } = new List<StampInfo>();
        public RoleSetInfoStruct prime_suspect_set { get; private set; }
        /// <summary>
        /// Recomputed on each access from the current clue list, in clue order.
        /// </summary>
        public List<CaseQuirks> clues_as_quirks => clues.whereSelect(_c => _c is QuirkClue, _c => (_c as QuirkClue).quirk_in_focus);

        public int forced_end_traitor_cases { get; protected set; } = 1;

        /// <summary>
        /// Only before the first case finishes may most settings be changed.
        /// </summary>
        public bool can_modify => current_case == 0;

        /// <summary>
        /// The lists are stored by reference, not copied. The clue limit is checked after the
        /// fields are assigned, and going over it throws.
        /// </summary>
        public Lead(List<Roles> _available, List<Vector2Int> _grid_sizes, MinMaxFloat _difficulty, int _max_case, int _current_case, 
                    RoleSetInfoStruct _prime_suspect_set, List<Clue> _clues)
        {
            lead_roles = _available;
            
            grid_sizes = _grid_sizes;
            lead_difficulty = _difficulty;
            
            max_case = _max_case;
            current_case = _current_case;

            prime_suspect_set = _prime_suspect_set;

            clues = _clues;

            if (_clues.Count > max_clues)
                throw new System.ArgumentException("Clues must contain eight or less elements!");
        }

        // For when Vector2Int[] would be cast to List<Vector2Int>.
        public Lead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _difficulty, int _max_case, int _current_case, 
                    RoleSetInfoStruct _prime_suspect_set, List<Clue> _clues)
        {
            lead_roles = _available;

            // Wraps the single size in a list, so current_board_size uses it for every case.
            grid_sizes = new List<Vector2Int>() { _grid_size };
            lead_difficulty = _difficulty;
            
            max_case = _max_case;
            current_case = _current_case;

            prime_suspect_set = _prime_suspect_set;

            clues = _clues;

            if (_clues.Count > max_clues)
                throw new System.ArgumentException("Clues must contain eight or less elements!");
        }

        /// <summary>
        /// Starts at case 0 with no clues, so a new lead is modifiable.
        /// </summary>
        public Lead(List<Roles> _available, List<Vector2Int> _grid_sizes, MinMaxFloat _difficulty, int _max_case, RoleSetInfoStruct _prime_suspect_set) : 
                this(_available, _grid_sizes, _difficulty, _max_case, 0, _prime_suspect_set, new List<Clue>())
        {}

        // For when Vector2Int[] would be cast to List<Vector2Int>.
        public Lead(List<Roles> _available, Vector2Int _grid_size, MinMaxFloat _difficulty, int _max_case, RoleSetInfoStruct _prime_suspect_set) : 
                this(_available, _grid_size, _difficulty, _max_case, 0, _prime_suspect_set, new List<Clue>())
        {}

        /// <summary>
        /// Grid sizes and stamps are copied from the save. Each saved clue is rebuilt through
        /// Clue.load, and the available role list is used as stored. forced_end_traitor_cases keeps
        /// its default.
        /// </summary>
        public Lead(Save.LeadSaveData _save)
        {
            lead_roles = _save.available_roles;
            grid_sizes = _save.grid_sizes.copy();
            lead_difficulty = _save.lead_difficulty;
            max_case = _save.max_case;
            current_case = _save.current_case;
            prime_suspect_set = _save.prime_suspect_set;
            clues = _save.clues.Select(_s => Clue.load(_s)).ToList();
            stamps = _save.stamp_info.copy();
        }

        /// <summary>
        /// The update methods replace values whatever the current case is, unlike the set methods
        /// that check can_modify.
        /// </summary>
        public void updateClueList(List<Clue> _clues)
        {
            clues = _clues;
        }

        public void updateMaxCase(int _new_max)
        {
            max_case = _new_max;
        }

        public void updateGridSizes(List<Vector2Int> _grid_size)
        {
            grid_sizes = _grid_size;
        }

        /// <summary>
        /// Returns whatever Lead the event produces, which the caller should use in place of this
        /// one.
        /// </summary>
        public Lead applyEvent(LeadEvent _event)
        {
            return _event.apply(this);
        }

        public void applyStamp(StampInfo _stamp)
        {
            stamps.Add(_stamp);
        }

        /// <summary>
        /// Fades only the first unfaded stamp matching the reference; if there is none, nothing
        /// changes.
        /// </summary>
        public void fadeStamp(StampReference _ref)
        {
            Maybe<StampInfo> info = stamps.firstIfSome(_s => _s.stamp_reference.isSameAs(_ref) && !_s.faded);

            if (info.is_some)
                info.value.faded = true;
        }

        public List<Vector2Int> getGridSizes()
        {
            return grid_sizes;
        }

        /// <summary>
        /// Always returns ten slots: the first clues.Count are filled in order and the rest stay
        /// empty. This relies on clues holding at most max_clues entries.
        /// </summary>
        public Maybe<Clue>[] getClueArray()
        {
            Maybe<Clue>[] array = new Maybe<Clue>[]{
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>(),
                new Maybe<Clue>()
            };

            for (int i = 0; i < clues.Count; ++i)
            {
                array[i] = clues[i].maybe();
            }

            return array;
        }

        /// <summary>
        /// The reward is applied while current_case still points at the finished case, and only
        /// then does it advance.
        /// </summary>
        public void onCaseFinish(Case _case, CaseReward _reward)
        {
            applyReward(_case, _reward);

            current_case++;
        }

        /// <summary>
        /// The range runs from half the board area (at least 6) up to the area minus one. Example:
        /// a 5x5 board has area 25 and gives 12..24 through integer division; a 3x3 board gives
        /// 6..8.
        /// </summary>
        protected virtual MinMaxInt case_address_size
        {
            get
            {
                return new MinMaxInt(Mathf.Max(6, current_board_size.x * current_board_size.y / 2), current_board_size.x * current_board_size.y - 1);
            }
        }

        /// <summary>
        /// A single size covers every case. Otherwise sizes are indexed by current_case, so the
        /// list needs an entry for each case index reached.
        /// </summary>
        public Vector2Int current_board_size
        {
            get
            {
                return grid_sizes.Count == 1 ? grid_sizes[0] : grid_sizes[current_case];
            }
        }

        /// <summary>
        /// Samples the difficulty range at current_case / (max_case - 1). The Max keeps the divisor
        /// at least 1 when max_case is 1 or less. Example: in a five-case lead, cases 0, 2 and 4
        /// give fractions 0, 0.5 and 1.
        /// </summary>
        public virtual float case_difficulty
        {
            get
            {
                return lead_difficulty.estimate((float)current_case / Mathf.Max(max_case - 1, 1));
            }
        }

        public virtual bool is_lead_completed
        {
            get
            {
                return current_case >= max_case;
            }
        }

        public abstract Case createCase(GameState _state);

        public abstract Case createRandomCase(System.Random _rng);

        public abstract CaseReward createCaseReward(GameState _state);

        protected abstract void applyReward(Case _case, CaseReward _reward);

        public abstract string uniqueSaveData();

        /// <summary>
        /// Picks the subclass from the saved case type: CLOCK loads an OfficeLead and ALL_RANDOM a
        /// CaseToCaseLead. Any other type throws.
        /// </summary>
        public static Lead load(Save.LeadSaveData _save)
        {
            switch(_save.case_type)
            {
            case CaseType.CLOCK:
                return new OfficeLead(_save);
            case CaseType.CASINO:
                return new CasinoLead(_save);
            case CaseType.DOCKS:
                return new DocksLead(_save);
            case CaseType.ALL_RANDOM:
                return new CaseToCaseLead(_save);
            default:
                throw new ArgumentException($"No load function set up for Lead of case type {_save.case_type}!");
            }
        }

        public void setLeadLength(int _length)
        {
            if (!can_modify)
                return;

            max_case = _length;
        }

        /// <summary>
        /// Replaces any per-case size list with one size for all cases; _force allows this after
        /// the first case too.
        /// </summary>
        public void setBoardSize(Vector2Int _size, bool _force = false)
        {
            if (!can_modify && !_force)
                return;

            grid_sizes = new List<Vector2Int>() { _size };
        }

        public void setDifficulty(MinMaxFloat _diff)
        {
            if (!can_modify)
                return;

            lead_difficulty = _diff;
        }

        public void setPrimeSuspect(RoleSetInfoStruct _set)
        {
            if (!can_modify)
                return;

            prime_suspect_set = _set;
        }

        public void setAvailableRoles(List<Roles> _roles)
        {
            if (!can_modify)
                return;
                        
            lead_roles = _roles;
        }

        public void setForcedEndTraitorCases(int _nb)
        {
            if (!can_modify)
                return;

            forced_end_traitor_cases = _nb;
        }
        
        /// <summary>
        /// Replaces the whole clue list with immutable quirk clues. This ignores can_modify and
        /// does not check max_clues.
        /// </summary>
        public void setStartingClues(List<CaseQuirks> _quirks)
        {
            clues = _quirks.Select(_q => new QuirkClue(true, _q) as Clue).ToList();
        }
    }
}
