/*
 * Holds a playing card's value and suit as a value type and turns them into rich-text strings:
 * suit sprite tags, optionally tinted with a per-suit hex colour, and value text or face-card
 * sprites. It also supplies random construction, equality, hashing and a two-field '#' text format
 * that CasinoCard extends. Values 1 to 10 print as numbers, and 11, 12 and 13 are the jack, queen
 * and king.
 */
using GaldeRex.Extensions.String;
using UnityEngine;

[System.Serializable]
public struct CasinoCardInfo
{
    /// <summary>
    /// Declaration order fixes the integers used in the text format: HEARTS 0, DIAMONDS 1, CLUBS 2,
    /// SPADES 3.
    /// </summary>
    public enum Suit { HEARTS, DIAMONDS, CLUBS, SPADES }

    public int value;
    public Suit suit;

    #region HELPERS

    public static string jack_sprite_link_name { get { return "c_jack"; } }
    public static string queen_sprite_link_name { get { return "c_queen"; } }
    public static string king_sprite_link_name { get { return "c_king"; } }

    public static string getTextSpriteForSuit(Suit _suit)
    {
        switch (_suit)
        {
            case Suit.HEARTS: return "<sprite name=\"s_heart\">";
            case Suit.DIAMONDS: return "<sprite name=\"s_diamond\">";
            case Suit.CLUBS: return "<sprite name=\"s_club\">";
            case Suit.SPADES: return "<sprite name=\"s_spade\">";
        }

        // Reached only for a Suit outside the four named members, such as one cast from an
        // out-of-range integer by parse.
        throw new System.ArgumentException("Suit was not hearts, diamonds, clubs or spades!!??? (CasinoCardInfo.getTextSpriteForSuit)");
    }

    public static string getTextSpriteForSuitColoured(Suit _suit)
    {
        return getTextSpriteForSuit(_suit, getHexColourOfSuit(_suit));
    }

    /// <summary>
    /// Returns six hex digits without '#', and callers add the '#' when building tags.
    /// </summary>
    public static string getHexColourOfSuit(Suit _suit)
    {
        switch (_suit)
        {
            case Suit.HEARTS: return "C51F1F";
            case Suit.CLUBS: return "248DC3";
            case Suit.DIAMONDS: return "C58414";
            case Suit.SPADES: return "A112FF";
        }

        throw new System.ArgumentException("Suit was not hearts, diamonds, clubs or spades!!??? (CasinoCardInfo.getHexColourOfSuit)");
    }

    /// <summary>
    /// ColorUtility.ToHtmlStringRGBA yields eight digits including alpha, so this tag carries an
    /// RGBA colour rather than the six-digit RGB of getHexColourOfSuit.
    /// </summary>
    public static string getTextSpriteForSuit(Suit _suit, Color _colour)
    {
        return getTextSpriteForSuit(_suit, ColorUtility.ToHtmlStringRGBA(_colour));
    }


    public static string getTextSpriteForSuit(Suit _suit, string _colour)
    {
        switch (_suit)
        {
            case Suit.HEARTS: return "<sprite name=\"s_heart\" color=#" + _colour + ">";
            case Suit.DIAMONDS: return "<sprite name=\"s_diamond\" color=#" + _colour + ">";
            case Suit.CLUBS: return "<sprite name=\"s_club\" color=#" + _colour + ">";
            case Suit.SPADES: return "<sprite name=\"s_spade\" color=#" + _colour + ">";
        }

        throw new System.ArgumentException("Suit was not hearts, diamonds, clubs or spades!!??? (CasinoCardInfo.getTextSpriteForSuit)");
    }

    /// <summary>
    /// True for 11, 12 and 13, and also for any value above 13.
    /// </summary>
    public bool is_face_card { get { return value > 10; } }
    #endregion HELPERS

    #region CONSTRUCTORS
    public CasinoCardInfo(int _val, Suit _suit)
    {
        value = _val;
        suit = _suit;
    }

    public CasinoCardInfo(System.Random _rng)
    {
        // System.Random.Next excludes its upper bound, so values run from 1 to 13 and suits from 0
        // to 3, each equally likely.
        value = _rng.Next(1, 14);
        suit = (Suit)_rng.Next(0, 4);
    }
    #endregion CONSTRUCTORS

    #region COMPARERS
    public static bool operator ==(CasinoCardInfo _a, CasinoCardInfo _b)
    {
        return _a.value == _b.value && _a.suit == _b.suit;
    }

    public static bool operator !=(CasinoCardInfo _a, CasinoCardInfo _b)
    {
        return _a.value != _b.value || _a.suit != _b.suit;
    }

    public static bool sameValue(CasinoCardInfo _a, CasinoCardInfo _b)
    {
        return _a.value == _b.value;
    }

    public static bool sameSuit(CasinoCardInfo _a, CasinoCardInfo _b)
    {
        return _a.suit == _b.suit;
    }

    public static int sumValues(CasinoCardInfo _a, CasinoCardInfo _b)
    {
        return _a.value + _b.value;
    }
    #endregion COMPARERS

    /// <summary>
    /// Reads only the first two fields, so it also accepts CasinoCard's four-field data; there is
    /// no range check, so "5#9" yields a suit that the sprite helpers reject.
    /// </summary>
    public static CasinoCardInfo parse(string _data)
    {
        string[] _datas = _data.Split('#');

        return new CasinoCardInfo(int.Parse(_datas[0]), (Suit)int.Parse(_datas[1]));
    }

    public static string toData(CasinoCardInfo _card)
    {
        return $"{_card.value}#{(int)_card.suit}";
    }

    #region CASINO HELPERS
    public string toSymbolString()
    {
        return suitTextSprite() + valueString();
    }

    public string suitTextSprite()
    {
        return getTextSpriteForSuitColoured(suit);
    }

    /// <summary>
    /// Values up to 10, including zero or negatives, become coloured digits; 11 to 13 become face
    /// sprites, tinted black when uncoloured; anything above 13 logs an error and falls back to
    /// digits.
    /// </summary>
    public string valueString(bool _coloured = true)
    {
        if (value <= 10)
        {
            return _coloured ? value.ToString().sandwichString("<color=#" + getHexColourOfSuit(suit) + ">", "</color>") : value.ToString();
        }
        else if (value == 11)
        {
            return _coloured ? "<sprite name=\"" + jack_sprite_link_name + "\" color=#" + getHexColourOfSuit(suit) + ">" : "<sprite name=\"" + jack_sprite_link_name + "\" color=#000000>";
        }
        else if (value == 12)
        {
            return _coloured ? "<sprite name=\"" + queen_sprite_link_name + "\" color=#" + getHexColourOfSuit(suit) + ">" : "<sprite name=\"" + queen_sprite_link_name + "\" color=#000000>";
        }
        else if (value == 13)
        {
            return _coloured ? "<sprite name=\"" + king_sprite_link_name + "\" color=#" + getHexColourOfSuit(suit) + ">" : "<sprite name=\"" + king_sprite_link_name + "\" color=#000000>";
        }

        Debug.LogError("Value was not between 1-13!!!");

        return _coloured ? value.ToString().sandwichString("<color=#" + getHexColourOfSuit(suit) + ">", "</color>") : value.ToString();
    }
    #endregion

    /// <summary>
    /// For example, the 7 of hearts prints as "7 of HEARTS".
    /// </summary>
    public override string ToString()
    {
        return $"{value} of {suit}";
    }

    public override bool Equals(object obj)
    {
        if (obj is CasinoCardInfo)
        {
            CasinoCardInfo other = (CasinoCardInfo)obj;
            return (other.value == value) && (other.suit == suit);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Suit times 10000 plus value; e.g. the 9 of SPADES gives 30009, and the result is
        // distinct for every value from 0 to 9999.
        return (int)suit * 10000 + value;
    }
}
