/*
 * Wraps generation values in markers with a locked flag. ChainMarker also links to the role marker
 * it came from and lists the role markers added through it. Counts can then be taken up the from
 * chain, and everything added below a marker can be gathered. BoardMarker adds a grid position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Maybe;
using GaldeRex.Extensions.Collections;

namespace CaseCreation 
{
    public class Marker<T>
    {
        public T data;
        public bool locked;

        public Marker(T _data, bool _locked = false)
        {
            data = _data;
            locked = _locked;
        }
    }

    public partial class ChainMarker<T> where T : Enum
    {
        public T data;
        public bool locked;
        public Maybe<ChainMarker<Roles>> from = new Maybe<ChainMarker<Roles>>();
        public List<ChainMarker<Roles>> added = new List<ChainMarker<Roles>>();

        public ChainMarker(T _data, bool _locked = false)
        {
            data = _data;
            locked = _locked;
        }
        public ChainMarker(T _data, Maybe<ChainMarker<Roles>> _from, bool _locked = false)
        {
            data = _data;
            locked = _locked;
            from = _from;
        }

        /// <summary>
        /// The locked flag is left false, so the marker starts unlocked; the given marker is
        /// wrapped as the from link.
        /// </summary>
        public ChainMarker(T _data, ChainMarker<Roles> _from)
        {
            data = _data;
            from = _from.maybe();
        }

        /// <summary>
        /// This only records the child; it does not set the child's from link.
        /// </summary>
        public void addToChain(ChainMarker<Roles> _chain)
        {
            added.Add(_chain);
        }

        public int fromClassCount(RoleClassifications _class, int _current = 0)
        {
            // Adds this marker via addIfOfClass, then passes the running total up the from chain;
            // the marker with no from returns the total.
            if (!from.is_some) { return addIfOfClass(_class, _current); }
            else { return from.value.fromClassCount(_class, addIfOfClass(_class, _current)); }
        }

        public int fromCount(Func<Roles, bool> _condition, int _current = 0)
        {
            if (!from.is_some) { return addIfSatisfy(_condition, _current); }
            else { return from.value.fromCount(_condition, addIfSatisfy(_condition, _current)); }
        }

        public List<ChainMarker<Roles>> getAllAdded(List<ChainMarker<Roles>> _start)
        {
            // Appends this marker's added list to _start, then folds in each child's own
            // descendants, giving every marker added below this one.
            return added.Aggregate(_start.addRange(added), (_a, _cm) => _cm.getAllAdded(_a));
        }
    }

    public class BoardMarker<T>
    {
        public T data;
        public UnityEngine.Vector2Int position;
        public bool locked;

        public BoardMarker(T _data, UnityEngine.Vector2Int _pos, bool _locked)
        {
            data = _data;
            position = _pos;
            locked = _locked;
        }
    }
}
