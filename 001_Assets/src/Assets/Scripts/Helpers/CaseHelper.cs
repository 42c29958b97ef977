/*
 * Static helpers for a grid board held as a dictionary from Vector2Int to an optional Either of a
 * role (the A side) or a location (the B side). Board queries filter the filled cells. Factories
 * turn Roles and LocationTypes values, or their save records, into concrete objects through long
 * switches that must list the same cases. Grid helpers compute neighbours, rows, columns, mirrors
 * and distances. generateRatio, using getWeightedClassification, picks how many roles of each
 * classification a new board gets from a difficulty value. Several lookups index the board by key
 * directly, so they expect every position of the board size to exist, as getEmptyBoard builds it.
 */
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;

/// <summary>
/// Holds only static members. Most are extension methods on the board dictionary, Vector2Int, int,
/// Roles, LocationTypes, RoleClassifications or save records, so callers can chain them, for
/// example board.getRolesInPlay(). The board type is written out in full in each signature rather
/// than aliased, so every board method takes the same Dictionary&lt;Vector2Int,
/// Maybe&lt;Either&lt;RoleData, LocationData&gt;&gt;&gt; shape.
/// </summary>
public static class CaseHelper
{
    #region visual helper functions

    /// <summary>
    /// List overload that copies the addresses into an array and forwards to the params version, so
    /// both overloads format text the same way. Calling ToArray on a null list throws before any
    /// formatting starts.
    /// </summary>
    public static string getSimpleMultiAddress(System.Collections.Generic.List<int> _addresses)
    {
        return getSimpleMultiAddress(_addresses.ToArray());
    }

    /// <summary>
    /// Joins addresses into one display string, writing TextHelper.address_prefix before each
    /// number and ", " between items. For { 3, 7 } the result is the prefix, then 3, then ", ",
    /// then the prefix again, then 7. An empty input returns an empty string, and a single address
    /// gets no separator at all.
    /// </summary>
    public static string getSimpleMultiAddress(params int[] _addresses)
    {
        // This early return is needed because the final append below indexes _addresses[Length -
        // 1], which would be index -1 on an empty array and throw.
        if (_addresses.Length == 0)
        {
            return "";
        }

        string text = "";

        // The loop stops one short of the end so that every item except the last gets a trailing
        // ", ". The last item is appended after the loop without one, so the text never ends with
        // a dangling separator.
        for (int i = 0; i < _addresses.Length - 1; i++)
        {
            text += string.Format("{0}{1}, ", TextHelper.address_prefix, _addresses[i]);
        }
        text += string.Format ("{0}{1}", TextHelper.address_prefix, _addresses[_addresses.Length - 1]);

        return text;
    }

    #endregion

    #region Board / Role/Location helpers

    /// <summary>
    /// True only when the position is a key in the board, the cell holds something, and that
    /// something is the role side of the Either. The &amp;&amp; chain short-circuits in that order,
    /// so a position off the board returns false instead of throwing KeyNotFoundException, and
    /// .value is read only on a filled cell.
    /// </summary>
    public static bool isRoleAtBoardPosition(this UnityEngine.Vector2Int _pos
        , System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board) 
    {
        return _board.ContainsKey(_pos)
            && _board[_pos].is_some
            && _board[_pos].value.is_a;
    }

    /// <summary>
    /// Adds a caller test on the role. _requirement is invoked only after the basic check passes,
    /// so it always receives an actual role and never runs for empty cells, locations or missing
    /// keys.
    /// </summary>
    public static bool isRoleAtBoardPosition(this UnityEngine.Vector2Int _pos
        , System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , System.Func<RoleData, bool> _requirement) 
    {
        return isRoleAtBoardPosition(_pos, _board) && _requirement(_board[_pos].value.maybe_a.value);
    }

    /// <summary>
    /// Wraps the role at _pos in a Maybe. An empty Maybe comes back for a missing key, an empty
    /// cell or a location, so callers test is_some rather than catching exceptions.
    /// </summary>
    public static GaldeRex.Maybe.Maybe<RoleData> getRoleAtBoardPosition(this UnityEngine.Vector2Int _pos
        , System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board) 
    {
        if (!_pos.isRoleAtBoardPosition(_board)) {
            return new GaldeRex.Maybe.Maybe<RoleData> ();
        }

        return _board[_pos].value.maybe_a;
    }

    /// <summary>
    /// Same as the plain lookup, but the role must also satisfy _requirement; a role that fails the
    /// test yields the same empty Maybe as an empty cell, so callers cannot tell those two cases
    /// apart from the result.
    /// </summary>
    public static GaldeRex.Maybe.Maybe<RoleData> getRoleAtBoardPosition(this UnityEngine.Vector2Int _pos
        , System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , System.Func<RoleData, bool> _requirement) 
    {
        if (!_pos.isRoleAtBoardPosition(_board, _requirement)) {
            return new GaldeRex.Maybe.Maybe<RoleData> ();
        }

        return _board[_pos].value.maybe_a;
    }

    /// <summary>
    /// Collects roles that are neither dead nor arrested and whose true alignment is EVIL. Unlike
    /// getRolesInPlayOfAlignment and the closest-evil searches, which read the visual alignment,
    /// this one uses getTrueAlignment, so roles that only appear evil are excluded and hidden evil
    /// roles are included.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getAllNotArrestedOrDeadEvil(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {   
        return _board.Values.Where(_a => 
            _a.is_some 
            && _a.value.is_a
            && !_a.value.maybe_a.value.getIsDead()
            && !_a.value.maybe_a.value.getIsArrested()
            && _a.value.maybe_a.value.getTrueAlignment() == Alignments.EVIL).Select(_a => _a.value.maybe_a.value).toListSafe();
    }

    /// <summary>
    /// Builds a map from address to role for every role on the board, skipping empty cells and
    /// locations. Because addresses are the keys, the result assumes each role has a distinct
    /// address; recalculateAddresses hands out 1, 2, 3 and so on to give them that.
    /// getRolesNotInPlay and the closest-evil searches read this map's Values.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, RoleData> getRolesInPlay(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board) 
    {
        return _board.Values.Where(_a 
                => _a.is_some 
                && _a.value.is_a)
            .Select(_a 
                => _a.value.maybe_a.value)
            .Aggregate(new System.Collections.Generic.Dictionary<int, RoleData>(), (_a, _b) 
                => _a.addTo(_b.getAddress(), _b));
    }

    /// <summary>
    /// Counts board roles per classification. _true_class picks the true classification, otherwise
    /// the visual one. The seed from getEmptyRatio has all four classifications at zero, so every
    /// key exists in the result even when none of that class is on the board; a board with 5
    /// innocents and 2 underlings gives INNOCENT 5, MEDDLER 0, UNDERLING 2, TRAITOR 0.
    /// </summary>
    public static System.Collections.Generic.Dictionary<RoleClassifications, int> getOnBoardRatio(
        this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , bool _true_class)
    {
        return _board.Values
            .Where(_a 
                => _a.is_some
                && _a.value.is_a)
            .Aggregate(getEmptyRatio(), (System.Collections.Generic.Dictionary<RoleClassifications, int> _a, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>> _r) 
                => _a.increaseOrCreate(_true_class ? _r.value.maybe_a.value.getTrueClassification() : _r.value.maybe_a.value.getVisualClassification(), 1));
    }

    /// <summary>
    /// Returns the roles whose visual classification equals any of _of_class. Passing no
    /// classifications gives an empty list, since nothing matches an empty set. Order follows the
    /// board dictionary's enumeration.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInPlayOfClass(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , params RoleClassifications[] _of_class)
    {
        return _board.Values.Where(_a 
                => _a.is_some 
                && _a.value.is_a 
                && _a.value.maybe_a.value.getVisualClassification().equalToAny(_of_class))
            .Select(_a => _a.value.maybe_a.value).ToList();
    }

    /// <summary>
    /// Filters on visual alignment, so a disguised role is counted under the alignment it shows,
    /// not the one it truly has.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInPlayOfAlignment(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , Alignments _alignment)
    {
        return _board.Values.Where(_a 
                => _a.is_some 
                && _a.value.is_a 
                && _a.value.maybe_a.value.getVisualAlignment() == _alignment)
            .Select(_a => _a.value.maybe_a.value).ToList();
    }

    /// <summary>
    /// Lists every arrested role on the board, whether alive or dead.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getAllArrestedRoles(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        return _board.Values.Where(_a 
                => _a.is_some 
                && _a.value.is_a
                && _a.value.maybe_a.value.getIsArrested())
            .Select(_a => _a.value.maybe_a.value).toListSafe();
    }

    /// <summary>
    /// A role passes if it is arrested, dead or both, and it appears only once even when both flags
    /// are set, because each board cell is visited once.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getAllArrestedOrDeadRoles (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        return _board.Values.Where(_a 
            => _a.is_some 
            && _a.value.is_a
            && (_a.value.maybe_a.value.getIsArrested() || _a.value.maybe_a.value.getIsDead()))
            .Select(_a => _a.value.maybe_a.value).toListSafe();
    }

    /// <summary>
    /// Returns the suspects whose role type is not on the board. The comparison is on the Roles
    /// enum value, not on object identity, so a suspect object is dropped when any on-board role
    /// has the same type. roles_in_play is taken once, while the inner Select runs again for each
    /// suspect.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesNotInPlay(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , System.Collections.Generic.List<RoleData> _suspects) 
    {
        System.Collections.Generic.Dictionary<int, RoleData>.ValueCollection roles_in_play = _board.getRolesInPlay().Values;
        return _suspects.Where(_e => !roles_in_play.Select(a => a.role).Contains(_e.role)).ToList();
    }

    /// <summary>
    /// HashSet variant of the same filter. Here getRolesInPlay is called inside the predicate, so
    /// the board is scanned once per suspect; the result is the same as the list variant.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesNotInPlay(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , System.Collections.Generic.HashSet<RoleData> _suspects)
    {
        return _suspects.Where(_e => !_board.getRolesInPlay().Values.Select(a => a.role).Contains(_e.role)).ToList();
    }

    /// <summary>
    /// Works on bare Roles values: each suspect type is kept only if no role of that type is on the
    /// board. Order follows the HashSet's enumeration order.
    /// </summary>
    public static System.Collections.Generic.List<Roles> getRolesNotInPlay (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , System.Collections.Generic.HashSet<Roles> _suspects)
    {
        return _suspects.Where(_r => !_board.getRolesInPlay().Values.Select(_e => _e.role).Contains(_r)).ToList();
    }

    /// <summary>
    /// Counts roles per classification from a list of role types via getClassificationFromRoleType.
    /// The seed is an empty dictionary, not getEmptyRatio, so a classification with no roles is
    /// missing as a key rather than zero; a reader must use getOrCreate or ContainsKey. A type that
    /// maps to no classification throws ArgumentException.
    /// </summary>
    public static System.Collections.Generic.Dictionary<RoleClassifications, int> getListRatio(this System.Collections.Generic.List<Roles> _roles)
    {
        return _roles.Aggregate(new System.Collections.Generic.Dictionary<RoleClassifications, int>(), (System.Collections.Generic.Dictionary<RoleClassifications, int> _a, Roles _r) => _a.increaseOrCreate(_r.getClassificationFromRoleType(), 1));
    }

    /// <summary>
    /// Roles sorted so the highest execution_order comes first. OrderByDescending is a stable sort,
    /// so roles with equal execution_order keep the order in which the board dictionary yielded
    /// them. The board dictionary's enumeration order therefore decides ties between equal
    /// execution orders.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getOrderdRolesForEventCalls(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        return _board.Values.Where(_a 
                => _a.is_some
                && _a.value.is_a)
            .Select(_a 
                => _a.value.maybe_a.value)
            .Aggregate(new System.Collections.Generic.List<RoleData>(), (System.Collections.Generic.List<RoleData> _a, RoleData _b) 
                => _a.add(_b, 1)).OrderByDescending(_x => _x.execution_order).ToList();
    }

    /// <summary>
    /// The location counterpart: only B-side cells are taken, again highest execution_order first,
    /// with ties kept in board enumeration order.
    /// </summary>
    public static System.Collections.Generic.List<LocationData> getOrderdLocationsForEventCalls(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        return _board.Values.Where(_b
                => _b.is_some
                && _b.value.is_b)
            .Select(_b
                => _b.value.maybe_b.value)
            .Aggregate(new System.Collections.Generic.List<LocationData>(), (System.Collections.Generic.List<LocationData> _a, LocationData _b) 
                => _a.add(_b, 1)).OrderByDescending(_x => _x.execution_order).ToList();
    }

    /// <summary>
    /// Maps each location type on the board to its location. The location_type is the key, so the
    /// result holds one entry per type and relies on no type appearing twice on a board.
    /// </summary>
    public static System.Collections.Generic.Dictionary<LocationTypes, LocationData> getLocationsInPlay(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        return _board.Values.Where(_a 
                => _a.is_some
                && _a.value.is_b)
            .Select(_a 
                => _a.value.maybe_b.value)
            .Aggregate(new System.Collections.Generic.Dictionary<LocationTypes, LocationData>(), (System.Collections.Generic.Dictionary<LocationTypes, LocationData> _a, LocationData _b) 
                => _a.addTo(_b.location_type, _b));
    }

    #endregion

    #region role / location creation

    /// <summary>
    /// Makes a role that is not placed anywhere: address -1 and position (-1, -1) mark it as off
    /// the board, a fresh random comes from freshRandom, and it has no true self. Such a role is
    /// suited to querying data about a role type without a board.
    /// </summary>
    public static RoleData createEmptyRole (this Roles _role)
    {
        return _role.createRole (-1, new UnityEngine.Vector2Int (-1, -1), GaldeRex.Extensions.Random.RandomExtensions.freshRandom (), new GaldeRex.Maybe.Maybe<RoleData> ());
    }

    /// <summary>
    /// Creates a role and hands it to _call for further setup before returning it. T must be the
    /// class createRole builds for _role, or a base of it; otherwise the as-cast yields null and
    /// _call receives null.
    /// </summary>
    public static RoleData createSetRole<T> (this Roles _role, int _address, UnityEngine.Vector2Int _board_pos, System.Random _rand, System.Action<T> _call)
        where T : RoleData
    {
        RoleData data = _role.createRole (_address, _board_pos, _rand, new GaldeRex.Maybe.Maybe<RoleData> ());
        _call (data as T);
        return data;
    }

    /// <summary>
    /// Creates the real role first, then a disguise role with the same address and position whose
    /// true self is the real role, and links them. setForcedDisguised(true) runs before setDisguise
    /// so the flag is already set when the disguise is attached. _disguise_call configures the
    /// disguise, not the real role, so T must match the disguise type. Both constructions receive
    /// the same _rand, so any values they draw come from one sequence in this order.
    /// </summary>
    public static RoleData createSetRoleWithDisguise<T> (this Roles _role, int _address, UnityEngine.Vector2Int _board_pos, System.Random _rand, Roles _disguise, System.Action<T> _disguise_call)
        where T : RoleData
    {
        RoleData data = _role.createRole (_address, _board_pos, _rand, new GaldeRex.Maybe.Maybe<RoleData> ());
        RoleData dis_data = _disguise.createRole (_address, _board_pos, _rand, data.maybe());
        data.setForcedDisguised (true);
        data.setDisguise (dis_data.maybe(), false);
        _disguise_call (dis_data as T);
        return data;
    }

    /// <summary>
    /// The same pairing as the generic overload, but with no callback to configure the disguise
    /// after it is built.
    /// </summary>
    public static RoleData createSetRoleWithDisguise (this Roles _role, int _address, UnityEngine.Vector2Int _board_pos, System.Random _rand, Roles _disguise)
    {
        RoleData data = _role.createRole (_address, _board_pos, _rand, new GaldeRex.Maybe.Maybe<RoleData> ());
        RoleData dis_data = _disguise.createRole (_address, _board_pos, _rand, data.maybe ());
        data.setForcedDisguised (true);
        data.setDisguise (dis_data.maybe (), false);
        return data;
    }

    /// <summary>
    /// Shorthand for a real role: passes an empty Maybe as the true self, which is what
    /// distinguishes an ordinary role from a disguise built for another role.
    /// </summary>
    public static RoleData createRole (this Roles _role, int _address, UnityEngine.Vector2Int _board_pos, System.Random _rand) => createRole(_role, _address, _board_pos, _rand, new GaldeRex.Maybe.Maybe<RoleData>());

    /// <summary>
    /// Maps each Roles value to its concrete class and passes the four arguments straight through.
    /// Each value here must also have a case in the private fromSave switch, or the type could be
    /// created but not reloaded. Enum and class names do not always match: for example SUBMARINE
    /// builds Submariner and U_ADMIRER builds Admirer.
    /// </summary>
    public static RoleData createRole (this Roles _role, int _address, UnityEngine.Vector2Int _board_pos, System.Random _rand, GaldeRex.Maybe.Maybe<RoleData> _true_self)
    {
        // The switch is the single place that ties a Roles value to a class for new roles; adding
        // a role type means adding a case here.
        switch (_role) {
        case Roles.PRIVATE_INVESTIGATOR:
            {
                return new PrivateInvestigator (_address, _board_pos, _rand, _true_self);
            }
        case Roles.REPORTER:
            {
                return new Reporter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ROMANTIC:
            {
                return new Romantic (_address, _board_pos, _rand, _true_self);
            }
        case Roles.THERAPIST:
            {
                return new Therapist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WEATHERMAN:
            {
                return new Weatherman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BLOOD_HOUND:
            {
                return new BloodHound (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PRIEST:
            {
                return new Priest (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SKEPTIC:
            {
                return new Skeptic (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VIGILANTE:
            {
                return new Vigilante (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MAILMAN:
            {
                return new Mailman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TAILOR:
            {
                return new Tailor (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DOPPELGANGER:
            {
                return new Doppelganger (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PARTNER:
            {
                return new Partner (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MATHEMATICIAN:
            {
                return new Mathematician (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GOSSIP:
            {
                return new Gossip (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CLOCK_MAKER:
            {
                return new ClockMaker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.EMPATH:
            {
                return new Empath (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RESEARCHER:
            {
                return new Researcher (_address, _board_pos, _rand, _true_self);
            }
        case Roles.NAVIGATOR:
            {
                return new Navigator (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DIVER:
            {
                return new Diver (_address, _board_pos, _rand, _true_self);
            }
        case Roles.FISHERMAN:
            {
                return new Fisherman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CRABER:
            {
                return new Craber (_address, _board_pos, _rand, _true_self);
            }
        case Roles.LIGHTHOUSE_KEEPER:
            {
                return new LighthouseKeeper (_address, _board_pos, _rand, _true_self);
            }
        case Roles.LOOKOUT:
            {
                return new Lookout (_address, _board_pos, _rand, _true_self);
            }
        case Roles.COASTGUARD:
            {
                return new Coastguard (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MARINE:
            {
                return new Marine (_address, _board_pos, _rand, _true_self);
            }
        case Roles.NYMPH:
            {
                return new Nymph (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BARRELMAN:
            {
                return new Barrelman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GENTLEMAN:
            {
                return new Gentleman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GARGOYLE:
            {
                return new Gargoyle (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MAID:
            {
                return new Maid (_address, _board_pos, _rand, _true_self);
            }
        case Roles.FEARMONGER:
            {
                return new Fearmonger (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BELFRY:
            {
                return new Belfry (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TEACHER:
            {
                return new Teacher (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BROKER:
            {
                return new Broker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.LIBRARIAN:
            {
                return new Librarian (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GOOD_COP:
            {
                return new GoodCop (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CHAUFFEUR:
            {
                return new Chauffeur (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WITNESS:
            {
                return new Witness (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ARTIST:
            {
                return new Artist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PSYCHIATRIST:
            {
                return new Psychiatrist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PAPER_BOY:
            {
                return new PaperBoy (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ASSISTANT:
            {
                return new Assistant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.JOURNALIST:
            {
                return new Journalist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PRODUCER:
            {
                return new Producer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PUBLISHER:
            {
                return new Publisher (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MYTHOMANIAC:
            {
                return new Mythomaniac (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ICONOGRAPHER:
            {
                return new Iconographer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.POLITICIAN:
            {
                return new Politician (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HERMIT:
            {
                return new Hermit (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PHYSIOGNOMIST:
            {
                return new Physiognomist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CLAIRVOYANT:
            {
                return new Clairvoyant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MEDIUM:
            {
                return new Medium (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ALERTER:
            {
                return new Alerter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SAILOR:
            {
                return new Sailor (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CAPTAIN:
            {
                return new Captain (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SECOND_MATE:
            {
                return new SecondMate (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DECK_CADET:
            {
                return new DeckCadet (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MECHANIC:
            {
                return new Mechanic (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CULTIST:
            {
                return new Cultist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.FUEL_MERCHANT:
            {
                return new FuelMerchant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DECKHAND:
            {
                return new Deckhand (_address, _board_pos, _rand, _true_self);
            }
        // SUBMARINE constructs a Submariner, so a search for the enum name will not find the
        // class.
        case Roles.SUBMARINE:
            {
                return new Submariner (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SPOTTER:
            {
                return new Spotter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.OPPORTUNIST:
            {
                return new Opportunist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.INFORMANT:
            {
                return new Informant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HIRED_GUN:
            {
                return new HiredGun (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VISIONARY:
            {
                return new Visionary (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BUYOUT:
            {
                return new Buyout (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CARD_PSYCHIC:
            {
                return new CardPsychic (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VALET:
            {
                return new Valet (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BLACKJACK_PLAYER:
            {
                return new BlackjackPlayer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DEALER:
            {
                return new Dealer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BOUNCER:
            {
                return new Bouncer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CARD_READER:
            {
                return new CardReader (_address, _board_pos, _rand, _true_self);
            }
        case Roles.LOTTO_SCRATCHER:
            {
                return new LottoScratcher (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HOT_SHOT:
            {
                return new HotShot (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TIPSTER:
            {
                return new Tipster (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CARDIOLOGIST:
            {
                return new Cardiologist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RECEPTIONIST:
            {
                return new Receptionist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MAGICIAN:
            {
                return new Magician (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WAITER:
            {
                return new Waiter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PSYCHIC:
            {
                return new Psychic (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HUNTER:
            {
                return new Hunter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.LAWFUL_CITIZEN:
            {
                return new LawfulCitizen (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ENTHUSIAST:
            {
                return new Enthusiast (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SUPPLIER:
            {
                return new Supplier (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SURGIN:
            {
                return new Surgin (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CHATTER_BOX:
            {
                return new ChatterBox (_address, _board_pos, _rand, _true_self);
            }
        case Roles.FALL_GUY:
            {
                return new FallGuy (_address, _board_pos, _rand, _true_self);
            }
        case Roles.YOUNGSTER:
            {
                return new Youngster (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DRUNKARD:
            {
                return new Drunkard (_address, _board_pos, _rand, _true_self);
            }
        case Roles.COPYCAT:
            {
                return new Copycat (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BOUNTY_HUNTER:
            {
                return new BountyHunter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MILKMAN:
            {
                return new Milkman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WANNABE:
            {
                return new Wannabe (_address, _board_pos, _rand, _true_self);
            }
        case Roles.STALKER:
            {
                return new Stalker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SHOWSTEALER:
            {
                return new Showstealer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.JINX:
            {
                return new Jinx (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GHOST:
            {
                return new Ghost (_address, _board_pos, _rand, _true_self);
            }
        case Roles.STOWAWAY:
            {
                return new Stowaway (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GUNNER:
            {
                return new Gunner (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SHIPWRECKED:
            {
                return new Shipwrecked (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RED_HERRING:
            {
                return new RedHerring (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WHALE:
            {
                return new Whale (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TREASURE_HUNTER:
            {
                return new TreasureHunter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ABSCONDER:
            {
                return new Absconder (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MIRAGE:
            {
                return new Mirage (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TURNCOAT:
            {
                return new Turncoat (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RAT:
            {
                return new Rat (_address, _board_pos, _rand, _true_self);
            }
        case Roles.INTROVERT:
            {
                return new Introvert (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WANDERER:
            {
                return new Wanderer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PLANT:
            {
                return new Plant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CLUTZ:
            {
                return new Clutz (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MARKSMAN:
            {
                return new Marksman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.EXTRAVERT:
            {
                return new Extravert (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HIPSTER:
            {
                return new Hipster (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MISGUIDED:
            {
                return new Misguided (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VETERAN:
            {
                return new Veteran (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BAD_MOUTH:
            {
                return new BadMouth (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VICIOUS:
            {
                return new Vicious (_address, _board_pos, _rand, _true_self);
            }
        case Roles.EGOTIST:
            {
                return new Egotist (_address, _board_pos, _rand, _true_self);
            }
        // U_ADMIRER constructs the class Admirer.
        case Roles.U_ADMIRER:
            {
                return new Admirer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SAWBONES:
            {
                return new Sawbones (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DUBIOUS_CHEF:
            {
                return new DubiousChef (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RECKLESS_GENERAL:
            {
                return new RecklessGeneral (_address, _board_pos, _rand, _true_self);
            }
        case Roles.INCOMPETENT_HELMSMAN:
            {
                return new IncompetentHelmsman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.INEPT_CADET:
            {
                return new IneptCadet (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SCAM_ARTIST:
            {
                return new ScamArtist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TAXMAN:
            {
                return new Taxman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MUTT:
            {
                return new Mutt (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TRICKSTER:
            {
                return new Trickster (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BIG_BLIND:
            {
                return new BigBlind (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BARISTA:
            {
                return new Barista (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CRACKPOT:
            {
                return new CrackPot (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MORTICIAN:
            {
                return new Mortician (_address, _board_pos, _rand, _true_self);
            }
        case Roles.OFFEROR:
            {
                return new Offeror (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DIRECTOR:
            {
                return new Director (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DJ:
            {
                return new DJ (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DANCER:
            {
                return new Dancer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.REBEL:
            {
                return new Rebel (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BARKEEP:
            {
                return new Barkeep (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CASANOVA:
            {
                return new Casanova (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MOBSTER:
            {
                return new Mobster (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SPECTRE:
            {
                return new Spectre (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SCOUNDREL:
            {
                return new Scoundrel (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PREACHER:
            {
                return new Preacher (_address, _board_pos, _rand, _true_self);
            }
        case Roles.POISONER:
            {
                return new Poisoner (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ACCOUNTANT:
            {
                return new Accountant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CONMAN:
            {
                return new Conman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SERIAL_KILLER:
            {
                return new SerialKiller (_address, _board_pos, _rand, _true_self);
            }
        case Roles.WATCHMAKER:
            {
                return new Watchmaker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CHARMER:
            {
                return new Charmer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PIRATE:
            {
                return new Pirate (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SHARK:
            {
                return new Shark (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MUTINEER:
            {
                return new Mutineer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MINELAYER:
            {
                return new Minelayer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ANGLERFISH:
            {
                return new Anglerfish (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SQUID:
            {
                return new Squid (_address, _board_pos, _rand, _true_self);
            }
        case Roles.OMEN:
            {
                return new Omen (_address, _board_pos, _rand, _true_self);
            }
        case Roles.POWDER_MERCHANT:
            {
                return new PowderMerchant (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CANNONEER:
            {
                return new Cannoneer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HERRING:
            {
                return new Herring (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DEEP_ONE:
            {
                return new DeepOne (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VANDAL:
            {
                return new Vandal (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CLEANUP_CREW:
            {
                return new CleanupCrew (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BAD_COP:
            {
                return new BadCop (_address, _board_pos, _rand, _true_self);
            }
        case Roles.FUGITIVE:
            {
                return new Fugitive (_address, _board_pos, _rand, _true_self);
            }
        case Roles.LANDLORD:
            {
                return new Landlord (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TRAVEL_AGENT:
            {
                return new TravelAgent (_address, _board_pos, _rand, _true_self);
            }
        case Roles.STRANGLER:
            {
                return new Strangler (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SNIPER:
            {
                return new Sniper (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DOWNPLAYER:
            {
                return new Downplayer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BUREAUCRAT:
            {
                return new Bureaucrat (_address, _board_pos, _rand, _true_self);
            }
        case Roles.TACITURN:
            {
                return new Taciturn (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RENEGADE:
            {
                return new Renegade (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DETRACTOR:
            {
                return new Detractor (_address, _board_pos, _rand, _true_self);
            }
        case Roles.MOLE:
            {
                return new Mole (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RAIDER:
            {
                return new Raider (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ENFORCER:
            {
                return new Enforcer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HARPOONIST:
            {
                return new Harpoonist (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SIREN:
            {
                return new Siren (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PRICE_FIXER:
            {
                return new PriceFixer (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DEBT_COLLECTOR:
            {
                return new DebtCollector (_address, _board_pos, _rand, _true_self);
            }
        // JOKER_R constructs the class Joker.
        case Roles.JOKER_R:
            {
                return new Joker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PICKPOCKET:
            {
                return new Pickpocket (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CASHIER:
            {
                return new Cashier (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CHEAT:
            {
                return new Cheat (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SNITCH:
            {
                return new Snitch (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VIP:
            {
                return new VIP (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CROUPIER:
            {
                return new Croupier (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SELLOUT:
            {
                return new Sellout (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SMUGLER:
            {
                return new Smugler (_address, _board_pos, _rand, _true_self);
            }
        case Roles.THIEF:
            {
                return new Thief (_address, _board_pos, _rand, _true_self);
            }
        case Roles.JUDGE:
            {
                return new Judge (_address, _board_pos, _rand, _true_self);
            }
        case Roles.IDOL:
            {
                return new Idol (_address, _board_pos, _rand, _true_self);
            }
        case Roles.KINGPIN:
            {
                return new Kingpin (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HITMAN:
            {
                return new Hitman (_address, _board_pos, _rand, _true_self);
            }
        case Roles.CRITIC:
            {
                return new Critic (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RECRUITER:
            {
                return new Recruiter (_address, _board_pos, _rand, _true_self);
            }
        case Roles.KRAKEN:
            {
                return new Kraken (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PIRATE_CAPTAIN:
            {
                return new PirateCaptain (_address, _board_pos, _rand, _true_self);
            }
        case Roles.JELLYFISH:
            {
                return new Jellyfish (_address, _board_pos, _rand, _true_self);
            }
        case Roles.OIL_BARON:
            {
                return new OilBaron (_address, _board_pos, _rand, _true_self);
            }
        case Roles.OCTOPUS:
            {
                return new Octopus (_address, _board_pos, _rand, _true_self);
            }
        case Roles.HOOK:
            {
                return new Hook (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RAT_KING:
            {
                return new RatKing (_address, _board_pos, _rand, _true_self);
            }
        case Roles.ASSASSIN:
            {
                return new Assassin (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SCRAMBLER:
            {
                return new Scrambler (_address, _board_pos, _rand, _true_self);
            }
        case Roles.BOMBER:
            {
                return new Bomber (_address, _board_pos, _rand, _true_self);
            }
        case Roles.RIDLER:
            {
                return new Ridler (_address, _board_pos, _rand, _true_self);
            }
        case Roles.GODFATHER:
            {
                return new Godfather (_address, _board_pos, _rand, _true_self);
            }
        case Roles.COSTUME_MAKER:
            {
                return new CostumeMaker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.SMOKER:
            {
                return new Smoker (_address, _board_pos, _rand, _true_self);
            }
        case Roles.INTERCEPTOR:
            {
                return new Interceptor (_address, _board_pos, _rand, _true_self);
            }
        // THE_HOUSE constructs the class House.
        case Roles.THE_HOUSE:
            {
                return new House (_address, _board_pos, _rand, _true_self);
            }
        case Roles.VIOLENT_HOST:
            {
                return new ViolentHost (_address, _board_pos, _rand, _true_self);
            }
        case Roles.INVESTOR:
            {
                return new Investor (_address, _board_pos, _rand, _true_self);
            }
        case Roles.PAPARAZZI:
            {
                return new Paparazzi (_address, _board_pos, _rand, _true_self);
            }
        case Roles.DEVIL:
            {
                return new Devil (_address, _board_pos, _rand, _true_self);
            }
        // The three S_ values construct the classes with the _dep suffix: Lawyer_dep, TabbyCat_dep
        // and Fanatic_dep.
        case Roles.S_LAWYER:
            {
                return new Lawyer_dep (_address, _board_pos, _rand, _true_self);
            }
        case Roles.S_TABBY_CAT:
            {
                return new TabbyCat_dep (_address, _board_pos, _rand, _true_self);
            }
        case Roles.S_FANATIC:
            {
                return new Fanatic_dep (_address, _board_pos, _rand, _true_self);
            }
        // Any Roles value without a case lands here and throws NotImplementedException with the
        // value in the message, so a missing mapping shows up as soon as that type is created.
        default:
            {
                throw new System.NotImplementedException (string.Format ("Role case: '{0}' not implimented (createRole)", _role));
            }
        }
    }

    /// <summary>
    /// Rebuilds a role from its full save record: the role data, the optional info wrapped in a
    /// Maybe, and the optional disguise record are all passed to the private switch.
    /// </summary>
    public static RoleData fromSave (this Save.RoleSave _save, System.Random _rand)
    {
        return _save.data.fromSave (_save.info.maybe(), _save.disguise, _rand);
    }

    /// <summary>
    /// Rebuilds a role that was saved as a disguise. It has no info and no nested disguise, so
    /// disguises are restored one level deep only.
    /// </summary>
    public static RoleData disguiseFromSave(this Save.RoleDataSave _save, System.Random _rand)
    {
        return _save.fromSave (new GaldeRex.Maybe.Maybe<Save.RoleInfoSave>(), new GaldeRex.Maybe.Maybe<Save.RoleDataSave>(), _rand);
    }

    /// <summary>
    /// Restores a role from its saved data by switching on _save.role, mirroring the cases of
    /// createRole. The constructors also receive _disguise_create, which turns a saved disguise
    /// record back into a RoleData through disguiseFromSave with the same _rand. A constructor can
    /// therefore rebuild its own disguise without knowing this switch.
    /// </summary>
    private static RoleData fromSave(this Save.RoleDataSave _save, GaldeRex.Maybe.Maybe<Save.RoleInfoSave> _info, GaldeRex.Maybe.Maybe<Save.RoleDataSave> _disguise, System.Random _rand)
    {
        // The lambda captures _rand, so a disguise rebuilt through it draws from the same
        // generator as the role that owns it.
        System.Func<Save.RoleDataSave, RoleData> _disguise_create = (Save.RoleDataSave _rs) => _rs.disguiseFromSave (_rand);

        // Each case must match a case in createRole; a type that can be created here but not
        // there, or the reverse, breaks either new games or loading.
        switch (_save.role) {
        case Roles.PRIVATE_INVESTIGATOR:
            {
                return new PrivateInvestigator (_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.REPORTER:
            {
                return new Reporter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ROMANTIC:
            {
                return new Romantic(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.THERAPIST:
            {
                return new Therapist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WEATHERMAN:
            {
                return new Weatherman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BLOOD_HOUND:
            {
                return new BloodHound(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PRIEST:
            {
                return new Priest(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SKEPTIC:
            {
                return new Skeptic(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VIGILANTE:
            {
                return new Vigilante(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MAILMAN:
            {
                return new Mailman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TAILOR:
            {
                return new Tailor(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DOPPELGANGER:
            {
                return new Doppelganger(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PARTNER:
            {
                return new Partner(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MATHEMATICIAN:
            {
                return new Mathematician(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GOSSIP:
            {
                return new Gossip(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CLOCK_MAKER:
            {
                return new ClockMaker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.EMPATH:
            {
                return new Empath(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RESEARCHER:
            {
                return new Researcher(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.NAVIGATOR:
            {
                return new Navigator(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DIVER:
            {
                return new Diver(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.FISHERMAN:
            {
                return new Fisherman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CRABER:
            {
                return new Craber(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.LIGHTHOUSE_KEEPER:
            {
                return new LighthouseKeeper(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.LOOKOUT:
            {
                return new Lookout(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.COASTGUARD:
            {
                return new Coastguard(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MARINE:
            {
                return new Marine(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.NYMPH:
            {
                return new Nymph(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BARRELMAN:
            {
                return new Barrelman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GENTLEMAN:
            {
                return new Gentleman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GARGOYLE:
            {
                return new Gargoyle(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MAID:
            {
                return new Maid(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.FEARMONGER:
            {
                return new Fearmonger(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BELFRY:
            {
                return new Belfry(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TEACHER:
            {
                return new Teacher(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BROKER:
            {
                return new Broker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.LIBRARIAN:
            {
                return new Librarian(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GOOD_COP:
            {
                return new GoodCop(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CHAUFFEUR:
            {
                return new Chauffeur(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WITNESS:
            {
                return new Witness(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ARTIST:
            {
                return new Artist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PSYCHIATRIST:
            {
                return new Psychiatrist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PAPER_BOY:
            {
                return new PaperBoy(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ASSISTANT:
            {
                return new Assistant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.JOURNALIST:
            {
                return new Journalist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PRODUCER:
            {
                return new Producer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PUBLISHER:
            {
                return new Publisher(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MYTHOMANIAC:
            {
                return new Mythomaniac(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ICONOGRAPHER:
            {
                return new Iconographer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.POLITICIAN:
            {
                return new Politician(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HERMIT:
            {
                return new Hermit(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PHYSIOGNOMIST:
            {
                return new Physiognomist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CLAIRVOYANT:
            {
                return new Clairvoyant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MEDIUM:
            {
                return new Medium(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ALERTER:
            {
                return new Alerter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SAILOR:
            {
                return new Sailor(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CAPTAIN:
            {
                return new Captain(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DECK_CADET:
            {
                return new DeckCadet(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SECOND_MATE:
            {
                return new SecondMate(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MECHANIC:
            {
                return new Mechanic(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CULTIST:
            {
                return new Cultist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.FUEL_MERCHANT:
            {
                return new FuelMerchant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DECKHAND:
            {
                return new Deckhand(_save, _info, _disguise, _rand, _disguise_create);
            }
        // As in createRole, SUBMARINE restores a Submariner.
        case Roles.SUBMARINE:
            {
                return new Submariner(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SPOTTER:
            {
                return new Spotter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.OPPORTUNIST:
            {
                return new Opportunist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.INFORMANT:
            {
                return new Informant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HIRED_GUN:
            {
                return new HiredGun(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VISIONARY:
            {
                return new Visionary(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BUYOUT:
            {
                return new Buyout(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CARD_PSYCHIC:
            {
                return new CardPsychic(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VALET:
            {
                return new Valet(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BLACKJACK_PLAYER:
            {
                return new BlackjackPlayer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DEALER:
            {
                return new Dealer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BOUNCER:
            {
                return new Bouncer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CARD_READER:
            {
                return new CardReader(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.LOTTO_SCRATCHER:
            {
                return new LottoScratcher(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HOT_SHOT:
            {
                return new HotShot(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TIPSTER:
            {
                return new Tipster(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CARDIOLOGIST:
            {
                return new Cardiologist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RECEPTIONIST:
            {
                return new Receptionist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MAGICIAN:
            {
                return new Magician(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WAITER:
            {
                return new Waiter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PSYCHIC:
            {
                return new Psychic(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HUNTER:
            {
                return new Hunter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.LAWFUL_CITIZEN:
            {
                return new LawfulCitizen(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ENTHUSIAST:
            {
                return new Enthusiast(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SUPPLIER:
            {
                return new Supplier(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SURGIN:
            {
                return new Surgin(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CHATTER_BOX:
            {
                return new ChatterBox(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.FALL_GUY:
            {
                return new FallGuy(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.YOUNGSTER:
            {
                return new Youngster(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DRUNKARD:
            {
                return new Drunkard(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.COPYCAT:
            {
                return new Copycat(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BOUNTY_HUNTER:
            {
                return new BountyHunter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MILKMAN:
            {
                return new Milkman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WANNABE:
            {
                return new Wannabe(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.STALKER:
            {
                return new Stalker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SHOWSTEALER:
            {
                return new Showstealer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.JINX:
            {
                return new Jinx(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GHOST:
            {
                return new Ghost(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.STOWAWAY:
            {
                return new Stowaway(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GUNNER:
            {
                return new Gunner(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SHIPWRECKED:
            {
                return new Shipwrecked(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RED_HERRING:
            {
                return new RedHerring(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WHALE:
            {
                return new Whale(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TREASURE_HUNTER:
            {
                return new TreasureHunter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ABSCONDER:
            {
                return new Absconder(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MIRAGE:
            {
                return new Mirage(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TURNCOAT:
            {
                return new Turncoat(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RAT:
            {
                return new Rat(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.INTROVERT:
            {
                return new Introvert(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WANDERER:
            {
                return new Wanderer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PLANT:
            {
                return new Plant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CLUTZ:
            {
                return new Clutz(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MARKSMAN:
            {
                return new Marksman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.EXTRAVERT:
            {
                return new Extravert(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HIPSTER:
            {
                return new Hipster(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MISGUIDED:
            {
                return new Misguided(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VETERAN:
            {
                return new Veteran(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BAD_MOUTH:
            {
                return new BadMouth(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VICIOUS:
            {
                return new Vicious(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.EGOTIST:
            {
                return new Egotist(_save, _info, _disguise, _rand, _disguise_create);
            }
        // U_ADMIRER restores an Admirer.
        case Roles.U_ADMIRER:
            {
                return new Admirer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SAWBONES:
            {
                return new Sawbones(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DUBIOUS_CHEF:
            {
                return new DubiousChef(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RECKLESS_GENERAL:
            {
                return new RecklessGeneral(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.INCOMPETENT_HELMSMAN:
            {
                return new IncompetentHelmsman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.INEPT_CADET:
            {
                return new IneptCadet(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SCAM_ARTIST:
            {
                return new ScamArtist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TAXMAN:
            {
                return new Taxman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MUTT:
            {
                return new Mutt(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TRICKSTER:
            {
                return new Trickster(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BIG_BLIND:
            {
                return new BigBlind(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BARISTA:
            {
                return new Barista(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CRACKPOT:
            {
                return new CrackPot(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MORTICIAN:
            {
                return new Mortician(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.OFFEROR:
            {
                return new Offeror(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DIRECTOR:
            {
                return new Director(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DJ:
            {
                return new DJ(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DANCER:
            {
                return new Dancer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.REBEL:
            {
                return new Rebel(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BARKEEP:
            {
                return new Barkeep(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CASANOVA:
            {
                return new Casanova(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MOBSTER:
            {
                return new Mobster(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SPECTRE:
            {
                return new Spectre(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SCOUNDREL:
            {
                return new Scoundrel(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PREACHER:
            {
                return new Preacher(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.POISONER:
            {
                return new Poisoner(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ACCOUNTANT:
            {
                return new Accountant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CONMAN:
            {
                return new Conman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SERIAL_KILLER:
            {
                return new SerialKiller(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.WATCHMAKER:
            {
                return new Watchmaker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CHARMER:
            {
                return new Charmer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PIRATE:
            {
                return new Pirate(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SHARK:
            {
                return new Shark(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MUTINEER:
            {
                return new Mutineer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MINELAYER:
            {
                return new Minelayer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ANGLERFISH:
            {
                return new Anglerfish(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SQUID:
            {
                return new Squid(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.OMEN:
            {
                return new Omen(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.POWDER_MERCHANT:
            {
                return new PowderMerchant(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CANNONEER:
            {
                return new Cannoneer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HERRING:
            {
                return new Herring(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DEEP_ONE:
            {
                return new DeepOne(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VANDAL:
            {
                return new Vandal(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CLEANUP_CREW:
            {
                return new CleanupCrew(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BAD_COP:
            {
                return new BadCop(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.FUGITIVE:
            {
                return new Fugitive(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.LANDLORD:
            {
                return new Landlord(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TRAVEL_AGENT:
            {
                return new TravelAgent(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.STRANGLER:
            {
                return new Strangler(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SNIPER:
            {
                return new Sniper(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DOWNPLAYER:
            {
                return new Downplayer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BUREAUCRAT:
            {
                return new Bureaucrat(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.TACITURN:
            {
                return new Taciturn(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RENEGADE:
            {
                return new Renegade(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DETRACTOR:
            {
                return new Detractor(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.MOLE:
            {
                return new Mole(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RAIDER:
            {
                return new Raider(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ENFORCER:
            {
                return new Enforcer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HARPOONIST:
            {
                return new Harpoonist(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SIREN:
            {
                return new Siren(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PRICE_FIXER:
            {
                return new PriceFixer(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DEBT_COLLECTOR:
            {
                return new DebtCollector(_save, _info, _disguise, _rand, _disguise_create);
            }
        // JOKER_R restores a Joker.
        case Roles.JOKER_R:
            {
                return new Joker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PICKPOCKET:
            {
                return new Pickpocket(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CASHIER:
            {
                return new Cashier(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CHEAT:
            {
                return new Cheat(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SNITCH:
            {
                return new Snitch(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VIP:
            {
                return new VIP(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CROUPIER:
            {
                return new Croupier(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SELLOUT:
            {
                return new Sellout(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SMUGLER:
            {
                return new Smugler(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.THIEF:
            {
                return new Thief(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.JUDGE:
            {
                return new Judge(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.IDOL:
            {
                return new Idol(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.KINGPIN:
            {
                return new Kingpin(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HITMAN:
            {
                return new Hitman(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.CRITIC:
            {
                return new Critic(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RECRUITER:
            {
                return new Recruiter(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.KRAKEN:
            {
                return new Kraken(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PIRATE_CAPTAIN:
            {
                return new PirateCaptain(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.JELLYFISH:
            {
                return new Jellyfish(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.OIL_BARON:
            {
                return new OilBaron(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.OCTOPUS:
            {
                return new Octopus(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.HOOK:
            {
                return new Hook(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RAT_KING:
            {
                return new RatKing(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.ASSASSIN:
            {
                return new Assassin(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SCRAMBLER:
            {
                return new Scrambler(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.BOMBER:
            {
                return new Bomber(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.RIDLER:
            {
                return new Ridler(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.GODFATHER:
            {
                return new Godfather(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.COSTUME_MAKER:
            {
                return new CostumeMaker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.SMOKER:
            {
                return new Smoker(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.INTERCEPTOR:
            {
                return new Interceptor(_save, _info, _disguise, _rand, _disguise_create);
            }
        // THE_HOUSE restores a House.
        case Roles.THE_HOUSE:
            {
                return new House(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.VIOLENT_HOST:
            {
                return new ViolentHost(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.INVESTOR:
            {
                return new Investor(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.PAPARAZZI:
            {
                return new Paparazzi(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.DEVIL:
            {
                return new Devil(_save, _info, _disguise, _rand, _disguise_create);
            }
        // The S_ values restore the _dep classes, matching the mapping in createRole.
        case Roles.S_LAWYER:
            {
                return new Lawyer_dep(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.S_TABBY_CAT:
            {
                return new TabbyCat_dep(_save, _info, _disguise, _rand, _disguise_create);
            }
        case Roles.S_FANATIC:
            {
                return new Fanatic_dep(_save, _info, _disguise, _rand, _disguise_create);
            }
        // Unmapped role types in a save throw NotImplementedException with the role value in the
        // message rather than returning null, so loading stops at the first unknown role.
        default:
            {
                throw new System.NotImplementedException (string.Format ("Role case: '{0}' not implimented (fromSave)", _save.role));
            }
        }
    }

    /// <summary>
    /// Builds a location by reflection: Activator.CreateInstance looks for a constructor of L
    /// taking (Vector2Int, System.Random) in that order. If L has no such constructor,
    /// CreateInstance throws MissingMethodException. The LocationTypes switch below calls
    /// constructors as (rand, position), so a class used with both paths needs both signatures.
    /// </summary>
    public static L createLocation<L>(UnityEngine.Vector2Int _board_pos, System.Random _rand)
        where L : LocationData
    {
        return System.Activator.CreateInstance (typeof (L), new System.Object[] { _board_pos, _rand }) as L;
    }


    /// <summary>
    /// Like createEmptyRole, places the location at (-1, -1), off the board. It uses an unseeded
    /// new System.Random rather than freshRandom.
    /// </summary>
    public static LocationData createEmptyLocation (this LocationTypes _location)
    {
        return _location.createLocation (new UnityEngine.Vector2Int (-1, -1), new System.Random());
    }

    /// <summary>
    /// Maps each LocationTypes value to its class, passing the random first and the position
    /// second. Each value here needs a matching case in the LocationDataSave fromSave below; an
    /// unmapped value throws NotImplementedException.
    /// </summary>
    public static LocationData createLocation(this LocationTypes _location, UnityEngine.Vector2Int _board_pos, System.Random _rand)
    {
        switch (_location) {
        case LocationTypes.CRIME_SCENE:
            {
                return new CrimeScene (_rand, _board_pos);
            }
        case LocationTypes.CLOCK_TOWER:
            {
                return new ClockTower (_rand, _board_pos);
            }
        case LocationTypes.BLOOD_TRACE:
            {
                return new BloodTrace (_rand, _board_pos);
            }
        case LocationTypes.BOMB:
            {
                return new Bomb (_rand, _board_pos);
            }
        case LocationTypes.BOMB_THREAT:
            {
                return new BombThreat (_rand, _board_pos);
            }
        case LocationTypes.DOCKS:
            {
                return new Docks (_rand, _board_pos);
            }
        case LocationTypes.LIGHTHOUSE:
            {
                return new Lighthouse (_rand, _board_pos);
            }
        case LocationTypes.NAVAL_MINE:
            {
                return new NavalMine (_rand, _board_pos);
            }
        case LocationTypes.OIL_PLATFORM:
            {
                return new OilPlatform (_rand, _board_pos);
            }
        case LocationTypes.ROULETTE_TABLE:
            {
                return new RouletteTable (_rand, _board_pos);
            }
        case LocationTypes.CARD_SHUFFLER:
            {
                return new CardShuffler (_rand, _board_pos);
            }
        case LocationTypes.SLOT_MACHINE:
            {
                return new SlotMachine (_rand, _board_pos);
            }
        default:
            {
                throw new System.NotImplementedException (string.Format ("Location case: '{0}' not implimented", _location));
            }
        }
    }

    /// <summary>
    /// Restores a location by switching on the saved location_type, with the same case list as
    /// createLocation. Unlike roles, locations carry no disguise or info, so only the save record
    /// and the random are passed.
    /// </summary>
    public static LocationData fromSave (this Save.LocationDataSave _save, System.Random _rand)
    {
        switch (_save.location_type) {
        case LocationTypes.CRIME_SCENE:
            {
                return new CrimeScene (_save, _rand);
            }
        case LocationTypes.CLOCK_TOWER:
            {
                return new ClockTower (_save, _rand);
            }
        case LocationTypes.BLOOD_TRACE:
            {
                return new BloodTrace (_save, _rand);
            }
        case LocationTypes.BOMB:
            {
                return new Bomb (_save, _rand);
            }
        case LocationTypes.BOMB_THREAT:
            {
                return new BombThreat (_save, _rand);
            }
        case LocationTypes.DOCKS:
            {
                return new Docks (_save, _rand);
            }
        case LocationTypes.LIGHTHOUSE:
            {
                return new Lighthouse (_save, _rand);
            }
        case LocationTypes.NAVAL_MINE:
            {
                return new NavalMine (_save, _rand);
            }
        case LocationTypes.OIL_PLATFORM:
            {
                return new OilPlatform (_save, _rand);
            }
        case LocationTypes.ROULETTE_TABLE:
            {
                return new RouletteTable (_save, _rand);
            }
        case LocationTypes.CARD_SHUFFLER:
            {
                return new CardShuffler (_save, _rand);
            }
        case LocationTypes.SLOT_MACHINE:
            {
                return new SlotMachine (_save, _rand);
            }
        default:
            {
                throw new System.NotImplementedException (string.Format ("Location case: '{0}' not implimented", _save.location_type));
            }
        }
    }

    /// <summary>
    /// Says whether a location type belongs in a case type. CRIME_SCENE and BLOOD_TRACE fit three
    /// case types: CLOCK, CASINO and BACK_ALLEYS. The other mapped locations each fit one case
    /// type. Any location type without a case returns false instead of throwing, so new types are
    /// excluded until listed here.
    /// </summary>
    public static bool isLocationOfCaseType(this LocationTypes _location, CaseType _type)
    {
        switch (_location) {
        // Fall-through labels share one body: crime scenes and blood traces accept the same case
        // types.
        case LocationTypes.CRIME_SCENE:
        case LocationTypes.BLOOD_TRACE:
            {
                return _type.equalToAny (CaseType.CLOCK, CaseType.CASINO, CaseType.BACK_ALLEYS);
            }
        case LocationTypes.CLOCK_TOWER:
        case LocationTypes.BOMB:
        case LocationTypes.BOMB_THREAT:
            {
                return _type == CaseType.CLOCK;
            }
        // All four dock-side location types are allowed only in a DOCKS case.
        case LocationTypes.DOCKS:
        case LocationTypes.LIGHTHOUSE:
        case LocationTypes.NAVAL_MINE:
        case LocationTypes.OIL_PLATFORM:
            {
                return _type == CaseType.DOCKS;
            }
        // The three casino location types are allowed only in a CASINO case.
        case LocationTypes.ROULETTE_TABLE:
        case LocationTypes.CARD_SHUFFLER:
        case LocationTypes.SLOT_MACHINE:
            {
                return _type == CaseType.CASINO;
            }
        default:
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Uses the enum's numeric value: any LocationTypes value above 9000 counts as scrapped, so the
    /// result depends on the number assigned to the value, not on its name.
    /// </summary>
    public static bool isScrapped (this LocationTypes _location)
    {
        return (int)_location > 9000;
    }

    #endregion

    #region Board Helpers

    /// <summary>
    /// Puts a role at _pos, replacing whatever was there; the indexer also adds the key if it was
    /// missing. The role's address is not updated here, and recalculateAddresses renumbers
    /// addresses. The same dictionary is returned, so calls can be chained.
    /// </summary>
    public static System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> registerRoleChange (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos, RoleData _new) {
        // toEitherA marks the value as the role side, which is what every board query tests with
        // is_a.
        _board[_pos] = EitherExtensions.toEitherA<RoleData, LocationData> (_new).maybe ();
        return _board;
    }

    /// <summary>
    /// Puts a location at _pos as the B side of the Either, replacing any role or location that was
    /// there, and returns the same board.
    /// </summary>
    public static System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> registerLocationChange (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos, LocationData _new) {
        _board[_pos] = EitherExtensions.toEitherB<RoleData, LocationData> (_new).maybe ();
        return _board;
    }

    /// <summary>
    /// Renumbers role addresses from 1 in reading order: by row (y) first, then column (x). The
    /// sort key is y * 100 + x, which keeps that order only while x stays below 100. On a 4x4
    /// board, (3,0) has key 3 and (0,1) has key 100, so the whole first row comes before the
    /// second. Locations and empty cells are skipped and take no number, so addresses stay
    /// consecutive. Afterwards each role has a distinct address, as getRolesInPlay needs.
    /// </summary>
    public static System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> recalculateAddresses(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        int at = 0;
        // ToList takes a snapshot of the sorted keys before the loop, so the board is only read by
        // key inside it.
        _board.Keys.OrderBy(x => x.y * 100 + x.x).ToList().ForEach(_loc =>
        {
            if (_board[_loc].is_some && _board[_loc].value.is_a) {
                // The counter is raised before use, so the first role gets address 1, not 0.
                at++;
                _board[_loc].value.maybe_a.value.setAddress(at);
            }
        });
        return _board;
    }

    #endregion

    #region game data / grid helper

    /// <summary>
    /// Checks the classification predicates in a fixed order: innocent, then meddler, underling and
    /// traitor, and the first match wins, so a type that passed more than one test would take the
    /// earliest. A type that passes none throws ArgumentException rather than returning a default.
    /// </summary>
    public static RoleClassifications getClassificationFromRoleType (this Roles _role) {
        if(_role.isInnocent()) {
            return RoleClassifications.INNOCENT;
        } else if(_role.isMeddler()) {
            return RoleClassifications.MEDDLER;
        } else if(_role.isUnderling()) {
            return RoleClassifications.UNDERLING;
        } else if(_role.isTraitor()) {
            return RoleClassifications.TRAITOR;
        }

        throw new System.ArgumentException ("Could not find role classification from role!");
    }

    /// <summary>
    /// Derives alignment from the classification: INNOCENT and MEDDLER map to GOOD, UNDERLING and
    /// TRAITOR to EVIL. Unclassifiable types throw in getClassificationFromRoleType before the
    /// switch runs.
    /// </summary>
    public static Alignments getAlignmentFromRoleType (this Roles _role)
    {
        switch (getClassificationFromRoleType (_role)) {
        case RoleClassifications.INNOCENT: { return Alignments.GOOD; }
        case RoleClassifications.MEDDLER: { return Alignments.GOOD; }

        case RoleClassifications.UNDERLING: { return Alignments.EVIL; }
        case RoleClassifications.TRAITOR: { return Alignments.EVIL; }
        default: { throw new System.ArgumentException ("Could not find Alignment from role!"); }
        }
    }

    /// <summary>
    /// Bounds test: both coordinates must be at least 0 and below the size, so on a 4x4 grid x and
    /// y range from 0 to 3. isOnBoard runs the same test.
    /// </summary>
    public static bool isPositionInsideGrid(this UnityEngine.Vector2Int _coord
        , UnityEngine.Vector2Int _grid_size)
    {
        return _coord.x >= 0 && _coord.y >= 0 && _coord.x < _grid_size.x && _coord.y < _grid_size.y;
    }

    /// <summary>
    /// Returns the up to eight surrounding cells that lie inside the grid, in the order of the
    /// offsets below. A corner such as (0,0) on a 4x4 grid gives (1,0), (0,1) and (1,1). A cell on
    /// an edge gives five, and an inner cell gives eight. The cell itself is never included.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getNeighboursFromPositionWithinGrid(this UnityEngine.Vector2Int _coord
        , UnityEngine.Vector2Int _grid_size)
    {
        System.Collections.Generic.List<UnityEngine.Vector2Int> neighbours = new System.Collections.Generic.List<UnityEngine.Vector2Int>();
        System.Collections.Generic.List<UnityEngine.Vector2Int> list = new System.Collections.Generic.List<UnityEngine.Vector2Int>();

        list.Add(new UnityEngine.Vector2Int(-1, -1));
        list.Add(new UnityEngine.Vector2Int(0, -1));
        list.Add(new UnityEngine.Vector2Int(1, -1));

        list.Add(new UnityEngine.Vector2Int(-1, 0));
        list.Add(new UnityEngine.Vector2Int(1, 0));

        list.Add(new UnityEngine.Vector2Int(-1, 1));
        list.Add(new UnityEngine.Vector2Int(0, 1));
        list.Add(new UnityEngine.Vector2Int(1, 1));

        foreach (UnityEngine.Vector2Int pos in list) {
            // The offset is added to _coord and the sum is then tested, so cells that would fall
            // off the grid are dropped rather than wrapped around.
            UnityEngine.Vector2Int position = new UnityEngine.Vector2Int(pos.x + _coord.x, pos.y + _coord.y);

            if (isPositionInsideGrid(position, _grid_size)) {
                neighbours.Add(position);
            }
        }

        return neighbours;
    }

    /// <summary>
    /// The four-direction version: up to four cells directly above, left, right and below, clipped
    /// to the board. A corner gives two and an edge gives three.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getCardinalNeighboursFromPositionWithinGrid(this UnityEngine.Vector2Int _coord
        , UnityEngine.Vector2Int _board_size)
    {
        System.Collections.Generic.List<UnityEngine.Vector2Int> list = new System.Collections.Generic.List<UnityEngine.Vector2Int>();

        System.Collections.Generic.List<UnityEngine.Vector2Int> cardinals = new System.Collections.Generic.List<UnityEngine.Vector2Int>();

        cardinals.Add(new UnityEngine.Vector2Int(0, -1));

        cardinals.Add(new UnityEngine.Vector2Int(-1, 0));
        cardinals.Add(new UnityEngine.Vector2Int(1, 0));

        cardinals.Add(new UnityEngine.Vector2Int(0, 1));

        foreach (UnityEngine.Vector2Int pos in cardinals) {
            UnityEngine.Vector2Int position = new UnityEngine.Vector2Int(pos.x + _coord.x, pos.y + _coord.y);

            if (isPositionInsideGrid(position, _board_size)) {
                list.Add(position);
            }
        }

        return list;
    }

    /// <summary>
    /// True when the coordinate is on neither border row nor border column. It checks only those
    /// lines, not the bounds, so it expects a coordinate already on the board. On a 4x4 board, the
    /// inner cells are the four with x and y both in 1..2. A board 2 wide or less has no inner
    /// cells.
    /// </summary>
    public static bool isInnerPositionOnGrid(this UnityEngine.Vector2Int _coord
        , UnityEngine.Vector2Int _board_size)
    {
        return _coord.x != 0 && _coord.x != _board_size.x - 1 && _coord.y != 0 && _coord.y != _board_size.y - 1;
    }

    /// <summary>
    /// The complement of isInnerPositionOnGrid, so it holds the same expectation that the
    /// coordinate is on the board.
    /// </summary>
    public static bool isEdgePositionOnGrid(this UnityEngine.Vector2Int _coord
        , UnityEngine.Vector2Int _board_size)
    {
        return _coord.isInnerPositionOnGrid (_board_size) == false;
    }

    /// <summary>
    /// True when the two positions share x or share y, including when they are the same position.
    /// </summary>
    public static bool inSameColumnOrRow (this UnityEngine.Vector2Int _pos_1, UnityEngine.Vector2Int _pos_2)
    {
        return _pos_1.inSameColumn (_pos_2) || _pos_1.inSameRow (_pos_2);
    }

    public static bool inSameColumn (this UnityEngine.Vector2Int _pos_1, UnityEngine.Vector2Int _pos_2)
    {
        return _pos_1.x == _pos_2.x;
    }

    public static bool inSameRow (this UnityEngine.Vector2Int _pos_1, UnityEngine.Vector2Int _pos_2)
    {
        return _pos_1.y == _pos_2.y;
    }

    /// <summary>
    /// All cells of column _x_pos from y = 0 up to height - 1, top to bottom. _x_pos itself is not
    /// bounds-checked.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getPositionsOfColumnX (this int _x_pos, UnityEngine.Vector2Int _board_size)
    {
        System.Collections.Generic.List<UnityEngine.Vector2Int> list = new System.Collections.Generic.List<UnityEngine.Vector2Int> ();
        for (int i = 0; i < _board_size.y; i++) {
            list.Add (new UnityEngine.Vector2Int (_x_pos, i));   
        }
        return list;
    }

    /// <summary>
    /// All cells of row _y_pos from x = 0 up to width - 1. As with the column helper, the row index
    /// is used as given.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getPositionsOfRowY (this int _y_pos, UnityEngine.Vector2Int _board_size)
    {
        System.Collections.Generic.List<UnityEngine.Vector2Int> list = new System.Collections.Generic.List<UnityEngine.Vector2Int> ();
        for (int i = 0; i < _board_size.x; i++) {
            list.Add (new UnityEngine.Vector2Int (i, _y_pos));   
        }
        return list;
    }

    /// <summary>
    /// With _include_self false, the caller's own cell is taken out of the column list by remove.
    /// The default here is true, unlike the role queries further down, which default to false.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getPositionsInSameColumn (this UnityEngine.Vector2Int _board_position, UnityEngine.Vector2Int _board_size, bool _include_self = true)
    {
        if (_include_self == false) {
            return _board_position.x.getPositionsOfColumnX (_board_size).remove (_board_position);
        } else {
            return _board_position.x.getPositionsOfColumnX (_board_size);
        }
    }

    /// <summary>
    /// Row counterpart of getPositionsInSameColumn, with the same default of including the cell
    /// itself.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getPositionsInSameRow (this UnityEngine.Vector2Int _board_position, UnityEngine.Vector2Int _board_size, bool _include_self = true)
    {
        if (_include_self == false) {
            return _board_position.y.getPositionsOfRowY (_board_size).remove (_board_position);
        } else {
            return _board_position.y.getPositionsOfRowY (_board_size);
        }
    }

    /// <summary>
    /// The cross of column and row, column first. The row part always leaves the centre out, so the
    /// centre appears at most once, and only if _include_self is true. For (1,2) on a 4x4 board
    /// with _include_self true, the result is (1,0), (1,1), (1,2), (1,3), (0,2), (2,2) and (3,2),
    /// which is seven cells; with the default of false, the result has six cells.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getPositionsInSameColumnOrRow (this UnityEngine.Vector2Int _board_position, UnityEngine.Vector2Int _board_size, bool _include_self = false)
    {
        return _board_position.getPositionsInSameColumn (_board_size, _include_self).addRange (_board_position.getPositionsInSameRow (_board_size, false));
    }

    /// <summary>
    /// Lists the keys whose cell holds nothing. Positions missing from the dictionary are not
    /// reported, because only existing entries are scanned.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getEmptySpaces(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board)
    {
        System.Collections.Generic.List<UnityEngine.Vector2Int> list = new System.Collections.Generic.List<UnityEngine.Vector2Int>();

        foreach (System.Collections.Generic.KeyValuePair<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> pair in _board)
        {
            if (pair.Value.is_some == false)
            {
                list.Add(pair.Key);
            }
        }

        return list;
    }

    /// <summary>
    /// Reflects a position through the board centre by subtracting it from size minus one on both
    /// axes; the variable named center holds that size minus one. On a 4x4 board, (0,1) maps to
    /// (3,2), and applying the function twice gives back the original.
    /// </summary>
    public static UnityEngine.Vector2Int getMirroredPosition (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size)
    {
        UnityEngine.Vector2Int center = _board_size - new UnityEngine.Vector2Int (1, 1);
        return new UnityEngine.Vector2Int (center.x - _position.x, center.y - _position.y);
    }

    /// <summary>
    /// Manhattan distance: the absolute x difference plus the absolute y difference, so (0,0) to
    /// (2,3) is 5. Diagonal neighbours are at distance 2 by this measure.
    /// </summary>
    public static int cardinalDistance (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _other) {
        return UnityEngine.Mathf.Abs (_position.x - _other.x) + UnityEngine.Mathf.Abs (_position.y - _other.y);
    }

    public static bool isOnBoard (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size) {
        return _position.x >= 0 && _position.x < _board_size.x && _position.y >= 0 && _position.y < _board_size.y;
    }

    /// <summary>
    /// Distance exactly 1 means one of the four orthogonal neighbours; diagonals and the cell
    /// itself are excluded.
    /// </summary>
    public static bool isAdjacent (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _other) {
        return _position.cardinalDistance (_other) == 1;
    }

    /// <summary>
    /// One of the eight cells around the position, excluding the position itself.
    /// </summary>
    public static bool isSurrounding (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _other) {
        return _position.isSurroundingOrOn (_other) && _position != _other;
    }

    /// <summary>
    /// Like isAdjacent but distance 0 also counts, so the cell itself is included.
    /// </summary>
    public static bool isAdjacentOrOn (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _other) {
        return _position.cardinalDistance (_other) <= 1;
    }

    /// <summary>
    /// Both axis differences are at most 1: the 3x3 block centred on _other, including the centre
    /// itself.
    /// </summary>
    public static bool isSurroundingOrOn (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _other) {
        return UnityEngine.Mathf.Abs (_position.x - _other.x) <= 1 && UnityEngine.Mathf.Abs (_position.y - _other.y) <= 1;
    }

    /// <summary>
    /// Tests every cell of a board of that size with _condition. The x loop is outside and the y
    /// loop inside, so results come column by column: (0,0), (0,1), and so on. This differs from
    /// the row-by-row order of recalculateAddresses.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getAllPositions (this UnityEngine.Vector2Int _board_size, System.Func<UnityEngine.Vector2Int, bool> _condition) {
        System.Collections.Generic.List<UnityEngine.Vector2Int> all = new System.Collections.Generic.List<UnityEngine.Vector2Int> ();
        for (int x = 0; x < _board_size.x; x++) {
            for (int y = 0; y < _board_size.y; y++) {
                UnityEngine.Vector2Int position = new UnityEngine.Vector2Int (x, y);
                if (_condition (position)) {
                    all.Add (position);
                }
            }
        }
        return all;
    }

    /// <summary>
    /// The four orthogonal neighbours, with any that fall off the board removed; the order is up,
    /// right, down, left.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getAdjacentPositionsOnBoard (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _size) {
        return _position.getAdjacentPositions().Where(_p => _p.isOnBoard(_size)).ToList();
    }

    /// <summary>
    /// The four orthogonal neighbours in a fixed order, +y, +x, -y and -x, without bounds checks,
    /// so results can lie off the board.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getAdjacentPositions (this UnityEngine.Vector2Int _position) {
        System.Collections.Generic.List<UnityEngine.Vector2Int> adjacent = new System.Collections.Generic.List<UnityEngine.Vector2Int> ();
        adjacent.Add (_position + new UnityEngine.Vector2Int (0, 1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (1, 0));
        adjacent.Add (_position + new UnityEngine.Vector2Int (0, -1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (-1, 0));
        return adjacent;
    }

    /// <summary>
    /// The eight surrounding cells, starting at +y and going round through +x, -y and -x, without
    /// bounds checks.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getSurroundingPositions (this UnityEngine.Vector2Int _position) {
        System.Collections.Generic.List<UnityEngine.Vector2Int> adjacent = new System.Collections.Generic.List<UnityEngine.Vector2Int> ();
        adjacent.Add (_position + new UnityEngine.Vector2Int (0, 1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (1, 1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (1, 0));
        adjacent.Add (_position + new UnityEngine.Vector2Int (1, -1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (0, -1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (-1, -1));
        adjacent.Add (_position + new UnityEngine.Vector2Int (-1, 0));
        adjacent.Add (_position + new UnityEngine.Vector2Int (-1, 1));
        return adjacent;
    }

    /// <summary>
    /// Every board cell more than one step from _position by Manhattan distance, so the cell itself
    /// is excluded too. From (0,0) on a 4x4 board, the position and its two neighbours are removed,
    /// leaving 13 cells.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getNotAdjacentPositions (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _size) {
        return _size.getAllPositions ((UnityEngine.Vector2Int _p) => !_p.isAdjacentOrOn (_position));
    }

    /// <summary>
    /// Every board cell outside the 3x3 block around _position. From (0,0) on a 4x4 board that
    /// block clipped to the board covers four cells, leaving 12.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getNotSurroundingPositions (this UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _size) {
        return _size.getAllPositions ((UnityEngine.Vector2Int _p) => !_p.isSurroundingOrOn (_position));
    }

    /// <summary>
    /// Cells in the first or last row or column. A 4x4 board has 12 such cells, and a 1-wide board
    /// consists only of edge cells.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getBoardEdgePositions (this UnityEngine.Vector2Int _size) {
        return _size.getAllPositions ((UnityEngine.Vector2Int _p) => _p.x.equalToAny (0, _size.x - 1) || _p.y.equalToAny (0, _size.y - 1));
    }

    /// <summary>
    /// Cells off all four borders. A 4x4 board has four, and a 2x2 board has none.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector2Int> getBoardInnerPositions (this UnityEngine.Vector2Int _size) {
        return _size.getAllPositions ((UnityEngine.Vector2Int _p) => !_p.x.equalToAny (0, _size.x - 1) && !_p.y.equalToAny (0, _size.y - 1));
    }

    /// <summary>
    /// Roles found on the cross through _position. whereSelect keeps positions that hold a role and
    /// reads that role out; the lookup inside runs only after the role check, so it does not hit
    /// empty cells. The cell itself is left out by default.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInColumnOrRow (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size, bool _include_self = false) {
        return _position.getPositionsInSameColumnOrRow (_board_size, _include_self).whereSelect ((UnityEngine.Vector2Int _p) => _p.isRoleAtBoardPosition (_board), (UnityEngine.Vector2Int _p) => _board[_p].value.maybe_a.value);
    }

    /// <summary>
    /// Same cross query, but each role must also pass _extra_condition, which is only invoked on
    /// cells that hold a role.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInColumnOrRow (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size, System.Func<RoleData, bool> _extra_condition, bool _include_self = false) {
        return _position.getPositionsInSameColumnOrRow (_board_size, _include_self).whereSelect ((UnityEngine.Vector2Int _p) => _p.isRoleAtBoardPosition (_board, _extra_condition), (UnityEngine.Vector2Int _p) => _board[_p].value.maybe_a.value);
    }

    /// <summary>
    /// Roles in the same column as _position, top to bottom, excluding its own cell unless
    /// _include_self is true.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInColumn(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size, bool _include_self = false)
    {
        return _position.getPositionsInSameColumn(_board_size, _include_self)
            .Where(_p => _p.isRoleAtBoardPosition(_board))
            .Select(_p => _board[_p].value.maybe_a.value)
            .toListSafe();
    }

    /// <summary>
    /// Column query with a role test; cells whose role fails the test are skipped like empty ones.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInColumn(this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size
        , System.Func<RoleData, bool> _extra_condition
        , bool _include_self = false)
    {
        return _position.getPositionsInSameColumn(_board_size, _include_self)
            .Where(_p => _p.isRoleAtBoardPosition(_board, _extra_condition))
            .Select(_p => _board[_p].value.maybe_a.value)
            .toListSafe();
    }

    /// <summary>
    /// Roles in the same row, left to right. toListSafe is called in static form here rather than
    /// as an extension, with the same result.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInRow (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size, bool _include_self = false) {
        return GaldeRex.Extensions.Collections.CollectionsExtension.toListSafe(_position.getPositionsInSameRow (_board_size, _include_self)
            .Where(_p => _p.isRoleAtBoardPosition(_board))
            .Select(_p => _board[_p].value.maybe_a.value));
    }

    /// <summary>
    /// Row query with a role test on each occupied cell.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getRolesInRow (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
        , UnityEngine.Vector2Int _position, UnityEngine.Vector2Int _board_size, System.Func<RoleData, bool> _extra_condition, bool _include_self = false)
    {
        return GaldeRex.Extensions.Collections.CollectionsExtension.toListSafe(_position.getPositionsInSameRow(_board_size, _include_self)
            .Where(_p => _p.isRoleAtBoardPosition(_board, _extra_condition))
            .Select(_p => _board[_p].value.maybe_a.value));
    }

    /// <summary>
    /// Roles in the up to eight cells around _pos, clipped to the grid. It indexes _board[pos]
    /// directly, so every in-grid position must be a key; a board built by getEmptyBoard at that
    /// size has all of them.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getSurroundingRolesFromGridPos (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos, UnityEngine.Vector2Int _board_size) {
        System.Collections.Generic.List<RoleData> list = new System.Collections.Generic.List<RoleData> ();
        foreach (UnityEngine.Vector2Int pos in _pos.getNeighboursFromPositionWithinGrid (_board_size)) {
            GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>> role = _board[pos];
            if (role.is_some && role.value.is_a)
                list.Add (role.value.maybe_a.value);
        }
        return list;
    }

    /// <summary>
    /// Roles in the up to four orthogonal neighbours of _pos. Like the surrounding version, it
    /// needs every in-grid position present as a key.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getAdjacentRolesFromGridPos (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos, UnityEngine.Vector2Int _board_size) {
        System.Collections.Generic.List<RoleData> list = new System.Collections.Generic.List<RoleData> ();
        foreach (UnityEngine.Vector2Int pos in _pos.getCardinalNeighboursFromPositionWithinGrid (_board_size)) {
            GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>> role = _board[pos];
            if (role.is_some && role.value.is_a) {
                list.Add (role.value.maybe_a.value);
            }
        }
        return list;
    }

    /// <summary>
    /// Scans the whole board and keeps roles outside the 3x3 block around _pos, so the role at _pos
    /// is also excluded. It reads only existing entries, so it needs no board size.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getNonSurroundingRolesFromGridPos (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos)
    {
        System.Collections.Generic.List<RoleData> list = new System.Collections.Generic.List<RoleData> ();
        foreach (System.Collections.Generic.KeyValuePair<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> data in _board) {
            if (data.Value.is_some && data.Value.value.is_a && !data.Key.isSurroundingOrOn(_pos)) {
                list.Add (data.Value.value.maybe_a.value);
            }
        }
        return list;
    }

    /// <summary>
    /// Keeps roles more than one Manhattan step from _pos; diagonal neighbours are at distance 2
    /// and are therefore included.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getNonAdjacentRolesFromGridPos (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos)
    {
        System.Collections.Generic.List<RoleData> list = new System.Collections.Generic.List<RoleData> ();
        foreach (System.Collections.Generic.KeyValuePair<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> data in _board) {
            if (data.Value.is_some && data.Value.value.is_a && !data.Key.isAdjacentOrOn(_pos)) {
                list.Add (data.Value.value.maybe_a.value);
            }
        }
        return list;
    }

    /// <summary>
    /// Finds the nearest role that appears evil (visual alignment) by Manhattan distance from _pos.
    /// Dead and arrested roles are still candidates here. OrderBy is stable and First takes the
    /// earliest, so among equally close roles the first one yielded by getRolesInPlay wins. No
    /// candidate gives an empty Maybe.
    /// </summary>
    public static GaldeRex.Maybe.Maybe<RoleData> getClosestEvilAlignedFromCurrentPos (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos, bool _include_self = false)
    {
        // hood is a deferred query, so Count and OrderBy each run the filter over getRolesInPlay
        // again; both see the same board, since nothing changes it in between.
        System.Collections.Generic.IEnumerable<RoleData> hood = _board.getRolesInPlay ().Values.Where(_h 
            => _h.getVisualAlignment() == Alignments.EVIL 
            && (_include_self || _h.getBoardPosition () != _pos));

        if (hood.Count () == 0) {
            return new GaldeRex.Maybe.Maybe<RoleData>();
        }

        return hood.OrderBy (_e => _e.getBoardPosition().cardinalDistance(_pos)).First().maybe();
    }

    /// <summary>
    /// Returns every role that appears evil, is neither arrested nor dead, and shares the smallest
    /// Manhattan distance to _pos. For candidates at distances 2, 1 and 1 in that order, the first
    /// sets the best to 2, the second replaces the list because 1 is smaller, and the third is
    /// appended because it ties, giving two roles. No candidate gives an empty list.
    /// </summary>
    public static System.Collections.Generic.List<RoleData> getClosestAliveAndUnarrestedEvilFromCurrentPos (this System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board, UnityEngine.Vector2Int _pos, bool _include_self = false)
    {
        System.Collections.Generic.IEnumerable<RoleData> hood = _board.getRolesInPlay().Values.Where (_h 
            => _h.getVisualAlignment() == Alignments.EVIL 
            && !_h.getIsArrested()
            && !_h.getIsDead()
            && (_include_self || _h.getBoardPosition() != _pos));
        
        if (hood.Count() == 0) {
            return new System.Collections.Generic.List<RoleData>();
        }

        System.Collections.Generic.List<RoleData> closest = new System.Collections.Generic.List<RoleData>();
        // -1 marks that no distance has been seen yet; real distances are never negative, so the
        // first candidate always starts the list.
        int dist = -1;
        foreach (RoleData rd in hood) {
            int dis = rd.getBoardPosition().cardinalDistance(_pos);
            if(dist == -1 || dis < dist) {
                closest = rd.makeListFromItem();
                dist = dis;
            } else if (dist == dis) {
                closest.Add(rd);
            }
        }

        return closest;
    }

    /// <summary>
    /// Only ClockCase and DocksCase are checked. Any other case type logs an error and returns
    /// NEUTRAL instead of throwing, so the caller always gets a value.
    /// </summary>
    public static ReputationStatus getVisualReputationStatus (Case _case) {
        if (_case is ClockCase) {
            return (_case as ClockCase).reputation_status;
        } else if (_case is DocksCase) {
            return (_case as DocksCase).reputation_status;
        }
        UnityEngine.Debug.LogError ("Could not get reputation status from case type " + _case.case_type + "!");
        return ReputationStatus.NEUTRAL;
    }

    /// <summary>
    /// A disguise description limited to the INNOCENT and MEDDLER classifications, with an empty
    /// role list and the final flag set to true; _target is passed through unchanged.
    /// </summary>
    public static DisguiseCharacteristics getGoodDisguise (DisguiseTarget _target)
    {
        DisguiseTarget TARGET = _target;
        System.Collections.Generic.List<RoleClassifications> CLASSES = new System.Collections.Generic.List<RoleClassifications> ();
        CLASSES.Add (RoleClassifications.INNOCENT);
        CLASSES.Add (RoleClassifications.MEDDLER);

        return new DisguiseCharacteristics (TARGET, CLASSES, new System.Collections.Generic.List<Roles> (), true );
    }

    /// <summary>
    /// As getGoodDisguise but limited to INNOCENT alone, with the same empty role list and true
    /// flag.
    /// </summary>
    public static DisguiseCharacteristics getInnocentDisguise (DisguiseTarget _target)
    {
        DisguiseTarget TARGET = _target;
        System.Collections.Generic.List<RoleClassifications> CLASSES = new System.Collections.Generic.List<RoleClassifications> ();
        CLASSES.Add (RoleClassifications.INNOCENT);
        return new DisguiseCharacteristics (TARGET, CLASSES, new System.Collections.Generic.List<Roles>() , true);
    }

    #endregion

    #region Board creation

    /// <summary>
    /// Decides how many roles of each classification a board gets. It narrows the address range by
    /// difficulty, draws a target size, applies any forced counts, and then gives each unforced
    /// classification its minimum from getWeightedClassification. The remaining slots are filled
    /// one at a time by weighted choice, capped by each classification's max_allowed. The total can
    /// overshoot the drawn target when the forced counts or the minimums already reach it.
    /// </summary>
    public static System.Collections.Generic.Dictionary<RoleClassifications, int> generateRatio (float _dif01, CaseRatioBuilderData _ratio_data, System.Random _random)
    {
        GaldeRex.Generic.MinMaxInt adjusted_addresses = _ratio_data.address_size;
        // Narrowing happens only when max - min is more than 2; smaller ranges are used as they
        // are. Below 0.4 the top is pulled down to the average rounded up, so with min 8, max 14
        // and an average of 11 the range becomes 8 to 11. From 0.7 up, the bottom is raised to the
        // average rounded down, giving 11 to 14. In between, both ends move partway, blending from
        // the lower range near 0.4 to the upper range near 0.7.
        if (adjusted_addresses.max - adjusted_addresses.min > 2) {
            if (_dif01 < 0.4f) {
                adjusted_addresses.max = (int)UnityEngine.Mathf.Ceil (_ratio_data.address_size.average);
            } else if (_dif01 < 0.7f) {
                adjusted_addresses.min += (int)UnityEngine.Mathf.Round ((_ratio_data.address_size.average - adjusted_addresses.min) * ((_dif01 - 0.4f) / 0.3f));
                adjusted_addresses.max -= (int)UnityEngine.Mathf.Round ((adjusted_addresses.max - _ratio_data.address_size.average) * (1 - (_dif01 - 0.4f) / 0.3f));
            } else {    // _dif01 >= 0.7f
                adjusted_addresses.min = (int) UnityEngine.Mathf.Floor (_ratio_data.address_size.average);
            }
        }

        // The target number of roles is drawn from the narrowed range with the caller's random, so
        // the same seed and difficulty give the same target.
        int desired_addresses = adjusted_addresses.get (_random);

        System.Collections.Generic.Dictionary<RoleClassifications, int> ratio = new System.Collections.Generic.Dictionary<RoleClassifications, int> ();

        // forced numbers first
        if (_ratio_data.innocents.forced != -1)
            ratio[RoleClassifications.INNOCENT] = _ratio_data.innocents.forced;
        // A forced value of -1 means not forced; any other value is copied as it is, even 0, and
        // is not capped by max_allowed.
        if (_ratio_data.meddlers.forced != -1)
            ratio[RoleClassifications.MEDDLER] = _ratio_data.meddlers.forced;
        if (_ratio_data.underlings.forced != -1)
            ratio[RoleClassifications.UNDERLING] = _ratio_data.underlings.forced;
        if (_ratio_data.traitors.forced != -1)
            ratio[RoleClassifications.TRAITOR] = _ratio_data.traitors.forced;

        // at holds the running total of assigned roles, starting with the sum of forced counts.
        int at = ratio.Values.Aggregate (0, (_a, _r) => _a + _r);
        // rem holds the classifications still to decide, that is those without a forced count.
        // When all are forced, the forced ratio is returned unchanged.
        System.Collections.Generic.List<RoleClassifications> rem = new System.Collections.Generic.List<RoleClassifications> ().addAll<RoleClassifications> ().Where (_r => ratio.ContainsKey (_r) == false).toListSafe ();

        if (rem.Count == 0) {
            return ratio;
        }

        // When forced counts already meet or pass the target, every unforced class is set to 0 and
        // underlings are raised to at least 1. The raise also applies when UNDERLING was forced to
        // 0, so this branch always returns at least one underling.
        if (at >= desired_addresses) {

            foreach (RoleClassifications rc in rem) {
                ratio[rc] = 0;
            }

            if (ratio[RoleClassifications.UNDERLING] == 0)
                ratio[RoleClassifications.UNDERLING] = 1;

            return ratio;
        }

        System.Collections.Generic.Dictionary<RoleClassifications, System.ValueTuple<int, float>> weights
            = getWeightedClassification (_dif01, desired_addresses, _ratio_data);

        // Minimum total: the forced counts plus each unforced class's minimum count from the
        // weights.
        int min_needed = rem.Aggregate (0, (_a, _c) => _a + weights[_c].Item1) + at;

        // If the minimums exceed the original range's max, the excess is taken out of the innocent
        // minimum. For example, minimums summing to 16 against a max of 14 lower the innocent
        // minimum by 2. If that leaves fewer than 3 innocents, it throws with every class's
        // minimum listed in the message.
        if (min_needed > _ratio_data.address_size.max) {
            int diff = min_needed - _ratio_data.address_size.max;

            weights[RoleClassifications.INNOCENT] = new System.ValueTuple<int, float> (weights[RoleClassifications.INNOCENT].Item1 - diff, weights[RoleClassifications.INNOCENT].Item2);

            if (weights[RoleClassifications.INNOCENT].Item1 < 3) {
                throw new System.ArgumentException ("Min required roles (" + min_needed + ") is bigger than max address size (" + _ratio_data.address_size.max + ")"
                    + " & backup has too few innocents!" + weights.Aggregate("", (_a, _kvp) => _a + string.Format("\n{0} - {1}", _kvp.Key, _kvp.Value.Item1)));
            }
        }

        // Each unforced class starts at its minimum, capped at max_allowed, and the running total
        // grows by that amount.
        foreach (RoleClassifications rc in rem) {
            ratio[rc] = UnityEngine.Mathf.Min (weights[rc].Item1, _ratio_data[rc].max_allowed);
            at += ratio[rc];
        }

        // The fill weight for each class is its share of the target minus what it already has,
        // scaled by 100 and rounded. For example, a fraction of 0.6 with a target of 12 and 7
        // already assigned gives (7.2 - 7) * 100 = 20. Classes whose value rounds to 0 are left
        // out of the draw.
        System.Collections.Generic.List<System.ValueTuple<RoleClassifications, int>> wr = rem.Select (_c 
            => new System.ValueTuple<RoleClassifications, int> (_c, UnityEngine.Mathf.RoundToInt ((weights[_c].Item2 * desired_addresses - ratio.getOrCreate (_c, 0)) * 100)))
            .Where (_ws => _ws.Item2 != 0)
            .toListSafe ();

        while (at < desired_addresses) {
            GaldeRex.Maybe.Maybe<RoleClassifications> choice = new GaldeRex.Maybe.Maybe<RoleClassifications> ();
            // If any classification other than innocents has at least as many roles as the
            // innocents, the next slot goes to innocents without a draw, which keeps innocents
            // ahead of every other class. Only when innocents lead strictly does the weighted draw
            // run.
            if (ratio.Count(_kvp => _kvp.Value >= ratio[RoleClassifications.INNOCENT]) > 1) {  // make innocents preb pob until all else is struggling
                choice = RoleClassifications.INNOCENT.maybe();
            } else {
                choice = wr.weightedChoose(_random);
            }

            // An empty choice stops the loop, which covers weightedChoose returning nothing, for
            // example when every class has been removed. The error is logged with the ratio data,
            // and the ratio built so far is returned without reaching the target.
            if (!choice.is_some) {
                UnityEngine.Debug.LogError ("Something went wrong getting classification ratio!\n" + _ratio_data.print ());
                return ratio;
            }

            ratio[choice.value] += 1;
            at++;
            // A class that reaches max_allowed is clamped to it and removed from the draw list, so
            // later draws fall to classes that still have room.
            if (ratio[choice.value] >= _ratio_data[choice.value].max_allowed) {
                ratio[choice.value] = _ratio_data[choice.value].max_allowed;
                wr.RemoveAll (_v => _v.Item1 == choice.value);
            }
        }

        return ratio;
    }

    /// <summary>
    /// For each classification, returns a pair: a minimum count for the given number of addresses,
    /// and a fraction used as its target share. Each value is linear in difficulty, with a bend at
    /// 0.5. The four fractions add up to exactly 1 for any difficulty from 0 to 1: they are 0.7,
    /// 0.1, 0.2 and 0 at 0; 0.57, 0.2, 0.23 and 0 at 0.5; and 0.42, 0.24, 0.26 and 0.08 at 1.
    /// </summary>
    private static System.Collections.Generic.Dictionary<RoleClassifications, System.ValueTuple<int, float>> getWeightedClassification(float _diff01
        , int _address_count
        , CaseRatioBuilderData _ratio_data)
    {
        System.Collections.Generic.Dictionary<RoleClassifications, System.ValueTuple<int, float>> weights
            = new System.Collections.Generic.Dictionary<RoleClassifications, System.ValueTuple<int, float>> ();

        // Innocent minimum is the address count times a factor that falls from 0.65 at difficulty
        // 0 to 0.38 at 1, rounded and raised to min_wanted. With 12 addresses that is round(7.8) =
        // 8 at 0, and round(4.56) = 5 at 1.
        weights.Add (RoleClassifications.INNOCENT, new System.ValueTuple<int, float> (UnityEngine.Mathf.Max (UnityEngine.Mathf.RoundToInt (_address_count * (0.65f - (UnityEngine.Mathf.Min (_diff01, 0.5f) * 0.4f)
            - (UnityEngine.Mathf.Max (_diff01 - 0.5f, 0f) * 0.14f))),
            _ratio_data.innocents.min_wanted), 0.7f - UnityEngine.Mathf.Min (_diff01, 0.5f) * 0.26f
            - UnityEngine.Mathf.Max (_diff01 - 0.5f, 0f) * 0.3f));

        // Here the address count multiplies only the first term; the second term is added after,
        // so it contributes at most 0.05 before rounding. With 12 addresses the minimum is 0 at
        // difficulty 0 and round(1.08 + 0.05) = 1 at difficulty 1, then raised to min_wanted.
        weights.Add (RoleClassifications.MEDDLER, new System.ValueTuple<int, float> (UnityEngine.Mathf.Max (UnityEngine.Mathf.RoundToInt (_address_count
            * (UnityEngine.Mathf.Min (_diff01, 0.5f) * 0.18f) + (UnityEngine.Mathf.Max (_diff01 - 0.5f, 0f) * 0.1f)),
             _ratio_data.meddlers.min_wanted), 0.1f + UnityEngine.Mathf.Min (_diff01, 0.5f) * 0.2f
             + UnityEngine.Mathf.Max (_diff01 - 0.5f, 0f) * 0.08f));

        // Underling minimum is the address count times a factor from 0.1 to 0.2, and never below
        // min_wanted. A third floor applies as well: 2 once difficulty is above 0.2, and 1
        // otherwise. With 12 addresses at difficulty 1, that gives max(round(2.4), min_wanted, 2).
        weights.Add (RoleClassifications.UNDERLING, new System.ValueTuple<int, float> (UnityEngine.Mathf.Max (
            UnityEngine.Mathf.RoundToInt (_address_count * (0.1f + (_diff01 * 0.1f))),
            _ratio_data.underlings.min_wanted,
            _diff01 > 0.2f ? 2 : 1), 0.2f + (_diff01 * 0.06f)));

        // Traitors get no count or share at difficulty 0.5 or below. Above that, both grow with
        // difficulty, so with 12 addresses at difficulty 1 the minimum is round(0.72) = 1 and the
        // share is 0.08, before min_wanted applies.
        weights.Add (RoleClassifications.TRAITOR, new System.ValueTuple<int, float> (UnityEngine.Mathf.Max (
            UnityEngine.Mathf.RoundToInt (_address_count * (0f + (UnityEngine.Mathf.Max (_diff01 - 0.5f, 0f) * 0.12f))),
            _ratio_data.traitors.min_wanted), 0f + (UnityEngine.Mathf.Max (_diff01 - 0.5f, 0f) * 0.16f)));

        return weights;
    }

    /// <summary>
    /// Fixed-size shortcut for a 4 by 4 board of sixteen empty cells.
    /// </summary>
    public static System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> getEmpty4x4Board ()
    {
        return getEmptyBoard (new UnityEngine.Vector2Int (4, 4));
    }

    /// <summary>
    /// Creates an entry for every (x, y) inside _size, each holding an empty Maybe. Lookups such as
    /// getSurroundingRolesFromGridPos index cells directly and rely on this completeness. A zero or
    /// negative size yields an empty dictionary.
    /// </summary>
    public static System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> getEmptyBoard (UnityEngine.Vector2Int _size)
    {
        System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> _board
            = new System.Collections.Generic.Dictionary<UnityEngine.Vector2Int, GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>>> ();
        for (int y = 0; y < _size.y; y++) {
            for (int x = 0; x < _size.x; x++) {
                _board[new UnityEngine.Vector2Int (x, y)] = new GaldeRex.Maybe.Maybe<Either<RoleData, LocationData>> ();
            }
        }
        return _board;
    }

    /// <summary>
    /// A ratio with all four classifications present at zero. getOnBoardRatio seeds its counts with
    /// it, so its result never lacks a key.
    /// </summary>
    public static System.Collections.Generic.Dictionary<RoleClassifications, int> getEmptyRatio ()
    {
        System.Collections.Generic.Dictionary<RoleClassifications, int> empty = new System.Collections.Generic.Dictionary<RoleClassifications, int> ();
        empty.Add (RoleClassifications.INNOCENT, 0);
        empty.Add (RoleClassifications.MEDDLER, 0);
        empty.Add (RoleClassifications.UNDERLING, 0);
        empty.Add (RoleClassifications.TRAITOR, 0);
        return empty;
    }

    #endregion

    #region Helper for Setup/Deal interface

    /// <summary>
    /// Fixed pairing of classification to suit: INNOCENT is clubs, MEDDLER diamonds, UNDERLING
    /// hearts and TRAITOR spades. toClass below is its exact inverse, so converting one way and
    /// back returns the original value. Any other value throws ArgumentException.
    /// </summary>
    public static CasinoCardInfo.Suit toSuit (this RoleClassifications _class)
    {
        switch (_class) {
        case RoleClassifications.INNOCENT: { return CasinoCardInfo.Suit.CLUBS; }
        case RoleClassifications.MEDDLER: { return CasinoCardInfo.Suit.DIAMONDS; }
        case RoleClassifications.UNDERLING: { return CasinoCardInfo.Suit.HEARTS; }
        case RoleClassifications.TRAITOR: { return CasinoCardInfo.Suit.SPADES; }
        default: { throw new System.ArgumentException (string.Format ("No suit set up for classification {0}!", _class)); }
        }
    }

    /// <summary>
    /// The inverse of toSuit; a suit with no case throws ArgumentException.
    /// </summary>
    public static RoleClassifications toClass (this CasinoCardInfo.Suit _suit)
    {
        switch (_suit) {
        case CasinoCardInfo.Suit.CLUBS: { return RoleClassifications.INNOCENT; }
        case CasinoCardInfo.Suit.DIAMONDS: { return RoleClassifications.MEDDLER; }
        case CasinoCardInfo.Suit.HEARTS: { return RoleClassifications.UNDERLING; }
        case CasinoCardInfo.Suit.SPADES: { return RoleClassifications.TRAITOR; }
        default: { throw new System.ArgumentException (string.Format ("No classification set up for suit {0}!", _suit)); }
        }
    }

    /// <summary>
    /// With no suit given, it returns undrawn cards of all four suits; otherwise it returns undrawn
    /// cards of the chosen suit only.
    /// </summary>
    public static System.Collections.Generic.List<CasinoCard> getCards (this System.Collections.Generic.List<CasinoCard> _drawn, GaldeRex.Maybe.Maybe<CasinoCardInfo.Suit> _suit)
    {
        if (!_suit.is_some) {
            return getCards (_drawn);               
        }

        return getCards (_drawn, _suit.value);
    }

    /// <summary>
    /// Cards of one suit, ranks 1 to 13, leaving out any whose info compares equal (==) to the info
    /// of a card in _drawn. This overload is not an extension method, unlike its neighbours.
    /// </summary>
    public static System.Collections.Generic.List<CasinoCard> getCards(System.Collections.Generic.List<CasinoCard> _drawn, CasinoCardInfo.Suit _suit)
    {
        return getCards(_i => _drawn.Any(_c => _c.info == _i) == false
            , _suit);
    }

    /// <summary>
    /// Undrawn cards from all four suits, listed diamonds first, then clubs, hearts and spades.
    /// With nothing drawn that is 52 cards, 13 per suit.
    /// </summary>
    public static System.Collections.Generic.List<CasinoCard> getCards (this System.Collections.Generic.List<CasinoCard> _drawn)
    {
        return getCards(_i => _drawn.Any(_c => _c.info == _i) == false
            , CasinoCardInfo.Suit.DIAMONDS, CasinoCardInfo.Suit.CLUBS, CasinoCardInfo.Suit.HEARTS, CasinoCardInfo.Suit.SPADES);
    }

    /// <summary>
    /// Builds candidate cards rank 1 to 13 for each requested suit in the order given, keeping
    /// those _valid_card accepts. Each kept card is a new CasinoCard with the flags true and false.
    /// Passing no suits returns an empty list.
    /// </summary>
    public static System.Collections.Generic.List<CasinoCard> getCards (System.Func<CasinoCardInfo, bool> _valid_card
        , params CasinoCardInfo.Suit[] _suits)
    {
        System.Collections.Generic.List<CasinoCard> cards = new System.Collections.Generic.List<CasinoCard> ();

        foreach (CasinoCardInfo.Suit s in _suits) {
            // i runs from 0 to 12, and the rank is i + 1, so ranks go from 1 to 13.
            for (int i = 0; i < 13; i++) {
                CasinoCardInfo cci = new CasinoCardInfo (i + 1, s);
                if (_valid_card (cci)) {
                    cards.Add (new CasinoCard (cci, true, false));
                }
            }
        }

        return cards;
    }

    #endregion


    /// <summary>
    /// These are public static fields, not constants, so any code can reassign them at run time.
    /// Event-call lists sort by execution_order with the highest first, so a value of one million
    /// sorts ahead of any smaller order, and minus one million behind any larger one.
    /// </summary>
    public static int FIRST_IN_ORDER = 1000000;
    public static int LAST_IN_ORDER = -1000000;

    /// <summary>
    /// Each bound is ten thousand above the one below it. Together they split 0 to 39999 into four
    /// consecutive ranges that end at 9999, 19999, 29999 and 39999.
    /// </summary>
    public static int LAST_TRAITOR = 39999;
    public static int LAST_UNDERLING = 29999;
    public static int LAST_MEDDLER = 19999;
    public static int LAST_INNOCENT = 9999;
}
