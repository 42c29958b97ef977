/*
 * Extension coroutines that make a transform briefly larger and tilted by a random angle, then
 * ease it back to rest with an elastic curve. The Transform overloads run the whole return inside
 * one CoroutineLibrary.doActionForTime call and then set the rest pose exactly. The MonoBehaviour
 * overloads set the start pose directly and run separate scale and rotate coroutines side by side.
 * The fuse variants start one group after another with a fixed pause between groups, so jiggles
 * are staggered in time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Coroutines;

public static class Jiggler
{
	public static IEnumerator jiggle(this Transform _transform)
	{
		// Defaults: a random tilt of 5 to 8 degrees on top of 0, scale 1.08, over 0.75 seconds.
		return _transform.jiggle((5f, 8f));
	}

	public static IEnumerator jiggle(this Transform _transform, (float, float) _rotation_range, float _rotation_base = 0f, float _scale = 1.08f, float _duration = 0.75f)
	{
		// The time source here is CoroutineExtensions.getDeltaTime; the overload below accepts any
		// delta-time function.
		return _transform.jiggle(_rotation_range, _rotation_base, _scale, _duration, CoroutineExtensions.getDeltaTime);
	}

	public static IEnumerator jiggle(this Transform _transform, (float, float) _rotation_range, float _rotation_base, float _scale, float _duration, Func<float> _delta_time)
	{
		float rotation_offset = UnityEngine.Random.Range(_rotation_range.Item1, _rotation_range.Item2);
		// A coin flip picks the sign of the offset used while easing back.
		bool direction = UnityEngine.Random.Range(0, 2) == 0;
        _transform.localScale = new Vector3(_scale, _scale, 1f);
        _transform.localRotation = Quaternion.Euler(0f, 0f, _rotation_base + rotation_offset);
        if (direction) { rotation_offset *= -1f; }
        // With the default 1.08, scale_diff is -0.08, so scale is 1.08 at _f = 0 and 1.0 at _f =
        // 1.
        float scale_diff = 1f - _scale;
        yield return CoroutineLibrary.doActionForTime(_f =>
        {
            float scale = _scale + scale_diff * _f;
            _transform.localScale = new Vector3(scale, scale, 1f);
            _transform.localEulerAngles = new Vector3(0f, 0f, _rotation_base + rotation_offset * (1f - _f));
        },
        _duration, val => CoroutineExtensions.easeOutElasticFunc(val), _delta_time);

        // Scale and rotation are set outright after the timed action, so the pose ends exactly at
        // scale 1 and _rotation_base.
        _transform.localScale = new Vector3(1f, 1f, 1f);
        _transform.localEulerAngles = new Vector3(0f, 0f, _rotation_base);
	}

	/// <summary>
	/// Tilts by 8 to 12 degrees of random sign at scale 1.1, then eases both back over 0.8 seconds.
	/// </summary>
	public static IEnumerator jiggleAnim(MonoBehaviour _mono)
	{
        const float RNG_BTM = 8f;
        const float RNG_TOP = 12f;
        var rotation_dir = UnityEngine.Random.Range(RNG_BTM, RNG_TOP);
        var dir = UnityEngine.Random.Range(0, 2) == 0;
        if(dir) { rotation_dir *= -1; }

        _mono.transform.localScale = new(1.1f, 1.1f, 1f);
        _mono.transform.rotation = Quaternion.Euler(0, 0, rotation_dir);

        // Scale runs as its own coroutine while this one waits only on the rotation, which has the
        // same 0.8 second length.
        _mono.StartCoroutine(_mono.transform.scaleTransform(1f, 0.8f, CoroutineExtensions.easeOutElasticFunc));
        yield return _mono.transform.rotateTransformDirection(0f, 0.8f, !dir, CoroutineExtensions.easeOutElasticFunc);
	}

    public static IEnumerator jiggleAnim(MonoBehaviour _mono, List<Transform> _t_list, Vector2 _range)
    {
        // Each transform gets its own random angle and sign.
        foreach (var t in _t_list)
        {
            float rotation_dir = UnityEngine.Random.Range(_range.x, _range.y);
            var dir = UnityEngine.Random.Range(0, 2) == 0;
            if (dir) { rotation_dir *= -1; }

            t.localScale = new(1.1f, 1.1f, 1f);
            t.rotation = Quaternion.Euler(0, 0, rotation_dir);

            CoroutineLibrary.start(t.scaleTransform(1f, 0.8f, CoroutineExtensions.easeOutElasticFunc), _mono);
            CoroutineLibrary.start(t.rotateTransformDirection(0f, 0.8f, !dir, CoroutineExtensions.easeOutElasticFunc), _mono);
        }
        // Nothing above is awaited, so this fixed wait matches the 0.8 second scale and rotation
        // length.
        yield return CoroutineLibrary.wait(0.8f);
    }

    public static IEnumerator jiggleFuseAnim(MonoBehaviour _mono, Vector2 _jiggle_range, List<List<Transform>> _fuse_groups, float _fuse_length = 0.2f)
    {
        for (int i = 0; i < _fuse_groups.Count; i++)
        {
            // A group is started without waiting; with three groups and 0.2 seconds, they start at
            // 0, 0.2 and 0.4 seconds.
            CoroutineLibrary.start(jiggleAnim(_mono, _fuse_groups[i], _jiggle_range), _mono);
            yield return CoroutineLibrary.wait(_fuse_length);
        }
    }

    public static IEnumerator jiggleFuseAnim(MonoBehaviour _mono, List<List<JiggleRunner>> _fuse_groups, float _fuse_length = 0.2f)
    {
        for(int i = 0; i < _fuse_groups.Count; i++)
        {
            // Each runner ignores the call if its own jiggle is still running.
            jiggle(_fuse_groups[i]);
            yield return CoroutineLibrary.wait(_fuse_length);
        }
    }

    public static Coroutine jiggle(this MonoBehaviour _mono) => _mono.StartCoroutine(jiggleAnim(_mono));
    public static Coroutine jiggle(this MonoBehaviour _mono, List<Transform> _jiggle_transforms, Vector2 _range) => _mono.StartCoroutine(jiggleAnim(_mono, _jiggle_transforms, _range));
    public static void jiggle(List<JiggleRunner> _jiggle_list) => _jiggle_list.ForEach(_j => _j.jiggle());
    public static void jiggleFuse(this MonoBehaviour _mono, Vector2 _jiggle_range, List<List<Transform>> _fuse_groups, float _fuse_length = 0.2f) => CoroutineLibrary.start(jiggleFuseAnim(_mono, _jiggle_range, _fuse_groups, _fuse_length), _mono);
    public static void jiggleFuse(this MonoBehaviour _mono, List<List<JiggleRunner>> _fuse_groups, float _fuse_length = 0.2f) => CoroutineLibrary.start(jiggleFuseAnim(_mono, _fuse_groups, _fuse_length), _mono);
}
