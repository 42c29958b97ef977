/*
 * Two case quirks that hook into case generation and play. UnholyLand is limited to CLOCK cases
 * that offer a PRIEST. It answers SKEPTIC when a PRIEST is added as a suspect and disguises the
 * PRIEST as a lying SKEPTIC at case start. It also keeps SKEPTIC out of "role not in play" clues.
 * VisibleJustice, for CLOCK and DOCKS cases, raises reputation by 1 when a true traitor is
 * arrested while reputation status is POOR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using UnityEngine;

namespace Quirks {
	public class UnholyLand : CaseQuirkData {
		public override CaseQuirks quirk_type { get { return CaseQuirks.UNHOLY_LAND; } }

		public override bool isCompatible(CaseType _case_type) {
			return _case_type == CaseType.CLOCK;
		}
		
		/// <summary>
		/// Requires PRIEST among the available roles as well as whatever the base class checks.
		/// </summary>
		public override bool canAdd(List<Roles> _available_roles, List<CaseQuirks> _in_play_quirks, CaseType _case_type) {
			return _available_roles.Contains(Roles.PRIEST) && base.canAdd(_available_roles, _in_play_quirks, _case_type);
		}
		
		protected override string english_name { get { return "Unholy Land"; } }
		protected override string english_description { 
			get { return "The "+TextHelper.toString(Roles.PRIEST)+" will "+
				         TextHelper.toString(Keywords.LIE)+" and "+
				         TextHelper.toString(Keywords.PRETEND)+" to be a "+
				         TextHelper.toString(Roles.SKEPTIC)+"."; 
			}
		}

		public override bool is_suspect_addition_quirk { get { return true; } }

		public override Maybe<Roles> onSuspectAddition(Roles _adding, bool _force, List<Roles> _from) {
			// Adding a PRIEST yields SKEPTIC; every other role yields an empty Maybe.
			return _adding == Roles.PRIEST ? Roles.SKEPTIC.maybe() : new Maybe<Roles>();
		}
		
		public override bool is_case_start_quirk { get { return true; } }
		
		public override Dictionary<Vector2Int, Maybe<Either<RoleData,LocationData>>> onCaseStart(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData,LocationData>>> _board, System.Random _rng) {
			List<KeyValuePair<int, RoleData>> priests=_board
				.getRolesInPlay()
				.Where((_r) => _r.Value.role==Roles.PRIEST)
				.ToList();
			// A board without a PRIEST is returned unchanged.
			if (priests.Count==0) return _board;
			// Only the first PRIEST found is altered; any others keep their normal behaviour.
			priests[0].Value.setLying(true);
			priests[0].Value.setDisguiseCharacteristics(new DisguiseCharacteristics(Roles.SKEPTIC));
			return _board;
		}

		public override bool isValidForClue(List<CaseQuirks> _quirks, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced) {
			// Both roles must be able to appear in play, and the quirk cannot be combined with
			// BREACH_OF_TRUST.
			return 	canRoleAppearInPlay(Roles.PRIEST, _unforced, _forced)
				&& 	canRoleAppearInPlay(Roles.SKEPTIC, _unforced, _forced) 
				&& 	!_quirks.Contains(CaseQuirks.BREACH_OF_TRUST);
		}

		public override List<Roles> filterRoleForClues(List<Roles> _roles, Leads.ClueTypes _type, List<Roles> _unforced, Dictionary<Leads.ClueTypes, List<Roles>> _forced) {
			if (_type!=Leads.ClueTypes.ROLE_NOT_IN_PLAY) return _roles;
			// Mutates and returns the caller's list, so that a "role not in play" clue never names
			// SKEPTIC; other clue types get the list untouched.
			_roles.Remove(Roles.SKEPTIC);
			return _roles;
		}
	}
	
	public class VisibleJustice : CaseQuirkData {
		public override CaseQuirks quirk_type { get { return CaseQuirks.VISIBLE_JUSTICE; } }

		public override bool isCompatible(CaseType _case_type) {
			return 	_case_type==CaseType.CLOCK || 
					_case_type==CaseType.DOCKS;
		}

		protected override string english_name { get { return "Visible Justice"; } }
		protected override string english_description { 
			get { return "If your "+TextHelper.toString(Keywords.REPUTATION_STATUS)+" is "+TextHelper.toString(ReputationStatus.POOR)
				+", "+TextHelper.arresting+" a "+TextHelper.toString(RoleClassifications.TRAITOR)
				+" increases your "+TextHelper.toString(Keywords.REPUTATION)+" by 1."; }
		}

		public override bool is_arrest_quirk { get { return true; } }
		public override void onArrest(Case _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, RoleData _arrested_role, System.Random _rng) {
			// Only the true classification counts, so a role that merely looks like a traitor
			// gives no bonus.
			if (_arrested_role.getTrueClassification()!=RoleClassifications.TRAITOR) return;
			// Each supported case type keeps its own reputation, so the check and the increment
			// are repeated per type.
			if (_case is ClockCase clock) {
				if (clock.reputation_status==ReputationStatus.POOR) clock.addReputation(1);
				return;
			}
			if (_case is DocksCase docks) {
				if (docks.reputation_status==ReputationStatus.POOR) docks.addReputation(1);
				return;
			}
			// Reached for any case type other than CLOCK or DOCKS; it logs an error and changes
			// nothing.
			Debug.LogError($"onArrest is not set up for case type {_case.case_type}! {quirk_type}");
		}
	}
}
