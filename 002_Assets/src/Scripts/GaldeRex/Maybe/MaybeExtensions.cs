/*
 * Extension helpers around Maybe: wrapping any value, appending to an optional list, reading a
 * value with a fallback, running an action only when a value is present, and converting contained
 * values. The helpers that take a Maybe test is_some first. When there is nothing, they return an
 * empty Maybe or the default, or call the fail action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Collections;

namespace GaldeRex.Maybe
{
    public static class MaybeExtensions
    {

        /// <summary>
        ///  return a maybe value from any type
        /// </summary>
        public static Maybe<T> maybe<T>(this T _obj)
        {
            // Always produces a filled Maybe, even when _obj is null.
            return new Maybe<T>(_obj);
        }

        public static Maybe<List<T>> add<T>(this Maybe<List<T>> list, T type)
        {
            // return known
            if (!list.is_some)
            {
                // Reassigning list changes only the local parameter, so on this empty path callers
                // must use the returned Maybe. On the filled path the existing list is changed in
                // place.
                list = (type.makeListFromItem()).maybe();
                return list;
            }

            list.value.Add(type);
            return list;
        }

        //basically two or three extensions
        public static Maybe<List<T>> add<T>(this Maybe<List<T>> list, List<T> types)
        {
            // return known
            if (!list.is_some)
            {
                // An empty input becomes a new list before AddRange, so the returned Maybe always
                // holds the added items.
                list = new Maybe<List<T>>(new List<T>());
            }

            list.value.AddRange(types);
            return list;
        }

        public static Maybe<List<T>> add<T>(this Maybe<List<T>> list, HashSet<T> types)
        {
            // return known
            if (!list.is_some)
            {
                list = new Maybe<List<T>>(new List<T>());
            }

            list.value.AddRange(types);
            return list;
        }

        public static T returnValueOrDefault<T>(this Maybe<T> _maybe, T _default)
        {
            if (!_maybe.is_some)
            {
                return _default;
            }

            return _maybe.value;
        }

        public static void doActionIfSome<T>(this Maybe<T> _maybe_val, Action<T> _action)
        {
            // The no-op fail action makes this one-action overload do nothing on an empty Maybe.
            doActionIfSome(_maybe_val, _action, () => { });
        }

        public static void doActionIfSome<T>(this Maybe<T> _maybe_val, Action<T> _action, Action _fail)
        {
            if (!_maybe_val.is_some)
            {
                _fail();
                return;
            }

            _action(_maybe_val.value);
        }

        public static Maybe<T2> returnModifiedValueIfSome<T, T2>(this Maybe<T> _maybe, Func<T, T2> _conversion)
        {
            if (_maybe.is_some)
            {
                return _conversion(_maybe.value).maybe();
            }

            return new Maybe<T2>();
        }

        public static Maybe<T2> returnModifiedValueIfSome<T, T2>(this Maybe<T> _maybe, Func<T, Maybe<T2>> _conversion)
        {
            if (_maybe.is_some)
            {
                return _conversion(_maybe.value);
            }

            return new Maybe<T2>();
        }

        public static Maybe<T> maybeNull<T>(this T _value)
        {
            // For non-nullable value types the null test is never true, so they always come back
            // filled.
            return _value == null ? new Maybe<T>() : _value.maybe();
        }
    }
}
