/*
 * A serializable optional value. is_some says whether value holds anything, and fmap and bind
 * apply a function only when it does, returning an empty Maybe otherwise.
 */
using System;
using UnityEngine;


namespace GaldeRex.Maybe
{
    [Serializable]
    public class Maybe<T>
    {
        [SerializeField, HideInInspector] private T _value;

        [SerializeField, HideInInspector] private bool _is_some;

        public T value
        {
            get
            {
                return _value;
            }
            private set
            {
                _value = value;
            }
        }

        public bool is_some
        {
            get
            {
                return _is_some;
            }
            private set
            {
                _is_some = value;
            }
        }

        /// <summary>
        /// is_some becomes true even for a null argument; MaybeExtensions.maybeNull maps null to an
        /// empty Maybe instead.
        /// </summary>
        public Maybe(T _val)
        {
            value = _val;
            is_some = true;
        }

        public Maybe()
        {
            is_some = false;
        }

        public Maybe<A> fmap<A>(Func<T, A> _func)
        {
            if (is_some)
            {
                // fmap wraps the function's result, while bind returns the function's own Maybe as
                // it is.
                return new Maybe<A>(_func(value));
            }

            return new Maybe<A>();
        }

        public Maybe<A> bind<A>(Func<T, Maybe<A>> _func)
        {
            if (is_some)
            {
                return _func(value);
            }

            return new Maybe<A>();
        }
    }
}
