/*
 * Holds the saved form of one board role in three parts: the role's own data with its optional
 * visual overrides, its board info and flags, and an optional disguise stored as a second data
 * record. The current constructors copy from live RoleData and RoleDataInfo objects. The legacy
 * constructors rebuild the same three parts from 0.3.12 and 0.4.23 saves, filling fields those
 * formats lack with fixed defaults.
 */
using System;
using GaldeRex.Maybe;
using Save;

namespace Save
{
    /// <summary>
    /// Handles a serialized version of RoleInfo, i.e. what will be saved for RoleData
    /// </summary>
    [Serializable]
    public class RoleSave
    {
        public RoleDataSave data;
        public RoleInfoSave info;
        /// <summary>
        /// Empty when the role has no disguise; a disguise keeps only role data, not board info.
        /// </summary>
        public Maybe<RoleDataSave> disguise;

        public RoleSave(Roles _role, RoleDataInfo _info, bool _ability_exhausted, string _unique_data, Maybe<RoleData> _disguise, Maybe<Roles> _override_reveal, Maybe<RoleClassifications> _over_vis_class, Maybe<Alignments> _over_vis_align)
        {
            data = new RoleDataSave(_role,_ability_exhausted, _unique_data, _override_reveal, _over_vis_class, _over_vis_align);
            info = new RoleInfoSave(_info);
            // The disguise is converted with toDataSave only when present.
            disguise = _disguise.is_some ? _disguise.value.toDataSave().maybe() : new Maybe<RoleDataSave>();
        }

        #region Legacy loading

        public RoleSave(RoleDataSaveV0_3_12 _old_save, Maybe<RoleDataSaveV0_3_12> _disguise)
        {
            // The 0.3.12 format had no visual overrides, so all three override fields start empty.
            data = new RoleDataSave(
                _old_save.role,
                 _old_save.ability_exhausted, 
                 _old_save.unique_data,
                new Maybe<Roles>(),
                new Maybe<RoleClassifications>(),
                new Maybe<Alignments>());
            // The old disguise's tainted flag moves onto the wearer's info as disguise_tainted,
            // and is false when there is no disguise.
            info = new RoleInfoSave(_old_save, _disguise.is_some ? _disguise.value.tainted : false);
            // Only the disguise's role, exhausted flag and unique data carry over; its other old
            // fields are dropped.
            disguise = _disguise.is_some ? new RoleDataSave(
                _disguise.value.role,
                _disguise.value.ability_exhausted, 
                _disguise.value.unique_data,
                new Maybe<Roles>(),
                new Maybe<RoleClassifications>(),
                new Maybe<Alignments>()).maybe() : new Maybe<RoleDataSave>();
        }

        public RoleSave(RoleSavev0_4_23 _old_save)
        {
            // Each part of a 0.4.23 save is converted on its own through its convert method.
            data = _old_save.data.convert();
            info = _old_save.info.convert();
            disguise = _old_save.disguise.is_some ? _old_save.disguise.value.convert().maybe() : new Maybe<RoleDataSave>();
        }
        #endregion
    }

    /// <summary>
    /// Handles a serialized version of RoleInfo, i.e. what will be saved for RoleData
    /// </summary>
    [Serializable]
    public class RoleInfoSave
    {
        /// <summary>
        /// Integer address of the role; legacy case loading uses it to find the role's disguise.
        /// </summary>
        public int address;
        public UnityEngine.Vector2Int board_position;
        public bool investigated;
        public bool arrested;
        public bool dead;
        public bool tainted;
        public bool disguise_tainted;
        public bool lying;
        public bool obscured;
        public bool hidden;
        public Alignments alignment;
        public RoleClassifications classification;
        public string blocking_investigation;
        /// <summary>
        /// A Maybe, so "no info" stays apart from an empty string.
        /// </summary>
        public Maybe<string> info_string;
        /// <summary>
        /// Both legacy constructors set this to an empty string rather than copying anything from
        /// the old save.
        /// </summary>
        public string temp_states;

        public RoleInfoSave(RoleDataInfo _info)
        {
            address = _info.address;
            board_position = _info.board_position;
            investigated = _info.investigated;
            arrested = _info.arrested;
            dead = _info.dead;
            tainted = _info.tainted;
            disguise_tainted = _info.disguise_tainted;
            lying = _info.lying;
            obscured = _info.obscured;
            hidden = _info.hidden;
            alignment = _info.alignment;
            classification = _info.classification;
            blocking_investigation = _info.blocking_investigation;
            info_string = _info.info_string;
            temp_states = _info.temp_states;
        }
        #region Legacy loading
        public RoleInfoSave(RoleDataSaveV0_3_12 _old_save, bool _disguise_tainted)
        {
            address = _old_save.address;
            // The 0.3.12 position was an integer pair and is rebuilt as a Vector2Int.
            board_position = new UnityEngine.Vector2Int(_old_save.board_position.Item1, _old_save.board_position.Item2);
            investigated = _old_save.investigated;
            arrested = _old_save.arrested;
            dead = _old_save.dead;
            tainted = _old_save.tainted;
            disguise_tainted = _disguise_tainted;
            lying = _old_save.lying;
            obscured = _old_save.obscured;
            // The 0.3.12 format had no hidden flag, so converted roles start visible.
            hidden = false;
            alignment = _old_save.alignment;
            classification = _old_save.classification;
            blocking_investigation = _old_save.blocking_investigation;
            info_string = _old_save.info_string;
            temp_states = "";
        }
        public RoleInfoSave(RoleInfoSavev0_4_23 _old_save)
        {
            address = _old_save.address;
            board_position = _old_save.board_position;
            investigated = _old_save.investigated;
            arrested = _old_save.arrested;
            dead = _old_save.dead;
            tainted = _old_save.tainted;
            disguise_tainted = _old_save.disguise_tainted;
            lying = _old_save.lying;
            obscured = _old_save.obscured;
            hidden = _old_save.hidden;
            alignment = _old_save.alignment;
            classification = _old_save.classification;
            blocking_investigation = _old_save.blocking_investigation;
            info_string = _old_save.info_string;
            temp_states = "";
        }
        #endregion

    }

    /// <summary>
    /// Handles serizalized version of RoleData
    /// </summary>
    [Serializable]
    public class RoleDataSave
    {
        public Roles role;
        public string unique_data;
        public bool ability_exhausted;
        /// <summary>
        /// Each override is an optional value; an empty Maybe means none is set.
        /// </summary>
        public Maybe<Roles> override_reveal;
        public Maybe<RoleClassifications> override_visual_class;
        public Maybe<Alignments> override_visual_alignment;

        public RoleDataSave(Roles _role, bool _ability_exhausted, string _unique_data, Maybe<Roles> _override_reveal, Maybe<RoleClassifications> _over_vis_class, Maybe<Alignments> _over_vis_align)
        {
            role = _role;
            ability_exhausted = _ability_exhausted;
            unique_data = _unique_data;
            override_reveal = _override_reveal;
            override_visual_class = _over_vis_class;
            override_visual_alignment = _over_vis_align;
        }
    }





    
}
