/*
 * Component-wise arithmetic, swizzles, per-axis setters, and conversions between Unity's float and
 * integer vectors. It also covers polar and Cartesian conversion, rotation in the xy plane, and
 * angle measurement. Each method returns a new value and leaves its argument unchanged, since
 * vectors are structs.
 */
using UnityEngine;

namespace GaldeRex.Extensions.Vector {
    public static class VectorExtensions {
        /// <summary>
        /// The Vector3's z is dropped.
        /// </summary>
        public static Vector2 addVector3(this Vector2 _v2, Vector3 _v3) {
            return new Vector2(_v2.x + _v3.x, _v2.y + _v3.y);
        }
        public static Vector2 multiply(this Vector2 _a, Vector2 _b) {
            return new Vector2(_a.x * _b.x, _a.y * _b.y);
        }
        /// <summary>
        /// Multiplies x and y component-wise and drops z from both inputs.
        /// </summary>
        public static Vector2 xyMultiply(this Vector3 _a, Vector3 _b) {
            return new Vector2(_a.x * _b.x, _a.y * _b.y);
        }
        public static Vector2 xy(this Vector3 _vector) {
            return new Vector2(_vector.x, _vector.y);
        }
        public static Vector2Int xy(this Vector3Int _vector) {
            return new Vector2Int(_vector.x, _vector.y);
        }
        public static Vector2 polarToCartesian(this Vector2 _polar_coords) {
            return polarToCartesian(_polar_coords.x, _polar_coords.y);
        }
        /// <summary>
        /// _theta is in degrees and is converted to radians, so polar (2, 90) gives about (0, 2).
        /// </summary>
        public static Vector2 polarToCartesian(float _radius, float _theta) {
            return new Vector2(_radius * Mathf.Cos(_theta * Mathf.Deg2Rad), _radius * Mathf.Sin(_theta * Mathf.Deg2Rad));
        }
        public static Vector2 cartesianToPolar(this Vector2 _cartesian_coords) {
            return cartesianToPolar(_cartesian_coords.x, _cartesian_coords.y);
        }
        /// <summary>
        /// The angle is Mathf.Atan(y / x), which is in radians rather than the degrees
        /// polarToCartesian takes. Atan only spans -pi/2 to pi/2, so (-1, 0) gives (1, 0).
        /// </summary>
        public static Vector2 cartesianToPolar(float _x, float _y) {
            return new Vector2(Mathf.Sqrt(_x * _x + _y * _y), Mathf.Atan(_y / _x));
        }
        public static Vector2 abs(this Vector2 _v) {
            return new Vector2(Mathf.Abs(_v.x), Mathf.Abs(_v.y));
        }
        public static Vector2 setX(this Vector2 _in, float _x) {
            return new Vector2(_x, _in.y);
        }
        public static Vector2 setY(this Vector2 _in, float _y) {
            return new Vector2(_in.x, _y);
        }
        public static Vector2Int abs(this Vector2Int _v) {
            return new Vector2Int(Mathf.Abs(_v.x), Mathf.Abs(_v.y));
        }
        public static Vector2 toVector2(this Vector2Int _vector) {
            return new Vector2(_vector.x, _vector.y);
        }
        public static Vector2Int toVector2Int(this Vector2 _vector) {
            // Rounds each component with Mathf.RoundToInt, which rounds halves to the even
            // integer, so (2.5, 3.5) becomes (2, 4).
            return toVector2Int(_vector, Mathf.RoundToInt);
        }
        /// <summary>
        /// _conversion_method picks the float-to-int rule, for example Mathf.FloorToInt or
        /// Mathf.CeilToInt, and applies it to each component.
        /// </summary>
        public static Vector2Int toVector2Int(this Vector2 _vector, System.Func<float, int> _conversion_method) {
            return new Vector2Int(_conversion_method(_vector.x), _conversion_method(_vector.y));
        }


        /// <summary>
        /// Adds the Vector2 to x and y only; z is kept.
        /// </summary>
        public static Vector3 addVector2(this Vector3 _v3, Vector2 _v2) {
            return new Vector3(_v3.x + _v2.x, _v3.y + _v2.y, _v3.z);
        }
        public static Vector3 multiply(this Vector3 _a, Vector3 _b) {
            return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
        }
        /// <summary>
        /// Divides component by component; under float rules, a zero component in _divide_by gives
        /// an infinite or NaN result on that axis.
        /// </summary>
        public static Vector3 divide(this Vector3 _a, Vector3 _divide_by) {
            return new Vector3(_a.x / _divide_by.x, _a.y / _divide_by.y, _a.z / _divide_by.z);
        }
        public static Vector3 clamp(this Vector3 _value, Vector3 _min, Vector3 _max) {
            return new Vector3(Mathf.Clamp(_value.x, _min.x, _max.x), Mathf.Clamp(_value.y, _min.y, _max.y), Mathf.Clamp(_value.z, _min.z, _max.z));
        }
        /// <summary>
        /// Clamps x and y, and passes z through unchanged.
        /// </summary>
        public static Vector3 clampXY(this Vector3 _value, Vector3 _min, Vector3 _max) {
            return new Vector3(Mathf.Clamp(_value.x, _min.x, _max.x), Mathf.Clamp(_value.y, _min.y, _max.y), _value.z);
        }
        /// <summary>
        /// Rotates counter-clockwise about the z axis with the standard 2D rotation matrix, leaving
        /// z untouched. Rotating (1, 0, 5) by 90 gives about (0, 1, 5).
        /// </summary>
        public static Vector3 Rotate(this Vector3 v, float degrees) {
            //https://stackoverflow.com/questions/34761739/rotate-a-2d-vector-in-3d-space
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

            float tx = v.x;
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }
        public static Vector3 abs(this Vector3 _v) {
            return new Vector3(Mathf.Abs(_v.x), Mathf.Abs(_v.y), Mathf.Abs(_v.z));
        }

        
        public static Vector3 setX(this Vector3 _in, float _x) {
            return new Vector3(_x, _in.y, _in.z);
        }
        public static Vector3 setY(this Vector3 _in, float _y) {
            return new Vector3(_in.x, _y, _in.z);
        }
        public static Vector3 setZ(this Vector3 _in, float _z) {
            return new Vector3(_in.x, _in.y, _z);
        }
        public static Vector3 addX(this Vector3 _vector, float _add) {
            return _vector + new Vector3(_add, 0, 0);
        }
        public static Vector3 addY(this Vector3 _vector, float _add) {
            return _vector + new Vector3(0, _add, 0);
        }
        public static Vector3 addZ(this Vector3 _vector, float _add) {
            return _vector + new Vector3(0, 0, _add);
        }
        public static Vector3 toVector3(this Vector3Int _vector) {
            return new Vector3(_vector.x, _vector.y, _vector.z);
        }
        /// <summary>
        /// _z defaults to 0, which puts the point on the xy plane.
        /// </summary>
        public static Vector3 toVector3(this Vector2 _vector, float _z = 0) {
            return new Vector3(_vector.x, _vector.y, _z);
        }
        public static Vector3Int toVector3Int(this Vector3 _vector) {
            return toVector3Int(_vector, Mathf.RoundToInt);
        }
        public static Vector3Int toVector3Int(this Vector3 _vector, System.Func<float, int> _conversion_method) {
            return new Vector3Int(_conversion_method(_vector.x), _conversion_method(_vector.y), _conversion_method(_vector.z));
        }
        public static Vector3Int toVector3Int(this Vector2Int _vector, int _z = 0) {
            return new Vector3Int(_vector.x, _vector.y, _z);
        }
        /// <summary>
        /// Gives the signed angle from the +x axis in degrees, from -180 to 180, counter-clockwise
        /// positive. (0, 1) gives 90 and (0, -1) gives -90.
        /// </summary>
        public static float toDegrees(this Vector2 _v) {
            return Vector2.SignedAngle(Vector2.right, _v);
        }
    }
}
