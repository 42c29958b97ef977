/*
 * Extension helpers over Unity engine and UI types. They cover child and parent lookup on
 * transforms, prefab detection, making animation curves linear, anchor, alpha and colour setters,
 * and fitting images to a box. They also set selectable colours and navigation, and map positions
 * into terrain alphamap and canvas space. Most setters copy a struct property, change it and
 * assign it back, and many return their target so calls can be chained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GaldeRex.Extensions.Unity {
    public static class UnityExtensions {
        /// <summary>
        /// Returns a new list of the direct children's GameObjects in sibling order. Grandchildren
        /// are not included, and a childless transform gives an empty list.
        /// </summary>
        public static List<GameObject> children(this Transform _trans) {
            List<GameObject> ret = new List<GameObject>();
            for (int i = 0; i < _trans.childCount; i++)
                ret.Add(_trans.GetChild(i).gameObject);
            return ret;
        }
        public static List<Transform> childTransforms(this Transform _trans) {
            List<Transform> ret = new List<Transform>();
            for (int i = 0; i < _trans.childCount; i++)
                ret.Add(_trans.GetChild(i));
            return ret;
        }
        /// <summary>
        /// Walks upward from _start itself, checking at most _max_depth transforms, so the default
        /// of 10 checks the start and nine ancestors. Throws ArgumentException if none of them
        /// carries T.
        /// </summary>
        public static T getFirstOccurenceInParents<T>(this Transform _start, int _max_depth = 10) {
            Transform focus = _start;
            for (int i = 0; i < _max_depth && focus != null; i++) {
                Component comp = focus.GetComponent(typeof(T));
                if (comp != null)
                    return (T)(object)comp;
                focus = focus.parent;
            }

            throw new ArgumentException(string.Format("There is no type '{0}' in any of this transforms parent. (in GenericHelper.getFirstHostileUIInParents)", typeof(T)));
        }

        public static bool isPrefab(this GameObject _obj) {
            // Any object whose scene reports no root objects is treated as a prefab.
            return _obj.scene.rootCount == 0;
        }

        /// <summary>
        /// Sets each key's in and out tangents to the slope of the straight line to its neighbour,
        /// so every segment between keys is linear. The first key's in tangent and the last key's
        /// out tangent stay 0. For keys (0,0), (1,2), (3,2) the in/out tangents become 0/2, 2/0 and
        /// 0/0. The curve is changed in place and also returned.
        /// </summary>
        public static AnimationCurve makeCurveLinear(this AnimationCurve _curve) {
            for (int i = 0; i < _curve.keys.Length; i++) {
                float lin_in = 0;
                float lin_out = 0;
                bool is_first = false;
                bool is_last = false;
                Keyframe key = _curve[i];

                //Linear Inspolaation
                //https://community.khronos.org/t/linear-inspolation-between-how-to-get-the-tangent/71340
                if (i == 0) {
                    lin_in = 0;
                    is_first = true;
                }
                if (i == _curve.keys.Length - 1) {
                    lin_out = 0;
                    is_last = true;
                }

                Vector2 P0;
                Vector2 P1;
                Vector2 v;

                if (!is_first) {
                    P0.x = _curve.keys[i - 1].time;
                    P0.y = _curve.keys[i - 1].value;
                    P1.x = _curve.keys[i].time;
                    P1.y = _curve.keys[i].value;

                    v = P1 - P0;
                    lin_in = v.y / v.x;
                }
                if (!is_last) {
                    P0.x = _curve.keys[i].time;
                    P0.y = _curve.keys[i].value;
                    P1.x = _curve.keys[i + 1].time;
                    P1.y = _curve.keys[i + 1].value;

                    v = P1 - P0;
                    lin_out = v.y / v.x;
                }

                key.inTangent = lin_in;
                key.outTangent = lin_out;

                // Only the tangents change and times are kept, so MoveKey keeps the key order and
                // later iterations still read the original neighbour times and values.
                _curve.MoveKey(i, key);
            }
            return _curve;
        }

        /// <summary>
        /// With no arguments, the rect is anchored to the parent's full area with zero offsets, so
        /// it stretches to fill the parent exactly.
        /// </summary>
        public static RectTransform setAnchorAndOffset(this RectTransform _trans) {
            return setAnchorAndOffset(_trans, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero);
        }
        public static RectTransform setAnchorAndOffset(this RectTransform _trans, Vector2 _anchor_min, Vector2 _anchor_max, Vector2 _offset_min, Vector2 _offset_max) {
            _trans.anchorMin = _anchor_min;
            _trans.anchorMax = _anchor_max;
            _trans.offsetMin = _offset_min;
            _trans.offsetMax = _offset_max;
            return _trans;
        }

        /// <summary>
        /// Returns the same event after adding the listener, so calls can be chained.
        /// </summary>
        public static UnityEvent<T> addListenerSmartly<T>(this UnityEvent<T> _u_event, UnityAction<T> _delegate) {
            _u_event.AddListener(_delegate);
            return _u_event;
        }
        public static UnityEvent<T1, T2> addListenerSmartly<T1, T2>(this UnityEvent<T1, T2> _u_event, UnityAction<T1, T2> _delegate) {
            _u_event.AddListener(_delegate);
            return _u_event;
        }
        /// <summary>
        /// Wraps a single callback in a new event whose only listener is that callback.
        /// </summary>
        public static UnityEvent<T> addFunction<T>(this UnityAction<T> _delegate) {
            return new UnityEvent<T>().addListenerSmartly(_delegate);
        }
        public static UnityEvent<T1, T2> addFunction<T1, T2>(this UnityAction<T1, T2> _delegate) {
            return new UnityEvent<T1, T2>().addListenerSmartly(_delegate);
        }

        /// <summary>
        /// When _on is true the group is fully visible and takes input. When false it is invisible,
        /// not interactable, and lets raycasts pass through.
        /// </summary>
        public static CanvasGroup putOn(this CanvasGroup _group, bool _on = true) {
            _group.alpha = _on ? 1 : 0;
            _group.interactable = _on;
            _group.blocksRaycasts = _on;
            return _group;
        }

        public static Image setAlpha(this Image _image, float _alpha) {
            _image.color = _image.color.setAlpha(_alpha);
            return _image;
        }
        public static SpriteRenderer setAlpha(this SpriteRenderer _sprite, float _alpha) {
            _sprite.color = _sprite.color.setAlpha(_alpha);
            return _sprite;
        }
        /// <summary>
        /// Returns a copy because Color is a struct, so the Image and SpriteRenderer overloads
        /// assign the result back to color.
        /// </summary>
        public static Color setAlpha(this Color _colour, float _alpha) {
            return new Color(_colour.r, _colour.g, _colour.b, _alpha);
        }

        /// <summary>
        /// Moves the hue half-way round the colour wheel and keeps saturation and value, so red
        /// (hue 0) becomes cyan (hue 0.5). The result's alpha comes from HSVToRGB, not from _col.
        /// </summary>
        public static Color invert(this Color _col) {
            float h;
            float s;
            float v;
            Color.RGBToHSV(_col, out h, out s, out v);
            return Color.HSVToRGB((h + 0.5f) % 1.0f, s, v);
        }

        //For 2D sprites
        public static void sizeToFit(this Image _image) {
            // The current sizeDelta is read before SetNativeSize runs, so the image refits into
            // the box it already occupies.
            _image.sizeToFit(_image.rectTransform.sizeDelta);
        }
        public static void sizeToFit(this Image _image, float _size) {
            _image.sizeToFit(new Vector2(_size, _size));
        }
        /// <summary>
        /// Resets the image to its sprite's native size, then scales it uniformly by the smaller of
        /// the width and height ratios, so it fits inside _size with its aspect kept. A 200x100
        /// native sprite fitted into 100x100 gives ratios 0.5 and 1, a scale of 0.5, and a 100x50
        /// result.
        /// </summary>
        public static void sizeToFit(this Image _image, Vector2 _size) {
            _image.SetNativeSize();
            Vector2 size = _image.rectTransform.sizeDelta;
            Vector2 ratio = new Vector2(_size.x / size.x, _size.y / size.y);
            float scale = ratio.x < ratio.y ? ratio.x : ratio.y;
            _image.rectTransform.sizeDelta *= scale;
        }

        public static void sizeDownToFit(this Image _image, float _size) {
            _image.sizeDownToFit(new Vector2(_size, _size));
        }
        /// <summary>
        /// Shrinks only when the native size exceeds the box in at least one dimension; otherwise
        /// the image stays at native size.
        /// </summary>
        public static void sizeDownToFit(this Image _image, Vector2 _size) {
            _image.sizeToFitConditional(_size,
                (Vector2 _ns, Vector2 _s) => {
                    return _ns.x > _s.x || _ns.y > _s.y; }
                );
        }

        public static void sizeUpToFit(this Image _image, float _size) {
            _image.sizeUpToFit(new Vector2(_size, _size));
        }
        /// <summary>
        /// Enlarges only when the native size is smaller than the box in both dimensions; otherwise
        /// the image stays at native size.
        /// </summary>
        public static void sizeUpToFit(this Image _image, Vector2 _size) {
            _image.sizeToFitConditional(_size,
                (Vector2 _ns, Vector2 _s) => {
                    return _ns.x < _s.x && _ns.y < _s.y; }
                );
        }
        /// <summary>
        /// Uses the same scaling as sizeToFit, gated by _condition(nativeSize, targetSize).
        /// SetNativeSize runs first in every case, so a false condition still resets the image to
        /// native size.
        /// </summary>
        public static void sizeToFitConditional(this Image _image, Vector2 _size, Func<Vector2, Vector2, bool> _condition) {
            _image.SetNativeSize();
            Vector2 size = _image.rectTransform.sizeDelta;

            if (!_condition(size, _size)) {
                return;
            }
            Vector2 ratio = new Vector2(_size.x / size.x, _size.y / size.y);
            float scale = ratio.x < ratio.y ? ratio.x : ratio.y;
            _image.rectTransform.sizeDelta *= scale;
        }



        public static Selectable setNormalColour(this Selectable _selectable, Color _colour) {
            // colors returns a ColorBlock copy, so the block must be assigned back for the change
            // to reach the Selectable.
            ColorBlock block = _selectable.colors;
            block.normalColor = _colour;
            _selectable.colors = block;
            return _selectable;
        }
        public static Selectable setSelectedColour(this Selectable _selectable, Color _colour) {
            ColorBlock block = _selectable.colors;
            block.selectedColor = _colour;
            _selectable.colors = block;
            return _selectable;
        }
        public static Selectable setHighlightedColour(this Selectable _selectable, Color _colour) {
            ColorBlock block = _selectable.colors;
            block.highlightedColor = _colour;
            _selectable.colors = block;
            return _selectable;
        }
        public static Selectable setPressedColour(this Selectable _selectable, Color _colour) {
            ColorBlock block = _selectable.colors;
            block.pressedColor = _colour;
            _selectable.colors = block;
            return _selectable;
        }
        public static Selectable setDisabledColour(this Selectable _selectable, Color _colour) {
            ColorBlock block = _selectable.colors;
            block.disabledColor = _colour;
            _selectable.colors = block;
            return _selectable;
        }

        public static void setNavigationUp(this Selectable _selectable, Selectable _up) {
            // Navigation is also a struct copy and is written back after editing; the navigation
            // mode is left as it was.
            Navigation nav = _selectable.navigation;
            nav.selectOnUp = _up;
            _selectable.navigation = nav;
        }
        public static void setNavigationDown(this Selectable _selectable, Selectable _down) {
            Navigation nav = _selectable.navigation;
            nav.selectOnDown = _down;
            _selectable.navigation = nav;
        }
        public static void setNavigationLeft(this Selectable _selectable, Selectable _left) {
            Navigation nav = _selectable.navigation;
            nav.selectOnLeft = _left;
            _selectable.navigation = nav;
        }
        public static void setNavigationRight(this Selectable _selectable, Selectable _right) {
            Navigation nav = _selectable.navigation;
            nav.selectOnRight = _right;
            _selectable.navigation = nav;
        }
        public static void setNavigationVertical(this Selectable _selectable, Selectable _up, Selectable _down) {
            Navigation nav = _selectable.navigation;
            nav.selectOnUp = _up;
            nav.selectOnDown = _down;
            _selectable.navigation = nav;
        }
        public static void setNavigationHorizontal(this Selectable _selectable, Selectable _left, Selectable _right) {
            Navigation nav = _selectable.navigation;
            nav.selectOnLeft = _left;
            nav.selectOnRight = _right;
            _selectable.navigation = nav;
        }
        public static void setNavigation(this Selectable _selectable, Selectable _up, Selectable _down, Selectable _left, Selectable _right) {
            Navigation nav = _selectable.navigation;
            nav.selectOnUp = _up;
            nav.selectOnDown = _down;
            nav.selectOnLeft = _left;
            nav.selectOnRight = _right;
            _selectable.navigation = nav;
        }
        public static void clearNavigation(this Selectable _selectable) {
            _selectable.setNavigation(null, null, null, null);
        }
        /// <summary>
        /// Maps a world position to alphamap coordinates, using its offset from the terrain origin
        /// as a fraction of the terrain size. With size 1000 on x and z, origin at zero and a
        /// 512x512 alphamap, world (500, y, 250) becomes (256, 0, 128). The row goes in z, and y is
        /// always 0.
        /// </summary>
        public static Vector3Int worldToTerrainSpace(this Vector3 _world_space, Terrain _t) {
            TerrainData terrainData = _t.terrainData;
            Vector3 inter = _world_space - _t.GetPosition();
            return new Vector3Int(
                Mathf.RoundToInt((inter.x / terrainData.size.x) * terrainData.alphamapWidth),
                0,
                Mathf.RoundToInt((inter.z / terrainData.size.z) * terrainData.alphamapHeight));
        }
        public static Vector2 getPositionToUI(this Canvas _canvas, Vector2 _position) {
            return getPositionToUI(((RectTransform)_canvas.transform).sizeDelta, _position);
        }
        /// <summary>
        /// Converts a screen-pixel position into coordinates relative to the canvas centre. The
        /// design size is first stretched to the screen's aspect. For a 1920x1080 canvas on a
        /// 2560x1080 screen, the adjusted size is 2560x1080 and the offset is (-320, 0). Pixel
        /// (1280, 540) then gives (0, 0), and pixel (0, 0) gives (-1280, -540).
        /// </summary>
        public static Vector2 getPositionToUI(this Vector2 _canvas_size, Vector2 _position) {
            float design_aspect = _canvas_size.x / _canvas_size.y;
            float aspect = (float)Screen.width / (float)Screen.height;
            Vector2 adjustedSize = _canvas_size;
            if (aspect > design_aspect)
                adjustedSize.x *= aspect / design_aspect;
            else if (aspect < design_aspect) {
                adjustedSize.y /= aspect / design_aspect;
            }

            Vector2 offset = (_canvas_size - adjustedSize) / 2;

            return _position * new Vector2(adjustedSize.x / Screen.width, adjustedSize.y / Screen.height) + offset - _canvas_size / 2f;
        }
    }
}
