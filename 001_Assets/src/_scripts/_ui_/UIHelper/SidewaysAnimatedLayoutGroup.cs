/*
 * Layout group whose children slide in sideways. Each child whose target position changed jumps to
 * its target plus sideways_offset, then moves to the target. It reuses the base class's distance,
 * sequential coroutine and per-child move coroutines. It remembers the last targets so that
 * children whose targets have not changed are left where they are.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Vector;
using GaldeRex.Maybe;
using GaldeRex.PropertyDrawers;
using GaldeRex.UI;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SidewaysAnimatedLayoutGroup : AnimatedLayoutGroup
{
    [Header("Sideways Animation Settings")]
        [SerializeField] Vector2 sideways_offset = new Vector2(100f, 0f);
        /// <summary>
        /// Replaced after each layout, so only children in the latest layout are compared.
        /// </summary>
        Dictionary<Transform, Vector3> previous_wanted_positions = new Dictionary<Transform, Vector3>();

    protected override void setLayout (bool _animate = true, bool _change_z_position = true)
    {
        // Some parts of this are modified versions of the AnimatedLayoutGroup.

        if (use_child_size)
        {
            calculated_dist = getChildSize() + extra_distance;
        }


        CoroutineLibrary.stopCoroutineIfSome(sequential_layout_coroutine, this);
        sequential_layout_coroutine = new Maybe<Coroutine>();
        
        
        List<(Transform, Vector3)> child_data = getWantedChildrenPosition();
        if (!_change_z_position)
        {
            // When z must not change, each target keeps the child's current z.
            child_data = child_data.Select(_c => (_c.Item1, _c.Item2.setZ(_c.Item1.localPosition.z))).toListSafe();
        }

        if (_animate)
        {
            child_data.ForEach(_child =>
            {
                // A child is animated only if it is new or its target moved; with offset (100,0)
                // and target (0,50) it jumps to (100,50) and then slides left.
                if (!previous_wanted_positions.ContainsKey(_child.Item1) || previous_wanted_positions[_child.Item1] != _child.Item2)
                {
                    if (moving_coroutines.ContainsKey(_child.Item1))
                    {
                        // A running move is stopped first so that two coroutines never drive the
                        // same child.
                        CoroutineLibrary.stop(moving_coroutines[_child.Item1], this);
                        moving_coroutines.Remove(_child.Item1);
                    }

                    _child.Item1.localPosition = _child.Item2.addVector2(sideways_offset);
                    moving_coroutines[_child.Item1] = childMovement(_child.Item1, _child.Item2)
                        .addCallback(() => moving_coroutines.Remove(_child.Item1))
                        .start(this);
                }
            });
        }
        else
        {
            child_data.ForEach(_child => _child.Item1.localPosition = _child.Item2);
        }

        previous_wanted_positions = child_data.toDictionary();
    }
}
