/*
 * Plays one named animation across a list of parallax objects at once and returns how long it
 * lasts. The runner is created in Awake, so animateObjects relies on Awake having run. Reset fills
 * the list from the object's children in the editor.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParalaxAnimationManager : MonoBehaviour
{
    [HeaderAttribute("References")]
    [SerializeField]
    List<ParalaxAnimatedObject> paralax_objects;

    MultiCoroutineRunner paralax_animations_runner;

    protected virtual void Awake()
    {
        paralax_animations_runner = new MultiCoroutineRunner(this);

    }

    public float animateObjects(string _animation_key)
    {
        // The fold starts from (empty list, 0); each object with the key adds two coroutines and
        // raises the maximum duration. Example: durations 0.5 and 1.2 give 4 coroutines and 1.2.
        // With no matches, an empty array runs and 0 is returned.
        var coroutine_data = paralax_objects.Aggregate((new List<IEnumerator>(), 0.0f), (_a, _p) => { var paralax_movement = _p.getParalaxMovement(_animation_key); if (paralax_movement.is_some) { _a.Item1.add(paralax_movement.value.animateMovement(_p.rect_trans)).add(paralax_movement.value.animatedRotation(_p.rect_trans)); if (paralax_movement.value.duration > _a.Item2) { _a = (_a.Item1, paralax_movement.value.duration); } } return _a; } );
        paralax_animations_runner.run(coroutine_data.Item1.ToArray());
        return coroutine_data.Item2;
    }

    private void Reset()
    {
        // Unity calls Reset in the editor, which fills the list with every ParalaxAnimatedObject
        // found in the children.
        paralax_objects = GetComponentsInChildren<ParalaxAnimatedObject>().ToList();
    }
}
