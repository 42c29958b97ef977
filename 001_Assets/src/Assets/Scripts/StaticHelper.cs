/*
 * Static extension helpers for a Unity game. They cover 16:9-relative UI sizing, control-scheme
 * checks, comma-separated integer lists, ordinal suffixes, and mapping between case types and
 * regions. They also provide an eased z-rotation coroutine, small list, enum and dictionary
 * helpers, and scanning text for delimited tags to strip or rewrite them. The methods share no
 * state, and the aspect values are recomputed from Screen on every read. removeCommonRichTextTags
 * feeds fixed names into removeTags, and replaceTags uses firstIfSome to pick the matching tag
 * pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Static class for doing various small helper utilities
/// </summary>
public static class StaticHelper
{
    /// <summary>
    /// Gets the screen aspect ratio
    /// </summary>
    private static float resolution_ratio => (float)Screen.width  / (float)Screen.height;

    /// <summary>
    /// Current aspect divided by 16:9, so 1920x1080 gives 1, wider screens give more than 1 and
    /// taller screens less than 1.
    /// </summary>
    private static float comparative_resolution_ratio => resolution_ratio / (16f / 9f);

    /// <summary>
    /// Gets size of a screen for UI (scales the smaller axis to be the same as 16:9, useful for scaling the UI)
    /// </summary>
    public static Vector2 ui_ratio
    {
        get
        {
            // Ratios within 0.005 of 1 count as exact 16:9. On a wider screen the width is shrunk
            // to match the height, e.g. 2560x1080 gives a comparative ratio of about 1.333, so r
            // is 0.75 and the result is 1920x1080.
            if (comparative_resolution_ratio > 1.005f)
            {
                float r            = 1f / comparative_resolution_ratio;
                Vector2 screen_res = new(Screen.width * r, Screen.height);

                return screen_res;
            }

            // On a taller screen the height is shrunk instead, e.g. 1920x1200 gives a ratio of
            // 1.6, a comparative ratio of 0.9, and a result of 1920x1080.
            if (comparative_resolution_ratio < 0.995f)
            {
                float r            = comparative_resolution_ratio;
                Vector2 screen_res = new(Screen.width, Screen.height * r);

                return screen_res;
            }

            return new Vector2(Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Only the two scheme names listed count as a gamepad.
    /// </summary>
    public static bool isUsingGamepad(this PlayerInput _player_input) => _player_input.currentControlScheme.equalToAny("Gamepad", "SwitchGamepad");

    public static void openUrl(this string _url) => Application.OpenURL(_url);

    public static List<int> fromStringCommaSeperate(this string _string)
    {
        // An empty string gives an empty list. Empty pieces such as the one after a trailing comma
        // in "1,2," are filtered out below.
        if (_string == "") return new List<int>();

        try
        {
            // Any piece that is not an integer, e.g. "1,a", makes int.Parse throw. The catch then
            // returns an empty list rather than the values parsed so far.
            return _string.Split(",").Where(_n => _n != "").Select(_n => int.Parse(_n)).ToList();
        }
        catch (Exception)
        {
            Debug.LogError("Failed to get string from comma seperated values!");
            return new List<int>();
        }
    }

    /// <summary>
    /// Writes the format read by fromStringCommaSeperate, e.g. [1,2,3] gives "1,2,3" and an empty
    /// list gives "".
    /// </summary>
    public static string toStringCommaSeperated(this List<int> _list)
    {
        string _r = "";

        foreach (int _e in _list)
        {
            _r += _e.ToString() + ",";
        }

        // Drops the comma appended after the last element.
        if (_r.Length > 0) _r = _r.Substring(0, _r.Length - 1);

        return _r;
    }

    public static string getOrdinalSuffix(this int _int)
    {
        List<int> _special_cases = new();

        _special_cases.Add(11);
        _special_cases.Add(12);
        _special_cases.Add(13);

        // Numbers ending in 11, 12 or 13 take "th", so 112 gives "th" even though its last digit
        // is 2.
        if (!_special_cases.Contains(_int % 100))
        {
            List<string> _ordinal = new();

            _ordinal.Add("th");
            _ordinal.Add("st");
            _ordinal.Add("nd");
            _ordinal.Add("rd");
            _ordinal.Add("th");
            _ordinal.Add("th");
            _ordinal.Add("th");
            _ordinal.Add("th");
            _ordinal.Add("th");
            _ordinal.Add("th");

            // Indexed by the last digit, so 1 gives "st", 2 "nd", 3 "rd", and 0 or 4 to 9 give
            // "th". For example, 23 gives "rd".
            return _ordinal[_int % 10];
        }

        return "th";
    }

    /// <summary>
    /// CLOCK maps to OFFICE and the other types map to the region of the same name. Any other value
    /// throws.
    /// </summary>
    public static Regions fromType(this CaseType _type)
    {
        switch (_type)
        {
            case CaseType.CLOCK:       return Regions.OFFICE;
            case CaseType.DOCKS:       return Regions.DOCKS;
            case CaseType.CASINO:      return Regions.CASINO;
            case CaseType.BACK_ALLEYS: return Regions.BACK_ALLEYS;
            default:                   throw new ArgumentException(string.Format("No region set for case type {0}!", _type));
        }
    }

    /// <summary>
    /// Inverse of fromType, with OFFICE mapping back to CLOCK. Any other region throws.
    /// </summary>
    public static CaseType fromRegion(this Regions _type)
    {
        switch (_type)
        {
            case Regions.OFFICE:       return CaseType.CLOCK;
            case Regions.DOCKS:        return CaseType.DOCKS;
            case Regions.CASINO:       return CaseType.CASINO;
            case Regions.BACK_ALLEYS:  return CaseType.BACK_ALLEYS;
            default:                   throw new ArgumentException(string.Format("No region set for case type {0}!", _type));
        }
    }

    /// <summary>
    /// Keeps only entries whose key passes the filter and returns what getMax yields for them.
    /// </summary>
    public static Maybe<(T KEY, int AMOUNT)> getMaxFiltered<T>(this Dictionary<T, int> _dict,
                                                               Func<T, bool>           _filter) => _dict.where((_k, _v) => _filter(_k)).getMax();
    
    /// <summary>
    /// Both bounds are inclusive, so with min 1 and max 3 both 1 and 3 are in range.
    /// </summary>
    public static bool inRange(this MinMaxInt _min_max, int _value) => _value >= _min_max.min && _value <= _min_max.max;

    /// <summary>
    /// Uses CoroutineExtensions.getDeltaTime as the time source.
    /// </summary>
    public static IEnumerator rotateTransformToSmartMovingTarget(this Transform _trans,
                                                                 Func<float> _target,
                                                                 float        _duration,
                                                                 Func<float, float> _ease) => rotateTransformToSmartMovingTarget(_trans, _target, _duration, _ease, CoroutineExtensions.getDeltaTime);
    
    public static IEnumerator rotateTransformToSmartMovingTarget(this Transform _trans,
                                                                 Func<float> _target,
                                                                 float        _duration,
                                                                 Func<float, float> _ease,
                                                                 Func<float> _delta_time)
    {
        // The local z angle is brought into the range -180 to 180, so 270 becomes -90, before
        // interpolating from it.
        float _start_angle = _trans.localEulerAngles.z;

        while (_start_angle > 180f)
        {
            _start_angle -= 360f;
        }

        while (_start_angle < -180f)
        {
            _start_angle += 360f;
        }

        float _time = 0;
                                   
        while(_time < _duration)
        {
            // The target is read again every frame, and DeltaAngle gives the shortest signed turn
            // to it, so a moving target is followed. The ease function maps progress from 0 to 1
            // onto the fraction of that turn applied.
            float _a = Mathf.DeltaAngle(_start_angle, _target());
            _trans.localRotation = Quaternion.Euler(0, 0, _start_angle + _a * _ease(_time / _duration));
                        
            // Time advances after the rotation is set, so the first frame uses progress 0.
            _time += _delta_time();
            yield return null;
        }

        // Snaps to the exact target, since the last loop frame ran with progress below 1. A
        // duration of zero or less skips the loop and snaps at once.
        _trans.localRotation = Quaternion.Euler(0, 0, _target());
    }

    /// <summary>
    /// Appends start up to end, e.g. (2, 5) adds 2,3,4,5, or 2,3,4 when the end is exclusive. If
    /// start is not below end, only end is added when inclusive. The same list is mutated and
    /// returned.
    /// </summary>
    public static List<int> addUntil(this List<int> _list,
                                     int _start,
                                     int _end,
                                     bool _inclusive_end = true)
    {
        for (int _i = _start; _i < _end; _i++)
        {
            _list.Add(_i);
        }

        if (_inclusive_end)
        {
            _list.Add(_end);
        }

        return _list;
    }
    
    public static List<T> addAll<T>(this List<T>    _l,
                                    Func<T, bool>   _condition) where T : Enum
    {
        // Values come in the order Enum.GetValues returns them, and each one passing the condition
        // is appended to the given list.
        var _values = Enum.GetValues(typeof(T));
        
        foreach (T _type in _values)
        {
            if (_condition(_type))
            {
                _l.Add(_type);
            }
        }

        return _l;
    }

    public static List<T> removeFirst<T>(this List<T> _l, Predicate<T> _predicate)
    {
        for (int _i = 0; _i < _l.Count; _i++)
        {
            // Stops at the first match and returns the result of remove for that element. With no
            // match the list is returned untouched.
            if (_predicate(_l[_i]))
            {
                return _l.remove(_l[_i]);
            }
        }

        return _l;
    }
    
    public static List<T2> whereSelect<T, T2>(this  List<T>  _l, 
                                              Predicate<T>   _predicate,
                                              Func<T, T2>    _select)
    {
        // Fold step that appends the selected value only when the predicate holds, returning the
        // accumulator either way.
        List<T2> _add_all(List<T2> _a, T _e) => _predicate(_e) ? _a.add(_select(_e)) : _a;

        return _l.Aggregate(new List<T2>(), _add_all);
    }
    
    public static Selectable setSelectedColour(this Selectable _selectable, Color _colour)
    {
        // ColorBlock is a struct, so it is copied, edited and assigned back. Setting a field on
        // the property's returned copy would not compile.
        ColorBlock _block      = _selectable.colors;
        _block.selectedColor   = _colour;
        _selectable.colors     = _block;

        return _selectable;
    }

    public static Maybe<T> firstIfSome<T>(this List<T> _l, Predicate<T> _predicate)
    {
        for (int _i = 0; _i < _l.Count; _i++)
        {
            if (_predicate(_l[_i])) return _l[_i].maybe();
        }
        
        // No match gives an empty Maybe.
        return new Maybe<T>();
    }

    public static Dictionary<T3, T2> keySelect<T, T2, T3>(this Dictionary<T, T2> _dict, Func<T, T3> _select)
    {
        Dictionary<T3, T2> _new_dict = new();

        foreach (var _pair in _dict)
        {
            // If two keys select the same new key, the entry enumerated later overwrites the
            // earlier one.
            _new_dict[_select(_pair.Key)] = _pair.Value;
        }

        return _new_dict;
    } 
    
    /// <summary>
    /// Removes opening and closing color, b, i and link tags, keeping their inner text.
    /// </summary>
    public static string removeCommonRichTextTags(this string _text) =>
        _text.removeTags("<", ">", true, "color", "b", "i", "link");

    /// <summary>
    /// Content between a start and end delimiter is compared by prefix, so "color=#fff" matches
    /// "color". With _check_end_tag, a leading '/' is also allowed so closing tags match. Tags that
    /// do not match are left in place.
    /// </summary>
    public static string removeTags(this string _text,
                                    string      _tag_start,
                                    string      _tag_end,
                                    bool        _check_end_tag,
                                    params string[] _tags)
    {
        var       _r         = _text;
        var       _tag_index = _r.IndexOf(_tag_start);
        if (_tag_index == -1) return _r;

        int       _start_size = _tag_start.Length;
        int       _end_size   = _tag_end.Length;
        int       _tag_end_index = _r.IndexOf(_tag_end, _tag_index);

        while (_tag_index >= 0 && _tag_end_index > _tag_index)
        {
            var       _check_tag = _r.Substring(_tag_index + _start_size, _tag_end_index - _tag_index - _start_size);
            string    _add_start = (_check_end_tag ? _check_tag[0] == '/' ? "/" : "" : "");

            if (_tags.Any(_t => _check_tag.StartsWith(_add_start + _t)))
            {
                _r         = _r.Substring(0, _tag_index) + _r.Substring(_tag_end_index + _end_size);
                // A removal shifts positions, so the index is reset so that the next search
                // restarts from the beginning of the shortened string.
                _tag_index = -1;
            }

            _tag_index     = _r.IndexOf(_tag_start, _tag_index + 1);
            // The end delimiter is searched after the new start so it pairs with that tag.
            _tag_end_index = _r.IndexOf(_tag_end,   _tag_index + 1);
        }

        return _r;
    }

    /// <param name="_replace_func">string1 is the end text if there was a closing call, string 2 is the current tag value
    /// Returns a new string to put back in place of the tag (Return string2 if you just want to remove the tag)</param>
    public static string replaceTags(this string _text,
                                    string      _tag_start,
                                    string      _tag_end,
                                    Func<string, string, string> _replace_func,
                                    params (string StartTag, string EndTag)[] _tags)
    {
        // Works like removeTags but replaces matched tags with the callback result. The first pair
        // whose StartTag prefixes the tag content is used.
        List<(string StartTag, string EndTag)> _tag_list = _tags.ToList();
        
        var _r         = _text;
        var _tag_index = _r.IndexOf(_tag_start);
        if (_tag_index == -1) return _r;

        int _start_size     = _tag_start.Length;
        int _end_size       = _tag_end.Length;
        int _tag_end_index  = _r.IndexOf(_tag_end, _tag_index);

        while (_tag_index >= 0 && _tag_end_index > _tag_index)
        {
            var _check_tag = _r.Substring(_tag_index + _start_size, _tag_end_index - _tag_index - _start_size);

            var _replacement = _tag_list.firstIfSome(_t => _check_tag.StartsWith(_t.StartTag));

            if (_replacement.is_some)
            {
                try
                {
                    var     _current_tag_text = _r.Substring(_tag_index + _start_size, _tag_end_index - _tag_index - _start_size);

                    // An empty EndTag marks a standalone tag, which is replaced alone and given ""
                    // as its inner text.
                    if (_replacement.value.EndTag == "")
                    {
                        _r = _r.Substring(0, _tag_index) + _replace_func("", _current_tag_text) + _r.Substring(_tag_end_index + _end_size);
                    }
                    else
                    {
                        // Otherwise the closing tag is found after the opening one. With "<", ">"
                        // and ("link", "/link"), "<link=a>x</link>" calls the callback with "x"
                        // and "link=a" and replaces the whole span.
                        int     _end_tag_start  = _r.IndexOf(_tag_start + _replacement.value.EndTag, _tag_end_index);
                        int     _end_tag_end    = _r.IndexOf(_tag_end, _end_tag_start);

                        var     _replacement_text = _r.Substring(_tag_end_index + _end_size, _end_tag_start - _tag_end_index - _end_size);

                        _r = _r.Substring(0, _tag_index) + _replace_func(_replacement_text, _current_tag_text) + _r.Substring(_end_tag_end + _end_size);
                    }
                    
                    // Scanning restarts from the beginning, so text produced by the callback is
                    // scanned as well.
                    _tag_index = -1;
                }
                catch (Exception e)
                {
                    Debug.LogError($"Tag found but failed to parse end section! {_replacement.value}\nError: {e}");
                    // When no closing tag is found, a negative index makes Substring throw. Only
                    // the opening tag is then cut, its length taken as content plus two for
                    // single-character delimiters such as < and >.
                    _r = _r.Substring(0, _tag_index) + _r.Substring(_tag_index + _check_tag.Length + 2);
                }
            }

            _tag_index     = _r.IndexOf(_tag_start, _tag_index + 1);
            _tag_end_index = _r.IndexOf(_tag_end,   _tag_index + 1);
        }
        
        return _r;
    }

    public static string[] getFilesInDirectory(string _path,
                                               string _extension,
                                               bool _return_full_path = true,
                                               bool _recursive = true,
                                               bool _persistent_data = true)
    {
        // Paths are relative to Application.persistentDataPath unless _persistent_data is false. A
        // missing directory gives an empty array.
        string _directory_path = (_persistent_data ? Application.persistentDataPath + "/" : "") + _path;
        if (Directory.Exists(_directory_path) == false) return Array.Empty<string>();

        // The extension becomes a wildcard pattern, e.g. ".json" searches for "*.json".
        string[] _files = Directory.GetFiles(_directory_path, "*" + _extension, _recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

        if (_return_full_path) return _files;

        // Strips the directory prefix, so each name keeps the leading separator that followed it.
        return _files.Select(_a => _a.Replace(_directory_path, "")).ToArray();
    }
}
