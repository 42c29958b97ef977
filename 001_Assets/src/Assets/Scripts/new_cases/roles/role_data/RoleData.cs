/*
 * Base class for every role in a case. It holds a role's board state, wraps an optional disguise,
 * and runs the case's event cascades. State lives in a RoleDataInfo held by the true self; a
 * disguise instance keeps a true_self reference, and the state properties, the case reference and
 * the cached info string all read through it, so a role and its disguise see the same flags.
 * Disguises are chosen by checkForDisguises from suspects or board roles that pass the
 * characteristics' filters and, unless forced, the candidate's generation constraints; a candidate
 * that fails is vetoed and selection is retried. Each public on* event runs this role's hook and
 * forwards to the disguise, threading the board dictionary through. Temporary taint and obscure
 * effects are stored as '#MARKER_key' entries in a string, and the localisation helpers build
 * translated text with English fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using BraleRo;

public abstract class RoleData: IAmLocalised
{
    /// <summary>
    /// Each concrete subclass reports its role enum. The base class uses it for default
    /// classification and alignment, execution order, save data, copy, temp-state keys and
    /// localisation keys.
    /// </summary>
    public abstract Roles role { get; }

#region properties
    // =================== STATICS ===================

    private Maybe<RoleDataInfo> m_role_info = new Maybe<RoleDataInfo>();

    // +++++++++ + Held Info +++++++++

    // alignment and classification have to be dealt with when setting disguises

    private Case m_case_ref;
    /// <summary>
    /// When this instance is a disguise, the getter reads through to the true self's reference and
    /// the setter silently ignores writes. So setCaseRef and onRoundCreated only change the case on
    /// the true self.
    /// </summary>
    protected Case case_ref
    {
        get
        {
            return is_true_self ? m_case_ref : true_self.value.case_ref;
        }
        set
        {
            if (!is_true_self) return;
            m_case_ref = value;
        }
    }

    /// <summary>
    /// Optional RoleData this role poses as. It is filled by the save constructor, setDisguise,
    /// overrideWithNewDisguise or onSetDisguise, and each cascade forwards to it.
    /// </summary>
    protected Maybe<RoleData> disguise = new Maybe<RoleData>();
    /// <summary>
    /// Set exactly when this instance is a disguise. is_true_self is its absence, and role_info,
    /// case_ref and the info cache all read through it.
    /// </summary>
    protected Maybe<RoleData> true_self = new Maybe<RoleData>();
    /// <summary>
    /// When set, reveal_as reports this role instead of the real one, and getVisualAppearance shows
    /// it once the role is arrested.
    /// </summary>
    protected Maybe<Roles> override_reveal_role = new Maybe<Roles>();
    /// <summary>
    /// Cache for generation_constraint, filled once from getGenerationConstraints.
    /// </summary>
    private Maybe<RoleGenerationConstraints> m_constraint = new Maybe<RoleGenerationConstraints>();

    /// <summary>
    /// Random source for picking among disguise candidates, also handed to the copies that become
    /// disguises.
    /// </summary>
    protected System.Random random;

    /// <summary>
    /// Cache for getDisguiseCharacteristics; after the first call the value no longer depends on
    /// the case passed in.
    /// </summary>
    private Maybe<DisguiseCharacteristics> m_disguise_characteristics = new Maybe<DisguiseCharacteristics>();

    // -------- - Held Info ---------

    protected bool forced_starting_disguise = false;
    /// <summary>
    /// Set when an ability use names this role's address. It is written into both save formats and
    /// cleared by restoreAbility.
    /// </summary>
    protected bool ability_exhausted = false;
    /// <summary>
    /// Visual overrides read by getVisualClassification and getVisualAlignment; the true values in
    /// role_info stay untouched.
    /// </summary>
    protected Maybe<RoleClassifications> override_visual_classification = new Maybe<RoleClassifications>();
    protected Maybe<Alignments> override_visual_alignments = new Maybe<Alignments>();

    // =============== STATIC END ================
    private const string taint_temp_state_marker = "TNT";
    /// <summary>
    /// Markers that prefix entries in role_info.temp_states, stored as '#MARKER_key', for example
    /// '#TNT_R3' for a taint sent by the role whose enum value is 3.
    /// </summary>
    private const string obscure_temp_state_marker = "OBS";
    /// <summary>
    /// Immunity entries start with '#I_OBS', so the '#OBS' checks in obscured and isTempObscureBy
    /// never match them.
    /// </summary>
    private const string obscure_immunity_temp_state_marker = "I_OBS";

#endregion


#region Save
    /// <summary>
    /// Builds a role at a known address and position. If a true self is given, this instance
    /// becomes a disguise and creates no info of its own; otherwise it builds its RoleDataInfo from
    /// the virtual starting classification and alignment, which run before any derived constructor
    /// body.
    /// </summary>
    public RoleData(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self)
    {
        random = _random;
        if (_true_self.is_some)
        {
            true_self = _true_self;
        }
        else
        {
            m_role_info = new RoleDataInfo(getStartingClassification(), getStartingAlignment(), _address, _board_position).maybe();
        }
    }

    /// <summary>
    /// Rebuilds a role from save data. Info is restored only when present; otherwise role_info
    /// builds a default on first access. A saved disguise is rebuilt through the supplied factory
    /// from its own data and then pointed back at this instance.
    /// </summary>
    public RoleData(Save.RoleDataSave _save, Maybe<Save.RoleInfoSave> _info, Maybe<Save.RoleDataSave> _disguise, System.Random _random, Func<Save.RoleDataSave, RoleData> _from_save)
    {
        random = _random;
        ability_exhausted = _save.ability_exhausted;
        if (_info.is_some)
        {
            m_role_info = new RoleDataInfo(_info.value).maybe();
        }

        if (_disguise.is_some)
        {
            disguise = _from_save(_disguise.value).maybe();
            disguise.value.setTrueSelfReference(this);
        }
        else
        {
            disguise = new Maybe<RoleData>();
        }
    }
#endregion

    /// <summary>
    /// Subclass-specific state, written into both save formats.
    /// </summary>
    public abstract string getUniqueSaveData();
#region Constructors
    /// <summary>
    /// Builds a true self with default info, without passing an address or position.
    /// </summary>
    public RoleData(System.Random _random)
    {
        random = _random;
        m_role_info = new RoleDataInfo(getStartingClassification(), getStartingAlignment()).maybe();
    }

    /// <summary>
    /// Builds a disguise: no info is created, and everything is read through _true_self.
    /// </summary>
    public RoleData(System.Random _random, RoleData _true_self)
    {
        random = _random;
        true_self = _true_self.maybe();
    }
#endregion

    /// <summary>
    /// Has no effect when called on a disguise, because the case_ref setter ignores it there.
    /// </summary>
    public void setCaseRef(Case _case_ref)
    {
        case_ref = _case_ref;
    }

#region Fake role Data reflection
    /// <summary>
    /// On a disguise this returns the true self's info, so writes through any pass-through property
    /// land on the shared object. A true self without info, such as one loaded with no info save,
    /// gets a default built here on first read.
    /// </summary>
    protected RoleDataInfo role_info
    {
        get
        {
            if (!is_true_self) return true_self.value.role_info;
            if (!m_role_info.is_some) m_role_info = new RoleDataInfo(getStartingClassification(), getStartingAlignment()).maybe();
            return m_role_info.value;
        }
    }

    protected RoleClassifications classification
    {
        get
        {
            return role_info.classification;
        }
        set
        {
            role_info.classification = value;
        }
    }

    protected Alignments alignment
    {
        get
        {
            return role_info.alignment;
        }
        set
        {
            role_info.alignment = value;
        }
    }
#endregion

#region role_data held values pass through (self)
    protected int address
    {
        get
        {
            return role_info.address;
        }
        set
        {
            role_info.address = value;
        }
    }

    protected Vector2Int board_position
    {
        get
        {
            return role_info.board_position;
        }
        set
        {
            role_info.board_position = value;
        }
    }

    protected bool investigated
    {
        get
        {
            return role_info.investigated;
        }
        set
        {
            role_info.investigated = value;
        }
    }

    // this pass through makes sure to be aware of disguise tainting, if disguise taints it will give the info as if
    // tainted when directly probing

    protected bool tainted
    {
        // Any temp taint entry counts, whatever its key, because the check looks for '#TNT'
        // anywhere. The setter writes disguise_tainted when called on a disguise, so the true
        // self's own tainted flag is not changed that way, and a true self's getter ignores
        // disguise_tainted.
        get
        {
            return !is_true_self ? role_info.tainted || role_info.disguise_tainted || role_info.temp_states.Contains($"#{taint_temp_state_marker}")  : role_info.tainted || role_info.temp_states.Contains($"#{taint_temp_state_marker}");
        }
        set
        {
            if (is_true_self) role_info.tainted = value;
            else role_info.disguise_tainted = value;
        }
    }

    protected bool lying
    {
        get
        {
            return role_info.lying;
        }
        set
        {
            role_info.lying = value;
        }
    }

    protected bool arrested
    {
        get
        {
            return role_info.arrested;
        }
        set
        {
            role_info.arrested = value;
        }
    }

    protected bool dead
    {
        get
        {
            return role_info.dead;
        }
        set
        {
            role_info.dead = value;
        }
    }

    protected bool obscured
    {
        get
        {
            // Immunity wins: any '#I_OBS' entry makes this false even when the permanent flag is
            // set or a temp obscure is present. The setter only touches the permanent flag.
            return !getIsObscuredImmune() && (role_info.obscured || role_info.temp_states.Contains($"#{obscure_temp_state_marker}"));
        }
        set
        {
            role_info.obscured = value;
        }
    }

    protected bool hidden
    {
        get
        {
            return role_info.hidden;
        }
        set
        {
            role_info.hidden = value;
        }
    }

    protected string blocking_investigation
    {
        get
        {
            return role_info.blocking_investigation;
        }
        set
        {
            role_info.blocking_investigation = value;
        }
    }

    /// <summary>
    /// Investigation is allowed only while every block key has been removed again; see
    /// setCanBeInvestigated.
    /// </summary>
    protected bool can_be_investigated => blocking_investigation == "";
#endregion

    /// <summary>
    /// A role is its own true self unless it holds a true_self reference.
    /// </summary>
    protected bool is_true_self => !true_self.is_some;


    /// <summary>
    /// Defaults come from the role enum. Overrides also run inside constructors and during
    /// role_info's lazy creation.
    /// </summary>
    protected virtual RoleClassifications getStartingClassification()
    {
        return CaseHelper.getClassificationFromRoleType(role);
    }

    protected virtual Alignments getStartingAlignment()
    {
        return CaseHelper.getAlignmentFromRoleType(role);
    }

    /// <summary>
    /// A role is a liar when its starting classification is UNDERLING or TRAITOR; onRoundCreated
    /// copies this into lying.
    /// </summary>
    protected virtual bool isLiar()
    {
        return getStartingClassification().equalToAny(RoleClassifications.UNDERLING, RoleClassifications.TRAITOR);
    }

    // Order to execute in in case of a role being obscured, rob's reflection should depend on doomster being at the same position not blocked.
    // hence we theorethically need an order (no idea how to do that for actions sent to other roles)
    public virtual int execution_order
    {
        // Defaults to the role enum's integer value, so roles order by enum value unless they
        // override it.
        get
        {
            return (int)role;
        }
    }

    public virtual Roles reveal_as
    {
        get
        {
            // Falls back to the real role when no override reveal role has been set.
            return override_reveal_role.is_some ? override_reveal_role.value : role;
        }
    }

    public void setOverrideRevealRole(Roles _role)
    {
        override_reveal_role = _role.maybe();
    }

    public string name => Localisation.LocalisationHelper.getRoleName(this);
    public string name_coloured => GameHandler.Text.getRoleNameColoured(this);

    // implement these in the data not here even fallbacks
    // also no checks here
    public abstract string english_name { get; }
    /// <summary>
    /// Subclasses override these; otherwise a clue uses the fixed fallback words.
    /// </summary>
    public virtual string english_clue_prefix => clue_prefix_fallback;
    public virtual string english_clue_suffix => clue_suffix_fallback;
    protected string clue_prefix_fallback => "Mysterious";
    protected string clue_suffix_fallback => "of the Unknown";

    // ---- descriptions
    public string description => defaultFillDescription(Localisation.LocalisationHelper.getRoleDescription(this));
    /// <summary>
    /// Case-aware variant of description. Subclasses can substitute snapshot data through
    /// fillDescription, whose default only applies defaultFillDescription, so without overrides it
    /// returns the same text as description.
    /// </summary>
    public string getCaseDescription(CaseSnapshot _snapshot)
    {
        return fillDescription(Localisation.LocalisationHelper.getRoleDescription(this), _snapshot);
    }

    protected virtual string fillDescription(string _description, CaseSnapshot _snapshot)
    {
        return defaultFillDescription(_description);
    }

    protected virtual string defaultFillDescription(string _description)
    {
        return _description;
    }

    // hidden snapshot data read-only no pass through
    // also fallback info to role english info.
    public abstract string english_description { get; }

    /// <summary>
    /// fillExtraDescription is handed to the localisation helper as a callback, so subclasses can
    /// fill each extra description according to its type.
    /// </summary>
    public List<(DescriptionType type, string text)> extra_descriptions => Localisation.LocalisationHelper.getRoleExtraDescriptions(this, fillExtraDescription);
    protected virtual string fillExtraDescription(string _description, DescriptionType _type)
    {
        return _description;
    }

    public virtual List<(DescriptionType type, string text)> english_extra_descriptions => new List<(DescriptionType type, string text)>();

    // hidden snapshot data read-only no pass through

    public abstract bool hasInfo { get; }
    /// <summary>
    /// The default info is empty; getInfoString caches whatever this returns.
    /// </summary>
    public virtual string generateInfoString(CaseSnapshot _snap) => "";

    public virtual string credits => "";

    /// <summary>
    /// Computed once from the virtual getGenerationConstraints and then cached, so later changes
    /// are not picked up.
    /// </summary>
    public RoleGenerationConstraints generation_constraint {
        get
        {
            if (!m_constraint.is_some) m_constraint = getGenerationConstraints().maybe();
            return m_constraint.value;
        }
    }

    public virtual RoleGenerationConstraints getGenerationConstraints()
    {
        // Roles implementing either ability interface get the HAS_ABILITY marker; all others get
        // empty constraints.
        return getHasAnyAbility() ? new RoleGenerationConstraints(RoleGenerationMarkers.HAS_ABILITY) : new RoleGenerationConstraints();
    }

    public virtual bool can_be_disguise => true;

    /// <summary>
    /// Generated on the first call with the given case and then cached; later calls ignore
    /// _case_ref. checkForDisguises calls this on candidates to exclude roles that disguise
    /// themselves.
    /// </summary>
    public DisguiseCharacteristics getDisguiseCharacteristics(Case _case_ref)
    {
        if (!m_disguise_characteristics.is_some) m_disguise_characteristics = generateDisguiseCharacteristics(_case_ref).maybe();
        return m_disguise_characteristics.value;
    }

    protected virtual DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref)
    {
        return new DisguiseCharacteristics();
    }

    public void setDisguiseCharacteristics(DisguiseCharacteristics _disguise)
    {
        // Logs an error when a value already exists, but replaces it anyway.
        if (m_disguise_characteristics.is_some) Debug.LogError($"Overriding disguise characteristics! Is this wanted? This most likely does nothing!");
        m_disguise_characteristics = _disguise.maybe();
    }

    /// <summary>
    /// Stored on role_info, so a disguise and its true self share one cached info string.
    /// </summary>
    protected Maybe<string> info_string
    {
        get
        {
            return role_info.info_string;
        }
        set
        {
            role_info.info_string = value;
        }
    }
    /// <summary>
    /// Builds one line per disguise layer. With no disguise it returns empty; otherwise it returns
    /// this layer's line, a newline, and the disguise's own getTruthString. Example: a role
    /// disguised as X with no further layer yields the X line followed by a trailing newline,
    /// because the inner call returns an empty string.
    /// </summary>
    public virtual string getTruthString()
    {
        if (!disguise.is_some) return "";
        // The default truth asset is tried with the disguise name as its replacement, falling back
        // to the English template. Either result goes through BraleRoHelper.checkOption together
        // with the disguise's name prefix option.
        return BraleRoHelper.checkOption(checkTranslationDefaultAsset(loc_base_truth_key, () => getDefaultTruthEnglish(disguise.value.name), () => disguise.value.name), disguise.value.getNamePrefixOption()) + '\n' + disguise.value.getTruthString();
    }

    private static string getDefaultTruthEnglish(string _data)
    {
        // The doubled braces in this interpolated verbatim string emit a literal {#/n} token in
        // front of the name.
        return @$"I pretended to be a{{#/n}} {_data}.";
    }

    public virtual bool has_hover_focus => false;
    /// <summary>
    /// The hover hooks default to no focus. The end-info variants fall back to the regular hover
    /// flag and check, while truth hover stays off unless overridden.
    /// </summary>
    public virtual bool checkHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return false;
    }

    public virtual bool has_end_info_hover_focus => has_hover_focus;

    public virtual bool checkEndInfoHoverFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return checkHoverFocus(_snap, _position, _occupent);
    }

    public virtual bool has_truth_hover_focus => false;
    public virtual bool checkEndHoverTruthFocus(CaseSnapshot _snap, Vector2Int _position, Either<RoleData, LocationData> _occupent)
    {
        return false;
    }

    public virtual List<RevealLineSettings> getRevealLines(CaseSnapshot _snap)
    {
        return new List<RevealLineSettings>();
    }

    /// <summary>
    /// Returns a list with a single line from this role's board position to the target address.
    /// </summary>
    protected List<RevealLineSettings> getRevealLineToTarget(int _target, RevealLineColour _colour, CaseSnapshot _snap)
    {
        return new List<RevealLineSettings>().Append(new RevealLineSettings(board_position, _target, _colour, _snap)).ToList();
    }

    /// <summary>
    /// Returns one line per target, each starting at this role's board position; the List overload
    /// below behaves the same.
    /// </summary>
    protected List<RevealLineSettings> getRevealLineToTargets(RevealLineColour _colour, CaseSnapshot _snap, params int[] _targets)
    {
        return _targets.Select(_t => new RevealLineSettings(board_position, _t, _colour, _snap)).ToList();
    }

    protected List<RevealLineSettings> getRevealLineToTargets(RevealLineColour _colour, CaseSnapshot _snap, List<int> _targets)
    {
        return _targets.Select(_t => new RevealLineSettings(board_position, _t, _colour, _snap)).ToList();
    }

    // ==================== READ END ========================



    // ------ TRUE SELF DATA PASS THROUGH PROPERTIES ---------

    public RoleClassifications getTrueClassification()
    {
        return classification;
    }

    /// <summary>
    /// Returns the override when one is set, otherwise the true classification from the shared
    /// info.
    /// </summary>
    public virtual RoleClassifications getVisualClassification()
    {
        return override_visual_classification.is_some ? override_visual_classification.value : classification;
    }

    public Alignments getTrueAlignment()
    {
        return alignment;
    }

    public virtual Alignments getVisualAlignment()
    {
        return override_visual_alignments.is_some ? override_visual_alignments.value : alignment;
    }

    public int getAddress()
    {
        return address;
    }

    public Vector2Int getBoardPosition()
    {
        return board_position;
    }

    public bool getIsInvestigated()
    {
        return investigated;
    }

    public bool getIsTainted()
    {
        return tainted;
    }

    public bool getIsLying()
    {
        return lying;
    }
    public bool getIsLyingOrTainted()
    {
        return lying || tainted;
    }
    /// <summary>
    /// Same test as getIsLyingOrTainted. It is passed to validateDisguise when a candidate disguise
    /// is checked, and it includes temp taints and, on a disguise, disguise_tainted.
    /// </summary>
    public bool has_bad_info => tainted || lying;

    public bool getIsObscured()
    {
        return obscured;
    }
    /// <summary>
    /// True when any obscure-immunity entry exists, whatever its key.
    /// </summary>
    public bool getIsObscuredImmune()
    {
        return role_info.temp_states.Contains($"#{obscure_immunity_temp_state_marker}");
    }


    public bool getIsHidden()
    {
        return hidden;
    }

    public bool getIsArrested()
    {
        return arrested;
    }

    public bool getIsDead()
    {
        return dead;
    }

    public bool getIsDisguised()
    {
        return disguise.is_some;
    }

    // disguising pass through

    public Roles getVisualAppearance()
    {
        // An unarrested role shows its disguise's role if disguised, else its own. Once arrested
        // it shows reveal_as on this instance, which is the real role unless an override reveal
        // role was set.
        return !arrested ? getVisualRole().role : reveal_as;
    }

    /// <summary>
    /// Returns only the outermost layer; a disguise of a disguise is not followed.
    /// </summary>
    public RoleData getVisualRole()
    {
        return disguise.is_some ? disguise.value : this;
    }

    public Maybe<RoleData> getDisguise()
    {
        return disguise;
    }

    // ------ TRUE SELF DATA AND FORCING MODIFIERS AND DANGER ZONES---------

    public void setAddress(int _new_address)
    {
        address = _new_address;
    }

    public void setBoardPosition(Vector2Int _new_position)
    {
        board_position = _new_position;
    }

    public void setAlignment(Alignments _new)
    {
        alignment = _new;
    }

    /// <summary>
    /// Goes through the tainted property, so on a disguise this sets disguise_tainted.
    /// </summary>
    public void setTainted(bool _new)
    {
        tainted = _new;
    }

    public void setLying(bool _new)
    {
        lying = _new;
    }

    public void forceTruth()
    {
        // Clearing the flags alone would leave tainted true while any '#TNT' temp entry remains,
        // which is why the temp state is also reset with the taint marker. On a disguise the
        // tainted write lands on disguise_tainted.
        tainted = false;
        lying = false;
        // font clear other temp mods override by force
        role_info.resetTempState(taint_temp_state_marker);
    }

    public void resurrect()
    {
        dead = false;
    }

    public void setObscured(bool _new)
    {
        obscured = _new;
    }

    public void setHidden(bool _new)
    {
        hidden = _new;
    }

    /// <summary>
    /// Block keys are concatenated into blocking_investigation, and unblocking removes every
    /// occurrence of the key. Example: blocking with 'A' then 'B' gives 'AB'; unblocking 'A' leaves
    /// 'B', so investigation stays blocked. Blocking 'A' twice is undone by a single unblock. With
    /// _uninvestigate the investigated flag is cleared as well.
    /// </summary>
    public void setCanBeInvestigated(string _key, bool _true, bool _uninvestigate = false)
    {
        if (_true)
        {
            blocking_investigation = blocking_investigation.Replace(_key, "");
        }
        else
        {
            blocking_investigation += _key;
        }

        if (_uninvestigate) investigated = false;
    }

    /// <summary>
    /// Does nothing while blocked unless forced. A suspect is added only when the role is not
    /// obscured, and it is recorded by visual appearance, so a disguise's role is what the case
    /// sees. case_ref must already be set through setCaseRef or onRoundCreated.
    /// </summary>
    public void setInvestigatedOuter(bool _force = false)
    {
        if (!can_be_investigated && !_force) return;
        investigated = true;
        if (!obscured) case_ref.checkAddSuspect(getVisualAppearance());
    }

    public void uninvestigateOuter()
    {
        investigated = false;
    }

    // Disguise Modifiers

    public void setVisualAlignment(Alignments _alignment)
    {
        override_visual_alignments = _alignment.maybe();
    }

    public void setVisualClassification(RoleClassifications _class)
    {
        override_visual_classification = _class.maybe();
    }


    // NON CASE DATA
    public void setTempObscuredImmunity(RoleData _sender, bool _true)
    {
        // A sender's key is 'R' plus its role enum value, the same form used by isTempObscureBy
        // and the taint methods.
        setTempObscuredImmunity($"R{(int)_sender.role}", _true);
    }

    /// <summary>
    /// Adding appends an entry even when the same key is already present; removing replaces every
    /// occurrence of '#I_OBS_key' with nothing.
    /// </summary>
    public void setTempObscuredImmunity(string _key, bool _true)
    {
        if (_true)
        {
            role_info.temp_states += $"#{obscure_immunity_temp_state_marker}_{_key}";
        }
        else
        {
            role_info.temp_states = role_info.temp_states.Replace($"#{obscure_immunity_temp_state_marker}_{_key}" , "");
        }
    }

    public bool isTempObscureBy(RoleData _role)
    {
        return isTempObscureBy($"R{(int)_role.role}");
    }

    /// <summary>
    /// A '#' is appended so that a match needs the full key followed by a delimiter. With the entry
    /// '#OBS_R12', key 'R1' looks for '#OBS_R1#' and does not match, while key 'R12' does.
    /// </summary>
    public bool isTempObscureBy(string _key)
    {
        return (role_info.temp_states + "#").Contains($"#{obscure_temp_state_marker}_{_key}#");
    }

    public void setTempObscured(RoleData _sender, bool _true)
    {
        setTempObscured($"R{(int)_sender.role}", _true);
    }

    public void setTempObscured(string _key, bool _true)
    {
        if (_true)
        {
            role_info.temp_states += $"#{obscure_temp_state_marker}_{_key}";
        }
        else
        {
            role_info.temp_states = role_info.temp_states.Replace($"#{obscure_temp_state_marker}_{_key}" , "");
        }
    }

    public void clearTempObscured()
    {
        // Immunity pieces start with 'I_OBS' once split, so they survive this clear.
        clearTempState(obscure_temp_state_marker);
    }

    public bool isTempTaintedBy(RoleData _role)
    {
        return isTempTaintedBy($"R{(int)_role.role}");
    }

    public bool isTempTaintedBy(string _key)
    {
        // Same delimiter trick as isTempObscureBy, so one key does not match a longer key that
        // starts with it.
        return (role_info.temp_states + "#").Contains($"#{taint_temp_state_marker}_{_key}#");
    }

    public void setTempTaint(RoleData _sender, bool _true)
    {
        setTempTaint($"R{(int)_sender.role}", _true);
    }

    public void setTempTaint(string _key, bool _true)
    {
        if (_true)
        {
            role_info.temp_states += $"#{taint_temp_state_marker}_{_key}";
        }
        else
        {
            role_info.temp_states = role_info.temp_states.Replace($"#{taint_temp_state_marker}_{_key}" , "");
        }
    }

    public void clearTempTaint()
    {
        clearTempState(taint_temp_state_marker);
    }

    private void clearTempState(string _marker)
    {
        // When temp_states begins with '#', the first split piece is empty. Each kept piece is
        // prefixed with '#' again. Example: '#TNT_R1#OBS_R2' splits into '', 'TNT_R1' and
        // 'OBS_R2'; clearing the taint marker drops 'TNT_R1' and keeps 'OBS_R2'.
        string[] _split = role_info.temp_states.Split(new[] { '#' });
        string _built = "";
        foreach (string _s in _split)
        {
            if (!_s.StartsWith(_marker))
            {
                _built += '#' + _s;
            }
        }

        role_info.temp_states = _built;
    }


    /// <summary>
    /// Passing an empty Maybe removes the disguise. The new disguise is pointed back at this role
    /// only when _set_true_self is true.
    /// </summary>
    public void setDisguise(Maybe<RoleData> _new, bool _set_true_self = false)
    {
        disguise = _new;
        if (_new.is_some & _set_true_self) _new.value.setTrueSelfReference(this);
    }

    /// <summary>
    /// Can be called on a disguise too: the replacement is always attached to the true self. It is
    /// created at the shared address and position with the true self as its reference. With
    /// _set_data, the new disguise's setDisguiseData hook runs with the true self's case.
    /// </summary>
    public void overrideWithNewDisguise(Roles _new_role, bool _set_data = true, bool _set_true_self = false)
    {
        RoleData _t_self_ref = is_true_self ? this : true_self.value;
        RoleData _role = CaseHelper.createRole(_new_role, address, board_position, random, _t_self_ref.maybe());
        _t_self_ref.setDisguise(_role.maybe(), _set_true_self);
        if (_set_data) _role.setDisguiseData(case_ref);
    }

    public void setTrueSelfReference(RoleData _true_self)
    {
        true_self = _true_self.maybe();
    }

    protected virtual void setDisguiseData(Case _case_ref)
    {
    }

    /// <summary>
    /// A forced disguise makes both checkForDisguises variants return the current disguise without
    /// selecting a new one.
    /// </summary>
    public void setForcedDisguised(bool _forced = true)
    {
        forced_starting_disguise = _forced;
    }
    
    public virtual bool getHasAnyAbility()
    {
        return getHasRoleAbility() || getHasSpecialAbility();
    }

    public virtual bool getHasRoleAbility()
    {
        return this is IHaveRoleAbility;
    }
    
    public virtual bool getHasSpecialAbility()
    {
        return this is IHaveSpecialAbility;
    }
    
    public virtual bool getIsAbilityExhausted()
    {
        // it is exhausted by default if it doesnt have an ability
        return getHasRoleAbility() ? (this as IHaveRoleAbility).abilityExhausted : getHasSpecialAbility() ? (this as IHaveSpecialAbility).abilityExhausted : true;
    }

    public virtual void restoreAbility()
    {
        // Clears the base flag only for roles that have an ability and report it exhausted.
        if (getHasAnyAbility() && getIsAbilityExhausted()) ability_exhausted = false;
    }
    
    // true falses to pass into the abstract methods
    public virtual bool canBeArrested(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        return true;
    }

    public virtual bool canBeKilled(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        return true;
    }

    // NOTE
    //Sheriff can investigate angels as he has no dependency on this check not aligning with his own which dostor uses to balance things (is this a mistake tho?)
    public virtual bool canBeInvestigated(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board)
    {
        // Defaults to the block-key test; subclasses can add rules based on the board.
        return can_be_investigated;
    }

    // Since this role data for this roller is constantly exchanged, the solution
    // to the below problem is to recreate everything but the true self.
    // problem: Angel doesnt get case called that year 3 has been instantiated and
    // returns false like in p4 data.
    public void onRoundCreated(Case _ref)
    {
        // The case reference is ignored on a disguise, but lying goes to the shared info. So
        // calling this on a disguise sets the true self's lying from the disguise's own isLiar.
        case_ref = _ref;
        lying = isLiar();
    }

    public Maybe<RoleData> createDisguise(DisguiseCharacteristics _disguise_characteistics, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects, bool _force = false)
    {
        // Starts selection with an empty veto list.
        return checkForDisguises(_disguise_characteistics, _board, _suspects, new List<Roles>(), _force);
    }

    /// <summary>
    /// Returns the current disguise when it is forced, and nothing when the characteristics do not
    /// disguise or this instance is itself a disguise. Candidates come from suspects, roles in play
    /// or roles not in play, depending on the target. An empty candidate list triggers a single
    /// forced retry.
    /// </summary>
    private Maybe<RoleData> checkForDisguises(DisguiseCharacteristics _disguise_characteistics, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects, List<Roles> _vetoed, bool _force = false)
    {
        if (forced_starting_disguise) return disguise;

        if (!_disguise_characteistics.disguises || !is_true_self) return new Maybe<RoleData>();
        Maybe<RoleData> _disguise = new Maybe<RoleData>();

        // split of suspects, "true_self" not in
        List<RoleData> _potentials = new List<RoleData>();
        // Every target except SPECIFIC_ROLE drops vetoed roles, roles that cannot be disguises,
        // disallowed classifications and blacklisted roles. All of them except the WANNABE branch
        // of IN_PLAY also drop candidates that disguise themselves, and the CUSTOM targets add the
        // disguise_possible predicate.
        switch (_disguise_characteistics.pretend_target)
        {
            case DisguiseTarget.SPECIFIC_ROLE:
            {
                // Takes the first suspect with the requested role and skips the other filters. A
                // missing or vetoed role ends selection with nothing and no forced retry.
                RoleData _r = _suspects.Find(_r => _r.role == _disguise_characteistics.disguise_as.value);
                if (_r == null)
                {
                    Debug.LogError($"The specific role ({_disguise_characteistics.disguise_as.value}) that this role ({role}) wants as a disguise is not on the suspect list!");
                    return new Maybe<RoleData>();
                }
                if (_vetoed.Contains(_r.role))
                {
                    Debug.LogError($"The specific role ({_disguise_characteistics.disguise_as.value}) that this role ({role}) wants as a disguise is vetoed! They do not satisfy their generation constraints!");
                    return new Maybe<RoleData>();
                }
                _potentials.Add(_r);
                break;
            }
            
            case DisguiseTarget.CUSTOM_SUSPECTED:
                _potentials = _suspects.Where(_s => !_vetoed.Contains(_s.role) && _s.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_s.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_s.role) && _disguise_characteistics.disguise_possible(_s) && !_s.getDisguiseCharacteristics(case_ref).disguises).ToList();
                break;
            case DisguiseTarget.CUSTOM_IN_PLAY:
                _potentials = CaseHelper.getRolesInPlay(_board).Values.Where(_s => !_vetoed.Contains(_s.role) && _s.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_s.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_s.role) && _disguise_characteistics.disguise_possible(_s) && !_s.getDisguiseCharacteristics(case_ref).disguises).ToList();
                break;
            case DisguiseTarget.CUSTOM_NOT_IN_PLAY:
                _potentials = CaseHelper.getRolesNotInPlay(_board, _suspects).Where(_s => !_vetoed.Contains(_s.role) && _s.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_s.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_s.role) && _disguise_characteistics.disguise_possible(_s) && !_s.getDisguiseCharacteristics(case_ref).disguises).ToList();
                break;
            case DisguiseTarget.SUSPECTED:
                _potentials = _suspects.Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && !_e.getDisguiseCharacteristics(case_ref).disguises && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList();
                break;
            case DisguiseTarget.IN_PLAY:
                // is_true_self is always true here because of the early return, so the test is
                // against this role. A WANNABE may pick a role that itself disguises.
                _potentials = (is_true_self ? role : true_self.value.role) == Roles.WANNABE ? CaseHelper.getRolesInPlay(_board).Values.Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList() :
                    CaseHelper.getRolesInPlay(_board).Values.Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && !_e.getDisguiseCharacteristics(case_ref).disguises && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList();
                break;
            case DisguiseTarget.NOT_IN_PLAY:
                _potentials = CaseHelper.getRolesNotInPlay(_board, _suspects).Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && !_e.getDisguiseCharacteristics(case_ref).disguises && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList();
                break;
            case DisguiseTarget.NOT_SET:
                Debug.LogError($"Disguise target not set! {role}");
                return new Maybe<RoleData>();
        }

        // With no candidates, a non-forced call logs and retries once with _force set and a fresh
        // veto list; a forced call that still finds none returns nothing. case_ref must be set,
        // because the log reads its pregame snapshot.
        if (_potentials.Count == 0)
        {
            Debug.LogError($"Disguising Role FAILED {role}! {(_force ? "Fallback failed!" : "Fallback, disguising ignoring constraints!")} Case: {case_ref.pregameSnap().debugPrint(new List<CaseQuirks>())}");
            return !_force ? checkForDisguises(_disguise_characteistics, _board, _suspects, new List<Roles>(), true) : new Maybe<RoleData>();
        }

        // The chosen role is not used directly: copy asks CaseHelper.createRole for that role type
        // at this role's address and position, with this role as its true self.
        _disguise = RandomExtensions.getRandomElementFromList(_potentials, random).copy(this).maybe();

        // Unless forced, a candidate that fails its generation constraints is vetoed and selection
        // restarts. Each pass removes one role, so the recursion ends. Example: with candidates A
        // and B both failing, A and then B are vetoed, the list empties, and the forced retry
        // picks from A and B without validation.
        if (!_force && _disguise.is_some && _disguise_characteistics.check_disguise_constraints && !_disguise.value.generation_constraint.validateDisguise(this, case_ref.board_size, has_bad_info, _board, _suspects))
        {
            _vetoed.Add(_disguise.value.role);
            return checkForDisguises(_disguise_characteistics, _board, _suspects, _vetoed);
        }
        return _disguise;
    }

    /// <summary>
    /// Bool variant used by onSetDisguise. It applies the same filtering and veto loop, but an
    /// empty candidate list or a missing or vetoed specific role returns false with no disguise
    /// instead of logging and forcing. True with an empty disguise means the role simply does not
    /// disguise.
    /// </summary>
    private bool checkForDisguises(DisguiseCharacteristics _disguise_characteistics, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, List<RoleData> _suspects, List<Roles> _vetoed, out Maybe<RoleData> _disguise, bool _force = false)
    {
        if (forced_starting_disguise)
        {
            _disguise = disguise;
            return true;
        }

        if (!_disguise_characteistics.disguises || !is_true_self)
        {
            _disguise = new Maybe<RoleData>();
            return true;
        }

        // split of suspects, "true_self" not in
        List<RoleData> _potentials = new List<RoleData>();
        switch (_disguise_characteistics.pretend_target)
        {
            case DisguiseTarget.SPECIFIC_ROLE:
            {
                RoleData _r = _suspects.Find(_r => _r.role == _disguise_characteistics.disguise_as.value);
                if (_r == null)
                {
                    _disguise = new Maybe<RoleData>();
                    return false;
                }
                if (_vetoed.Contains(_r.role))
                {
                    _disguise = new Maybe<RoleData>();
                    return false;
                }
                _potentials.Add(_r);
                break;
            }
            
            case DisguiseTarget.CUSTOM_SUSPECTED:
                _potentials = _suspects.Where(_s => !_vetoed.Contains(_s.role) && _s.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_s.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_s.role) && _disguise_characteistics.disguise_possible(_s) && !_s.getDisguiseCharacteristics(case_ref).disguises).ToList();
                break;
            case DisguiseTarget.CUSTOM_IN_PLAY:
                _potentials = CaseHelper.getRolesInPlay(_board).Values.Where(_s => !_vetoed.Contains(_s.role) && _s.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_s.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_s.role) && _disguise_characteistics.disguise_possible(_s) && !_s.getDisguiseCharacteristics(case_ref).disguises).ToList();
                break;
            case DisguiseTarget.CUSTOM_NOT_IN_PLAY:
                _potentials = CaseHelper.getRolesNotInPlay(_board, _suspects).Where(_s => !_vetoed.Contains(_s.role) && _s.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_s.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_s.role) && _disguise_characteistics.disguise_possible(_s) && !_s.getDisguiseCharacteristics(case_ref).disguises).ToList();
                break;
            case DisguiseTarget.SUSPECTED:
                _potentials = _suspects.Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && !_e.getDisguiseCharacteristics(case_ref).disguises && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList();
                break;
            case DisguiseTarget.IN_PLAY:
                _potentials = (is_true_self ? role : true_self.value.role) == Roles.WANNABE ? CaseHelper.getRolesInPlay(_board).Values.Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList() :
                    CaseHelper.getRolesInPlay(_board).Values.Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && !_e.getDisguiseCharacteristics(case_ref).disguises && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList();
                break;
            case DisguiseTarget.NOT_IN_PLAY:
                _potentials = CaseHelper.getRolesNotInPlay(_board, _suspects).Where(_e => !_vetoed.Contains(_e.role) && _e.can_be_disguise && !_e.getDisguiseCharacteristics(case_ref).disguises && _disguise_characteistics.can_disguise_as_classification.Contains(CaseHelper.getClassificationFromRoleType(_e.role)) && !_disguise_characteistics.disguise_blacklist.Contains(_e.role)).ToList();
                break;
            case DisguiseTarget.NOT_SET:
                Debug.LogError($"Disguise target not set! {role}");
                _disguise = new Maybe<RoleData>();
                return false;
        }

        if (_potentials.Count == 0)
        {
            _disguise = new Maybe<RoleData>();
            return false;
        }

        _disguise = RandomExtensions.getRandomElementFromList(_potentials, random).copy(this).maybe();

        if (!_force && _disguise.is_some && _disguise_characteistics.check_disguise_constraints && !_disguise.value.generation_constraint.validateDisguise(this, case_ref.board_size, has_bad_info, _board, _suspects))
        {
            _vetoed.Add(_disguise.value.role);
            // The recursive call leaves _force at its default of false, which matches, since this
            // branch is only reached when not forced.
            return checkForDisguises(_disguise_characteistics, _board, _suspects, _vetoed, out _disguise);
        }

        return true;
    }

    /// <summary>
    /// The out argument is the disguise field itself, so it is overwritten even when selection
    /// fails and the method returns an empty Maybe. On success the board passes through this role's
    /// onDisguiseSet hook and then through the new disguise's hook.
    /// </summary>
    public Maybe<Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>> onSetDisguise(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        // eliminate failed "disguising"
        if (!checkForDisguises(getDisguiseCharacteristics(case_ref), _board, _suspects, new List<Roles>(), out disguise))
        {
            return new Maybe<Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>>>();
        }
        
        _board = onDisguiseSet(_board, _payload, _suspects);
        if (disguise.is_some)
        {
            _board = disguise.value.onDisguiseSet(_board, _payload, _suspects);
        }

        return _board.maybe();
    }

    /// <summary>
    /// Runs this role's start action, then the whole disguise cascade, then the after-disguise
    /// action, each taking the board returned by the step before. Only the true self passes itself
    /// to CaseHelper.registerRoleChange at its position, so a disguise never replaces its owner
    /// there.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStarted(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        _board = onRoundStartAction(_board, _payload, _suspects);
        if (disguise.is_some) _board = disguise.value.onRoundStarted(_board, _payload, _suspects);
        _board = onRoundStartAfterDisguiseAction(_board, _payload, _suspects);
        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

#region cascade

#region info
    /// <summary>
    /// Returns the cached string when there is one. If generation throws, the error is logged, the
    /// cache is left empty and an empty string is returned, so the next call tries again. Because
    /// the cache sits in the shared info, a disguise returns whatever its true self cached, and the
    /// reverse.
    /// </summary>
    public string getInfoString(CaseSnapshot _snap)
    {
        if (info_string.is_some) return info_string.value;
        try
        {
            info_string = generateInfoString(_snap).maybe();
        }
        catch (Exception _e)
        {
            Debug.LogError($"Failed to generate info string! ({role}) || \nError: {_e}");
            info_string = new Maybe<string>();
            return "";
        }
        return info_string.value;
    }
    
    /// <summary>
    /// With _force, the default, the cached string is always replaced. Without it an existing value
    /// is kept and false is returned.
    /// </summary>
    public bool overrideInfo(string _info, bool _force = true)
    {
        if (!_force && info_string.is_some) return false;
        info_string = _info.maybe();
        return true;
    }

    public void resetInfo()
    {
        // Clears the cache so the next getInfoString regenerates it, then runs the subclass hook.
        info_string = new Maybe<string>();
        onInfoReset();
    }

    protected virtual void onInfoReset() 
    {
    }
    // long line static cascade interface
    // never preforms a main action, will call disguises

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigation(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        // Both this role and the layer it appears as must accept investigation; otherwise the
        // board comes back unchanged and no flag is set. On a disguise the same check runs again
        // inside its own call.
        if (!canBeInvestigated(_board) || !getVisualRole().canBeInvestigated(_board)) return _board;
        // do cascade, do true before investigated actions

        if (_investigated_address == address)
        {
            // Written to the shared info, so a disguise and its true self both read as
            // investigated. Unlike setInvestigatedOuter, no suspect is added here.
            investigated = true;
        }

        _board = onInvestigationAction(_board, _payload, _investigated_address);
        if (disguise.is_some) _board = disguise.value.onInvestigation(_board, _payload, _investigated_address);
        
        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrest(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Only this instance's canBeArrested is checked here. The disguise's own check inside its
        // call can skip the disguise's actions, but not the true self's.
        if (!canBeArrested(_board)) return _board;
        // do cascade, do true before arrested actions

        if (_arrested_address == address)
        {
            arrested = true;
        }

        _board = onArrestAction(_board, _payload, _arrested_address);
        if (disguise.is_some) _board = disguise.value.onArrest(_board, _payload, _arrested_address);

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKill(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        // As with arrest, a refusal by this instance stops the whole cascade below it. The killer
        // is forwarded so each layer's hook can see who killed.
        if (!canBeKilled(_board)) return _board;
        // do cascade, do true before killed actions

        if (_murdered_address == address)
        {
            dead = true;
        }

        _board = onKillAction(_board, _payload, _murdered_address, _killer);
        if (disguise.is_some) _board = disguise.value.onKill(_board, _payload, _murdered_address, _killer);

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    // kill is done seperatly as surgeon has dependendancy on knowing the killer
    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onKillAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _murdered_address, Maybe<RoleData> _killer)
    {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onSpecialAbilityUsed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<AbilityData> _data)
    {
        // The ability user is marked exhausted here and again in onAbilityUsed, which also resets
        // its info. Special-ability hooks run on this instance and on its disguise when they
        // implement IHaveSpecialAbility. The ordinary ability cascade then runs with target
        // addresses taken from the AddressAbilityData entries; other data kinds contribute no
        // address.
        if (_ability_user_address == address)
        {
            ability_exhausted = true;
        }

        if (this is IHaveSpecialAbility) (this as IHaveSpecialAbility)!.onSpecialAbility(_board, _payload, _ability_user_address, _data);
        if (disguise.is_some) if (disguise.value is IHaveSpecialAbility) (disguise.value as IHaveSpecialAbility)!.onSpecialAbility(_board, _payload, _ability_user_address, _data);

        return onAbilityUsed(_board, _payload, _ability_user_address, StaticHelper.whereSelect(_data, _d => _d is AddressAbilityData, _a => (_a as AddressAbilityData)!.address));
    }

    /// <summary>
    /// Unlike most cascades, the disguise runs before this role's own action. For the ability user
    /// the exhausted flag is set and the cached info is cleared so it regenerates.
    /// </summary>
    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsed(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        if (_ability_user_address == address)
        {
            ability_exhausted = true;
            resetInfo();
        }

        if (disguise.is_some) _board = disguise.value.onAbilityUsed(_board, _payload, _ability_user_address, _target_addresses);
        _board = onAbilityUsedAction(_board, _payload, _ability_user_address, _target_addresses);

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onAbilityUsedAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _ability_user_address, List<int> _target_addresses)
    {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseOver(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, bool _won)
    {
        // Runs this role's own action first, then the disguise; _won is passed through unchanged.
        _board = onCaseOverAction(_board, _payload, _won);
        if (disguise.is_some) _board = disguise.value.onCaseOver(_board, _payload, _won);

        return is_true_self ? CaseHelper.registerRoleChange(_board, board_position, this) : _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onDisguiseSet(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        return _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        return _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onRoundStartAfterDisguiseAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects)
    {
        return _board;
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onCaseOverAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, bool _won)
    {
        return _board;
    }

    public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onLocationTriggered(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects, LocationData _location)
    {
        // Runs the disguise first, then this role's action. Unlike the other public cascades,
        // nothing is registered on the board here.
        if (disguise.is_some) _board = disguise.value.onLocationTriggered(_board, _payload, _suspects, _location);
        return onLocationTriggeredAction(_board, _payload, _suspects, _location);
    }

    protected virtual Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onLocationTriggeredAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, List<RoleData> _suspects, LocationData _location)
    {
        return _board;
    }
#endregion info
// one short line cascade interface
    public RoleData copy(RoleData _true_self)
    {
        // Creates a fresh instance of this role type at the given true self's address and
        // position, with that true self as its reference and this instance's random source.
        // Disguise selection uses it.
        return CaseHelper.createRole(role, _true_self.getAddress(), _true_self.getBoardPosition(), random, _true_self.maybe());
    }

    // Save
    public Save.RoleSave toSave()
    {
        // The full save includes role_info and the disguise. toDataSave omits both, matching the
        // save constructor, which takes info and disguise separately.
        return new Save.RoleSave(role, role_info, ability_exhausted, getUniqueSaveData(), disguise, override_reveal_role, override_visual_classification, override_visual_alignments);
    }

    public Save.RoleDataSave toDataSave()
    {
        return new Save.RoleDataSave(role, ability_exhausted, getUniqueSaveData(), override_reveal_role, override_visual_classification, override_visual_alignments);
    }
#endregion
    public bool getNamePrefixOption()
    {
        // Reads the current language from BraleRoHandler. English defers to the virtual hook, the
        // listed languages always return true, and any other value logs an error and returns true.
        Languages _language = (Languages)BraleRoHandler.instance.current_language;
        switch (_language)
        {
            case Languages.ENGLISH:
                return getEnglishNamePrefixOption();
            case Languages.DANISH:
            case Languages.SWEDISH:
            case Languages.GERMAN:
            case Languages.PORTUGUESE:
            case Languages.RUSSIAN:
            case Languages.FRENCH:
                return true;
        }
        Debug.LogError($"No prefix option set up for language {BraleRoHandler.instance.current_language}!");
        return true;
    }

    protected virtual bool getEnglishNamePrefixOption()
    {
        return true;
    }

#region LOCALISATION
    protected string checkPlural(string _text, bool _singular)
    {
        return BraleRoHelper.checkPlural(_text, _singular);
    }
    /// <summary>
    /// Overloads without a key use loc_default_info_key. Each one forwards to the localisation
    /// helper with this role and an English fallback.
    /// </summary>
    protected string checkTranslation(Func<string> _english)
    {
        return checkTranslation(loc_default_info_key, _english);
    }
    protected string checkTranslation(string _key, Func<string> _english)
    {
        return Localisation.LocalisationHelper.checkRoleTranslation(this, _key, _english, true);
    }
    protected string checkTranslationWithPlural(Func<string, string> _english, int _replace)
    {
        return checkTranslationWithPlural(loc_default_info_key, _english, _replace);
    }
    protected string checkTranslationWithPlural(string _key, Func<string, string> _english, int _replace)
    {
        // Singular only when _replace is 1, so both 0 and 2 take the plural form.
        return checkPlural(checkTranslationWithData(_key, _english, _replace), _replace == 1);
    }
    protected string checkTranslationWithData(Func<string, string> _english, int _replace)
    {
        return checkTranslationWithData(loc_default_info_key, _english, _replace);
    }
    protected string checkTranslationWithData(string _key, Func<string, string> _english, int _replace)
    {
        return Localisation.LocalisationHelper.checkRoleTranslationWithData(this, _key, _english, _replace, true);
    }
    protected string checkTranslationWithData(Func<string, string> _english, string _replace)
    {
        return checkTranslationWithData(loc_default_info_key, _english, _replace);
    }
    protected string checkTranslationWithData(string _key, Func<string, string> _english, string _replace)
    {
        return Localisation.LocalisationHelper.checkRoleTranslationWithData(this, _key, _english, _replace, true);
    }
    protected string checkTranslationWithReplace(Func<string> _english, params int[] _replace)
    {
        return checkTranslationWithReplace(loc_default_info_key, _english, _replace);
    }
    protected string checkTranslationWithReplace(string _key, Func<string> _english, params int[] _replace)
    {
        return Localisation.LocalisationHelper.checkRoleTranslationWithReplace(this, _key, _english, true, _replace);
    }
    protected string checkTranslationWithReplace(Func<string> _english, params Func<string>[] _replace)
    {
        return checkTranslationWithReplace(loc_default_info_key, _english, _replace);
    }
    protected string checkTranslationWithReplace(string _key, Func<string> _english, params Func<string>[] _replace)
    {
        return Localisation.LocalisationHelper.checkRoleTranslationWithReplace(this, _key, _english, true, _replace);
    }
    
    private string checkTranslationDefaultAsset(string _key, Func<string> _english, params Func<string>[] _replace)
    {
        // Because of the && short-circuit, the replacement callbacks are invoked only when
        // translation is needed. If translation is off or translateAndReplace fails, the English
        // callback produces the text.
        if (BraleRoHandler.needs_translation && BraleRoHandler.instance.translateAndReplace(Localisation.LocalisationHelper.defaultRoleAsset(), _key, out string _transalted, _replace.Select(_r => _r.Invoke()).ToArray())) return _transalted;
        return _english.Invoke();
    }
#endregion

    public AssetKey localisation_asset => Localisation.LocalisationHelper.getAssetForRole(this);
    /// <summary>
    /// Shared key for every role's truth line. The per-role keys below embed the enum name; for
    /// example, Roles.WANNABE gives 'WANNABE [info]'.
    /// </summary>
    private static string loc_base_truth_key => "Default Truth";
    protected string loc_default_info_key => $"{role} [info]";
    protected string loc_default_truth_key => $"{role} [truth]";
    protected string loc_default_ability_prompt_key => $"{role} [abil]"; 

    /// <summary>
    /// Placeholder tokens {1} to {5}. They are static and not readonly, so one value is shared by
    /// all role types.
    /// </summary>
    protected static string loc_marker_1 = "{1}";
    protected static string loc_marker_2 = "{2}";
    protected static string loc_marker_3 = "{3}";
    protected static string loc_marker_4 = "{4}";
    protected static string loc_marker_5 = "{5}";
}
