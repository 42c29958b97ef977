/*
 * Small generic helpers. They check whether a value or a type can be null, whether a value equals
 * any value in an argument list, and whether a type derives from any of several types.
 */
using System;
using System.Linq;

namespace GaldeRex.Extensions {
    public static class GenericExtensions {
        public static bool isNullable<T>(this T _obj) {
            if (_obj == null)
                return true;
            // A non-null value is judged by its static type T, so an int passed as object reports
            // true.
            return typeof(T).isNullable();
        }
        public static bool isNullable(this Type _type) {
            if (!_type.IsValueType)
                return true; // ref-type
            if (Nullable.GetUnderlyingType(_type) != null)
                return true; // Nullable<T>
            return false; // value-type
        }

        public static bool equalToAny<T>(this T _val, params T[] _to_check) {
            return _to_check.ToList().Exists((T e) => { return e.Equals(_val); });
        }

        public static bool isSubclassOfAny(this Type _type, params Type[] _to_check) {
            foreach (Type t in _to_check)
                if (_type.IsSubclassOf(t))
                    return true;
            return false;
        }
    }
}
