/*
 * A serializable value holding either a T1 or a T2, with _is_a recording which constructor ran;
 * the unused field keeps its default. Through maybe_a and maybe_b, exactly one of the two carries
 * a value.
 */
using UnityEngine;
using System;
using GaldeRex.Maybe;

[Serializable]
public class Either<T1, T2>
{
    [SerializeField] [HideInInspector] private T1 a_val;
    [SerializeField] [HideInInspector] private T2 b_val;
    [SerializeField] [HideInInspector] private bool _is_a;

    public Maybe<T1> maybe_a { get { if (!_is_a) { return new(); } return new(a_val); } }
    public Maybe<T2> maybe_b { get { if (!_is_a) { return new(b_val); } return new(); } }

    public bool is_a { get { return _is_a; } }
    public bool is_b { get { return !is_a; } }

    public Either(T1 _a_val)
    {
        a_val = _a_val;
        _is_a = true;
    }

    public Either(T2 _b_val)
    {
        b_val = _b_val;
        _is_a = false;
    }
}


public static class EitherExtensions
{
    /// <summary>
    /// T2 can't be inferred from the argument, so callers must give both type arguments.
    /// </summary>
    public static Either<T1, T2> toEitherA<T1, T2>(this T1 _val)
    {
        return new Either<T1, T2>(_val);
    }

    public static Either<T1, T2> toEitherB<T1, T2>(this T2 _val)
    {
        return new Either<T1, T2>(_val);
    }
}
