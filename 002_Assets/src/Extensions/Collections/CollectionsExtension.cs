namespace GaldeRex.Extensions.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using Maybe;

    using GaldeRex.Extensions;
    using GaldeRex.Extensions.Numbers;
    using GaldeRex.Serializable;

    /// <summary>
    /// Chainable helpers: most mutators change the receiver in place and return it, while copy,
    /// toDictionary, where, select and split build new objects.
    /// </summary>
    public static class CollectionsExtension
    {
        #region Base List API
		/// <summary> Copies that list. </summary>
		public static List<T> copy<T>(this List<T> _list)
		{
			// Shallow copy: the new list holds the same element references as _list.
			List<T> new_list = new List<T>();
			_list.ForEach(_e => new_list.Add(_e));
			return new_list;
		}

		/// <summary> Adds an element to the list (modifies the original one) and returns it. </summary>
		public static List<T> add<T>(this List<T> _l, T _e, int _nb = 1)
		{
			// _nb of 0 or less adds nothing.
			for (int i = 0; i < _nb; i++) {
				_l.Add(_e);
			}
			return _l;
		}

		/// <summary> Adds a set of elements to the list (modifies the original one) and returns it. </summary>
		public static List<T> add<T>(this List<T> _l, params T[] _es)
        {
            // Modifies _l itself; it is not a copy.
            return _l.addRange(_es);
        }

		/// <summary> adds element if not already in the list (modifies the original one). </summary>
		public static List<T> addIfNotDuplicate<T>(this List<T> _l, T _e)
		{
			// Contains uses default equality and scans the whole list.
			if (_l.Contains(_e)) {  return _l; }//else
			return add(_l, _e);
		}

		/// <summary> Adds an element if the option contains a value </summary>
		public static List<T> addIfSome<T>(this List<T> _list, Maybe<T> _maybe)
		{
			if (_maybe.is_some)
			{
				_list.Add(_maybe.value);
			}
			return _list;
		}

		/// <summary> For an existing list (do not create a copy of the list), adds a range of elements </summary>
		public static List<T> addRange<T>(this List<T> _l, IEnumerable<T> _e)
		{
			_l.AddRange(_e);
			return _l;
		}

		/// <summary> Sorts the list according to the comparison function. </summary>
		public static List<T> sort<T>(this List<T> _list, Comparison<T> _comparison)
		{
			_list.Sort(_comparison);
			return _list;
		}

		/// <summary> Sorts the list. </summary>
		public static List<T> sort<T>(this List<T> _list)
		{
			_list.Sort();
			return _list;
		}

		/// <summary> Splits a list according to the splitter function. </summary>
		public static (List<T>, List<T>) split<T>(this IEnumerable<T> _list, Func<T, bool> _splitter)
		{
			List<T> true_list  = new List<T>();
			List<T> false_list = new List<T>();
			foreach (T el in _list)
			{
				// Each element goes to exactly one list, and both keep the source order.
				if (_splitter(el))	{ true_list.Add(el);  }
				else				{ false_list.Add(el); }
			}
			return (true_list, false_list);
		}
        
		/// <summary> Splits a list according to the splitter function. </summary>
		public static Dictionary<T2, List<T>> split<T, T2>(this IEnumerable<T> _list, Func<T, T2> _splitter)
		{
			Dictionary<T2, List<T>> split = new Dictionary<T2, List<T>>();
			foreach (T el in _list)
			{
				T2 res = _splitter(el);
				// A group exists only if some element mapped to its key, and within a group the
				// source order is kept. A null group key throws.
				split.addOrCreate(res, el);
			}
			return split;
		}

		/// <summary> Constructs a list out of a single element (similar to how a single integer makes a set of 0 to (int-1) integers). </summary>
		public static List<T> makeListFromItem<T>(this T _item)
		{
			List<T> to_return = new List<T>();
			to_return.Add(_item);
			return to_return;
		}

		/// <summary> Constructs a list out of a single element, repeated a certain number of times </summary>
		public static List<T> makeListFromItem<T>(this T _item, int _nb)
		{
			List<T> to_return = _item.makeListFromItem();
			// The loop starts at 1 because makeListFromItem already added one copy. _nb 3 gives
			// three items; _nb 0 or negative still gives one.
			for (int i = 1; i < _nb; i++) { to_return.Add(_item); } //i = 1, skip first element
			return to_return;
		}

		/// <summary> Constructs a list out of multiple elements (similar to how a single integer makes a set of 0 to (int-1) integers). </summary>
		public static List<T> makeListFromItems<T>(this T _item_1, params T[] _items)
		{
			return _item_1.makeListFromItem().addRange(_items);
		}

		/// <summary> Add every value of an enum. Doc at https://stackoverflow.com/questions/15746541/iterating-through-all-enum-types-with-linq </summary>
		public static List<T> addAll<T>(this List<T> _l) where T : Enum
		{
			foreach (var e in Enum.GetValues(typeof(T)))
			{
				// Values come in the order Enum.GetValues returns them. Existing entries are not
				// checked, so a second call repeats every value.
				_l.Add((T) e);
			}
			return _l;
		}

		/// <summary> Reverse the list (in place). </summary>
		public static List<T> reverse<T>(this List<T> _l)
		{
			_l.Reverse();
			return _l;
		}

		/// <summary> Will always return a valid list if _enum is not null. </summary>
		public static List<T> toListSafe<T>(this IEnumerable<T> _enum)
		{
			// Count() walks the sequence and ToList() walks it again, so a lazily built source is
			// evaluated twice. Null and empty both give a fresh empty list; the result is never
			// the input instance.
			if (_enum == null || _enum.Count() == 0) 
			{
				return new List<T>();
			}
			return _enum.ToList();
		}

		/// <summary> Returns the last element of the list, assuming the list has at least one element. </summary>
		public static T last<T>(this List<T> _list)
		{
			// On an empty list this reads index -1 and throws ArgumentOutOfRangeException.
			return _list[_list.Count - 1];
		}

		/// <summary> In _list, removes an element at a certain index. </summary>
		public static List<T> removeAt<T>(this List<T> _list, int _index)
		{
			_list.RemoveAt(_index);
			return _list;
		}

		/// <summary> In _list, removes the last element. </summary>
		public static List<T> removeLast<T>(this List<T> _list)
		{
			// Throws on an empty list, as last does.
			return removeAt(_list, _list.Count - 1);
		}

		/// <summary> Returns true if any list element after a certain element is true for _compare. </summary>
		public static bool anyAfterIndex<T>(this List<T> _list, int _index, Func<T, bool> _compare)
		{
			// Scanning starts after _index, so the element at _index is never tested. -1 scans the
			// whole list; an index at or past the last element gives false.
			for (int i = _index + 1; i < _list.Count; i++)
			{
				if (_compare(_list[i]))	
				{
					return true;
				}
			}
			return false;
		}

		/// <summary> Turns the Dictionary into a list of tuples </summary>
		public static List<(T, T2)> toListTupple<T, T2>(this Dictionary<T, T2> _dict)
		{
			List<(T, T2)> list = new List<(T, T2)>();
			foreach (var kv in _dict)
			{
				list.Add((kv.Key, kv.Value));
			}
			return list;
		}

		/// <summary> Turns the SerializableDictionary into a list of tuples </summary>
		public static List<(T1, T2)> toListTupple<T1, T2>(this SerializableDictionary<T1, T2> _sd)
		{
			// Pairs are appended in the dictionary's enumeration order; the explicit 1 adds one
			// copy per pair.
			return _sd.Aggregate(
				new List<(T1, T2)>(),
				(_a, _b) => _a.add((_b.Key, _b.Value), 1));
		}

		/// <summary> Turns the Dictionary into a list of tuples </summary>
		public static List<STupple<T1, T2>> toListSTupple<T1, T2>(this Dictionary<T1, T2> _sd)
		{
			return _sd.Aggregate(
				new List<STupple<T1, T2>>(),
				(_a, _b) => _a.add(new STupple<T1, T2>(_b.Key, _b.Value), 1));
		}

		/// <summary> Turns the SerializableDictionary into a list of tuples </summary>
		public static List<STupple<T1, T2>> toListSTupple<T1, T2>(this SerializableDictionary<T1, T2> _sd)
		{
			return _sd.Aggregate(
				new List<STupple<T1, T2>>(),
				(_a, _b) => _a.add(new STupple<T1, T2>(_b.Key, _b.Value), 1));
		}

		/// <summary> Removes an element from a list and returns it. </summary>
		public static List<T> remove<T>(this List<T> _list, T _element)
		{
			// List.Remove drops only the first equal element; a missing element leaves the list
			// unchanged.
			_list.Remove(_element);
			return _list;
		}

		/// <summary> Removes Nulls from a list and returns it. </summary>
		public static List<T> removeNull<T>(this List<T> _list)
		{
			// When T cannot hold null, the list is returned without being scanned.
			if (!typeof(T).isNullable())
			{
				return _list;
			}

			List<T> to_remove = new List<T>();
			// Nulls are collected first and removed in a second pass, because changing a List
			// while a foreach walks it throws InvalidOperationException.
			foreach (T el in _list) { if (el == null) { to_remove.add(el, 1); } }
			// Each remove call takes out only the first equal element, so one call per collected
			// null clears them all; e.g. [a, null, b, null] ends as [a, b].
			foreach (T el in to_remove) { _list.remove(el); }

			return _list;
		}

		/// <summary> Removes all elements from _list that are after _index included. </summary>
		public static List<T> removeAllAfterIndex<T>(this List<T> _list, int _index)
		{
			// _index is included. With 5 elements and _index 2, indices 2 to 4 go and 2 remain.
			// _index equal to Count removes nothing; a negative index or one past Count throws.
			_list.RemoveRange(_index, _list.Count - _index);
			return _list;
		}

		/// <summary> Removes every element in _to_remove from _list and returns it. </summary>
		public static List<T> removeRange<T>(this List<T> _list, params T[] _to_remove)
		{
			// Array Contains is linear, so cost grows with list length times _to_remove length;
			// the HashSet overload looks up in constant time. Every occurrence is removed, unlike
			// remove, which drops only the first.
			return _list.removeAll(_e => _to_remove.Contains(_e));
		}
		
		/// <summary> Removes every element in _to_remove from _list and returns it. </summary>
		public static List<T> removeRange<T>(this List<T> _list, HashSet<T> _to_remove)
		{
			return _list.removeAll(_e => _to_remove.Contains(_e));
		}
		
		/// <summary> Removes every element in _to_remove from _list and returns it. </summary>
		public static List<T> removeRange<T>(this List<T> _list, List<T> _to_remove)
		{
			return _list.removeAll(_e => _to_remove.Contains(_e));
		}

		public static List<T> removeAll<T>(this List<T> _list, Predicate<T> _match)
		{
			_list.RemoveAll(_match);
			return _list;
		}
		#endregion Base List API

		#region Unity List Manipulation

		/// <summary> Method to destroy all the item in a transform list. </summary>
		public static void destroyAll(this List<Transform> _list)
		{
            _list.destroyAll(_e => _e.gameObject);
		}

        /// <summary> Method to destroy all the item in a gameobject list. </summary>
		public static void destroyAll(this List<GameObject> _list)
		{
            _list.destroyAll(_e => _e);
		}

		/// <summary> Method to destroy all the item in a monobehavior list. </summary>
		public static void destroyAll<T>(this List<T> _list) where T : MonoBehaviour
		{
			_list.destroyAll(_e => _e.gameObject);
		}

        /// <summary> Method to destroy all the item in a T list. </summary>
		public static void destroyAll<T>(this List<T> _list, Func<T, GameObject> _gameobject_getter)
		{
			// GameObject.Destroy only schedules destruction, which Unity carries out later in the
			// frame. The list is cleared so no entry points at an object about to go. If the
			// getter throws for an entry, earlier items are already scheduled and the list is not
			// cleared.
			_list.ForEach(_el => GameObject.Destroy(_gameobject_getter(_el)));
			_list.Clear();
		}

		/// <summary> Method to destroy all the item in a transform list. </summary>
		public static void destroyAllSafe(this List<Transform> _list)
		{
			// Transform uses Unity's overloaded equality, so entries already destroyed are skipped
			// as well as null references.
			_list.ForEach(_el => { if (_el != null) { GameObject.Destroy(_el.gameObject); } });
			_list.Clear();
		}

        /// <summary> Method to destroy all the item in a gameobject list. </summary>
		public static void destroyAllSafe(this List<GameObject> _list)
		{
			_list.destroyAll();
		}

		/// <summary> Method to destroy all the item in a monobehavior list. </summary>
		public static void destroyAllSafe<T>(this List<T> _list) where T : MonoBehaviour
		{
			// T is constrained to MonoBehaviour, so Unity's overloaded equality applies and
			// destroyed objects are skipped like nulls.
			_list.ForEach(_el => { if (_el != null) { GameObject.Destroy(_el.gameObject); } });
			_list.Clear();
		}

        /// <summary> Method to destroy all the item in a T list, skipping null elements. </summary>
		public static void destroyAllSafe<T>(this List<T> _list, Func<T, GameObject> _gameobject_getter)
		{
			// T is unconstrained here, so this is a plain reference check. An object that was
			// destroyed but is still referenced passes it and reaches _gameobject_getter.
			_list.ForEach(_el => { if (_el != null) { GameObject.Destroy(_gameobject_getter(_el)); } });
			_list.Clear();
		}

		#endregion Unity List Manipulation

		#region List Search

		/// <summary> Returns a seach string. Returns chracters that contain _search in a case insensitive case</summary>
		public static HashSet<string> search(this List<string> _list, string _search, bool _exact_search = false, bool _lower_strings = true, bool _trim_search = true)
        {
            return _list.search(_search, _e => _e, _exact_search, _lower_strings, _trim_search);
        }
        /// <summary> Returns a seach string. Returns chracters that contain _search in a case insensitive case</summary>
		public static HashSet<T> search<T>(this List<T> _list, string _search, Func<T, string> _to_string, bool _exact_search = false, bool _lower_strings = true, bool _trim_search = true)
		{
			// Only the search text is trimmed; element strings are compared as _to_string returns
			// them. Example: "  SW " becomes "sw", which matches "Sword" and "Swift" when not
			// exact.
			string s = _trim_search ? _search.Trim() : _search;
			if (_lower_strings) { s = s.ToLower(); }
			// Results go in a HashSet, so equal elements appear once and list order is not kept.
			HashSet<T> ts = new HashSet<T>();
			foreach (T el in _list)
			{
				string str = _to_string(el);
				if (_lower_strings) { str = str.ToLower(); }
				
				// When not exact, an empty or all-blank search matches every element, because
				// every string contains "". A null _search, or a null from _to_string, throws.
				if (_exact_search && str == s)
				{
					ts.Add(el);
				}
				else if (!_exact_search && str.Contains(s))
				{
					ts.Add(el);
				}
			}
			return ts;
		}

        /// <summary> Returns a seach string. Returns chracters that contain _search in a case insensitive case</summary>
		public static Maybe<string> searchFirst(this List<string> _list, string _search, bool _exact_search = false, bool _lower_strings = true, bool _trim_search = true)
        {
            return _list.searchFirst(_search, _e => _e, _exact_search, _lower_strings, _trim_search);
        }
        /// <summary> Returns a seach string. Returns chracters that contain _search in a case insensitive case</summary>
		public static Maybe<T> searchFirst<T>(this List<T> _list, string _search, Func<T, string> _to_string, bool _exact_search = false, bool _lower_strings = true, bool _trim_search = true)
		{
			string s = _trim_search ? _search.Trim() : _search;
			if (_lower_strings) { s = s.ToLower(); }
			// Returns the first match in list order; an empty search returns the first element of
			// a non-empty list.
			foreach (T el in _list)
			{
				string str = _to_string(el);
				if (_lower_strings) { str = str.ToLower(); }
				
				if (_exact_search && str == s)
				{
					return el.maybe();
				}
				else if (!_exact_search && str.Contains(s))
				{
					return el.maybe();
				}
			}
			return new Maybe<T>();
		}

		#endregion List Search

	    #region Dictionary API
        /// <summary> Returns a copy of the Dictionary, to not create a reference and have to handle everything downstream (also is really bad practice). </summary>
		public static Dictionary<T, T2> copy<T, T2>(this Dictionary<T, T2> _dict)
		{
			Dictionary<T, T2> new_dict = new Dictionary<T, T2>();
			// Shallow copy: keys and values are shared with the source. The new dictionary uses
			// the default key comparer, whatever comparer the source had.
			foreach (var kv in _dict) { new_dict[kv.Key] = kv.Value; }
			return new_dict;
		}

		/// <summary> Returns a copy of a serailizable Dictionary. </summary>
		public static SerializableDictionary<T, T2> copy<T, T2>(this SerializableDictionary<T, T2> _dict)
		{
			SerializableDictionary<T, T2> new_dict = new SerializableDictionary<T, T2>();
			foreach (var kv in _dict) { new_dict[kv.Key] = kv.Value; }
			return new_dict;
		}

		/// <summary> Adds an element to the Dictionary (modifies the original one) and returns it. </summary>
		public static Dictionary<T, K> addTo<T, K>(this Dictionary<T, K> _dict, T _key, K _element)
		{
			// The indexer replaces an existing value where Dictionary.Add would throw.
			_dict[_key] = _element;
			return _dict;
		}

		/// <summary> Adds an element to the Dictionary (modifies the original one) and returns it. </summary>
		public static SerializableDictionary<T, K> addTo<T, K>(this SerializableDictionary<T, K> _dict, T _key, K _element)
		{
			_dict[_key] = _element;
			return _dict;
		}

		/// <summary> Turns a list of tuples into a Dictionary </summary>
		public static Dictionary<T, T2> toDictionary<T, T2>(this List<(T, T2)> _ti)
		{
			// addTo overwrites, so on a duplicate key the later tuple wins; e.g. [(a, 1), (a, 2)]
			// gives {a: 2}.
			return _ti.Aggregate(new Dictionary<T, T2>(), (_a, _b) => _a.addTo(_b.Item1, _b.Item2));
		}

		/// <summary> Turns a list of tuples into a Dictionary </summary>
		public static Dictionary<T, T2> toDictionary<T, T2>(this List<STupple<T, T2>> _ti)
		{
			return _ti.Aggregate(new Dictionary<T, T2>(), (_a, _b) => _a.addTo(_b.Item1, _b.Item2));
		}

		/// <summary> Turns a list of tuples into a Dictionary </summary>
		public static SerializableDictionary<T, T2> toSerializableDictionary<T, T2>(this List<(T, T2)> _ti)
		{
			return _ti.Aggregate(new SerializableDictionary<T, T2>(), (_a, _b) => _a.addTo(_b.Item1, _b.Item2));
		}

		/// <summary> Turns a list of tuples into a Dictionary </summary>
		public static SerializableDictionary<T, T2> toSerializableDictionary<T, T2>(this List<STupple<T, T2>> _ti)
		{
			return _ti.Aggregate(new SerializableDictionary<T, T2>(), (_a, _b) => _a.addTo(_b.Item1, _b.Item2));
		}

		/// <summary> Turns two tuple in a dictionary. </summary>
		public static Dictionary<T, T2> makeDictionary<T, T2>(this T _key, T2 _value)
		{
			return new Dictionary<T, T2>().addTo(_key, _value);
		}

		/// <summary> Turns IEnumerable of Pairs into Dictionary </summary>
		public static Dictionary<T1, T2> toDictionary<T1, T2>(this IEnumerable<KeyValuePair<T1, T2>> _pairs)
		{
			Dictionary<T1, T2> to_return = new Dictionary<T1, T2>();
			// Indexer assignment, so a repeated key keeps the last pair instead of throwing.
			_pairs.ToList().ForEach(_p => to_return[_p.Key] = _p.Value);
			return to_return;
		}
		
		/// <summary> Turns IEnumerable of Pairs into SerializableDictionary </summary>
		public static SerializableDictionary<T1, T2> toSerializableDictionary<T1, T2>(this IEnumerable<KeyValuePair<T1, T2>> _pairs)
		{
			SerializableDictionary<T1, T2> to_return = new SerializableDictionary<T1, T2>();
			_pairs.ToList().ForEach(_p => to_return[_p.Key] = _p.Value);
			return to_return;
		}

		/// <summary> As in LINQ. </summary>
		public static Dictionary<T1, T2> where<T1, T2>(this Dictionary<T1, T2> _dictionary, Func<T1, T2, bool> _predicate)
		{
			// Builds a new dictionary; _dictionary is not changed.
			return 
				_dictionary.Where(_p => _predicate(_p.Key, _p.Value)).toDictionary();
		}

		/// <summary> As in LINQ. </summary>
		public static Dictionary<T1, T3> select<T1, T2, T3>(this Dictionary<T1, T2> _dict, Func<T1, T2, T3> _conversion)
		{
			return 
				_dict.Select(_p => new KeyValuePair<T1, T3>(_p.Key, _conversion(_p.Key, _p.Value)))
			.toDictionary();
		}

		/// <summary> Count the occurrence of each element. </summary>
		public static Dictionary<T1, int> countToDictionary<T1>(this List<T1> _l)
		{
			return _l.Aggregate(
				new Dictionary<T1, int>(), 
				(_a, _b) => 
				{
					// Example: [a, b, a] gives {a: 2, b: 1}. A null element throws, since
					// Dictionary keys cannot be null.
					if (!_a.ContainsKey(_b)) { _a[_b] = 0; }
					_a[_b] += 1; 
					return _a;
				});
		}

		/// <summary> Adds the values from a dictionary into another dictionary. </summary>
		public static Dictionary<T1, T2> addRange<T1, T2>(this Dictionary<T1, T2> _first, Dictionary<T1, T2> _second)
		{
			Dictionary<T1, T2> output = _first;
			// _first itself is modified and returned, and on a shared key _second's value wins.
			// The keys are copied to a list before writing, so no write happens under a live key
			// enumerator, which matters when both arguments are the same dictionary.
			_second.Keys.ToList().ForEach(_k => output[_k] = _second[_k]);
			return output;
		}

		/// <summary> Adds the values from a dictionary into another dictionary if the maybe contains something. </summary>
		public static Dictionary<T1, T2> maybeAddRange<T1, T2>(this Dictionary<T1, T2> _first, Maybe<Dictionary<T1, T2>> _second)
		{
			// No value leaves _first unchanged; otherwise _first is modified in place.
			if (!_second.is_some)
            {
				return _first;
            }
			//else
			return _first.addRange(_second.value);
		}

		/// <summary> Method to destroy all the item in a transform list. </summary>
		public static void destroyAll<T1>(this Dictionary<T1, Transform> _dict)
		{
			_dict.destroyAll(_kvp => _kvp.Value.gameObject);
		}

		/// <summary> Method to destroy all the item in a gameobject list. </summary>
		public static void destroyAll<T1>(this Dictionary<T1, GameObject> _dict)
		{
			_dict.destroyAll(_kvp => _kvp.Value);
		}

		/// <summary> Method to destroy all the item in a monobehavior list. </summary>
		public static void destroyAll<T1, T2>(this Dictionary<T1, T2> _dict) where T2 : MonoBehaviour
		{
			_dict.destroyAll(_kvp => _kvp.Value.gameObject);
		}

		/// <summary> Method to destroy all the item in a T list. </summary>
		public static void destroyAll<T1, T2>(this Dictionary<T1, T2> _dict, Func<KeyValuePair<T1, T2>, GameObject> _game_object_getter)
		{
			foreach (var kvp in _dict)
			{
				// Destruction is deferred by Unity; clearing afterwards drops every key, including
				// those whose object was null.
				GameObject.Destroy(_game_object_getter(kvp));
			}
			_dict.Clear();
		}

		/// <summary> Method to destroy all the item in a gameobject list - not failing on the empty objects. </summary>
		public static void destroyAllSafe<T1>(this Dictionary<T1, GameObject> _dict)
		{
			_dict.destroyAllSafe(_kvp => _kvp.Value);
		}

		/// <summary> Method to destroy all the item in a T list, not failing on the empty objects. </summary>
		public static void destroyAllSafe<T1, T2>(this Dictionary<T1, T2> _dict, Func<KeyValuePair<T1, T2>, GameObject> _game_object_getter)
		{
			foreach (var kvp in _dict)
			{
				// The getter runs twice per entry. Its result is a GameObject, so destroyed
				// objects compare equal to null and are skipped.
				if (_game_object_getter(kvp) != null)
				{
					GameObject.Destroy(_game_object_getter(kvp));
				}
			}
			_dict.Clear();
		}

		/// <summary> Tries to get _key from dictionary. </summary>
		public static Maybe<T2> tryGet<T, T2>(this Dictionary<T, T2> _dict, T _key)
		{
			if (!_dict.ContainsKey(_key))
			{
				return new Maybe<T2>();
			}
			//else
			return _dict[_key].maybe();
		}

		/// <summary> Tries to get _key from serialized dictionary. </summary>
		public static Maybe<T2> tryGet<T, T2>(this SerializableDictionary<T, T2> _dict, T _key)
		{
			if (!_dict.ContainsKey(_key))
			{
				return new Maybe<T2>();
			}
			//else
			return _dict[_key].maybe();
		}
		
		/// <summary> Method to "smartly" handle dictionaries and check their keys. </summary>
		public static T2 getOrCreate<T, T2>(this Dictionary<T, T2> _dict, T _key, T2 _default)
		{
			// _default is evaluated by the caller on every call, even when the key exists, and
			// that same instance is stored. The Func overload builds a value only when the key is
			// missing.
			return _dict.getOrCreate(_key, () => _default);
		}

		/// <summary> Method to "smartly" handle dictionaries and default-build values with no worry of missing keys/typeErrors. </summary>
		public static T2 getOrCreate<T, T2>(this Dictionary<T, T2> _dict, T _key, Func<T2> _construtor)
		{
			// The constructor runs only for a missing key. An existing entry is returned as is,
			// even one holding null or a default value.
			if (!_dict.ContainsKey(_key)) {	_dict[_key] = _construtor(); }
			return _dict[_key];
		}

		/// <summary> Method to "smartly" handle dictionaries and check their keys. </summary>
		public static T2 getOrCreate<T, T2>(this SerializableDictionary<T, T2> _dict, T _key, T2 _default)
		{
			return _dict.getOrCreate(_key, () => _default);
		}

		/// <summary> Method to "smartly" handle dictionaries and default-build values with no worry of missing keys/typeErrors. </summary>
		public static T2 getOrCreate<T, T2>(this SerializableDictionary<T, T2> _dict, T _key, Func<T2> _construtor)
		{
			if (!_dict.ContainsKey(_key)) {	_dict[_key] = _construtor(); }
			return _dict[_key];
		}
		
		/// <summary> Method to "smartly" handle dictionaries and default-return values by using a comparaiton function. </summary>
		public static T2 getOrDefault<T, T2>(this Dictionary<T, T2> _dict, Func<KeyValuePair<T, T2>, bool> _predicate, T2 _default)
		{
			return _dict.getOrDefault(_predicate, () => _default);
		}
		/// <summary> Method to "smartly" handle dictionaries and default-return values by using a comparaiton function. </summary>
		public static T2 getOrDefault<T, T2>(this Dictionary<T, T2> _dict, Func<KeyValuePair<T, T2>, bool> _predicate, Func<T2> _construtor)
		{
			// The first pair satisfying _predicate in enumeration order wins; nothing is inserted
			// on a miss.
			foreach (var kvp in _dict)
			{
				if (_predicate(kvp))
				{
					return kvp.Value;
				}
			}
			return _construtor();
		}
		/// <summary> Method to "smartly" handle dictionaries and default-return values by using a comparaiton function. </summary>
		public static T2 getOrDefault<T, T2>(this SerializableDictionary<T, T2> _dict, Func<KeyValuePair<T, T2>, bool> _predicate, T2 _default)
		{
			return _dict.getOrDefault(_predicate, () => _default);
		}
		/// <summary> Method to "smartly" handle dictionaries and default-return values by using a comparaiton function. </summary>
		public static T2 getOrDefault<T, T2>(this SerializableDictionary<T, T2> _dict, Func<KeyValuePair<T, T2>, bool> _predicate, Func<T2> _construtor)
		{
			foreach (var kvp in _dict)
			{
				if (_predicate(kvp))
				{
					return kvp.Value;
				}
			}
			return _construtor();
		}
		/// <summary> Method to "smartly" handle dictionaries and default-return values. </summary>
		public static T2 getOrDefault<T, T2>(this Dictionary<T, T2> _dict, T _key, T2 _default)
		{
			// Unlike getOrCreate, a missing key is not added.
			if (!_dict.ContainsKey(_key))	{	return _default; }
			return _dict[_key];
		}
		/// <summary> Method to "smartly" handle dictionaries and default-return values. </summary>
		public static T2 getOrDefault<T, T2>(this SerializableDictionary<T, T2> _dict, T _key, T2 _default)
		{
			if (!_dict.ContainsKey(_key))	{	return _default; }
			return _dict[_key];
		}

		#region Add and Increase Elements
		/// <summary> For a dictionary linking an int to a dictionary, add or create an element to a dictionary list the is of type List linked. </summary>
		public static void addOrCreate<T, T2>(this Dictionary<T, List<T2>> _dict, T _key, T2 _value)
		{
			// A key's list is created only when a value is added, so this never leaves an empty
			// list behind.
			if (!_dict.ContainsKey(_key))
			{
				_dict[_key] = new List<T2>();
			}
			_dict[_key].Add(_value);
		}
		
		/// <summary> For a dictionary linking an int to a dictionary, add or create an element to a dictionary list the is of type List linked. </summary>
		public static void addOrCreate<T, T2>(this SortedDictionary<T, List<T2>> _dict, T _key, T2 _value)
		{
			if (!_dict.ContainsKey(_key))
			{
				_dict[_key] = new List<T2>();
			}
			_dict[_key].Add(_value);
		}

		/// <summary> If the dictionary is used for counting/frequencies, ensures that the dictionary contains what we are sampling, during incrementation. </summary>
		public static Dictionary<T1, int> increaseOrCreate<T1>(this Dictionary<T1, int> _dict, T1 _key, int _to_add)
		{
			// A missing key starts at _to_add rather than 0 + _to_add, which comes to the same
			// value.
			if (_dict.ContainsKey(_key))
			{
				_dict[_key] += _to_add;
			}
			else
			{
				_dict[_key] = _to_add;
			}
			return _dict;
		}
		
		/// <summary> If the dictionary is used for counting/frequencies, ensures that the dictionary contains what we are sampling, during incrementation. </summary>
		public static Dictionary<T1, int> increaseOrCreateRange<T1>(this Dictionary<T1, int> _first, Dictionary<T1, int> _second)
		{
			Dictionary<T1, int> output = _first;
			// Example: {a: 1} with {a: 2, b: 3} leaves {a: 3, b: 3} in _first. Int sums wrap on
			// overflow in the default unchecked context.
			_second.Keys.ToList().ForEach(_k => 
				{ 
					if (output.ContainsKey(_k))
					{
						output[_k] += _second[_k];
					}
					else
					{
						output[_k]  = _second[_k];
					}
				});
			return output;
		}

		/// <summary> If the dictionary is used for counting/ratio, ensures that the dictionary contains what we are sampling, during incrementation. </summary>
		public static Dictionary<T1, float> increaseOrCreate<T1>(this Dictionary<T1, float> _dict, T1 _key, float _to_add)
		{
			if (_dict.ContainsKey(_key))
			{
				_dict[_key] += _to_add;
			}
			else
			{
				_dict[_key] = _to_add;
			}
			return _dict;
		}

		/// <summary> If the dictionary is used for counting/frequencies, ensures that the dictionary contains what we are sampling, during incrementation. </summary>
		public static Dictionary<T1, float> increaseOrCreateRange<T1>(this Dictionary<T1, float> _first, Dictionary<T1, float> _second)
		{
			Dictionary<T1, float> output = _first;
			_second.Keys.ToList().ForEach(_k => 
				{ 
					if (output.ContainsKey(_k))
					{
						output[_k] += _second[_k];
					}
					else
					{
						output[_k]  = _second[_k];
					}
				});
			return output;
        }
		#endregion Add and Increase Elements

		#region Get Min or Max
		/// <summary> Returns the minimum element over the dictionary values. </summary> 
		public static Maybe<(T, int)> getMin<T>(this Dictionary<T, int> _dict)
		{
			return _dict.getMost((_v, _h) => _v < _h);
		}
		
		/// <summary> Returns the minimum element (key) over the dictionary values. </summary> 
		public static Maybe<T> getMinKey<T>(this Dictionary<T, int> _dict)
		{
			return _dict.getMostKey((_v, _h) => _v < _h);
		}

		/// <summary> Returns the minimum element (value) of the dictionary. </summary> 
		public static int getMinValue<T>(this Dictionary<T, int> _dict)
		{
			return _dict.getMostValue((_v, _h) => _v < _h);
		}

		/// <summary> Returns the maximum element over the dictionary values. </summary> 
		public static Maybe<(T, int)> getMax<T>(this Dictionary<T, int> _dict)
		{
			return _dict.getMost((_v, _h) => _v > _h);
		}
		
		/// <summary> Returns the maximum element (key) over the dictionary values. </summary> 
		public static Maybe<T> getMaxKey<T>(this Dictionary<T, int> _dict)
		{
			return _dict.getMostKey((_v, _h) => _v > _h);
		}

		/// <summary> Returns the maximum element (value) of the dictionary. </summary> 
		public static int getMaxValue<T>(this Dictionary<T, int> _dict)
		{
			return _dict.getMostValue((_v, _h) => _v > _h);
		}

		/// <summary> Returns the minimum element over the dictionary values. </summary> 
		public static Maybe<(T, float)> getMin<T>(this Dictionary<T, float> _dict)
		{
			return _dict.getMost((_v, _h) => _v < _h);
		}
		
		/// <summary> Returns the minimum element (key) over the dictionary values. </summary> 
		public static Maybe<T> getMinKey<T>(this Dictionary<T, float> _dict)
		{
			return _dict.getMostKey((_v, _h) => _v < _h);
		}

		/// <summary> Returns the minimum element (value) of the dictionary. </summary> 
		public static float getMinValue<T>(this Dictionary<T, float> _dict)
		{
			return _dict.getMostValue((_v, _h) => _v < _h);
		}

		/// <summary> Returns the maximum element over the dictionary values. </summary> 
		public static Maybe<(T, float)> getMax<T>(this Dictionary<T, float> _dict)
		{
			return _dict.getMost((_v, _h) => _v > _h);
		}
		
		/// <summary> Returns the maximum element (key) over the dictionary values. </summary> 
		public static Maybe<T> getMaxKey<T>(this Dictionary<T, float> _dict)
		{
			return _dict.getMostKey((_v, _h) => _v > _h);
		}

		/// <summary> Returns the maximum element (value) of the dictionary. </summary> 
		public static float getMaxValue<T>(this Dictionary<T, float> _dict)
		{
			return _dict.getMostValue((_v, _h) => _v > _h);
		}

		/// <summary> Returns the most element (key) over the dictionary values, according to _is_most. </summary> 
		public static Maybe<T> getMostKey<T>(this Dictionary<T, int> _dict, Func<int, int, bool> _is_most)
		{
            return _dict.getMost(_is_most)
                .returnModifiedValueIfSome(_a => _a.Item1);
		}

		/// <summary> Returns the most element (value) of the dictionary, according to _is_most. </summary> 
		public static int getMostValue<T>(this Dictionary<T, int> _dict, Func<int, int, bool> _is_most)
		{
            // An empty dictionary gives 0, which cannot be told apart from a stored 0.
            return _dict.getMost(_is_most)
                .returnModifiedValueIfSome(_a => _a.Item2)
                .returnValueOrDefault(0);
		}
		
		/// <summary> Returns the most element (key) over the dictionary values, according to _is_most. </summary> 
		public static Maybe<T> getMostKey<T>(this Dictionary<T, float> _dict, Func<float, float, bool> _is_most)
		{
			return _dict.getMost(_is_most)
                .returnModifiedValueIfSome(_a => _a.Item1);
		}

		/// <summary> Returns the most element (value) of the dictionary, according to _is_most. </summary> 
		public static float getMostValue<T>(this Dictionary<T, float> _dict, Func<float, float, bool> _is_most)
		{
			return _dict.getMost(_is_most)
                .returnModifiedValueIfSome(_a => _a.Item2)
                .returnValueOrDefault(0);
		}

		/// <summary> Returns the most element over the dictionary values, according to _is_most. </summary> 
		public static Maybe<(T, T2)> getMost<T, T2>(this Dictionary<T, T2> _dict, Func<T2, T2, bool> _is_most)
		{
			Maybe<(T, T2)> min = new Maybe<(T, T2)>();
			foreach (var elem in _dict)
			{
				// The comparison is strict, so on a tie the earlier entry in enumeration order is
				// kept. The first entry is taken unconditionally, and with float values a NaN
				// there is never replaced, because every comparison against NaN is false.
				if (!min.is_some || _is_most(elem.Value, min.value.Item2))
				{
					min = new Maybe<(T, T2)>((elem.Key, elem.Value));
				}//else do nothing, we are not continuing with the hypothesis that we already have the minimum
			}
			// An empty dictionary yields no value.
			return min;
		}
        #endregion Get Min or Max

		#region Comparisons

		/// <summary> Returns no value if the dictionary doesn't contain the element or the value doesn't pass the check. </summary>
		public static bool checkElementInDictionary<T>(this Dictionary<T, int> _dict, T _key, int _to_compare, NumberComparaison _direction, bool _key_not_present_value = false)
		{
			// A missing key returns _key_not_present_value, false unless given, before any
			// comparison.
			if (!_dict.ContainsKey(_key))
			{
				return _key_not_present_value;
			}
			return IntegerExtension.compareInt(_dict[_key], _direction, _to_compare);
		}

		/// <summary> Returns no value if the dictionary doesn't contain the element or the value doesn't pass the check. </summary>
		public static bool checkElementInDictionary<T>(this SerializableDictionary<T, int> _dict, T _key, int _to_compare, NumberComparaison _direction, bool _key_not_present_value = false)
		{
			if (!_dict.ContainsKey(_key))
			{
				return _key_not_present_value;
			}
			#region Different Cases
			// Reads as "stored value <direction> _to_compare"; e.g. stored 3, BELOW, 5 gives true.
			// A NumberComparaison value with no case here throws ArgumentException.
			switch (_direction)
			{
				case NumberComparaison.BELOW:
					return (_dict[_key] < _to_compare);
				case NumberComparaison.ABOVE:
					return (_dict[_key] > _to_compare);
				case NumberComparaison.EXACT:
					return (_dict[_key] == _to_compare);
				case NumberComparaison.EXACT_AND_BELOW:
					return (_dict[_key] <= _to_compare);
				case NumberComparaison.EXACT_AND_ABOVE:
					return (_dict[_key] >= _to_compare);
				default:
					throw new ArgumentException($"Number comparaison '{_direction}' case not set up! In GenericHelper.checkElementInDictionary()");
			}
			#endregion Different Cases
		}

		public static bool containsAny<T, T2>(this Dictionary<T, T2> _dict, List<T> _keys)
		{
			return _dict.containsAny(_keys.ToArray());
		}

		public static bool containsAny<T, T2>(this Dictionary<T, T2> _dict, params T[] _keys)
		{
			// An empty key set gives false, and the loop stops at the first present key. A null
			// key throws in ContainsKey.
			foreach (T key in _keys)
			{
				if (_dict.ContainsKey(key))
				{
					return true;
				}
			}
			return false;
		}

		public static bool containsAny<T, T2>(this SerializableDictionary<T, T2> _dict, List<T> _keys)
		{
			return _dict.containsAny(_keys.ToArray());
		}

		public static bool containsAny<T, T2>(this SerializableDictionary<T, T2> _dict, params T[] _keys)
		{
			foreach (T key in _keys)
			{
				if (_dict.ContainsKey(key))
				{
					return true;
				}
			}
			return false;
		}

		#endregion Comparisons
		
		#region Dictionary Search

		/// <summary> For a dictionary in which the first element is a string, linked to something else (x). Returns the keys containing a _search string. </summary>
		public static HashSet<T> searchKey<T, T2>(this Dictionary<T, T2> _dict, string _search, Func<KeyValuePair<T, T2>, string> _to_string, bool _exact_search = false, bool _lower_strings = true, bool _trim_search = true)
		{
			string s = _trim_search ? _search.Trim() : _search;
			if (_lower_strings) { s = s.ToLower(); }
			HashSet<T> ts = new HashSet<T>();
			foreach (KeyValuePair<T, T2> el in _dict)
			{
				string str = _to_string(el);
				if (_lower_strings) { str = str.ToLower(); }
				
				if (_exact_search && str == s)
				{
					ts.Add(el.Key);
				}
				else if (!_exact_search && str.Contains(s))
				{
					ts.Add(el.Key);
				}
			}
			return ts;
		}

		/// <summary> For a dictionary in which the first element is a string, linked to something else (x). Returns the x in which the key contains the _search string. </summary>
		public static HashSet<T2> search<T, T2>(this Dictionary<T, T2> _dict, string _search, Func<KeyValuePair<T, T2>, string> _to_string, bool _exact_search = false, bool _lower_strings = true, bool _trim_search = true)
		{
			string s = _trim_search ? _search.Trim() : _search;
			if (_lower_strings) { s = s.ToLower(); }
			// _to_string sees the whole pair, so the match can be on the key, the value or both.
			// Equal values under different keys collapse into one entry.
			HashSet<T2> ts = new HashSet<T2>();
			foreach (KeyValuePair<T, T2> el in _dict)
			{
				string str = _to_string(el);
				if (_lower_strings) { str = str.ToLower(); }

				if (_exact_search && str == s)
				{
					ts.Add(el.Value);
				}
				else if (!_exact_search && str.Contains(s))
				{
					ts.Add(el.Value);
				}
			}
			return ts;
		}
		#endregion Dictionary Search
		
		#region Dictionary Summation
		/// <summary> Sum the total of each key's values. </summary>
		public static int sumValues<T>(this Dictionary<T, int> _dict)
		{
			return _dict.sumValues(0, (_a, _b) => _a + _b);
		}
		
		/// <summary> Sum the total of each key's values. </summary>
		public static float sumValues<T>(this Dictionary<T, float> _dict)
		{
			return _dict.sumValues(0f, (_a, _b) => _a + _b);
		}

		/// <summary> Sum the total of each key's values. </summary>
		public static double sumValues<T>(this Dictionary<T, double> _dict)
		{
			return _dict.sumValues(0d, (_a, _b) => _a + _b);
		}

		/// <summary> Sum the total of each key's values. </summary>
		public static T2 sumValues<T, T2>(this Dictionary<T, T2> _dict, T2 _zero_value, Func<T2, T2, T2> _add)
		{
			T2 sum = _zero_value;
			// An empty dictionary returns _zero_value. Float and double sums follow enumeration
			// order, so the last digits can differ with insertion order.
			foreach (T2 value in _dict.Values)
			{
				sum = _add(sum, value);
			}
			return sum;
		}
		
		/// <summary> Sum the total of each key. </summary>
		public static int sumKeys<T>(this Dictionary<int, T> _dict)
		{
			return _dict.sumKeys(0, (_a, _b) => _a + _b);
		}
		
		/// <summary> Sum the total of each key. </summary>
		public static float sumKeys<T>(this Dictionary<float, T> _dict)
		{
			return _dict.sumKeys(0f, (_a, _b) => _a + _b);
		}

		/// <summary> Sum the total of each key. </summary>
		public static double sumKeys<T>(this Dictionary<double, T> _dict)
		{
			return _dict.sumKeys(0d, (_a, _b) => _a + _b);
		}

		/// <summary> Sum the total of each key. </summary>
		public static T sumKeys<T, T2>(this Dictionary<T, T2> _dict, T _zero_value, Func<T, T, T> _add)
		{
			T sum = _zero_value;
			foreach (T key in _dict.Keys)
			{
				sum = _add(sum, key);
			}
			return sum;
		}
		#endregion Dictionary Summation
        #endregion Dictionary API

		#region Array API
		/// <summary> If the dimension size is not undefined (&lt; 0) will return if the index is in it. </summary>
		public static bool ContainsIndex(this Array array, int index, int dimension)
		{
			// True only for 0 <= index < length of that dimension. A dimension outside the array's
			// rank makes GetLength throw.
			if (index < 0)
			{
				return false;
			}
			else
			{
				return index < array.GetLength(dimension);
			}
		}

		public static void forEach<T>(this T[] _array, Action<T> _action)
		{
			foreach (T t in _array)
			{
				_action(t);
			}
		}
		#endregion Array API

        #region HashSet Extensions

		/// <summary> Applies _action to every element of the hashset. </summary>
		public static void forEach<T>(this HashSet<T> _hashset, Action<T> _action)
		{
			foreach (T t in _hashset)
			{
				_action(t);
			}
		}

		/// <summary> Returns a copy of the _set. </summary>
		public static HashSet<T> copy<T>(this HashSet<T> _set)
        {
            return _set.toHashSet();
        }

		/// <summary> Transforms a list in a hashset. Note, the list cannot have repetitive elements because a hashset inheritly cannot have repetitive elements. </summary>
        public static HashSet<T> toHashSet<T>(this IEnumerable<T> _l)
        {
            // Duplicates collapse, so the set can be smaller than the source. The new set uses the
            // default comparer, also when copying a set built with another one.
            return new HashSet<T>().addRange(_l);
        }

        /// <summary> Adds an element to the hashset. </summary>
        public static HashSet<T> add<T>(this HashSet<T> _set, T _value)
		{
			_set.Add(_value);
			return _set;
		}

        /// <summary> Adds a range of elements to the hashset. </summary>
        public static HashSet<T> addRange<T>(this HashSet<T> _set, IEnumerable<T> _range)
		{
			foreach (T _value in _range)
            {
				_set.Add(_value);
            }
			return _set;
		}

		/// <summary> Triggers if something exists in the hashset. </summary>
		public static bool exists<T>(this HashSet<T> _hashSet, Func<T, bool> _comparison)
        {
			// Stops at the first element satisfying _comparison; an empty set gives false.
			foreach (T t in _hashSet)
            {
				if (_comparison(t))
                {
					return true;
                }
            }
			return false;
        }
        #endregion HashSet Extensions

		#region Queue Extensions

		/// <summary> Enqueues an item into the queue and return the queue. </summary>
		public static Queue<T> enqueue<T>(this Queue<T> _queue, T _element)
		{
			_queue.Enqueue(_element);
			return _queue;
		}

		/// <summary> Turns an IEnumerable into a queue. </summary>
		public static Queue<T> toQueue<T>(this IEnumerable<T> _enumerable)
		{
			Queue<T> queue = new Queue<T>();
			// Enumeration order is kept: the first element is the first dequeued.
			foreach (T element in _enumerable)
			{
				queue.enqueue(element);
			}
			return queue;
		}

		#endregion Queue Extensions
	}
}
