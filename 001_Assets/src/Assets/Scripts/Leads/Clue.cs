/*
 * Base for the clues a lead carries: subclasses supply type, progression, text, tags, region
 * validity, save data and role filtering, while the base keeps only the immutable flag. The static
 * load rebuilds a saved clue by its stored type, sending the three role clue types to RoleClue and
 * the quirk type to QuirkClue; any other type throws.
 */
using GaldeRex.Extensions;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using Save;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Leads
{
    public abstract class Clue
    {

        public abstract ClueTypes clue_type { get; }
        public abstract int progression { get; }

        public abstract string getSuffix();
        public abstract string getPrefix();
        public abstract string getName();
        public abstract string getDescription();
        public abstract List<ClueTags> getClueTags();
        public abstract bool isValidInRegion(CaseType _region);

        public abstract string uniqueSaveData();
        public abstract bool isSameAs(Clue _clue);
        /// <summary>
        /// LeadHelper.createRoleClue calls this once per existing clue, each call narrowing the
        /// candidate roles for a new clue of the given type, using the roles not yet tied to any
        /// clue and the roles already forced under each clue type.
        /// </summary>
        public abstract List<Roles> filterRoleForClues(List<Roles> _roles, ClueTypes _type, List<Roles> _unforced, Dictionary<ClueTypes, List<Roles>> _forced);

        public static Clue load(ClueSaveData _save)
        {
            switch (_save.type)
            {
                case ClueTypes.ROLE_SUSPECTED:
                case ClueTypes.ROLE_IN_PLAY:
                case ClueTypes.ROLE_NOT_IN_PLAY: return new RoleClue(_save);
                case ClueTypes.QUIRK_IN_PLAY: return new QuirkClue(_save);

                default: throw new ArgumentException($"No load function set up for clue type {_save.type}!");
            }
        }

        /// <summary>
        /// Set only by the constructors, either from the caller or from the saved flag.
        /// </summary>
        public bool immutable { get; private set; }
        public bool can_be_changed => !immutable;

        public Clue(bool _immutable)
        {
            immutable = _immutable;
        }
        public Clue(ClueSaveData _save)
        {
            immutable = _save.immutable;
        }

        /// <summary>
        /// Subclasses may override this; by default the list follows isValidInRegion.
        /// </summary>
        public virtual List<CaseType> getClueValidRegions()
        {
            return new List<CaseType>().addAll(_r => isValidInRegion(_r));
        }
    }
}
