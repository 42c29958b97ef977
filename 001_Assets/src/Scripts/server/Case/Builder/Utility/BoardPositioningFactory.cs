/*
 * Places roles and then locations on a rectangular grid of cells, and returns either an error
 * message or a board that maps every cell to nothing, a role or a location. The constructor runs
 * the whole build at once and stores the outcome in result. Roles are placed one at a time,
 * highest constraint priority first. Each role's positioning constraints first narrow its
 * candidate cells. They may then pull in other roles and locations through the public external*
 * methods, which stage them in pending lists. The staged items are committed only if the top-level
 * placement succeeds. validateBoard is a separate static check on a finished board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Quirks;
using UnityEngine;
using Random = System.Random;

namespace CaseCreation {
	public class BoardPositioningFactory {
		public class BoardPositioningResult {
			/// <summary>
			/// Every grid cell is a key; an empty Maybe means the cell holds neither a role nor a
			/// location.
			/// </summary>
			public Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> board;

			public BoardPositioningResult(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board) {
				board=_board;
			}
		}
		public Random random { get; private set; }
		protected Action<string> print_error;
		protected Func<Roles, RoleData> role_getter;
		protected List<Roles> in_play_list;
		protected List<LocationTypes> in_play_locations;
		protected List<CaseQuirkData> ordered_board_placement_quirks;
		protected List<Vector2Int> board_positions;
		protected List<Vector2Int> available_positions;
		protected List<BoardMarker<Roles>> positioned_roles;
		protected List<BoardMarker<LocationTypes>> positioned_locations;
		/// <summary>
		/// Holds either an error message or the built board; the constructor always overwrites the
		/// initial value with the outcome of positionRoles.
		/// </summary>
		public Either<string, BoardPositioningResult> result=new Either<string, BoardPositioningResult>("NOT BUILT");
		public Vector2Int board_size { get; protected set; }
		
		/// <summary>
		/// Pending placements staged by constraints during a nested attempt; tryPositionRole clears
		/// or commits them, so they only hold values while a top-level placement is in progress.
		/// </summary>
		public List<BoardMarker<Roles>> roles_to_position { get; protected set; }
		public List<BoardMarker<LocationTypes>> locations_to_position { get; protected set; }

		/// <summary>
		/// tryPositionRole indexes this map directly, so every role it is asked to place needs an
		/// entry, and every role in in_play_list gets one in positionRoles.
		/// </summary>
		private Dictionary<Roles, List<IPositioningGenerationConstraint>> positional_constraints=new Dictionary<Roles, List<IPositioningGenerationConstraint>>();
		
		public BoardPositioningFactory(Vector2Int _board_size, List<Roles> _in_play, List<LocationTypes> _locations, List<CaseQuirkData> _ordered_pos_quirks, Random _rng, Func<Roles, RoleData> _getter, Action<string> _error) {
			random=_rng;
			print_error=_error;
			role_getter=_getter;
			board_size=_board_size;
			in_play_list=_in_play;
			in_play_locations=_locations;
			ordered_board_placement_quirks=_ordered_pos_quirks;
			positioned_roles=new List<BoardMarker<Roles>>();
			positioned_locations=new List<BoardMarker<LocationTypes>>();
			roles_to_position=new List<BoardMarker<Roles>>();
			locations_to_position=new List<BoardMarker<LocationTypes>>();
			result=positionRoles();
		}

		private Either<string, BoardPositioningResult> positionRoles() {
			board_positions=new List<Vector2Int>();
			// Cells are listed column by column, e.g. a 2x2 board gives (0,0), (0,1), (1,0),
			// (1,1).
			for (int i=0; i<board_size.x; i++) for (int j=0; j<board_size.y; j++) board_positions.Add(new Vector2Int(i, j));
			
			positional_constraints=in_play_list.Aggregate(new Dictionary<Roles, List<IPositioningGenerationConstraint>>(), (_a, _r) => 
				            _a.addTo(_r, role_getter(_r).generation_constraint.getConstraintOfInterface<IPositioningGenerationConstraint>()));
			
			// Order matters: each quirk receives the map returned by the previous one, and
			// constraints that roles add to others are applied only after all quirks.
			foreach (CaseQuirkData q in ordered_board_placement_quirks) {
				positional_constraints=q.onBoardPlacement(positional_constraints, in_play_list, random);
			}
			foreach (Roles r in in_play_list) {
				List<IAddPositionalGenerationConstraint> constraints=role_getter(r).generation_constraint.getConstraintOfInterface<IAddPositionalGenerationConstraint>();
				if (constraints.Count>0) {
					positional_constraints=constraints.Aggregate(positional_constraints, (_a, _c) => _c.addConstraints(_a, in_play_list, random));
				}
			}
			
			List<Roles> roles_to_add=in_play_list.copy();
			// The shuffle happens before a stable descending sort on each role's highest
			// constraint priority, so roles that tie come out in random order; a role with no
			// constraints scores NONE.
			roles_to_add.shuffle(random);
			roles_to_add=roles_to_add.OrderByDescending((_r) => 
				positional_constraints[_r].Aggregate(GenerationConstraintPriority.NONE, (_a, _pc) => (GenerationConstraintPriority)Mathf.Max((int)_a, (int)_pc.position_priority))).ToList();
			available_positions=board_positions.copy();
			while (roles_to_add.Count>0) {
				// A single role that cannot be placed aborts the whole build with a message naming
				// it.
				if (!tryPositionRole(roles_to_add[0], available_positions)) return new Either<string, BoardPositioningResult>($"Failed to position {roles_to_add[0]}!");
				// A placement can also commit other roles and locations, so free cells are
				// recomputed from the full grid, and roles already placed leave the queue so they
				// are not placed twice.
				available_positions=board_positions.copy();
				positioned_roles.ForEach((_m) => {
					roles_to_add.Remove(_m.data);
					available_positions.Remove(_m.position);
				});
				positioned_locations.ForEach((_m) => available_positions.Remove(_m.position));
			}
			available_positions.shuffle(random);
			
			// Locations not already placed by constraints take the front of the shuffled free
			// list, which gives each of them a random free cell.
			foreach (LocationTypes location in in_play_locations) {
				if (!positioned_locations.Any((_l) => _l.data==location)) {
					Vector2Int pos=available_positions[0];
					available_positions.RemoveAt(0);
					positioned_locations.Add(new BoardMarker<LocationTypes>(location, pos, false));
				}
			}
			
			Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> board=CaseHelper.getEmptyBoard(board_size);

			// The key x + y*1000 sorts by row and then by column while x stays below 1000, e.g.
			// (2,0) has key 2 and comes before (0,1) with key 1000.
			positioned_roles=positioned_roles.OrderBy((_p) => _p.position.x + _p.position.y*1000).ToList(); //Bottom to Top then Left to Right
			for (int i = 0; i < positioned_roles.Count; i++) {
				if (board[positioned_roles[i].position].is_some) {
					return new Either<string, BoardPositioningResult>($"{positioned_roles[i].data} wants to be positioned at {positioned_roles[i].position} but space is not empty!");
				}
				// i+1 numbers the roles from 1 in that row-then-column order.
				board[positioned_roles[i].position]=CaseHelper.createRole(positioned_roles[i].data, i+1, positioned_roles[i].position, random).toEitherA<RoleData, LocationData>().maybe();
			}
			foreach (BoardMarker<LocationTypes> m in positioned_locations) {
				if (board[m.position].is_some) {
					return new Either<string, BoardPositioningResult>($"{m.data} wants to be positioned at {m.position} but space is not empty!");
				}
				board[m.position]=CaseHelper.createLocation(m.data, m.position, random).toEitherB<RoleData, LocationData>().maybe();
			}
			
			return new Either<string, BoardPositioningResult>(new BoardPositioningResult(board));
		}

		/// <summary>
		/// Shuffles and consumes the caller's list in place, trying roles until _desired of them
		/// succeed. The pending lists are snapshotted and restored after each failed attempt, so a
		/// failure leaves no staged markers behind. The result is true only when exactly _desired
		/// roles were placed; with _desired 0 the loop never runs and it returns true.
		/// </summary>
		public bool externalPositionAnyRole(List<Roles> _roles, List<Vector2Int> _pos, List<BoardMarker<Roles>> _from, int _desired=1) {
			_roles.shuffle(random);
			int positioned=0;
			while (_roles.Count>0 && positioned<_desired) {
				List<BoardMarker<LocationTypes>> locs=locations_to_position.copy();
				List<BoardMarker<Roles>> roles=roles_to_position.copy();
				if (externalPositionRole(_roles[0], _pos, _from, false)) {
					positioned++;
				} else {
					locations_to_position=locs;
					roles_to_position=roles;
				}
				_roles.RemoveAt(0);
			}
			return positioned==_desired;
		}
		
		public bool externalPositionRole(Roles _role, List<Vector2Int> _pos, List<BoardMarker<Roles>> _from, bool _lock) {
			// A role already in the current chain, staged or committed cannot be placed a second
			// time.
			if (_from.Any((_m) => _m.data==_role) ||
			    roles_to_position.Any((_m) => _m.data==_role) ||
			    positioned_roles.Any((_m) => _m.data==_role)) return false;
			// Candidates must still be free and must not clash with the chain or with roles
			// already staged.
			List<Vector2Int> positions=_pos.Where((_p) => 
				available_positions.Contains(_p) && 
				!_from.Any((_f) => _f.position==_p) && 
				!roles_to_position.Any((_rp) => _rp.position==_p)).ToList();
			if (positions.Count==0) return false;
			return tryPositionRole(_role, positions, _from, _lock, false);
		}
		/// <summary>
		/// Top-level entry: the chain starts empty, and success commits everything staged along the
		/// way.
		/// </summary>
		private bool tryPositionRole(Roles _role, List<Vector2Int> _pos, bool _lock=false) {
			return tryPositionRole(_role, _pos, new List<BoardMarker<Roles>>(), _lock, true);
		}
		private bool tryPositionRole(Roles _role, List<Vector2Int> _pos, List<BoardMarker<Roles>> _from, bool _lock, bool _is_source) {
			List<IPositioningGenerationConstraint> constraints=positional_constraints[_role];
			List<Vector2Int> positions=_pos.copy();
			// Each constraint narrows the list left by the one before it, and an empty list at any
			// stage fails at once.
			foreach (IPositioningGenerationConstraint c in constraints) {
				positions=c.filterAvailablePositions(_role, positions, _from, positioned_roles, positioned_locations, this);
				if (positions.Count==0) return false;
			}
			positions.shuffle(random);
			bool success=false;
			BoardMarker<Roles> self=new BoardMarker<Roles>(_role, new Vector2Int(-1, -1), _lock);
			// Candidates are tried in random order until one of them satisfies every constraint.
			for (int i=0; i<positions.Count && !success; i++) {
				success=true;
				self=new BoardMarker<Roles>(_role, positions[i], _lock);
				// tmp is the chain of markers above this role with this role added, and
				// constraints use it when they place further roles.
				List<BoardMarker<Roles>> tmp=_from.copy().add(self, 1);
				if (_is_source) { //If this is the main position, clear any pending changes made by external call.
					roles_to_position.Clear();
					locations_to_position.Clear();
				}
				// Every constraint must accept the chosen cell, and each one may place other roles
				// or locations through the external* methods while doing so.
				for (int j=0; j<constraints.Count & success; j++) success=constraints[j].tryPositionOther(_role, self.position, tmp, positioned_roles, positioned_locations, in_play_list, this);
			}

			if (!success) return false;
			if (_is_source) {
				// Staged roles are committed before self, and then both pending lists are emptied
				// for the next top-level call.
				positioned_roles.AddRange(roles_to_position);
				if (positioned_roles.Any((_m) => _m.position==self.position)) Debug.LogError($"WHY? {_role} | {roles_to_position.Any((_m) => _m.position==self.position)}");
				positioned_roles.Add(self);
				roles_to_position.Clear();
				positioned_locations.AddRange(locations_to_position);
				locations_to_position.Clear();
			} else {
				// A nested placement is only staged, and its cell leaves available_positions so
				// that sibling placements cannot take it.
				roles_to_position.Add(self);
				available_positions.Remove(self.position);
			}
			return true;
		}

		/// <summary>
		/// Picks a random cell that is free and not used by the chain, and stages the location
		/// there without checking any constraints.
		/// </summary>
		public bool externalPositionLocation(LocationTypes _location, List<Vector2Int> _pos, List<BoardMarker<Roles>> _from, bool _lock) {
			List<Vector2Int> positions=_pos.Where((_p) => available_positions.Contains(_p) && !_from.Any((_m) => _m.position==_p)).ToList();
			if (positions.Count==0) return false;
			Vector2Int pos=positions.getRandomElementFromList(random);
			locations_to_position.Add(new BoardMarker<LocationTypes>(_location, pos, _lock));
			available_positions.Remove(pos);
			return true;
		}
		
		public Maybe<BoardMarker<Roles>> getLatestRoleToPosition() {
			return roles_to_position.Count==0 ? new Maybe<BoardMarker<Roles>>() : roles_to_position.last().maybe();
		}

		/// <summary>
		/// Committed roles are searched first, then the chain, then staged roles, and the first
		/// match from the earliest source wins.
		/// </summary>
		public Maybe<BoardMarker<Roles>> firstMatch(List<BoardMarker<Roles>> _from, Func<BoardMarker<Roles>, bool> _condition) {
			Maybe<BoardMarker<Roles>> positioned_first=positioned_roles.firstIfSome((_m) => _condition(_m));
			if (positioned_first.is_some) return positioned_first;
			Maybe<BoardMarker<Roles>> from_first=_from.firstIfSome((_m) => _condition(_m));
			if (from_first.is_some) return from_first;
			return roles_to_position.firstIfSome((_m) => _condition(_m));
		}

		/// <summary>
		/// Covers committed, chained and staged roles and locations, so it sees placements that
		/// have not been committed yet.
		/// </summary>
		public bool hasSomethingAtPosition(List<BoardMarker<Roles>> _from, Vector2Int _position) {
			return  positioned_roles.Any((_m) => _m.position==_position) ||
			        _from.Any((_m) => _m.position==_position) ||
			        roles_to_position.Any((_m) => _m.position==_position) ||
			        positioned_locations.Any((_m) => _m.position==_position) ||
			        locations_to_position.Any((_m) => _m.position==_position);
		}

		public RoleClassifications getVisualClass(Roles _role) {
			return role_getter(_role).getVisualClassification();
		}

		/// <summary>
		/// A DOCKS case must have a DOCKS location and every other case a CRIME_SCENE location.
		/// Each role's own positioning constraints then add any errors they find on the finished
		/// board.
		/// </summary>
		public static List<ValidationError> validateBoard(CaseType _case, Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseSnapshot _snap, Vector2Int _board_size) {
			List<ValidationError> errors=new List<ValidationError>();
			Dictionary<int, RoleData> roles=_board.getRolesInPlay();
			Dictionary<LocationTypes, LocationData> locations=_board.getLocationsInPlay();
			if (_case==CaseType.DOCKS) {
				if (!locations.ContainsKey(LocationTypes.DOCKS)) errors.Add(new RequirementEEB(LocationTypes.DOCKS).createValidationError());
			} else {
				if (!locations.ContainsKey(LocationTypes.CRIME_SCENE)) errors.Add(new RequirementEEB(LocationTypes.CRIME_SCENE).createValidationError());
			}
			foreach (KeyValuePair<int, RoleData> r in roles) {
				foreach (IPositioningGenerationConstraint c in r.Value.generation_constraint.getConstraintOfInterface<IPositioningGenerationConstraint>()) {
					Maybe<ValidationError> maybe=c.checkPositioningError(_case, r.Value, _board, _snap, _board_size);
					errors.addIfSome(maybe);
				}
			}
			return errors;
		}
	}
}
