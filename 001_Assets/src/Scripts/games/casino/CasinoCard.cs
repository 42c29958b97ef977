/*
 * Wraps a card's identity with two display flags, face_up and smudged, and defines equality,
 * hashing and a four-field '#' text format over all of them. CasinoCardInfo.parse reads the first
 * two fields of that format.
 */
using GaldeRex.Extensions.String;
using UnityEngine;

[System.Serializable]
public class CasinoCard
{
    public CasinoCardInfo info;

    public bool face_up;
    public bool smudged;

    public int value { get { return info.value; } }
    public CasinoCardInfo.Suit suit { get { return info.suit; } }

    #region CONSTRUCTORS
    public CasinoCard(CasinoCardInfo _info, bool _face_up = true, bool _smudged = false)
    {
        info = _info;

        smudged = _smudged;
        face_up = _face_up;
    }
    #endregion CONSTRUCTORS

    public bool is_face_card
    {
        get { return info.is_face_card; }
    }

    #region COMPARERS
    /// <summary>
    /// Uses object.Equals for the null tests so the overloaded operator is not re-entered; two
    /// nulls are equal, and non-null cards must match value, suit, smudged and face_up.
    /// </summary>
    public static bool operator ==(CasinoCard _a, CasinoCard _b)
    {
        if (object.Equals(_a, null))
        {
            return object.Equals(_b, null);
        }

        if (object.Equals(_b, null))
        {
            return false;
        }

        return _a.value == _b.value && _a.suit == _b.suit && _a.smudged == _b.smudged && _a.face_up == _b.face_up;
    }

    public static bool operator !=(CasinoCard _a, CasinoCard _b)
    {
        if (object.Equals(_a, null))
        {
            return !object.Equals(_b, null);
        }

        if (object.Equals(_b, null))
        {
            return true;
        }

        return _a.value != _b.value || _a.suit != _b.suit || _a.smudged != _b.smudged || _a.face_up != _b.face_up;
    }

    /// <summary>
    /// These helpers dereference both arguments, so neither may be null.
    /// </summary>
    public static bool sameValue(CasinoCard _a, CasinoCard _b)
    {
        return _a.value == _b.value;
    }

    public static bool sameSuit(CasinoCard _a, CasinoCard _b)
    {
        return _a.suit == _b.suit;
    }

    public static int sumValues(CasinoCard _a, CasinoCard _b)
    {
        return _a.value + _b.value;
    }
    #endregion COMPARERS

    public override bool Equals(object obj)
    {
        if(!object.Equals(obj, null))
        {
            CasinoCard _other = obj as CasinoCard;

            if(_other != null)
            {
                return _other.value == value && _other.suit == suit && _other.smudged == smudged && _other.face_up == face_up;
            }
        }

        return false;
    }

    /// <summary>
    /// Needs at least four '#' fields; e.g. "7#1#t#f" gives the 7 of DIAMONDS, face up and
    /// unsmudged, and any flag other than "t" reads as false.
    /// </summary>
    public static CasinoCard parse(string _data)
    {
        string[] _datas = _data.Split('#');

        return new CasinoCard(CasinoCardInfo.parse(_data), _datas[2] == "t", _datas[3] == "t");
    }

    public static string toData(CasinoCard _card)
    {
        return $"{_card.value}#{(int)_card.suit}#{(_card.face_up ? "t" : "f")}#{(_card.smudged ? "t" : "f")}";
    }


    /// <summary>
    /// Equal cards share info and both flags, so their hashes match; e.g. the 12 of CLUBS, smudged
    /// and face up, gives 20012 + 1000 + 100 = 21112.
    /// </summary>
    public override int GetHashCode()
    {
        return info.GetHashCode() + (smudged ? 1000 : 0) + (face_up ? 100 : 0);
    }
}
