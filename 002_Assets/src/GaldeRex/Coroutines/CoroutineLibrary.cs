/*
 * Builds Unity coroutine enumerators that animate a value over time: alpha, colour, position,
 * rotation, scale, text, material and particle settings and camera size, plus waits and helpers
 * that combine coroutines. Most animations capture the starting value once, compute the difference
 * to the target, write start plus difference times an eased ratio of elapsed time over duration on
 * each frame, and then snap to the exact target after the loop. Overloads cascade down to one full
 * form that takes an ease function and a delta-time source, filling in getDeltaTime, easeInOutFunc
 * or an identity ease when these are omitted. Nothing runs until a caller hands the enumerator to
 * StartCoroutine, either directly, through start, or by yielding it from another coroutine, which
 * Unity runs to completion before it resumes the outer one. The chaining helpers rely on that
 * nesting and on a MonoBehaviour to host parallel runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using GaldeRex.Mono;
using GaldeRex.Maybe;
using static GaldeRex.Coroutines.CoroutineExtensions;
using static GaldeRex.Extensions.Collections.CollectionsExtension;
using static GaldeRex.Extensions.Random.RandomExtensions;
using static GaldeRex.Extensions.Unity.UnityExtensions;
using static GaldeRex.Extensions.Vector.VectorExtensions;

namespace GaldeRex.Coroutines {
	/// <summary>
	/// Static and stateless: every method is an extension or helper called on the animated object,
	/// for example _group.fade(0f, 0.5f).start(this). Each returned enumerator holds its own start
	/// values and elapsed time, so two enumerators animating the same object run independently and
	/// overwrite each other's writes every frame.
	/// </summary>
	public static class CoroutineLibrary {
#region Fade Functions
#region CanvasGroup Alpha
	/// <summary>
	/// Shortest CanvasGroup form: supplies easeInOutFunc, and the next overload supplies
	/// getDeltaTime before reaching the full loop.
	/// </summary>
	public static IEnumerator fade(this CanvasGroup _group, float _target, float _duration) {
		return fade(_group, _target, _duration, easeInOutFunc);
	}

	public static IEnumerator fade(this CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func) {
		return fade(_group, _target, _duration, _ease_func, getDeltaTime);
	}

	/// <summary>
	/// Because this is an iterator, the start alpha is read when the coroutine first runs, not when
	/// the method is called, so a fade built early begins from whatever alpha the group has at
	/// start. Example: alpha 1 to target 0 over 1 second with frames of 0.3 seconds samples ratios
	/// 0, 0.3, 0.6 and 0.9, and then the final assignment writes 0 exactly.
	/// </summary>
	public static IEnumerator fade(this CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		float start = _group.alpha, diff = _target - start;
		// A zero or negative duration skips the loop entirely, so the ratio is never divided by
		// zero and the target is set on the first step.
		while (e < _duration) {
			// Sampling before e is advanced makes the first frame show ease(0), normally the start
			// value, and keeps the ratio below 1 for every pass inside the loop.
			_group.alpha = start + diff * _ease_func(e / _duration);
			// The clock is injected, so the same loop serves scaled, unscaled or custom time
			// sources.
			e += _delta_time();
			yield return null;
		}
		// The loop never applies a ratio of 1, so this assignment is what lands the exact target
		// whatever the frame timing is.
		_group.alpha = _target;
	}

	/// <summary>
	/// Default clock for the list form; there is no ease-less list overload.
	/// </summary>
	public static IEnumerator fade(this List<CanvasGroup> _groups, float _target, float _duration, Func<float, float> _ease_func) {
		return fade(_groups, _target, _duration, _ease_func, getDeltaTime);
	}

	/// <summary>
	/// Moves several CanvasGroups toward one shared target while each keeps its own starting alpha,
	/// stored in dictionaries keyed by group. A group listed twice keeps a single entry and is
	/// simply written twice per frame with the same value.
	/// </summary>
	public static IEnumerator fade(this List<CanvasGroup> _groups, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<CanvasGroup, float> starts = new Dictionary<CanvasGroup, float>();
		Dictionary<CanvasGroup, float> diffs = new Dictionary<CanvasGroup, float>();

		// Starts and differences are captured once before the loop; reading live alpha each frame
		// instead would compound the easing and change the curve.
		_groups.ForEach(_e => { starts[_e] = _e.alpha; diffs[_e] = _target - _e.alpha; });

		while(e < _duration) {
			_groups.ForEach(_e => {
				// The lambda reads e, which the enclosing iterator captures and updates, so every
				// group uses the same ratio in a given frame.
				_e.alpha = starts[_e] + diffs[_e] * _ease_func(e / _duration);
			});
			e += _delta_time();
			yield return null;
		}
		// The snap covers every group, including those whose eased value stopped short of the
		// target.
		_groups.ForEach(_e => _e.alpha = _target);
	}

	/// <summary>
	/// Same fades clocked by getUnscaledDeltaTime in place of getDeltaTime.
	/// </summary>
	public static IEnumerator fadeRealTime(this CanvasGroup _group, float _target, float _duration, Func<float, float> _ease_func) =>
		fade(_group, _target, _duration, _ease_func, getUnscaledDeltaTime);
	public static IEnumerator fadeRealTime(this List<CanvasGroup> _groups, float _target, float _duration, Func<float, float> _ease_func) =>
		fade(_groups, _target, _duration, _ease_func, getUnscaledDeltaTime);

	public static IEnumerator fadeInOutContinuous(this CanvasGroup _group, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func)
		=> fadeInOutContinuous(_group, _in, _out, _in_duration, _out_duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Alternates between _in and _out without end, each leg starting from the alpha the previous
	/// leg left behind; it never finishes on its own, so it has to be stopped with StopCoroutine.
	/// Each yielded fade runs to completion as a nested coroutine before the next leg starts.
	/// </summary>
	public static IEnumerator fadeInOutContinuous(this CanvasGroup _group, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		while(true) {
			// The first leg starts from the group's current alpha, not from _out.
			yield return fade(_group, _in, _in_duration, _ease_func, _delta_time);
			yield return fade(_group, _out, _out_duration, _ease_func, _delta_time);
		}
	}

	#endregion
		
	#region Image Alpha
	/// <summary>
	/// Alpha-only Image fade with the default clock; the work is done as a colour fade.
	/// </summary>
	public static IEnumerator fade(this Image _img, float _alpha, float _duration, Func<float, float> _ease_func) => fade(_img, _alpha, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// The target keeps the image's current red, green and blue, so those parts of the difference
	/// are zero and only alpha changes. This overload is expression-bodied, so that colour is read
	/// when the method is called.
	/// </summary>
	public static IEnumerator fade(this Image _img, float _alpha, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fadeToColour(_img, new Color(_img.color.r, _img.color.g, _img.color.b, _alpha), _duration, _ease_func, _delta_time);

	public static IEnumerator fade(this List<Image> _imgs, float _alpha, float _duration, Func<float, float> _ease_func)
		=> fade(_imgs, _alpha, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Fades many images to one alpha, each keeping its own red, green and blue; per-image starts
	/// and differences live in dictionaries keyed by image.
	/// </summary>
	public static IEnumerator fade(this List<Image> _imgs, float _alpha, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<Image, Color> starts = new Dictionary<Image, Color>();
		Dictionary<Image, Color> diffs = new Dictionary<Image, Color>();

		// Each difference is the image's own colour with alpha replaced minus its current colour,
		// so it is zero in every channel except alpha.
		_imgs.ForEach(_e => { starts[_e] = _e.color; diffs[_e] = new Color(_e.color.r, _e.color.g, _e.color.b, _alpha) - _e.color; });

		while(e < _duration) {
			// Colour arithmetic is component-wise, so the eased ratio scales the alpha difference
			// alone.
			_imgs.ForEach(_e => { _e.color = starts[_e] + diffs[_e] * _ease_func(e / _duration); });
			e += _delta_time();
			yield return null;
		}
		// Rebuilt from each image's current rgb with the exact target alpha, because the loop
		// never applies a ratio of 1.
		_imgs.ForEach(_e => _e.color = new Color(_e.color.r, _e.color.g, _e.color.b, _alpha));
	}

	public static IEnumerator fadeInOutContinuous(this Image _image, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func)
		=> fadeInOutContinuous(_image, _in, _out, _in_duration, _out_duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Endless alpha pulse on an Image; like the CanvasGroup version it must be stopped from
	/// outside, and each leg starts where the previous one ended.
	/// </summary>
	public static IEnumerator fadeInOutContinuous(this Image _image, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		while(true) {
			yield return fade(_image, _in, _in_duration, _ease_func, _delta_time);
			yield return fade(_image, _out, _out_duration, _ease_func, _delta_time);
		}
	}

	#endregion

	#region Image Colour
	/// <summary>
	/// Default-clock colour fade for a single Image.
	/// </summary>
	public static IEnumerator fadeToColour(this Image _img, Color _target, float _duration, Func<float, float> _ease_func) => fadeToColour(_img, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Expression-bodied rather than an iterator, so _img.color is read here, at call time; if the
	/// image changes colour between building and starting the enumerator, the fade still begins
	/// from the colour seen at the call. The setter lambda writes each step back into the image.
	/// </summary>
	public static IEnumerator fadeToColour(this Image _img, Color _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fadeToColour(_v => _img.color = _v, _img.color, _target, _duration, _ease_func, _delta_time);

	public static IEnumerator fadeToColour(this List<Image> _imgs, Color _target, float _duration, Func<float, float> _ease) => fadeToColour(_imgs, _target, _duration, _ease, getDeltaTime);
	/// <summary>
	/// All images converge on one target colour, each from its own start, using the same
	/// capture-then-interpolate pattern as the list alpha fades.
	/// </summary>
	public static IEnumerator fadeToColour(this List<Image> _imgs, Color _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<Image, Color> starts = new Dictionary<Image, Color>();
		Dictionary<Image, Color> diffs = new Dictionary<Image, Color>();

		// Differences span all four channels here, unlike the alpha-only list fade.
		_imgs.ForEach(_e => { starts[_e] = _e.color; diffs[_e] = _target - _e.color; });

		while(e < _duration) {
			_imgs.ForEach(_e => { _e.color = starts[_e] + diffs[_e] * _ease(e / _duration); });
			e += _delta_time();
			yield return null;
		}
		// Exact target for every image once time is up.
		_imgs.ForEach(_e => _e.color = _target);
	}
	#endregion
	
	#region SpriteRenderer Alpha
	/// <summary>
	/// Alpha-only SpriteRenderer fade with the default clock.
	/// </summary>
	public static IEnumerator fade(this SpriteRenderer _spr, float _alpha, float _duration, Func<float, float> _ease_func)
		=> fade(_spr, _alpha, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Converted into a colour fade whose target keeps the renderer's current rgb, read at call
	/// time.
	/// </summary>
	public static IEnumerator fade(this SpriteRenderer _spr, float _alpha, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fadeToColour(_spr, new Color(_spr.color.r, _spr.color.g, _spr.color.b, _alpha), _duration, _ease_func, _delta_time);

	public static IEnumerator fadeInOutContinuous(this SpriteRenderer _spr, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func)
		=> fadeInOutContinuous(_spr, _in, _out, _in_duration, _out_duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Endless pulse on a SpriteRenderer; each yielded fade reads its colour at the moment that leg
	/// is created, so each leg starts from where the previous one stopped.
	/// </summary>
	public static IEnumerator fadeInOutContinuous(this SpriteRenderer _spr, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		while(true) {
			yield return fade(_spr, _in, _in_duration, _ease_func, _delta_time);
			yield return fade(_spr, _out, _out_duration, _ease_func, _delta_time);
		}
	}

	public static IEnumerator fade(this List<SpriteRenderer> _sprs, float _alpha, float _duration, Func<float, float> _ease_func)
		=> fade(_sprs, _alpha, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Per-renderer alpha fade toward one shared alpha, keeping each renderer's own rgb.
	/// </summary>
	public static IEnumerator fade(this List<SpriteRenderer> _sprs, float _alpha, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<SpriteRenderer, Color> starts = new Dictionary<SpriteRenderer, Color>();
		Dictionary<SpriteRenderer, Color> diffs = new Dictionary<SpriteRenderer, Color>();

		// Difference is zero except in alpha, as with the Image list version.
		_sprs.ForEach(_e => { starts[_e] = _e.color; diffs[_e] = new Color(_e.color.r, _e.color.g, _e.color.b, _alpha) - _e.color; });

		while(e < _duration) {
			_sprs.ForEach(_e => { _e.color = starts[_e] + diffs[_e] * _ease_func(e / _duration); });
			e += _delta_time();
			yield return null;
		}
		// Final alpha is set exactly, keeping whatever rgb each renderer has at the end.
		_sprs.ForEach(_e => _e.color = new Color(_e.color.r, _e.color.g, _e.color.b, _alpha));
	}
	#endregion
	
	#region SpriteRenderer Colour
	public static IEnumerator fadeToColour(this SpriteRenderer _spr, Color _target, float _duration, Func<float, float> _ease_func) => fadeToColour(_spr, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// The start colour is read at call time and handed to the delegate colour driver together with
	/// a setter.
	/// </summary>
	public static IEnumerator fadeToColour(this SpriteRenderer _spr, Color _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fadeToColour(_v => _spr.color = _v, _spr.color, _target, _duration, _ease_func, _delta_time);

	public static IEnumerator fadeToColour(this List<SpriteRenderer> _sprs, Color _target, float _duration, Func<float, float> _ease) => fadeToColour(_sprs, _target, _duration, _ease, getDeltaTime);
	/// <summary>
	/// List colour fade for sprites: one shared target, per-renderer starts.
	/// </summary>
	public static IEnumerator fadeToColour(this List<SpriteRenderer> _sprs, Color _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<SpriteRenderer, Color> starts = new Dictionary<SpriteRenderer, Color>();
		Dictionary<SpriteRenderer, Color> diffs = new Dictionary<SpriteRenderer, Color>();

		// Starts and differences are keyed by renderer, so a renderer listed twice keeps one
		// entry.
		_sprs.ForEach(_e => { starts[_e] = _e.color; diffs[_e] = _target - _e.color; });

		while(e < _duration) {
			_sprs.ForEach(_e => { _e.color = starts[_e] + diffs[_e] * _ease(e / _duration); });
			e += _delta_time();
			yield return null;
		}
		// Every renderer ends on the exact target colour.
		_sprs.ForEach(_e => _e.color = _target);
	}
	#endregion

	#region SpriteAlphaGroup Alpha
	/// <summary>
	/// Defaults to easeInOutFunc for SpriteAlphaGroup fades.
	/// </summary>
	public static IEnumerator fade(this SpriteAlphaGroup _group, float _target, float _duration) => fade(_group, _target, _duration, easeInOutFunc);

	public static IEnumerator fade(this SpriteAlphaGroup _group, float _target, float _duration, Func<float, float> _ease_func) => fade(_group, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Reads _group.alpha now and passes a setter, so the generic Action&lt;float&gt; fade does the
	/// stepping without touching SpriteAlphaGroup itself.
	/// </summary>
	public static IEnumerator fade(this SpriteAlphaGroup _group, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fade(_a => _group.alpha = _a, _group.alpha, _target, _duration, _ease_func, _delta_time);

	public static IEnumerator fadeInOutContinuous(this SpriteAlphaGroup _group, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func)
		=> fadeInOutContinuous(_group, _in, _out, _in_duration, _out_duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Endless pulse for a SpriteAlphaGroup, built from two yielded fades per cycle.
	/// </summary>
	public static IEnumerator fadeInOutContinuous(this SpriteAlphaGroup _group, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		while(true) {
			yield return fade(_group, _in, _in_duration, _ease_func, _delta_time);
			yield return fade(_group, _out, _out_duration, _ease_func, _delta_time);
		}
	}
	#endregion

	#region TMP_Text Alpha
	/// <summary>
	/// Both single-text forms skip the usual cascade and call the delegate fade directly; the start
	/// alpha is read at call time.
	/// </summary>
	public static IEnumerator fade(this TMP_Text _text, float _target, float _duration, Func<float, float> _ease_func)
		=> fade(_a => _text.alpha = _a, _text.alpha, _target, _duration, _ease_func, getDeltaTime);
	public static IEnumerator fade(this TMP_Text _text, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fade(_a => _text.alpha = _a, _text.alpha, _target, _duration, _ease_func, _delta_time);

	public static IEnumerator fadeInOutContinuous(this TMP_Text _text, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func)
		=> fadeInOutContinuous(_text, _in, _out, _in_duration, _out_duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Endless pulse on TMP_Text; must be stopped from outside.
	/// </summary>
	public static IEnumerator fadeInOutContinuous(this TMP_Text _text, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		while(true) {
			yield return fade(_text, _in, _in_duration, _ease_func, _delta_time);
			yield return fade(_text, _out, _out_duration, _ease_func, _delta_time);
		}
	}

	public static IEnumerator fade(this List<TMP_Text> _texts, float _alpha, float _duration, Func<float, float> _ease_func) => fade(_texts, _alpha, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Fades the alpha property of each text from its own start during the loop.
	/// </summary>
	public static IEnumerator fade(this List<TMP_Text> _texts, float _alpha, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<TMP_Text, float> starts = new Dictionary<TMP_Text, float>();
		Dictionary<TMP_Text, float> diffs = new Dictionary<TMP_Text, float>();

		_texts.ForEach(_e => { starts[_e] = _e.alpha; diffs[_e] = _alpha - _e.alpha; });

		while(e < _duration) {
			_texts.ForEach(_e => { _e.alpha = starts[_e] + diffs[_e] * _ease_func(e / _duration); });
			e += _delta_time();
			yield return null;
		}
		// The final write sets the colour rather than the alpha property, keeping each text's
		// current rgb and using _alpha for alpha.
		_texts.ForEach(_e => _e.color = new Color(_e.color.r, _e.color.g, _e.color.b, _alpha));
	}
	#endregion
	
	#region TMP_Text Colour
	public static IEnumerator fadeToColour(this TMP_Text _text, Color _target, float _duration, Func<float, float> _ease_func)
		=> fadeToColour(_c => _text.color = _c, _text.color, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Colour fade on one text, starting from the colour read at call time.
	/// </summary>
	public static IEnumerator fadeToColour(this TMP_Text _text, Color _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fadeToColour(_c => _text.color = _c, _text.color, _target, _duration, _ease_func, _delta_time);

	public static IEnumerator fadeToColour(this List<TMP_Text> _texts, Color _target, float _duration, Func<float, float> _ease) => fadeToColour(_texts, _target, _duration, _ease, getDeltaTime);
	/// <summary>
	/// List colour fade for texts, with per-text start and difference dictionaries.
	/// </summary>
	public static IEnumerator fadeToColour(this List<TMP_Text> _texts, Color _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<TMP_Text, Color> starts = new Dictionary<TMP_Text, Color>();
		Dictionary<TMP_Text, Color> diffs = new Dictionary<TMP_Text, Color>();

		_texts.ForEach(_e => { starts[_e] = _e.color; diffs[_e] = _target - _e.color; });

		while(e < _duration) {
			_texts.ForEach(_e => { _e.color = starts[_e] + diffs[_e] * _ease(e / _duration); });
			e += _delta_time();
			yield return null;
		}
		// All texts end on the exact target colour.
		_texts.ForEach(_e => _e.color = _target);
	}
	#endregion
	
	#region IEnumerator Generators
	public static IEnumerator fade(this Action<float> _set_alpha, float _start_alpha, float _target, float _duration, Func<float, float> _ease_func) => fade(_set_alpha, _start_alpha, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Generic alpha driver behind the SpriteAlphaGroup and TMP_Text fades. It never reads the
	/// animated object, so the caller supplies the start value and a setter that receives every
	/// step. Example: start 0.2, target 1 and a linear ease at ratio 0.5 writes 0.6.
	/// </summary>
	public static IEnumerator fade(this Action<float> _set_alpha, float _start_alpha, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float diff = _target - _start_alpha;
		float e = 0f;
		while(e < _duration) {
			_set_alpha(_start_alpha + diff * _ease_func(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// The setter receives the exact target once the loop ends.
		_set_alpha(_target);
	}

	public static IEnumerator fadeInOutContinuous(this Action<float> _set_alpha, float _start_alpha, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func)
	=> fadeInOutContinuous(_set_alpha, _start_alpha, _in, _out, _in_duration, _out_duration, _ease_func, getDeltaTime);

	/// <summary>
	/// The setter cannot be read back, so a holds where each in-leg starts: _start_alpha on the
	/// first pass and _out after that, which is where each out-leg ended. Example: start 0, in 1,
	/// out 0.2 runs 0 to 1, 1 to 0.2, 0.2 to 1, and so on without end.
	/// </summary>
	public static IEnumerator fadeInOutContinuous(this Action<float> _set_alpha, float _start_alpha, float _in, float _out, float _in_duration, float _out_duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float a = _start_alpha;
		while(true) {
			yield return fade(_set_alpha, a, _in, _in_duration, _ease_func, _delta_time);
			// The out-leg starts from _in because the previous leg finished exactly there.
			yield return fade(_set_alpha, _in, _out, _out_duration, _ease_func, _delta_time);
			a = _out;
		}
	}

	public static IEnumerator fade(this Action<Color> _set_colour, Color _start_colour, float _alpha, float _duration, Func<float, float> _ease_func)
		=> fade(_set_colour, _start_colour, _alpha, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// The alpha target is built from _start_colour's rgb, so only alpha moves.
	/// </summary>
	public static IEnumerator fade(this Action<Color> _set_colour, Color _start_colour, float _alpha, float _duration, Func<float, float> _ease_func, Func<float> _delta_time)
		=> fadeToColour(_set_colour, _start_colour, new Color(_start_colour.r, _start_colour.g, _start_colour.b, _alpha), _duration, _ease_func, _delta_time);

	public static IEnumerator fadeToColour(this Action<Color> _set_colour, Color _start_colour, Color _target, float _duration, Func<float, float> _ease_func) => fadeToColour(_set_colour, _start_colour, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Generic colour driver behind the Image, SpriteRenderer and TMP_Text colour fades; as with
	/// the alpha driver, the start colour comes from the caller.
	/// </summary>
	public static IEnumerator fadeToColour(this Action<Color> _set_colour, Color _start_colour, Color _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		// Colour subtraction and scaling act on r, g, b and a separately, so all four channels
		// follow the same eased curve.
		Color diff = _target - _start_colour;
		float e = 0f;
		while(e < _duration) {
			_set_colour(_start_colour + diff * _ease_func(e/_duration));
			e += _delta_time();
			yield return null;
		}
		// The setter gets the exact target after the last frame.
		_set_colour(_target);
	}
	#endregion
#endregion

#region Crossfades

#region Sprite Renderer
	/// <summary>
	/// The incoming sprite's target alpha defaults to 1.
	/// </summary>
	public static IEnumerator crossFade(this SpriteRenderer _in, SpriteRenderer _out, float _duration, Func<float, float> _ease) => crossFade(_in, _out, _duration, 1f, _ease, getDeltaTime);
	public static IEnumerator crossFade(this SpriteRenderer _in, SpriteRenderer _out, float _duration, float _in_alpha, Func<float, float> _ease) => crossFade(_in, _out, _duration, _in_alpha, _ease, getDeltaTime);
	/// <summary>
	/// The alpha is turned into a colour target from _in's current colour, read at call time; the
	/// start colours are read later, when the iterator first runs.
	/// </summary>
	public static IEnumerator crossFade(this SpriteRenderer _in, SpriteRenderer _out, float _duration, float _in_alpha, Func<float, float> _ease, Func<float> _delta_time) =>
		crossFade(_in, _out, _duration, _in.color.setAlpha(_in_alpha), _ease, _delta_time);

	public static IEnumerator crossFade(this SpriteRenderer _in, SpriteRenderer _out, float _duration, Color _in_colour, Func<float, float> _ease) => crossFade(_in, _out, _duration, _in_colour, _ease, getDeltaTime);
	/// <summary>
	/// Fades _in toward _in_colour and _out toward its own colour at alpha 0, both driven by the
	/// same eased ratio, so one rises as the other falls.
	/// </summary>
	public static IEnumerator crossFade(this SpriteRenderer _in, SpriteRenderer _out, float _duration, Color _in_colour, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Color start_in = _in.color, start_out = _out.color;
		// diff_out changes only alpha, because its target is _out's own colour with alpha set to
		// 0.
		Color diff_in = _in_colour - start_in, diff_out = (_out.color.setAlpha(0f)) - start_out;

		while(e < _duration) {
			// Both renderers are written every frame from their captured starts, so outside
			// changes to either colour during the crossfade are overwritten.
			_in.color = start_in + diff_in * _ease(e / _duration);
			_out.color = start_out + diff_out * _ease(e / _duration);

			e += _delta_time();
			yield return null;
		}
		_in.color = _in_colour;
		// Built from start_out, so the outgoing renderer ends with its starting rgb and zero
		// alpha.
		_out.color = start_out.setAlpha(0f);
	}
	#endregion
	
	#region Images
	/// <summary>
	/// Image crossfade with a default incoming alpha of 1.
	/// </summary>
	public static IEnumerator crossFade(this Image _in, Image _out, float _duration, Func<float, float> _ease) => crossFade(_in, _out, _duration, 1f, _ease, getDeltaTime);
	public static IEnumerator crossFade(this Image _in, Image _out, float _duration, float _in_alpha, Func<float, float> _ease) => crossFade(_in, _out, _duration, _in_alpha, _ease, getDeltaTime);
	/// <summary>
	/// The target colour is taken from _in's colour at call time with the alpha replaced.
	/// </summary>
	public static IEnumerator crossFade(this Image _in, Image _out, float _duration, float _in_alpha, Func<float, float> _ease, Func<float> _delta_time) =>
		crossFade(_in, _out, _duration, _in.color.setAlpha(_in_alpha), _ease, _delta_time);

	public static IEnumerator crossFade(this Image _in, Image _out, float _duration, Color _in_colour, Func<float, float> _ease) => crossFade(_in, _out, _duration, _in_colour, _ease, getDeltaTime);
	/// <summary>
	/// Same pattern as the sprite crossfade: _in eases to _in_colour while _out eases to zero alpha
	/// with its own rgb.
	/// </summary>
	public static IEnumerator crossFade(this Image _in, Image _out, float _duration, Color _in_colour, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Color start_in = _in.color, start_out = _out.color;
		Color diff_in = _in_colour - start_in, diff_out = (_out.color.setAlpha(0f)) - start_out;

		while(e < _duration) {
			_in.color = start_in + diff_in * _ease(e / _duration);
			_out.color = start_out + diff_out * _ease(e / _duration);

			e += _delta_time();
			yield return null;
		}
		_in.color = _in_colour;
		// The outgoing image finishes fully transparent, keeping the rgb it started with.
		_out.color = start_out.setAlpha(0f);
	}
	#endregion
	
	#region Delegates
	/// <summary>
	/// Delegate defaults: in starts at 0, out starts at 1, and in ends at 1.
	/// </summary>
	public static IEnumerator crossFade(this Action<float> _set_in, Action<float> _set_out, float _duration, Func<float, float> _ease) => crossFade(_set_in, _set_out, _duration, 0f, 1f, 1f, _ease, getDeltaTime);

	public static IEnumerator crossFade(this Action<float> _set_in, Action<float> _set_out, float _duration, float _starting_in_alpha, float _starting_out_alpha, float _target_in_alpha, Func<float, float> _ease) =>
		crossFade(_set_in, _set_out, _duration, _starting_in_alpha, _starting_out_alpha, _target_in_alpha, _ease, getDeltaTime);
	/// <summary>
	/// Neither setter can be read, so the caller supplies both starting alphas; the outgoing side
	/// always ends at 0.
	/// </summary>
	public static IEnumerator crossFade(this Action<float> _set_in, Action<float> _set_out, float _duration, float _starting_in_alpha, float _starting_out_alpha, float _target_in_alpha, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float diff_in = _target_in_alpha - _starting_in_alpha;
		// The outgoing target is fixed at 0, so its difference is simply the negated start.
		float diff_out = 0f - _starting_out_alpha;
		while(e < _duration) {
			_set_in(_starting_in_alpha + diff_in * _ease(e / _duration));
			_set_out(_starting_out_alpha + diff_out * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		_set_in(_target_in_alpha);
		// Exact end values after the loop: in at its target, out at 0.
		_set_out(0f);
	}
	#endregion
#endregion

#region Transform Rotators
	/// <summary>
	/// Wraps the single transform in a one-element list so the list overload does the work.
	/// </summary>
	public static IEnumerator rotateTransform(this Transform _trans, Quaternion _target, float _duration, Func<float, float> _ease) => rotateTransform(new List<Transform> { _trans }, _target, _duration, _ease);
	public static IEnumerator rotateTransform(this List<Transform> _trans, Quaternion _target, float _duration, Func<float, float> _ease) => rotateTransform(_trans, _target, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Each transform interpolates with Quaternion.Lerp from its own starting local rotation to the
	/// one shared target.
	/// </summary>
	public static IEnumerator rotateTransform(this List<Transform> _trans, Quaternion _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float _e = 0f;
		// starting_rots is indexed in parallel with _trans, so the list must keep the same length
		// and order while this runs.
		List<Quaternion> starting_rots = _trans.Select(b => b.localRotation).ToList();
		while(_e < _duration) {
			for(int a = 0; a < starting_rots.Count; a++)
				_trans[a].localRotation = Quaternion.Lerp(starting_rots[a], _target, _ease(_e / _duration));
			_e += _delta_time();
			yield return null;
		}
		// All transforms snap to the shared target rotation.
		_trans.ForEach(e => e.localRotation = _target);
	}

	public static IEnumerator rotateTransform(this Transform _trans, float _degrees, float _duration, Func<float, float> _ease) => rotateTransform(_trans, _degrees, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Rotates about z only, writing 0 for x and y every frame. The difference is a plain
	/// subtraction with no wrapping: from 350 to 10 degrees it turns by -340; the Direction and
	/// Smart variants handle wrapping.
	/// </summary>
	public static IEnumerator rotateTransform(this Transform _trans, float _degrees, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		// eulerAngles.z is reported in the range 0 to 360, which is what the subtraction starts
		// from.
		float starting_rot = _trans.localRotation.eulerAngles.z, diff = _degrees - starting_rot;

		while(e < _duration) {
			_trans.localRotation = Quaternion.Euler(0f, 0f, starting_rot + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// Final rotation is exactly _degrees about z.
		_trans.localRotation = Quaternion.Euler(0f, 0f, _degrees);
	}

	public static IEnumerator rotateTransformGlobal(this Transform _trans, Quaternion _target, float _duration, Func<float, float> _ease) => rotateTransformGlobal(new List<Transform> { _trans }, _target, _duration, _ease);
	public static IEnumerator rotateTransformGlobal(this List<Transform> _trans, Quaternion _target, float _duration, Func<float, float> _ease) => rotateTransformGlobal(_trans, _target, _duration, _ease, getDeltaTime);
	/// <summary>
	/// World-space version of the list rotation, reading and writing rotation instead of
	/// localRotation.
	/// </summary>
	public static IEnumerator rotateTransformGlobal(this List<Transform> _trans, Quaternion _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float _e = 0f;
		List<Quaternion> starting_rots = _trans.Select(b => b.rotation).ToList();
		while(_e < _duration) {
			for(int a = 0; a < starting_rots.Count; a++)
				_trans[a].rotation = Quaternion.Lerp(starting_rots[a], _target, _ease(_e / _duration));
			_e += _delta_time();
			yield return null;
		}
		_trans.ForEach(e => e.rotation = _target);
	}
	public static IEnumerator rotateTransformGlobal(this Transform _trans, float _degrees, float _duration, Func<float, float> _ease) => rotateTransformGlobal(_trans, _degrees, _duration, _ease, getDeltaTime);

	/// <summary>
	/// World-space z rotation with the same unwrapped difference as the local version.
	/// </summary>
	public static IEnumerator rotateTransformGlobal(this Transform _trans, float _degrees, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float starting_rot = _trans.rotation.eulerAngles.z, diff = _degrees - starting_rot;

		while(e < _duration) {
			_trans.rotation = Quaternion.Euler(0f, 0f, starting_rot + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		_trans.rotation = Quaternion.Euler(0f, 0f, _degrees);
	}

	// Direction type means can specify which direction to rotate in with a boolean
	public static IEnumerator rotateTransformDirection(this Transform _trans, float _degrees, float _duration, bool _clockwise, Func<float, float> _ease) =>
		rotateTransformDirection(_trans, _degrees, _duration, _clockwise, _ease, getDeltaTime);

	/// <summary>
	/// Rotates in a chosen direction by shifting one end by 360 degrees so that the difference has
	/// the required sign.
	/// </summary>
	public static IEnumerator rotateTransformDirection(this Transform _trans, float _degrees, float _duration, bool _clockwise, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float starting_rot = _trans.localRotation.eulerAngles.z, diff = 0f;

		// Not clockwise means z increases. If the start is already past the target, 360 is added
		// to the target. Example: start 350, target 10 gives target 370 and a difference of +20.
		if(!_clockwise) {
			// positive direction
			if(starting_rot > _degrees)
				_degrees += 360f;
			// After the shift the difference is zero or positive for starts and targets within 0
			// to 360.
			diff = _degrees - starting_rot;
		}
		else {
			// negative direction
			if(starting_rot < _degrees)
				starting_rot += 360f;
			diff = _degrees - starting_rot;
		}

		while(e < _duration) {
			_trans.localRotation = Quaternion.Euler(0f, 0f, starting_rot + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// _degrees may carry the added 360; Euler angles that differ by 360 give the same
		// rotation.
		_trans.localRotation = Quaternion.Euler(0f, 0f, _degrees);
	}

	public static IEnumerator rotateTransformDirectionGlobal(this Transform _trans, float _degrees, float _duration, bool _clockwise, Func<float, float> _ease) =>
		rotateTransformDirectionGlobal(_trans, _degrees, _duration, _clockwise, _ease, getDeltaTime);

	/// <summary>
	/// World-space version of the directional rotation, with the same 360 shift rules.
	/// </summary>
	public static IEnumerator rotateTransformDirectionGlobal(this Transform _trans, float _degrees, float _duration, bool _clockwise, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float starting_rot = _trans.rotation.eulerAngles.z, diff = 0f;

		if(!_clockwise) {
			// positive direction
			if(starting_rot > _degrees)
				_degrees += 360f;
			diff = _degrees - starting_rot;
		}
		else {
			// negative direction
			if(starting_rot < _degrees)
				starting_rot += 360f;
			diff = _degrees - starting_rot;
		}

		while(e < _duration) {
			_trans.rotation = Quaternion.Euler(0f, 0f, starting_rot + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		_trans.rotation = Quaternion.Euler(0f, 0f, _degrees);
	}

	// Smart type finds it's own way to get there
	public static IEnumerator rotateTransformSmart(this Transform _trans, float _target, float _duration) => rotateTransformSmart(_trans, _target, _duration, _a => _a);
	public static IEnumerator rotateTransformSmart(this Transform _trans, float _target, float _duration, Func<float, float> _ease) => rotateTransformSmart(_trans, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Turns by the shortest signed angle to the target instead of a fixed direction, with an
	/// identity ease when none is given.
	/// </summary>
	public static IEnumerator rotateTransformSmart(this Transform _trans, float _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float starting_angle = _trans.localEulerAngles.z;
		// Brings the start into -180 to 180; example 350 becomes -10. The loops handle any
		// out-of-range value, not just a single wrap.
		while(starting_angle > 180)
			starting_angle -= 360;
		while(starting_angle < -180)
			starting_angle += 360;

		// Mathf.DeltaAngle returns the signed shortest difference, between -180 and 180. Example:
		// start -10, target 20 gives +30; start 170, target -170 gives +20 rather than -340.
		float diff = Mathf.DeltaAngle(starting_angle, _target);

		float e = 0f;
		while(e < _duration) {
			_trans.localRotation = Quaternion.Euler(0f, 0f, starting_angle + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// Ends exactly at _target about z.
		_trans.localRotation = Quaternion.Euler(0f, 0f, _target);
	}

	public static IEnumerator rotateTransformSmartGlobal(this Transform _trans, float _target, float _duration, Func<float, float> _ease) => rotateTransformSmartGlobal(_trans, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// World-space shortest-path rotation, with the same normalisation and DeltaAngle step.
	/// </summary>
	public static IEnumerator rotateTransformSmartGlobal(this Transform _trans, float _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float starting_angle = _trans.eulerAngles.z;
		while(starting_angle > 180)
			starting_angle -= 360;
		while(starting_angle < -180)
			starting_angle += 360;

		float diff = Mathf.DeltaAngle(starting_angle, _target);

		float e = 0f;
		while(e < _duration) {
			_trans.rotation = Quaternion.Euler(0f, 0f, starting_angle + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		_trans.rotation = Quaternion.Euler(0f, 0f, _target);
	}

	public static IEnumerator rotateTransformToMovingTarget(this Transform _trans, Func<float> _degrees, float _duration, Func<float, float> _ease) => rotateTransformToMovingTarget(_trans, _degrees, _duration, _ease, getDeltaTime);

	/// <summary>
	/// The start is fixed, but the target function is called every frame, so the eased ratio
	/// applies to a difference that can change while the rotation runs.
	/// </summary>
	public static IEnumerator rotateTransformToMovingTarget(this Transform _trans, Func<float> _degrees, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float starting_rot = _trans.localRotation.eulerAngles.z;

		while(e < _duration) {
			// Recomputed inside the loop so the turn follows a moving target; no wrapping is
			// applied to this difference.
			float diff = _degrees() - starting_rot;
			_trans.localRotation = Quaternion.Euler(0f, 0f, starting_rot + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// The target is read once more for the final snap.
		_trans.localRotation = Quaternion.Euler(0f, 0f, _degrees());
	}
	public static IEnumerator rotateTransformToMovingTargetGlobal(this Transform _trans, Func<float> _degrees, float _duration, Func<float, float> _ease) => rotateTransformToMovingTargetGlobal(_trans, _degrees, _duration, _ease, getDeltaTime);

	/// <summary>
	/// World-space version of the moving-target rotation.
	/// </summary>
	public static IEnumerator rotateTransformToMovingTargetGlobal(this Transform _trans, Func<float> _degrees, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float starting_rot = _trans.rotation.eulerAngles.z;

		while(e < _duration) {
			float diff = _degrees() - starting_rot;
			_trans.rotation = Quaternion.Euler(0f, 0f, starting_rot + diff * _ease(e / _duration));
			e += _delta_time();
			yield return null;
		}
		_trans.rotation = Quaternion.Euler(0f, 0f, _degrees());
	}
	#endregion

#region Transform Movers
	/// <summary>
	/// Identity ease for the shortest local move.
	/// </summary>
	public static IEnumerator moveTransform(this Transform _trans, Vector3 _target, float _duration) => moveTransform(_trans, _target, _duration, _a => _a);
	public static IEnumerator moveTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func) => moveTransform(_trans, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Local-space move with the standard capture, interpolate and snap pattern.
	/// </summary>
	public static IEnumerator moveTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.localPosition;
		Vector3 diff = _target - start;

		while(e < _duration) {
			_trans.localPosition = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.localPosition = _target;
	}

	public static IEnumerator moveTransform(this Transform _trans, Func<Vector3> _target, float _duration, Func<float, float> _ease_func) => moveTransform(_trans, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// The target function is called once for the difference and once more for the final snap, so a
	/// target that moves mid-way is only caught at the end; moveTransformToMovingTarget re-reads it
	/// every frame instead.
	/// </summary>
	public static IEnumerator moveTransform(this Transform _trans, Func<Vector3> _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.localPosition;
		Vector3 diff = _target() - start;

		while(e < _duration) {
			_trans.localPosition = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.localPosition = _target();
	}

	public static IEnumerator moveTransformGlobal(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func) => moveTransformGlobal(_trans, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// World-space move using position instead of localPosition.
	/// </summary>
	public static IEnumerator moveTransformGlobal(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.position;
		Vector3 diff = _target - start;

		while(e < _duration) {
			_trans.position = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.position = _target;
	}

	public static IEnumerator moveTransforms(this List<Transform> _trans, Vector3 _target, float _duration, Func<float, float> _ease_func) => moveTransforms(_trans, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// All transforms converge on the same local position, each from its own start, tracked in
	/// dictionaries keyed by transform.
	/// </summary>
	public static IEnumerator moveTransforms(this List<Transform> _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<Transform, Vector3> starts = new Dictionary<Transform, Vector3>();
		Dictionary<Transform, Vector3> diffs = new Dictionary<Transform, Vector3>();
		_trans.ForEach(_e => { starts[_e] = _e.localPosition; diffs[_e] = _target - _e.localPosition; });
		while(e < _duration) {
			_trans.ForEach(_e => _e.localPosition = starts[_e] + diffs[_e] * _ease_func(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// Every transform snaps to the shared target.
		_trans.ForEach(_e => _e.localPosition = _target);
	}

	public static IEnumerator moveTransformAround(this Transform _trans, Vector2 _centre, float _distance, float _starting_theta, float _end_theta, float _duration, Func<float, float> _ease_func) => moveTransformAround(_trans, _centre, _distance, _starting_theta, _end_theta, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Moves along an arc at a fixed radius: each frame the angle is eased from _starting_theta to
	/// _end_theta, the vector (radius, angle) goes through polarToCartesian, and the result is
	/// added to _centre.
	/// </summary>
	public static IEnumerator moveTransformAround(this Transform _trans, Vector2 _centre, float _distance, float _starting_theta, float _end_theta, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e_time = 0f;
		float start = _starting_theta, diff = _end_theta - _starting_theta;
		while(e_time < _duration) {
			// The sum is a Vector2, so assigning it to localPosition sets z to 0.
			_trans.localPosition = _centre + new Vector2(_distance, start + diff * _ease_func(e_time / _duration)).polarToCartesian();
			e_time += _delta_time();
			yield return null;
		}
		// Final point uses _end_theta exactly.
		_trans.localPosition = _centre + new Vector2(_distance, _end_theta).polarToCartesian();
	}

	public static IEnumerator moveTransformToMovingTarget(this Transform _trans, Func<Vector3> _get_pos, float _duration) => moveTransformToMovingTarget(_trans, _get_pos, _duration, _a => _a);
	public static IEnumerator moveTransformToMovingTarget(this Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func) => moveTransformToMovingTarget(_trans, _get_pos, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Local move toward a target that is sampled every frame, from a fixed start.
	/// </summary>
	public static IEnumerator moveTransformToMovingTarget(this Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.localPosition;

		while(e < _duration) {
			// Recomputed each frame, so the eased ratio always applies to the current gap between
			// the fixed start and where the target is now.
			Vector3 diff = _get_pos() - start;
			_trans.localPosition = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		// Final snap reads the target again, in case it moved since the last frame.
		_trans.localPosition = _get_pos();
	}

	public static IEnumerator moveTransformToMovingTargetGlobal(this Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func) => moveTransformToMovingTargetGlobal(_trans, _get_pos, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// World-space version of the moving-target move.
	/// </summary>
	public static IEnumerator moveTransformToMovingTargetGlobal(this Transform _trans, Func<Vector3> _get_pos, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.position;

		while(e < _duration) {
			Vector3 diff = _get_pos() - start;
			_trans.position = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.position = _get_pos();
	}

	public static IEnumerator moveTransformsRelative(this List<Transform> _trans, Vector3 _diff, float _duration, Func<float, float> _ease_func) => moveTransformsRelative(_trans, _diff, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Offsets each transform by the same _diff from its own starting local position, for example
	/// shifting a row of items down together by (0, -1, 0).
	/// </summary>
	public static IEnumerator moveTransformsRelative(this List<Transform> _trans, Vector3 _diff, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<Transform, Vector3> starts = new Dictionary<Transform, Vector3>();
		_trans.ForEach(_e => { starts[_e] = _e.localPosition; });
		while(e < _duration) {
			_trans.ForEach(_e => _e.localPosition = starts[_e] + _diff * _ease_func(e / _duration));
			e += _delta_time();
			yield return null;
		}
		// Ends at each start plus the full offset instead of re-reading positions.
		_trans.ForEach(_e => _e.localPosition = starts[_e] + _diff);
	}

	public static IEnumerator moveTransformsRelativeGlobal(this List<Transform> _trans, Vector3 _diff, float _duration, Func<float, float> _ease_func) => moveTransformsRelativeGlobal(_trans, _diff, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// World-space version of the relative move.
	/// </summary>
	public static IEnumerator moveTransformsRelativeGlobal(this List<Transform> _trans, Vector3 _diff, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Dictionary<Transform, Vector3> starts = new Dictionary<Transform, Vector3>();
		_trans.ForEach(_e => { starts[_e] = _e.position; });
		while(e < _duration) {
			_trans.ForEach(_e => _e.position = starts[_e] + _diff * _ease_func(e / _duration));
			e += _delta_time();
			yield return null;
		}
		_trans.ForEach(_e => _e.position = starts[_e] + _diff);
	}

	public static IEnumerator moveTransformAtSpeed(this Transform _trans, Vector3 _target, float _speed) =>
		moveTransformAtSpeed(_trans, _target, _speed, _f => _f, getDeltaTime);
	public static IEnumerator moveTransformAtSpeed(this Transform _trans, Vector3 _target, float _speed, Func<float, float> _ease) =>
		moveTransformAtSpeed(_trans, _target, _speed, _ease, getDeltaTime);

	/// <summary>
	/// Duration is distance over speed, measured at call time: 6 units at speed 2 gives 3 seconds.
	/// A speed of 0 with a positive distance makes the duration infinite, so the move never ends.
	/// </summary>
	public static IEnumerator moveTransformAtSpeed(this Transform _trans, Vector3 _target, float _speed, Func<float, float> _ease, Func<float> _delta_time) =>
		moveTransform(_trans, _target, (_target - _trans.localPosition).magnitude / _speed, _ease, _delta_time);

	public static IEnumerator doubleMove(this Transform _trans, Vector3 _starting_target, Vector3 _end_target, float _duration, Func<float, float> _target_ease, Func<float, float> _ease) =>
		doubleMove(_trans, _starting_target, _end_target, _duration, _target_ease, _ease, getDeltaTime);
	/// <summary>
	/// Moves toward a target that itself slides between two points, giving two independent curves.
	/// </summary>
	public static IEnumerator doubleMove(this Transform _trans, Vector3 _starting_target, Vector3 _end_target, float _duration, Func<float, float> _target_ease, Func<float, float> _ease, Func<float> _delta_time) {
		Vector3 target_diff = _end_target - _starting_target;
		float e = 0f;
		Vector3 start = _trans.localPosition;

		while(e < _duration) {
			// The target slides from _starting_target to _end_target on _target_ease, while the
			// transform eases from its fixed start toward where the target currently is. Example
			// with both eases linear at ratio 0.5: the target is halfway along, and the position
			// is halfway from start to that target.
			Vector3 target = _starting_target + target_diff * _target_ease(e / _duration);
			Vector3 diff = target - start;
			_trans.localPosition = start + diff * _ease(e / _duration);
			e += _delta_time();
			yield return null;
		}
		// Ends on _end_target, where the moving target finishes.
		_trans.localPosition = _end_target;
	}

	/// <summary>
	/// A single duration is copied to all three axes, keeping separate eases.
	/// </summary>
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float, float> _z_ease) =>
		moveTransformAxis(_trans, _target, new Vector3(_duration, _duration, _duration), _x_ease, _y_ease, _z_ease);
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector3 _target, Vector3 _duration, Func<float, float> _ease) => moveTransformAxis(_trans, _target, _duration, _ease, _ease, _ease);
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector3 _target, Vector3 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float, float> _z_ease) => moveTransformAxis(_trans, _target, _duration, _x_ease, _y_ease, _z_ease, getDeltaTime);
	/// <summary>
	/// Each axis has its own duration and ease, and the loop lasts as long as the longest axis.
	/// </summary>
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector3 _target, Vector3 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float, float> _z_ease, Func<float> _delta_time) {
		Vector3 start = _trans.localPosition, diff = _target - start;
		float e = 0f;
		float max_duration = Mathf.Max(_duration.x, _duration.y, _duration.z);
		while(e < max_duration) {
			// e is advanced before sampling, so the first written frame already shows one frame of
			// progress.
			e += _delta_time();
			Vector3 temp_pos = start;
			// Each ratio is clamped to 1, so an axis whose duration has passed holds its end value
			// while longer axes continue. Example: durations (1, 2, 0.5) run for 2 seconds, with z
			// done after 0.5. A zero duration on an axis gives an infinite ratio once e is
			// positive, clamped to 1.
			temp_pos.x += diff.x * _x_ease(Mathf.Min(e / _duration.x, 1f));
			temp_pos.y += diff.y * _y_ease(Mathf.Min(e / _duration.y, 1f));
			temp_pos.z += diff.z * _z_ease(Mathf.Min(e / _duration.z, 1f));
			_trans.localPosition = temp_pos;
			yield return null;
		}
		// Exact target once the longest axis is done.
		_trans.localPosition = _target;
	}

	public static IEnumerator moveTransformAxis(this Transform _trans, Vector2 _target, float _duration, Func<float, float> _x_ease, Func<float, float> _y_ease) =>
		moveTransformAxis(_trans, _target, new Vector2(_duration, _duration), _x_ease, _y_ease);
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector2 _target, Vector2 _duration, Func<float, float> _ease) => moveTransformAxis(_trans, _target, _duration, _ease, _ease);
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector2 _target, Vector2 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease) => moveTransformAxis(_trans, _target, _duration, _x_ease, _y_ease, getDeltaTime);
	/// <summary>
	/// The Vector2 overload reads only x and y, and assigning the Vector2 to localPosition sets z
	/// to 0.
	/// </summary>
	public static IEnumerator moveTransformAxis(this Transform _trans, Vector2 _target, Vector2 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float> _delta_time) {
		Vector2 start = _trans.localPosition, diff = _target - start;
		float e = 0f;
		float max_duration = Mathf.Max(_duration.x, _duration.y);
		while(e < max_duration) {
			e += _delta_time();
			Vector2 temp_pos = start;
			temp_pos.x += diff.x * _x_ease(Mathf.Min(e / _duration.x, 1f));
			temp_pos.y += diff.y * _y_ease(Mathf.Min(e / _duration.y, 1f));
			_trans.localPosition = temp_pos;
			yield return null;
		}
		_trans.localPosition = _target;
	}

	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float, float> _z_ease) =>
		moveTransformAxisGlobal(_trans, _target, new Vector3(_duration, _duration, _duration), _x_ease, _y_ease, _z_ease);
	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector3 _target, Vector3 _duration, Func<float, float> _ease) => moveTransformAxisGlobal(_trans, _target, _duration, _ease, _ease, _ease);
	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector3 _target, Vector3 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float, float> _z_ease) => moveTransformAxisGlobal(_trans, _target, _duration, _x_ease, _y_ease, _z_ease, getDeltaTime);
	/// <summary>
	/// World-space per-axis move with the same clamping rule.
	/// </summary>
	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector3 _target, Vector3 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float, float> _z_ease, Func<float> _delta_time) {
		Vector3 start = _trans.position, diff = _target - start;
		float e = 0f;
		float max_duration = Mathf.Max(_duration.x, _duration.y, _duration.z);
		while(e < max_duration) {
			e += _delta_time();
			Vector3 temp_pos = start;
			temp_pos.x += diff.x * _x_ease(Mathf.Min(e / _duration.x, 1f));
			temp_pos.y += diff.y * _y_ease(Mathf.Min(e / _duration.y, 1f));
			temp_pos.z += diff.z * _z_ease(Mathf.Min(e / _duration.z, 1f));
			_trans.position = temp_pos;
			yield return null;
		}
		_trans.position = _target;
	}

	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector2 _target, float _duration, Func<float, float> _x_ease, Func<float, float> _y_ease) =>
		moveTransformAxisGlobal(_trans, _target, new Vector2(_duration, _duration), _x_ease, _y_ease);
	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector2 _target, Vector2 _duration, Func<float, float> _ease) => moveTransformAxisGlobal(_trans, _target, _duration, _ease, _ease);
	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector2 _target, Vector2 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease) => moveTransformAxisGlobal(_trans, _target, _duration, _x_ease, _y_ease, getDeltaTime);
	/// <summary>
	/// World-space two-axis move; assigning the Vector2 to position sets world z to 0.
	/// </summary>
	public static IEnumerator moveTransformAxisGlobal(this Transform _trans, Vector2 _target, Vector2 _duration, Func<float, float> _x_ease, Func<float, float> _y_ease, Func<float> _delta_time) {
		Vector2 start = _trans.position, diff = _target - start;
		float e = 0f;
		float max_duration = Mathf.Max(_duration.x, _duration.y);
		while(e < max_duration) {
			e += _delta_time();
			Vector2 temp_pos = start;
			temp_pos.x += diff.x * _x_ease(Mathf.Min(e / _duration.x, 1f));
			temp_pos.y += diff.y * _y_ease(Mathf.Min(e / _duration.y, 1f));
			_trans.position = temp_pos;
			yield return null;
		}
		_trans.position = _target;
	}

	// not relative to transform lmao
	public static IEnumerator moveTransformAlongLineAtSpeed(this Transform _trans, List<Vector3> _targets, float _speed, Func<float, float> _ease_func) => moveTransformAlongLineAtSpeed(_trans, _targets, _speed, _ease_func, getDeltaTime);

	/// <summary>
	/// Moves through a list of points at a constant overall speed by turning speed into a total
	/// duration.
	/// </summary>
	public static IEnumerator moveTransformAlongLineAtSpeed(this Transform _trans, List<Vector3> _targets, float _speed, Func<float, float> _ease_func, Func<float> _delta_time) {
		if(_targets.Count < 2) {
			// One point becomes a plain move whose duration is distance over speed; an empty list
			// logs an error and ends without moving.
			if(_targets.Count == 1) // if theres only 1 point then just move towards it
				yield return moveTransform(_trans, _targets[0], (_targets[0] - _trans.localPosition).magnitude / _speed, _ease_func, _delta_time);
			else
				Debug.LogError("Cannot move transform along line as list of target positions is empty!!!");
			yield break;
		}

		// Builds (cumulative distance, point) pairs, starting with the current local position at
		// distance 0, each step measuring from the previous pair's point; the accumulator is
		// whatever add returns. Example: start (0,0,0) with targets (3,0,0) and (3,4,0) gives
		// distances 0, 3 and 7.
		List<(float distance_till_point, Vector3 point)> targets_with_distances =
			_targets.Aggregate(new List<(float distance_till_point, Vector3 point)> { (0f, _trans.localPosition) },
			(_a, _p) => _a.add((_a[_a.Count - 1].distance_till_point + (_a[_a.Count - 1].point - _p).magnitude, _p)));

		// Path length is the cumulative distance of the last pair.
		float total_distance = targets_with_distances[targets_with_distances.Count - 1].distance_till_point;

		// Duration is length over speed, so 7 units at speed 2 takes 3.5 seconds.
		yield return moveTransformAlongLine(_trans, targets_with_distances, total_distance, total_distance / _speed, _ease_func, _delta_time);
	}

	public static IEnumerator moveTransformAlongLine(this Transform _trans, List<Vector3> _targets, float _duration) =>
		moveTransformAlongLine(_trans, _targets, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator moveTransformAlongLine(this Transform _trans, List<Vector3> _targets, float _duration, Func<float, float> _ease_func) =>
		moveTransformAlongLine(_trans, _targets, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Same path walk but with a caller-chosen duration; one point becomes a plain move over that
	/// duration.
	/// </summary>
	public static IEnumerator moveTransformAlongLine(this Transform _trans, List<Vector3> _targets, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		if(_targets.Count < 2) {
			if(_targets.Count == 1) // if theres only 1 point then just move towards it
				yield return moveTransform(_trans, _targets[0], _duration, _ease_func, _delta_time);
			else
				Debug.LogError("Cannot move transform along line as list of target positions is empty!!!");
			yield break;
		}

		List<(float distance_till_point, Vector3 point)> targets_with_distances =
			_targets.Aggregate(new List<(float distance_till_point, Vector3 point)> { (0f, _trans.localPosition) },
			(_a, _p) => _a.add((_a[_a.Count - 1].distance_till_point + (_a[_a.Count - 1].point - _p).magnitude, _p)));

		float total_distance = targets_with_distances[targets_with_distances.Count - 1].distance_till_point;

		// Hands the precomputed pairs to the private walker below.
		yield return moveTransformAlongLine(_trans, targets_with_distances, total_distance, _duration, _ease_func, _delta_time);
	}

	/// <summary>
	/// Walks the precomputed path, mapping the eased ratio to a distance along it and then to a
	/// point within the current segment.
	/// </summary>
	static IEnumerator moveTransformAlongLine(this Transform _trans, List<(float distance_till_point, Vector3 point)> _targets_with_dist, float _total_distance, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		// Segment index points at the end of the current segment, so it starts at 1, the first
		// target after the start pair.
		int current_line_point = 1;

		while(e < _duration) {
			// The eased ratio becomes a distance along the whole path, so the ease shapes speed
			// over the full route rather than per segment.
			float ease_sample = _ease_func(e / _duration) * _total_distance;
			// Advances while the current segment's end has already been passed, only forward, and
			// stops at the last point. Example with distances 0, 3, 7 and a sample of 5: distance
			// 3 is passed and 7 is not, so the segment runs from (3,0,0) to (3,4,0).
			while(_targets_with_dist[current_line_point].distance_till_point <= ease_sample && current_line_point + 1 < _targets_with_dist.Count)
				current_line_point++;

			Vector3 start = _targets_with_dist[current_line_point - 1].point, diff =
				_targets_with_dist[current_line_point].point - start;
			// Fraction within the segment: (5 - 3) / (7 - 3) = 0.5, placing the transform at (3,
			// 2, 0) in the example.
			float local_percentabge =
				(ease_sample - _targets_with_dist[current_line_point - 1].distance_till_point) /
				(_targets_with_dist[current_line_point].distance_till_point - _targets_with_dist[current_line_point - 1].distance_till_point);
			_trans.localPosition = start + diff * local_percentabge;

			e += _delta_time();
			yield return null;
		}

		// Ends exactly on the last point.
		_trans.localPosition = _targets_with_dist[_targets_with_dist.Count - 1].point;
	}
#endregion

#region Transform Scalers
	// uniform type
	public static IEnumerator scaleTransform(this Transform _trans, float _target, float _duration, Func<float, float> _ease_func) => scaleTransform(_trans, Vector3.one * _target, _duration, _ease_func);

	/// <summary>
	/// A float target is made uniform with Vector3.one, so z is scaled too.
	/// </summary>
	public static IEnumerator scaleTransform(this Transform _trans, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) => scaleTransform(_trans, Vector3.one * _target, _duration, _ease_func, _delta_time);

	public static IEnumerator scaleTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func) => scaleTransform(_trans, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Local scale with the standard capture, interpolate and snap pattern.
	/// </summary>
	public static IEnumerator scaleTransform(this Transform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.localScale;
		Vector3 diff = _target - start;

		while(e < _duration) {
			_trans.localScale = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		// Exact target scale after the loop.
		_trans.localScale = _target;
	}

	public static IEnumerator scaleTransformToMovingTarget(this Transform _trans, Func<float> _get_scale, float _duration, Func<float, float> _ease_func) =>
		scaleTransformToMovingTarget(_trans, _get_scale, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Wraps the float getter in a Vector3 getter, which is evaluated every frame and once more at
	/// the end, giving a uniform scale that follows the moving value.
	/// </summary>
	public static IEnumerator scaleTransformToMovingTarget(this Transform _trans, Func<float> _get_scale, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) =>
		scaleTransformToMovingTarget(_trans, () => {
			float s = _get_scale();
			return new Vector3(s, s, s);
		},
		_duration,
		_ease_func,
		_delta_time);

	public static IEnumerator scaleTransformToMovingTarget(this Transform _trans, Func<Vector3> _get_scale, float _duration, Func<float, float> _ease_func) =>
		scaleTransformToMovingTarget(_trans, _get_scale, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Scale toward a target that is re-read each frame, from a fixed starting scale.
	/// </summary>
	public static IEnumerator scaleTransformToMovingTarget(this Transform _trans, Func<Vector3> _get_scale, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector3 start = _trans.localScale;

		while(e < _duration) {
			// Recomputed per frame so the scale tracks the current target value.
			Vector3 diff = _get_scale() - start;
			_trans.localScale = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		// Final scale re-reads the target.
		_trans.localScale = _get_scale();
	}
#endregion

#region Shakers
	public static IEnumerator shake(this Transform _transform, float _duration, float _power) => shake(_transform, _duration, _power, getDeltaTime);
	/// <summary>
	/// Each frame places the transform at its starting local position plus a fresh offset from
	/// insideUnitCircle scaled by _power, combined through addVector2. Offsets never accumulate, so
	/// the shake cannot drift, and the start is restored at the end.
	/// </summary>
	public static IEnumerator shake(this Transform _transform, float _duration, float _power, Func<float> _delta_time) {
		Vector3 start_pos = _transform.localPosition;

		float e_time = 0f;
		while(e_time < _duration) {
			_transform.localPosition = start_pos.addVector2(UnityEngine.Random.insideUnitCircle * _power);
			e_time += _delta_time();
			yield return null;
		}

		// Restores the exact position captured at the start, whatever the last random offset was.
		_transform.localPosition = start_pos;
	}

	public static IEnumerator shakeMultiple(this List<Transform> _trans, float _duration, float _power) => shakeMultiple(_trans, _duration, _power, getDeltaTime);

	/// <summary>
	/// start_pos is filled in the same order as _trans, and each transform gets its own random
	/// offset every frame.
	/// </summary>
	public static IEnumerator shakeMultiple(this List<Transform> _trans, float _duration, float _power, Func<float> _delta_time) {
		List<Vector3> start_pos = new List<Vector3>();
		for(int a = 0; a < _trans.Count; a++)
			start_pos.Add(_trans[a].localPosition);

		float e_time = 0f;
		while(e_time < _duration) {
			for(int a = 0; a < _trans.Count; a++)
				_trans[a].localPosition = start_pos[a].addVector2(UnityEngine.Random.insideUnitCircle * _power);
			e_time += _delta_time();
			yield return null;
		}
		// Every transform returns to its captured start.
		for(int a = 0; a < _trans.Count; a++)
			_trans[a].localPosition = start_pos[a];
	}

	/// <summary>
	/// Jumps to a new offset and then waits _frame_duration through wait, which uses
	/// WaitForSeconds, so the pace follows scaled time. Elapsed time counts frame durations rather
	/// than measured time: 1 second with frames of 0.3 gives 4 jumps.
	/// </summary>
	public static IEnumerator slowShake(this Transform _transform, float _duration, float _power, float _frame_duration) {
		Vector3 start_pos = _transform.localPosition;

		float e_time = 0f;
		while(e_time < _duration) {
			_transform.localPosition = start_pos.addVector2(UnityEngine.Random.insideUnitCircle * _power);
			e_time += _frame_duration;
			yield return wait(_frame_duration);
		}

		_transform.localPosition = start_pos;
	}

	/// <summary>
	/// Eases to each random point over _lerp_duration instead of jumping, holding back one
	/// _lerp_duration for the move home. Example: duration 1 and lerp 0.25 gives random moves
	/// starting at 0, 0.25 and 0.5, then the return, 1 second in all.
	/// </summary>
	public static IEnumerator lerpShake(this Transform _transform, float _duration, float _power, float _lerp_duration, Func<float, float> _ease, Func<float> _delta_time) {
		Vector3 start_pos = _transform.localPosition;

		float e_time = 0f, duration = _duration - _lerp_duration;
		while(e_time < duration) {
			Vector3 target = start_pos.addVector2(UnityEngine.Random.insideUnitCircle * _power);
			// Each move is yielded, so it finishes before the next random point is chosen.
			yield return moveTransform(_transform, target, _lerp_duration, _ease, _delta_time);
			e_time += _lerp_duration;
		}

		// The last move eases back to the captured start rather than snapping.
		yield return moveTransform(_transform, start_pos, _lerp_duration, _ease, _delta_time);
	}

	/// <summary>
	/// Short form: power grows over the whole shake with no delay, using the default clock.
	/// </summary>
	public static IEnumerator shake(this Transform _transform, float _duration, float _starting_power, float _end_power, Func<float, float> _power_growth_ease) => shake(_transform, _duration, _starting_power, _end_power, _duration, 0, _power_growth_ease, getDeltaTime);

	public static IEnumerator shake(this Transform _transform, float _duration, float _starting_power, float _end_power, Func<float, float> _power_growth_ease, Func<float> _delta_time) => shake(_transform, _duration, _starting_power, _end_power, _duration, 0, _power_growth_ease, _delta_time);

	public static IEnumerator shake(this Transform _transform, float _shake_duration, float _starting_power, float _end_power, float _power_growth_duration, float _power_growth_delay, Func<float, float> _power_growth_ease) => shake(_transform, _shake_duration, _starting_power, _end_power, _power_growth_duration, _power_growth_delay, _power_growth_ease, getDeltaTime);

	/// <summary>
	/// Shake whose strength follows a delayed, eased growth window between two powers.
	/// </summary>
	public static IEnumerator shake(this Transform _transform, float _shake_duration, float _starting_power, float _end_power, float _power_growth_duration, float _power_growth_delay, Func<float, float> _power_growth_ease, Func<float> _delta_time) {
		Vector3 start_pos = _transform.localPosition;

		// power_time is when the growth window ends: delay plus growth duration.
		float e_time = 0f, power = _starting_power, power_diff = _end_power - _starting_power, power_time = _power_growth_duration + _power_growth_delay;
		while(e_time < _shake_duration) {
			// Before the delay the power stays at _starting_power; inside the window it eases from
			// start to end; after it, it holds _end_power. Example: delay 0.5, growth 1, start
			// 0.1, end 0.5 with a linear ease gives 0.3 at e = 1.0.
			if(e_time >= _power_growth_delay && e_time <= power_time)
				power = _starting_power + power_diff * _power_growth_ease((e_time - _power_growth_delay) / _power_growth_duration);
			else if(e_time > power_time)
				power = _end_power;

			// The offset uses the power chosen for this frame, again measured from the fixed
			// start.
			_transform.localPosition = start_pos.addVector2(UnityEngine.Random.insideUnitCircle * power);
			e_time += _delta_time();
			yield return null;
		}

		_transform.localPosition = start_pos;
	}

	public static IEnumerator shakyMovement(this Transform _transform, Vector3 _target, float _duration, float _shake_power, Func<float, float> _ease) => shakyMovement(_transform, _target, _duration, _shake_power, _ease, getDeltaTime);

	/// <summary>
	/// Moves toward a target while shaking around the moving centre.
	/// </summary>
	public static IEnumerator shakyMovement(this Transform _transform, Vector3 _target, float _duration, float _shake_power, Func<float, float> _ease, Func<float> _delta_time) {
		Vector3 start_pos = _transform.localPosition;
		Vector3 diff = _target - start_pos;

		float e_time = 0f;
		while(e_time < _duration) {
			// The eased centre moves toward the target while a fresh random offset is added on top
			// each frame; the final snap lands exactly on the target with no offset.
			Vector3 center = start_pos + diff * _ease(e_time / _duration);
			_transform.localPosition = center.addVector2(UnityEngine.Random.insideUnitCircle * _shake_power);
			e_time += _delta_time();
			yield return null;
		}

		_transform.localPosition = _target;
	}

	// This one is intended for rotations only, you'll have to change it to apply to a full quaternion
	public static IEnumerator rotationShake(this Transform _transform, float _duration, float _power) => rotationShake(_transform, freshRandom(), _duration, _power, getDeltaTime);
	/// <summary>
	/// Caller-supplied Random, so its sequence is shared with other uses of that instance; the
	/// shorter form creates one with freshRandom.
	/// </summary>
	public static IEnumerator rotationShake(this Transform _transform, Random _random, float _duration, float _power) => rotationShake(_transform, _random, _duration, _power, getDeltaTime);

	/// <summary>
	/// Only z is jittered, by nextFloat(-_power, _power) from _random added to the starting z; x
	/// and y keep their starting values every frame.
	/// </summary>
	public static IEnumerator rotationShake(this Transform _transform, Random _random, float _duration, float _power, Func<float> _delta_time) {
		Vector3 start_angle = _transform.localEulerAngles;

		float e_time = 0f;
		while(e_time < _duration) {
			_transform.localEulerAngles = new Vector3(start_angle.x, start_angle.y, start_angle.z + _random.nextFloat(-_power, _power));
			e_time += _delta_time();
			yield return null;
		}

		// Starting euler angles are restored at the end.
		_transform.localEulerAngles = start_angle;
	}

	/// <summary>
	/// Growth over the whole shake, no delay, fresh Random and default clock.
	/// </summary>
	public static IEnumerator rotationShake(this Transform _transform, float _duration, float _starting_power, float _end_power, Func<float, float> _power_growth_ease) => rotationShake(_transform, freshRandom(), _duration, _starting_power, _end_power, _duration, 0, _power_growth_ease, getDeltaTime);

	public static IEnumerator rotationShake(this Transform _transform, Random _random, float _duration, float _starting_power, float _end_power, Func<float, float> _power_growth_ease) => rotationShake(_transform, _random, _duration, _starting_power, _end_power, _duration, 0, _power_growth_ease, getDeltaTime);

	public static IEnumerator rotationShake(this Transform _transform, Random _random, float _duration, float _starting_power, float _end_power, Func<float, float> _power_growth_ease, Func<float> _delta_time) => rotationShake(_transform, _random, _duration, _starting_power, _end_power, _duration, 0, _power_growth_ease, _delta_time);

	public static IEnumerator rotationShake(this Transform _transform, float _shake_duration, float _starting_power, float _end_power, float _power_growth_duration, float _power_growth_delay, Func<float, float> _power_growth_ease) => rotationShake(_transform, freshRandom(), _shake_duration, _starting_power, _end_power, _power_growth_duration, _power_growth_delay, _power_growth_ease, getDeltaTime);

	public static IEnumerator rotationShake(this Transform _transform, Random _random, float _shake_duration, float _starting_power, float _end_power, float _power_growth_duration, float _power_growth_delay, Func<float, float> _power_growth_ease) => rotationShake(_transform, _random, _shake_duration, _starting_power, _end_power, _power_growth_duration, _power_growth_delay, _power_growth_ease, getDeltaTime);

	/// <summary>
	/// Rotation shake using the same delay and growth window as the positional shake, with the
	/// power deciding the range of the z jitter.
	/// </summary>
	public static IEnumerator rotationShake(this Transform _transform, Random _random, float _shake_duration, float _starting_power, float _end_power, float _power_growth_duration, float _power_growth_delay, Func<float, float> _power_growth_ease, Func<float> _delta_time) {
		Vector3 start_angle = _transform.localEulerAngles;

		float e_time = 0f, power = _starting_power, power_diff = _end_power - _starting_power, power_time = _power_growth_duration + _power_growth_delay;
		while(e_time < _shake_duration) {
			if(e_time >= _power_growth_delay && e_time <= power_time)
				power = _starting_power + power_diff * _power_growth_ease((e_time - _power_growth_delay) / _power_growth_duration);
			else if(e_time > power_time)
				power = _end_power;

			_transform.localEulerAngles = new Vector3(start_angle.x, start_angle.y, start_angle.z + _random.nextFloat(-power, power));
			e_time += _delta_time();
			yield return null;
		}

		_transform.localEulerAngles = start_angle;
	}
#endregion

#region Other Movers

#region Jiggle Methods
	// bob the transform
	public static IEnumerator jiggle(this Transform _transform, Random _rng) => jiggle(_transform, _rng, (5f, 8f), 1.08f, 0.75f);
	/// <summary>
	/// Named defaults for the scale and duration when only the rotation range is given.
	/// </summary>
	public static IEnumerator jiggle(this Transform _transform, Random _rng, (float start, float end) _rotation_range, float _scale = 1.08f, float _duration = 0.75f) => jiggle(_transform, _rng, _rotation_range, _scale, _duration, getDeltaTime);
	/// <summary>
	/// Snaps to an enlarged scale and a random tilt, then eases scale back to 1 and tilt back to 0
	/// through doActionForTime with easeOutElasticFunc. With the defaults the scale starts at 1.08,
	/// the tilt size is drawn from 5 to 8, and it lasts 0.75 seconds.
	/// </summary>
	public static IEnumerator jiggle(this Transform _transform, Random _rng, (float start, float end) _rotation_range, float _scale, float _duration, Func<float> _delta_time) {
		float rotation_offset = _rng.nextFloat(_rotation_range.start, _rotation_range.end);
		// Next(0, 2) returns 0 or 1, so the sign is flipped in about half the calls.
		bool negate = _rng.Next(0, 2) == 0;
		_transform.localScale = new Vector3(_scale, _scale, 1f);
		_transform.localRotation = Quaternion.Euler(0f, 0f, rotation_offset);

		if(negate)
			rotation_offset *= -1;

		// scale_diff is negative when _scale is above 1, so _scale + scale_diff * f falls to 1 as
		// f nears 1; with 1.08, at f = 0.5 the scale is 1.04.
		float scale_diff = 1f - _scale;
		yield return doActionForTime(
			_f => {
				float cur_scale = _scale + scale_diff * _f;
				_transform.localScale = new Vector3(cur_scale, cur_scale, 1f);
				// The tilt shrinks as f grows, reaching zero where the eased value reaches 1; z
				// scale stays at 1.
				_transform.localEulerAngles = new Vector3(0f, 0f, rotation_offset * (1f - _f));
			}, _duration, easeOutElasticFunc, _delta_time);
		// Ends at scale (1, 1, 1) and zero rotation on every axis, not at the values the transform
		// had before the jiggle.
		_transform.localScale = new Vector3(1f, 1f, 1f);
		_transform.localEulerAngles = new Vector3(0f, 0f, 0f);
	}
#endregion

#region RectTransform Movers
	/// <summary>
	/// Identity ease for the shortest anchored move.
	/// </summary>
	public static IEnumerator anchoredMove(this RectTransform _trans, Vector3 _target, float _duration) => anchoredMove(_trans, _target, _duration, _f => _f);
	public static IEnumerator anchoredMove(this RectTransform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func) => anchoredMove(_trans, _target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Moves a UI element's anchoredPosition.
	/// </summary>
	public static IEnumerator anchoredMove(this RectTransform _trans, Vector3 _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		// anchoredPosition is a Vector2, so start gets z 0 and the z of _target is dropped when
		// each value is written.
		Vector3 start = _trans.anchoredPosition;
		Vector3 diff = _target - start;

		while(e < _duration) {
			_trans.anchoredPosition = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.anchoredPosition = _target;
	}

	public static IEnumerator anchoredScale(this RectTransform _trans, Vector2 _min_target, Vector2 _max_target, float _duration) => anchoredScale(_trans, _min_target, _max_target, _duration, f => f);

	public static IEnumerator anchoredScale(this RectTransform _trans, Vector2 _min_target, Vector2 _max_target, float _duration, Func<float, float> _ease_func) => anchoredScale(_trans, _min_target, _max_target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Moves both anchor corners on the same eased ratio, resizing or repositioning the rect
	/// relative to its parent.
	/// </summary>
	public static IEnumerator anchoredScale(this RectTransform _trans, Vector2 _min_target, Vector2 _max_target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector2 start_min = _trans.anchorMin, diff_min = _min_target - start_min;
		Vector2 start_max = _trans.anchorMax, diff_max = _max_target - start_max;

		while(e < _duration) {
			_trans.anchorMin = start_min + diff_min * _ease_func(e / _duration);
			_trans.anchorMax = start_max + diff_max * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.anchorMin = _min_target;
		// Both anchors end exactly on their targets.
		_trans.anchorMax = _max_target;
	}
	public static IEnumerator anchoredMaxScale(this RectTransform _trans, Vector2 _max_target, float _duration) => anchoredMaxScale(_trans, _max_target, _duration, f => f);

	public static IEnumerator anchoredMaxScale(this RectTransform _trans, Vector2 _max_target, float _duration, Func<float, float> _ease_func) => anchoredMaxScale(_trans, _max_target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Moves only anchorMax, leaving anchorMin untouched.
	/// </summary>
	public static IEnumerator anchoredMaxScale(this RectTransform _trans, Vector2 _max_target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector2 start_max = _trans.anchorMax, diff_max = _max_target - start_max;

		while(e < _duration) {
			_trans.anchorMax = start_max + diff_max * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.anchorMax = _max_target;
	}
	public static IEnumerator anchoredMinScale(this RectTransform _trans, Vector2 _min_target, float _duration) => anchoredMinScale(_trans, _min_target, _duration, f => f);

	public static IEnumerator anchoredMinScale(this RectTransform _trans, Vector2 _min_target, float _duration, Func<float, float> _ease_func) => anchoredMinScale(_trans, _min_target, _duration, _ease_func, getDeltaTime);

	/// <summary>
	/// Moves only anchorMin, leaving anchorMax untouched.
	/// </summary>
	public static IEnumerator anchoredMinScale(this RectTransform _trans, Vector2 _min_target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		Vector2 start = _trans.anchorMin, diff = _min_target - start;

		while(e < _duration) {
			_trans.anchorMin = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_trans.anchorMin = _min_target;
	}

	public static IEnumerator expandSizeDelta(this RectTransform _trans, Vector2 _target, float _duration, Func<float, float> _ease) => expandSizeDelta(_trans, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Resizes sizeDelta toward a target size.
	/// </summary>
	public static IEnumerator expandSizeDelta(this RectTransform _trans, Vector2 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Vector2 start_size = _trans.sizeDelta;
		Vector2 diff = _target - start_size;

		while(e < _duration) {
			// e is advanced before sampling, so the first frame already shows one frame of
			// progress and the last sampled ratio can pass 1 before the exact target is written.
			e += _delta_time();
			_trans.sizeDelta = start_size + diff * _ease(e / _duration);
			yield return null;
		}
		_trans.sizeDelta = _target;
	}
#endregion

#region TMP_Text Modifiers
	public static IEnumerator countDown1PerSecond(this TMP_Text _text, int _start_number, int _end_number) => countDown1PerSecond(_text, _start_number, _end_number, f => f, getDeltaTime);
	public static IEnumerator countDown1PerSecond(this TMP_Text _text, int _start_number, int _end_number, Func<float, float> _ease) => countDown1PerSecond(_text, _start_number, _end_number, _ease, getDeltaTime);
	/// <summary>
	/// Duration is the gap between the numbers in seconds: 10 to 0 takes 10 seconds, one step per
	/// second with a linear ease.
	/// </summary>
	public static IEnumerator countDown1PerSecond(this TMP_Text _text, int _start_number, int _end_number, Func<float, float> _ease, Func<float> _delta_time) =>
		countDown(_text, "", "", _start_number, _end_number, Mathf.Abs(_end_number - _start_number), _ease, _delta_time);

	public static IEnumerator countDown1PerSecond(this TMP_Text _text, string _before, string _after, int _start_number, int _end_number) => countDown1PerSecond(_text, _before, _after, _start_number, _end_number, f => f, getDeltaTime);
	public static IEnumerator countDown1PerSecond(this TMP_Text _text, string _before, string _after, int _start_number, int _end_number, Func<float, float> _ease) =>
		countDown1PerSecond(_text, _before, _after, _start_number, _end_number, _ease, getDeltaTime);
	/// <summary>
	/// Same one-per-second timing, with a prefix and suffix around the number.
	/// </summary>
	public static IEnumerator countDown1PerSecond(this TMP_Text _text, string _before, string _after, int _start_number, int _end_number, Func<float, float> _ease, Func<float> _delta_time) =>
		countDown(_text, _before, _after, _start_number, _end_number, Mathf.Abs(_end_number - _start_number), _ease, _delta_time);

	public static IEnumerator countDown(this TMP_Text _text, int _start_number, int _end_number, float _duration, Func<float, float> _ease) =>
			countDown(_text, _start_number, _end_number, _duration, _ease, getDeltaTime);
	public static IEnumerator countDown(this TMP_Text _text, int _start_number, int _end_number, float _duration, Func<float, float> _ease, Func<float> _delta_time) =>
			countDown(_text, "", "", _start_number, _end_number, _duration, _ease, _delta_time);

	public static IEnumerator countDown(this TMP_Text _text, string _before, string _after, int _start_number, int _end_number, float _duration, Func<float, float> _ease) => countDown(_text, _before, _after, _start_number, _end_number, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Counts an integer from start to end over _duration, writing _before, the number and _after
	/// into the text each frame.
	/// </summary>
	public static IEnumerator countDown(this TMP_Text _text, string _before, string _after, int _start_number, int _end_number, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float diff = _end_number - _start_number;
		// Floor when counting up and Ceil when counting down, so the shown number only reaches the
		// next whole value once that step is fully covered. Example 10 to 0: ease 0.35 gives -3.5,
		// Ceil gives -3, showing 7. Counting 0 to 10 at 0.35 gives 3.5, floored to 3.
		Func<float, int> round = _end_number > _start_number ? new Func<float, int>(Mathf.FloorToInt) : new Func<float, int>(Mathf.CeilToInt);

		while(e < _duration) {
			// Advanced before sampling, so the first frame already shows one frame of progress;
			// the final write sets the exact end number.
			e += _delta_time();
			int cur_num = _start_number + round(diff * _ease(e / _duration));
			_text.text = _before + cur_num.ToString() + _after;
			yield return null;
		}
		// End number written exactly, regardless of rounding.
		_text.text = _before + _end_number.ToString() + _after;
	}

	/// <summary>
	/// Float countdown defaulting to format "0", which shows whole numbers.
	/// </summary>
	public static IEnumerator countDown(this TMP_Text _text, float _start_number, float _target, float _duration) =>
		countDown(_text, "", "", _start_number, _target, _duration, "0", _f => _f, getDeltaTime);

	public static IEnumerator countDown(this TMP_Text _text, float _start_number, float _target, float _duration, Func<float, float> _ease) =>
		countDown(_text, "", "", _start_number, _target, _duration, "0", _ease, getDeltaTime);

	public static IEnumerator countDown(this TMP_Text _text, float _start_number, float _target, float _duration, string _format, Func<float, float> _ease) =>
		countDown(_text, "", "", _start_number, _target, _duration, _format, _ease, getDeltaTime);

	public static IEnumerator countDown(this TMP_Text _text, float _start_number, float _target, float _duration, string _format, Func<float, float> _ease, Func<float> _delta)
		=> countDown(_text, "", "", _start_number, _target, _duration, _format, _ease, _delta);

	/// <summary>
	/// With a prefix and suffix and no format, "0.0" is used, showing one decimal place.
	/// </summary>
	public static IEnumerator countDown(this TMP_Text _text, string _before, string _after, float _start_number, float _target, float _duration) =>
		countDown(_text, _before, _after, _start_number, _target, _duration, "0.0", _f => _f, getDeltaTime);

	public static IEnumerator countDown(this TMP_Text _text, string _before, string _after, float _start_number, float _target, float _duration, Func<float, float> _ease) =>
		countDown(_text, _before, _after, _start_number, _target, _duration, "0", _ease, getDeltaTime);

	public static IEnumerator countDown(this TMP_Text _text, string _before, string _after, float _start_number, float _target, float _duration, string _format, Func<float, float> _ease) =>
		countDown(_text, _before, _after, _start_number, _target, _duration, _format, _ease, getDeltaTime);

	/// <summary>
	/// Float countdown where the number is formatted with _format each frame; for example 3.14 with
	/// "0.0" shows "3.1".
	/// </summary>
	public static IEnumerator countDown(this TMP_Text _text, string _before, string _after, float _start_number, float _target, float _duration, string _format, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float diff = _target - _start_number;

		while(e < _duration) {
			e += _delta_time();
			float cur_num = _start_number + diff * _ease(e / _duration);
			_text.text = _before + cur_num.ToString(_format) + _after;
			yield return null;
		}
		// Final text uses the exact target with the same format.
		_text.text = _before + _target.ToString(_format) + _after;
	}
	#endregion

#region Countdown Stringreplace Numbers

	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, int _start, int _target, float _duration, Func<float, float> _ease) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Defaults the integer formatting to plain ToString.
	/// </summary>
	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, int _start, int _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, (_i) => _i.ToString(), _ease, _delta_time);

	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, int _start, int _target, float _duration, Func<int, string> _to_string, Func<float, float> _ease) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, _to_string, _ease, getDeltaTime);

	/// <summary>
	/// Rebuilds the whole text each frame from _string, replacing every occurrence of _to_replace
	/// with the current number. Example: "Gold: {n}" with "{n}" going to 250 ends as "Gold: 250".
	/// </summary>
	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, int _start, int _target, float _duration, Func<int, string> _to_string, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float diff = _target - _start;
		// Same rounding choice as the integer countDown: floor upward, ceil downward.
		Func<float, int> round = _target > _start ? new Func<float, int>(Mathf.FloorToInt) : new Func<float, int>(Mathf.CeilToInt);

		while(e < _duration) {
			e += _delta_time();
			int cur_num = _start + round(diff * _ease(e / _duration));
			_text.text = _string.Replace(_to_replace, _to_string(cur_num));
			yield return null;
		}
		// Template is always applied to the original string, never to the text already shown, so
		// replacements do not pile up.
		_text.text = _string.Replace(_to_replace, _to_string(_target));
	}

	/// <summary>
	/// Float replace with "0.0" as the default format.
	/// </summary>
	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, float _start, float _target, float _duration, Func<float, float> _ease) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, "0.0", _ease, getDeltaTime);

	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, float _start, float _target, float _duration, string _format, Func<float, float> _ease) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, _format, _ease, getDeltaTime);

	/// <summary>
	/// The format string is wrapped into a formatting function so a single loop handles both forms.
	/// </summary>
	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, float _start, float _target, float _duration, string _format, Func<float, float> _ease, Func<float> _delta_time) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, (_f) => _f.ToString(_format), _ease, _delta_time);

	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, float _start, float _target, float _duration, Func<float, string> _to_string, Func<float, float> _ease) => countdownReplace(_text, _string, _to_replace, _start, _target, _duration, _to_string, _ease, getDeltaTime);

	/// <summary>
	/// Float version of the replace countdown, with the number formatted by the supplied function.
	/// </summary>
	public static IEnumerator countdownReplace(this TMP_Text _text, string _string, string _to_replace, float _start, float _target, float _duration, Func<float, string> _to_string, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float diff = _target - _start;

		while(e < _duration) {
			e += _delta_time();
			float cur_num = _start + diff * _ease(e / _duration);
			_text.text = _string.Replace(_to_replace, _to_string(cur_num));
			yield return null;
		}
		_text.text = _string.Replace(_to_replace, _to_string(_target));
	}

#endregion

#region Text RTL Changers
	public static IEnumerator scaleSection(this TMP_Text _text, string _before, string _scaling, string _after, float _starting_size_percent, float _target_percentage, float _duration, Func<float, float> _ease) => scaleSection(_text, _before, _scaling, _after, _starting_size_percent, _target_percentage, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Wraps _scaling in a TextMeshPro size tag whose percentage is rounded to a whole number, for
	/// example 112.6 becomes "&lt;size=113%&gt;", with _before and _after left as they are.
	/// </summary>
	public static IEnumerator scaleSection(this TMP_Text _text, string _before, string _scaling, string _after, float _starting_size_percent, float _target_percentage, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float diff = _target_percentage - _starting_size_percent;

		while(e < _duration) {
			e += _delta_time();
			float cur_val = _starting_size_percent + diff * _ease(e / _duration);
			_text.text = _before + $"<size={Mathf.RoundToInt(cur_val)}%>" + _scaling + "</size>" + _after;
			yield return null;
		}
		// Final tag uses the rounded target percentage.
		_text.text = _before + $"<size={Mathf.RoundToInt(_target_percentage)}%>" + _scaling + "</size>" + _after;
	}

	public static IEnumerator bobSection(this TMP_Text _text, string _before, string _scaling, string _after, float _starting_size_percent, float _bob_percentage, float _duration_in, float _duration_out, Func<float, float> _ease) => bobSection(_text, _before, _scaling, _after, _starting_size_percent, _bob_percentage, _duration_in, _duration_out, _ease, getDeltaTime);
	/// <summary>
	/// Scales the section up to _bob_percentage and back to its starting size, each leg yielded in
	/// turn.
	/// </summary>
	public static IEnumerator bobSection(this TMP_Text _text, string _before, string _scaling, string _after, float _starting_size_percent, float _bob_percentage, float _duration_in, float _duration_out, Func<float, float> _ease, Func<float> _delta_time) {
		yield return scaleSection(_text, _before, _scaling, _after, _starting_size_percent, _bob_percentage, _duration_in, _ease, _delta_time);
		yield return scaleSection(_text, _before, _scaling, _after, _bob_percentage, _starting_size_percent, _duration_out, _ease, _delta_time);
		// Drops the size tag so the text ends as plain concatenation.
		_text.text = _before + _scaling + _after;
	}
#endregion

#region Material Properties

	/// <summary>
	/// Defaults to easeInOutFunc for sprite material colours.
	/// </summary>
	public static IEnumerator fadeMaterialColour(this SpriteRenderer _renderer, string _property_name, Color _target, float _duration) => fadeMaterialColour(_renderer, _property_name, _target, _duration, easeInOutFunc);

	public static IEnumerator fadeMaterialColour(this SpriteRenderer _renderer, string _property_name, Color _target, float _duration, Func<float, float> _ease) => fadeMaterialColour(_renderer, _property_name, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// _renderer.material gives the renderer its own material instance, so the fade does not reach
	/// other renderers sharing the same material asset.
	/// </summary>
	public static IEnumerator fadeMaterialColour(this SpriteRenderer _renderer, string _property_name, Color _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => fadeMaterialColour(_renderer.material, _property_name, _target, _duration, _ease, _delta_time);

	public static IEnumerator fadeMaterialColour(this Material _mat, string _property_name, Color _target, float _duration) => fadeMaterialColour(_mat, _property_name, _target, _duration, easeInOutFunc, getDeltaTime);

	public static IEnumerator fadeMaterialColour(this Material _mat, string _property_name, Color _target, float _duration, Func<float, float> _ease) => fadeMaterialColour(_mat, _property_name, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Reads the named colour property once and writes eased colours back each frame; advancing e
	/// first means the first write already shows progress.
	/// </summary>
	public static IEnumerator fadeMaterialColour(this Material _mat, string _property_name, Color _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Color starting_colour = _mat.GetColor(_property_name), diff = _target - starting_colour;

		while(e < _duration) {
			e += _delta_time();
			_mat.SetColor(_property_name, starting_colour + diff * _ease(e / _duration));
			yield return null;
		}
		// Exact target colour once time is up.
		_mat.SetColor(_property_name, _target);
	}

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, float _target, float _duration) => lerpMaterialProperty(_renderer, _property_name, _target, _duration, easeInOutFunc);
	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, float _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_renderer, _property_name, _target, _duration, _ease, getDeltaTime);

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, float _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => lerpMaterialProperty(_renderer.material, _property_name, _target, _duration, _ease, _delta_time);

	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, float _target, float _duration) => lerpMaterialProperty(_mat, _property_name, _target, _duration, easeInOutFunc, getDeltaTime);

	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, float _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_mat, _property_name, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Same pattern for a float property, read with GetFloat and written with SetFloat.
	/// </summary>
	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, float _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		float starting_value = _mat.GetFloat(_property_name), diff = _target - starting_value;

		while(e < _duration) {
			e += _delta_time();
			_mat.SetFloat(_property_name, starting_value + diff * _ease(e / _duration));
			yield return null;
		}
		_mat.SetFloat(_property_name, _target);
	}

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, Vector2 _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_renderer, _property_name, _target, _duration, _ease, getDeltaTime);

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, Vector2 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => lerpMaterialProperty(_renderer.material, _property_name, _target, _duration, _ease, _delta_time);

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, Vector3 _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_renderer, _property_name, _target, _duration, _ease, getDeltaTime);

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, Vector3 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => lerpMaterialProperty(_renderer.material, _property_name, _target, _duration, _ease, _delta_time);

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, Vector4 _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_renderer, _property_name, _target, _duration, _ease, getDeltaTime);

	public static IEnumerator lerpMaterialProperty(this SpriteRenderer _renderer, string _property_name, Vector4 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => lerpMaterialProperty(_renderer.material, _property_name, _target, _duration, _ease, _delta_time);

	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, Vector2 _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_mat, _property_name, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// The Vector2 target is padded to a Vector4 with zeros, so the lerp also drives the property's
	/// z and w toward 0.
	/// </summary>
	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, Vector2 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => lerpMaterialProperty(_mat, _property_name, new Vector4(_target.x, _target.y, 0f, 0f), _duration, _ease, _delta_time);

	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, Vector3 _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_mat, _property_name, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// The Vector3 target is padded with w = 0, so the property's w is also eased toward 0.
	/// </summary>
	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, Vector3 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) => lerpMaterialProperty(_mat, _property_name, new Vector4(_target.x, _target.y, _target.z, 0f), _duration, _ease, _delta_time);

	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, Vector4 _target, float _duration, Func<float, float> _ease) => lerpMaterialProperty(_mat, _property_name, _target, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Vector4 property lerp that all vector forms end in, interpolating all four components.
	/// </summary>
	public static IEnumerator lerpMaterialProperty(this Material _mat, string _property_name, Vector4 _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		float e = 0f;
		Vector4 starting_value = _mat.GetVector(_property_name), diff = _target - starting_value;

		while(e < _duration) {
			e += _delta_time();
			_mat.SetVector(_property_name, starting_value + diff * _ease(e / _duration));
			yield return null;
		}
		_mat.SetVector(_property_name, _target);
	}
#endregion

#region Wait
	/// <summary>
	/// Wraps WaitForSeconds, which follows scaled game time, in an enumerator so it can be yielded
	/// or chained like the animations.
	/// </summary>
	public static IEnumerator wait(this float _duration) {
		yield return new WaitForSeconds(_duration);
	}
	/// <summary>
	/// Callback runs once the wait has elapsed.
	/// </summary>
	public static IEnumerator wait(this float _duration, Action _callback) {
		yield return new WaitForSeconds(_duration);
		_callback();
	}

	/// <summary>
	/// Integer forms convert the seconds to float for the same waits.
	/// </summary>
	public static IEnumerator wait(this int _duration) {
		yield return new WaitForSeconds(_duration);
	}
	public static IEnumerator wait(this int _duration, Action _callback) {
		yield return new WaitForSeconds(_duration);
		_callback();
	}

	/// <summary>
	/// WaitForSecondsRealtime ignores Time.timeScale, so this wait still ends while the game is
	/// paused by time scale.
	/// </summary>
	public static IEnumerator waitReal(this float _duration) {
		yield return new WaitForSecondsRealtime(_duration);
	}
	/// <summary>
	/// The nested waitReal is yielded and runs to completion before the callback.
	/// </summary>
	public static IEnumerator waitReal(this float _duration, Action _callback) {
		yield return waitReal(_duration);
		_callback();
	}

	public static IEnumerator waitReal(this int _duration) {
		yield return new WaitForSecondsRealtime(_duration);
	}
	public static IEnumerator waitReal(this int _duration, Action _callback) {
		yield return waitReal(_duration);
		_callback();
	}

	/// <summary>
	/// Resumes after the current frame has finished rendering.
	/// </summary>
	public static IEnumerator waitEndOfFrame() {
		yield return new WaitForEndOfFrame();
	}
#endregion

#region Filled Image
	public static IEnumerator fill(this Image _image, float _target, float _duration) => fill(_image, _target, _duration, f => f, getDeltaTime);
	public static IEnumerator fill(this Image _image, float _target, float _duration, Func<float, float> _ease_func) => fill(_image, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Eases fillAmount from its current value; e is advanced before sampling.
	/// </summary>
	public static IEnumerator fill(this Image _image, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float start = _image.fillAmount, diff = _target - start, e = 0f;
		while(e < _duration) {
			e += _delta_time();
			_image.fillAmount = start + diff * _ease_func(e / _duration);
			yield return null;
		}
		_image.fillAmount = _target;
	}

	public static IEnumerator fill(this List<Image> _images, float _target, float _duration) => fill(_images, _target, _duration, _f => _f, getDeltaTime);
	public static IEnumerator fill(this List<Image> _images, float _target, float _duration, Func<float, float> _ease_func) => fill(_images, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// start and diff are parallel to _images by index, so the list must keep its order and length
	/// while this runs.
	/// </summary>
	public static IEnumerator fill(this List<Image> _images, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		List<float> start = _images.Select(_i => _i.fillAmount).toListSafe(), diff = start.Select(_s => _target - _s).toListSafe();
		float e = 0f;
		while(e < _duration) {
			e += _delta_time();
			// One eased sample per frame is shared by every image.
			float step = _ease_func(e / _duration);
			for(int a = 0; a < _images.Count; a++)
				_images[a].fillAmount = start[a] + diff[a] * step;
			yield return null;
		}
		// Every image ends on the exact target fill.
		foreach(Image _image in _images)
			_image.fillAmount = _target;
	}

	public static IEnumerator countdownFill(this Image _image, TMP_Text _text, float _target, float _text_target, float _text_start, float _duration) => countdownFill(_image, _text, _target, _text_target, _text_start, _duration, "0", f => f, getDeltaTime);

	public static IEnumerator countdownFill(this Image _image, TMP_Text _text, float _target, float _text_target, float _text_start, float _duration, string _text_format) => countdownFill(_image, _text, _target, _text_target, _text_start, _duration, _text_format, f => f, getDeltaTime);

	public static IEnumerator countdownFill(this Image _image, TMP_Text _text, float _target, float _text_target, float _text_start, float _duration, string _text_format, Func<float, float> _ease_func) => countdownFill(_image, _text, _target, _text_target, _text_start, _duration, _text_format, _ease_func, getDeltaTime);

	/// <summary>
	/// Drives an image fill and a number label on the same eased ratio. Example: fill 0 to 1 and
	/// text 0 to 100 with format "0": at ratio 0.42 the fill is 0.42 and the text is "42".
	/// </summary>
	public static IEnumerator countdownFill(this Image _image, TMP_Text _text, float _target, float _text_target, float _text_start, float _duration, string _text_format, Func<float, float> _ease_func, Func<float> _delta_time) {
		float img_start = _image.fillAmount, img_diff = _target - img_start, text_diff = _text_target - _text_start, e = 0f;
		while(e < _duration) {
			e += _delta_time();
			_image.fillAmount = img_start + img_diff * _ease_func(e / _duration);
			_text.text = (_text_start + text_diff * _ease_func(e / _duration)).ToString(_text_format);
			yield return null;
		}
		_image.fillAmount = _target;
		// Text ends on the exact target with the same format.
		_text.text = _text_target.ToString(_text_format);
	}

#endregion

#region ParticleSystem Changers
	public static IEnumerator lerpConstantsRateOverTimeEmissions(this ParticleSystem _particle_system, float _target_min, float _target_max, float _duration) => lerpConstantsRateOverTimeEmissions(_particle_system, _target_min, _target_max, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator lerpConstantsRateOverTimeEmissions(this ParticleSystem _particle_system, float _target_min, float _target_max, float _duration, Func<float, float> _ease) => lerpConstantsRateOverTimeEmissions(_particle_system, _target_min, _target_max, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Eases the min and max constants of the emission rate over time.
	/// </summary>
	public static IEnumerator lerpConstantsRateOverTimeEmissions(this ParticleSystem _particle_system, float _target_min, float _target_max, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.EmissionModule emissions = _particle_system.emission;
		// rot is a copy of the curve struct, so each change has to be assigned back to
		// emissions.rateOverTime to reach the system; edits left only on rot would have no effect.
		ParticleSystem.MinMaxCurve rot = emissions.rateOverTime;

		Vector2 start = new Vector2(rot.constantMin, rot.constantMax);
		Vector2 diff = new Vector2(_target_min - start.x, _target_max - start.y);

		// doActionForTime passes an eased fraction that stays below its end value inside the loop,
		// so the exact targets are written after it.
		yield return doActionForTime(_f => {
			rot.constantMin = start.x + diff.x * _f;
			rot.constantMax = start.y + diff.y * _f;
			emissions.rateOverTime = rot;
		}, _duration, _ease, _delta_time);

		rot.constantMin = _target_min;
		rot.constantMax = _target_max;
		emissions.rateOverTime = rot;
	}

	public static IEnumerator lerpConstantRateOverTimeEmissions(this ParticleSystem _particle_system, float _target, float _duration) => lerpConstantRateOverTimeEmissions(_particle_system, _target, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator lerpConstantRateOverTimeEmissions(this ParticleSystem _particle_system, float _target, float _duration, Func<float, float> _ease) => lerpConstantRateOverTimeEmissions(_particle_system, _target, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Single-constant version of the emission-rate lerp.
	/// </summary>
	public static IEnumerator lerpConstantRateOverTimeEmissions(this ParticleSystem _particle_system, float _target, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.EmissionModule emissions = _particle_system.emission;
		ParticleSystem.MinMaxCurve rot = emissions.rateOverTime;

		float start = rot.constant;
		float diff = _target - start;

		yield return doActionForTime(_f => {
			rot.constant = start + diff * _f;
			emissions.rateOverTime = rot;
		}, _duration, _ease, _delta_time);

		rot.constant = _target;
		emissions.rateOverTime = rot;
	}

	public static IEnumerator fadeConstantColour(this ParticleSystem _particle_system, float _alpha, float _duration) => fadeConstantColour(_particle_system, _alpha, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator fadeConstantColour(this ParticleSystem _particle_system, float _alpha, float _duration, Func<float, float> _ease) => fadeConstantColour(_particle_system, _alpha, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Eases the alpha of the start colour's constant colour, keeping its rgb; the gradient wrapper
	/// is a copy and is assigned back to main.startColor each step.
	/// </summary>
	public static IEnumerator fadeConstantColour(this ParticleSystem _particle_system, float _alpha, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.MainModule main = _particle_system.main;
		ParticleSystem.MinMaxGradient colour = main.startColor;

		float start = colour.color.a, diff = _alpha - start;

		yield return doActionForTime(_f => {
			colour.color = colour.color.setAlpha(start + diff * _f);
			main.startColor = colour;
		}, _duration, _ease, _delta_time);

		colour.color = colour.color.setAlpha(_alpha);
		main.startColor = colour;
	}

	public static IEnumerator lerpConstantColour(this ParticleSystem _particle_system, Color _colour, float _duration) => lerpConstantColour(_particle_system, _colour, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator lerpConstantColour(this ParticleSystem _particle_system, Color _colour, float _duration, Func<float, float> _ease) => lerpConstantColour(_particle_system, _colour, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Eases the whole constant start colour, all four channels.
	/// </summary>
	public static IEnumerator lerpConstantColour(this ParticleSystem _particle_system, Color _colour, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.MainModule main = _particle_system.main;
		ParticleSystem.MinMaxGradient colour = main.startColor;

		Color start_colour = colour.color, diff = _colour - start_colour;

		yield return doActionForTime(_f => {
			colour.color = start_colour + diff * _f;
			main.startColor = colour;
		}, _duration, _ease, _delta_time);

		colour.color = _colour;
		main.startColor = colour;
	}

	public static IEnumerator fadeColourOverLifetimeGradientAlpha(this ParticleSystem _particle_system, List<int> _key_indexes, float _alpha, float _duration) =>
		fadeColourOverLifetimeGradientAlpha(_particle_system, _key_indexes, _alpha, _duration, easeInOutFunc, getDeltaTime);

	public static IEnumerator fadeColourOverLifetimeGradientAlpha(this ParticleSystem _particle_system, List<int> _key_indexes, float _alpha, float _duration, Func<float, float> _ease) =>
		fadeColourOverLifetimeGradientAlpha(_particle_system, _key_indexes, _alpha, _duration, _ease, getDeltaTime);

	/// <summary>
	/// Fades only the alpha keys at the listed indexes of the colour-over-lifetime gradient; other
	/// keys are untouched. An index outside the key array throws when the coroutine first runs.
	/// </summary>
	public static IEnumerator fadeColourOverLifetimeGradientAlpha(this ParticleSystem _particle_system, List<int> _key_indexes, float _alpha, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.ColorOverLifetimeModule main = _particle_system.colorOverLifetime;
		ParticleSystem.MinMaxGradient colour = main.color;
		Gradient grad = colour.gradient;
		GradientAlphaKey[] alpha_keys = grad.alphaKeys;

		Dictionary<int, (float start, float diff)> useful_alphas = new Dictionary<int, (float start, float diff)>();
		// Stores each chosen key's starting alpha and its difference to _alpha; a repeated index
		// simply overwrites with the same pair.
		_key_indexes.ForEach(_i => useful_alphas[_i] = (alpha_keys[_i].alpha, _alpha - alpha_keys[_i].alpha));

		yield return doActionForTime(_f => {
			_key_indexes.ForEach(_ki => alpha_keys[_ki].alpha = useful_alphas[_ki].start + useful_alphas[_ki].diff * _f);
			// The edited key array is assigned back to the gradient, and the gradient back to the
			// module, so the change reaches the system.
			grad.alphaKeys = alpha_keys;
			main.color = grad;
		}, _duration, _ease, _delta_time);

		_key_indexes.ForEach(_ki => alpha_keys[_ki].alpha = _alpha);
		grad.alphaKeys = alpha_keys;
		// Chosen keys end on the exact alpha.
		main.color = grad;
	}

	public static IEnumerator lerpConstantSpeed(this ParticleSystem _particle_system, float _speed, float _duration) => lerpConstantSpeed(_particle_system, _speed, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator lerpConstantSpeed(this ParticleSystem _particle_system, float _speed, float _duration, Func<float, float> _ease) => lerpConstantSpeed(_particle_system, _speed, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Eases the constant start speed; the curve copy is assigned back each step.
	/// </summary>
	public static IEnumerator lerpConstantSpeed(this ParticleSystem _particle_system, float _speed, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.MainModule main = _particle_system.main;
		ParticleSystem.MinMaxCurve speed = main.startSpeed;
		float start_speed = speed.constant;
		float diff = _speed - start_speed;

		yield return doActionForTime(_f => {
			speed.constant = start_speed + diff * _f;
			main.startSpeed = speed;
		}, _duration, _ease, _delta_time);

		speed.constant = _speed;
		main.startSpeed = speed;
	}

	public static IEnumerator lerpConstantsSpeed(this ParticleSystem _particle_system, float _target_min, float _target_max, float _duration) => lerpConstantsSpeed(_particle_system, _target_min, _target_max, _duration, easeInOutFunc, getDeltaTime);
	public static IEnumerator lerpConstantsSpeed(this ParticleSystem _particle_system, float _target_min, float _target_max, float _duration, Func<float, float> _ease) => lerpConstantsSpeed(_particle_system, _target_min, _target_max, _duration, _ease, getDeltaTime);
	/// <summary>
	/// Eases the min and max constants of start speed together on the same ratio.
	/// </summary>
	public static IEnumerator lerpConstantsSpeed(this ParticleSystem _particle_system, float _target_min, float _target_max, float _duration, Func<float, float> _ease, Func<float> _delta_time) {
		ParticleSystem.MainModule main = _particle_system.main;
		ParticleSystem.MinMaxCurve speed = main.startSpeed;

		Vector2 start = new Vector2(speed.constantMin, speed.constantMax);
		Vector2 diff = new Vector2(_target_min - start.x, _target_max - start.y);

		yield return doActionForTime(_f => {
			speed.constantMin = start.x + diff.x * _f;
			speed.constantMax = start.y + diff.y * _f;
			main.startSpeed = speed;
		}, _duration, _ease, _delta_time);

		speed.constantMin = _target_min;
		speed.constantMax = _target_max;
		main.startSpeed = speed;
	}
#endregion

#region Camera
	public static IEnumerator zoom(this Camera _camera, float _target, float _duration, Func<float, float> _ease_func) => zoom(_camera, _target, _duration, _ease_func, getDeltaTime);
	/// <summary>
	/// Animates orthographicSize, which only affects the view in orthographic projection.
	/// </summary>
	public static IEnumerator zoom(this Camera _camera, float _target, float _duration, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		float start = _camera.orthographicSize;
		float diff = _target - start;

		while(e < _duration) {
			_camera.orthographicSize = start + diff * _ease_func(e / _duration);
			e += _delta_time();
			yield return null;
		}
		_camera.orthographicSize = _target;
	}
#endregion

	// do action a number of times over a period of time
	public static IEnumerator doActionForTime(this Action _action, float _time) => doActionForTime(_action, _time, getDeltaTime);

	/// <summary>
	/// Calls _action once per frame until the elapsed time reaches _time; there is no extra call at
	/// the end, and a zero or negative time never calls it.
	/// </summary>
	public static IEnumerator doActionForTime(this Action _action, float _time, Func<float> _delta_time) {
		float e = 0f;
		while(e < _time) {
			_action();
			e += _delta_time();
			yield return null;
		}
	}
	/// <summary>
	/// Callback is appended with addCallback and runs after the last frame.
	/// </summary>
	public static IEnumerator doActionForTime(this Action _action, float _time, Action _callback) => addCallback(doActionForTime(_action, _time, getDeltaTime), _callback);

	public static IEnumerator doActionForTime(this Action _action, float _time, Func<float> _delta_time, Action _callback) => addCallback(doActionForTime(_action, _time, _delta_time), _callback);

	/// <summary>
	/// Identity ease, so the action receives the raw elapsed ratio from 0 toward 1.
	/// </summary>
	public static IEnumerator doActionForTime(this Action<float> _action, float _time) => doActionForTime(_action, _time, f => f);
	public static IEnumerator doActionForTime(this Action<float> _action, float _time, Func<float, float> _ease_func) => doActionForTime(_action, _time, _ease_func, getDeltaTime);

	/// <summary>
	/// Passes the eased ratio to _action. The last call uses a ratio below 1, so callers that need
	/// an exact end value set it afterwards, as the particle and jiggle methods do.
	/// </summary>
	public static IEnumerator doActionForTime(this Action<float> _action, float _time, Func<float, float> _ease_func, Func<float> _delta_time) {
		float e = 0f;
		while(e < _time) {
			_action(_ease_func(e / _time));
			e += _delta_time();
			yield return null;
		}
	}
	public static IEnumerator doActionForTime(this Action<float> _action, float _time, Action _callback) => addCallback(doActionForTime(_action, _time), _callback);
	public static IEnumerator doActionForTime(this Action<float> _action, float _time, Func<float, float> _ease_func, Action _callback) => addCallback(doActionForTime(_action, _time, _ease_func), _callback);
	/// <summary>
	/// Fullest form: ease, clock and completion callback together.
	/// </summary>
	public static IEnumerator doActionForTime(this Action<float> _action, float _time, Func<float, float> _ease_func, Func<float> _delta_time, Action _callback) => addCallback(doActionForTime(_action, _time, _ease_func, _delta_time), _callback);
#endregion

#region Chaining Functions

	/// <summary>
	/// List form; the coroutines are copied to an array for the params overload.
	/// </summary>
	public static IEnumerator all<T>(this List<IEnumerator> _list, T _mono) where T : MonoBehaviour => all(_mono, _list.ToArray());
	
	/// <summary>
	/// Starts every coroutine on _mono at once, each wrapped to set its own flag when done, then
	/// yields each frame until all flags are true. With an empty array the Aggregate seed of true
	/// ends it at once.
	/// </summary>
	public static IEnumerator all<T>(T _mono, params IEnumerator[] _coroutines) where T : MonoBehaviour {
		bool[] complete_list = new bool[_coroutines.Length];
		for(int a = 0; a < _coroutines.Length; a++) {
			// inner_int copies the index because a C# for-loop variable is shared across
			// iterations; capturing a directly would make each callback use the value a has after
			// the loop, which is past the end of the array.
			int inner_int = a;
			_mono.StartCoroutine(_coroutines[a].addCallback(() => complete_list[inner_int] = true));
		}
		// Checked once per frame, so this finishes on the frame after the last coroutine completes
		// at the earliest.
		while(!complete_list.Aggregate(true, (_a, _b) => _a && _b))
			yield return null;
	}

	public static IEnumerator any<T>(this List<IEnumerator> _list, T _mono) where T : MonoBehaviour => any(_mono, _list.ToArray());

	/// <summary>
	/// Finishes once at least one coroutine has completed; the others keep running on _mono. With
	/// an empty array no flag can ever be set, so it yields every frame without end.
	/// </summary>
	public static IEnumerator any<T>(T _mono, params IEnumerator[] _coroutines) where T : MonoBehaviour {
		bool[] complete_list = new bool[_coroutines.Length];
		for(int a = 0; a < _coroutines.Length;) {
			int inner_int = a;
			// The index is advanced after the captured copy is taken, at the end of the loop body.
			_mono.StartCoroutine(_coroutines[a].addCallback(() => complete_list[inner_int] = true)); ++a;
		}
		while(complete_list.Where(_e => _e).ToList().Count < 1)
			yield return null;
	}

	public static IEnumerator chain(this List<IEnumerator> _list) => chain(_list.ToArray());
	/// <summary>
	/// Yields each coroutine in turn; Unity runs each yielded enumerator to completion before
	/// moving to the next, so they run strictly one after another on whatever hosts this
	/// enumerator.
	/// </summary>
	public static IEnumerator chain(params IEnumerator[] _coroutines) {
		for(int a = 0; a < _coroutines.Length; a++)
			yield return _coroutines[a];
	}

	public static IEnumerator sequence<T>(this List<IEnumerator> _list, float _delay, T _mono, bool _wait_for_completion = false) where T : MonoBehaviour => sequence(_delay, _mono, _wait_for_completion, _list.ToArray());
	/// <summary>
	/// Starts each coroutine on _mono, optionally waits for it to finish, then waits _delay in
	/// scaled time before the next. The delay also follows the last one, so three coroutines with
	/// delay 0.5 and no waiting take 1.5 seconds before this enumerator ends.
	/// </summary>
	public static IEnumerator sequence<T>(float _delay, T _mono, bool _wait_for_completion, params IEnumerator[] _coroutines) where T : MonoBehaviour {
		for(int a = 0; a < _coroutines.Length;) {
			// Yielding the Coroutine handle returned by StartCoroutine waits for it to finish;
			// otherwise it runs alongside the ones started after it.
			if(_wait_for_completion)
				yield return _mono.StartCoroutine(_coroutines[a]);
			else
				_mono.StartCoroutine(_coroutines[a]);
			yield return wait(_delay);
			++a;
		}
	}

	public static IEnumerator sequenceRealTime<T>(this List<IEnumerator> _list, float _delay, T _mono, bool _wait_for_completion = false) where T : MonoBehaviour => sequenceRealTime(_delay, _mono, _wait_for_completion, _list.ToArray());
	/// <summary>
	/// Same staggering with WaitForSecondsRealtime delays.
	/// </summary>
	public static IEnumerator sequenceRealTime<T>(float _delay, T _mono, bool _wait_for_completion, params IEnumerator[] _coroutines) where T : MonoBehaviour {
		for(int a = 0; a < _coroutines.Length;) {
			if(_wait_for_completion)
				yield return _mono.StartCoroutine(_coroutines[a]);
			else
				_mono.StartCoroutine(_coroutines[a]);
			yield return waitReal(_delay);
			++a;
		}
	}

	/// <summary>
	/// Calls the factory on every pass to get a fresh enumerator, since a finished iterator yields
	/// nothing when yielded again. Zero iterations means loop forever.
	/// </summary>
	public static IEnumerator loop(this Func<IEnumerator> _coroutine, int _iterations) {
		// Being inside an iterator, the exception is thrown when the coroutine first runs, not
		// when loop is called.
		if(_iterations < 0)
			throw new ArgumentException("Loop iterations cannot be less than 0.");

		bool infinte = _iterations == 0;
		int loops_left = _iterations;
		while(infinte || loops_left > 0) {
			// In the infinite case the counter is never touched, so it cannot run down.
			if(!infinte)
				--loops_left;
			yield return _coroutine();
		}
	}
#endregion

	/// <summary>
	/// Runs the coroutine as a nested yield and then invokes the callback. If the outer coroutine
	/// is stopped first, the callback is skipped, so flags set through it in all and any stay
	/// false.
	/// </summary>
	public static IEnumerator addCallback(this IEnumerator _coroutine, Action _callback) {
		yield return _coroutine;
		_callback();
	}

	// coroutine functions
	public static Coroutine start<T>(this IEnumerator _coroutine, T _mono) where T : MonoBehaviour => _mono.StartCoroutine(_coroutine);
	/// <summary>
	/// StopCoroutine is called on the MonoBehaviour passed in, which has to be the one that started
	/// the coroutine.
	/// </summary>
	public static void stop<T>(this Coroutine _coroutine, T _mono) where T : MonoBehaviour => _mono.StopCoroutine(_coroutine);

	// maybe stuff
	public static Maybe<Coroutine> start(this Maybe<Coroutine> _maybe, IEnumerator _enumerator, MonoBehaviour _mono) {
		// Wraps _enumerator so that finishing assigns an empty Maybe to the captured _maybe
		// parameter, starts it on _mono, and wraps the resulting Coroutine with maybe(); that
		// wrapped handle is what the caller receives.
		_maybe = _enumerator.addCallback(() => _maybe = new Maybe<Coroutine>()).start(_mono).maybe();
		return _maybe;
	}

	public static Maybe<Coroutine> stopCoroutineIfSome(this Maybe<Coroutine> _coroutine, MonoBehaviour _mono) {
		// The lambda stops the held coroutine and replaces the captured _coroutine with an empty
		// Maybe, which is returned once doActionIfSome has run it; otherwise the input comes back
		// unchanged.
		_coroutine.doActionIfSome(_c => { _mono.StopCoroutine(_c); _coroutine = new Maybe<Coroutine>(); });
		return _coroutine;
	}
}
}
