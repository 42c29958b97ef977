using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using System.Collections.Generic;
using UnityEngine;

public class JiggleRunner : MonoBehaviour
{
	[SerializeField] private List<Transform> jiggle_transforms = new();
	[SerializeField] private Vector2 jiggle_range = new(8, 12);
	private Maybe<Coroutine> jiggle_coroutine = new();

	/// <summary>
	/// Starts a jiggle unless one is already running.
	/// </summary>
	public void jiggle()
	{
        // The completion callback clears the handle, so a new jiggle can start only after the
        // current one ends or is stopped.
        if (jiggle_coroutine.is_some) { return; }
        jiggle_coroutine = new Maybe<Coroutine>(CoroutineLibrary.start(Jiggler.jiggleAnim(this, jiggle_transforms, jiggle_range).addCallback(() =>
            jiggle_coroutine = new()), this));
	}

	/// <summary>
	/// Stops the currently running jiggle function if one is running.
	/// </summary>
	public void stopJiggling()
	{
        if (!jiggle_coroutine.is_some) { return; }
        StopCoroutine(jiggle_coroutine.value);
        // Cleared here so that jiggle() is not blocked after a manual stop.
        jiggle_coroutine = new();
	}

	public List<Transform> getJiggleTransforms() => jiggle_transforms;
}
