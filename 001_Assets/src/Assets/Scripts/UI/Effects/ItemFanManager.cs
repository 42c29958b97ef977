/*
 * Arranges this transform's children in a fan, giving each a z rotation spaced evenly around the
 * average of fan_extremes. When rotate_around is non-zero, each child also gets a position
 * orbiting that point. fanOutChildren refreshes the cached child list unless told not to, then
 * picks one of two paths. The animated path runs every rotation and move at once on a
 * MultiCoroutineRunner, and the immediate path writes local angles and positions directly.
 */
using System.Collections;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using GaldeRex.Extensions.Vector;
using GaldeRex.Generic;
using UnityEngine;

public class ItemFanManager : MonoBehaviour
{
    [Header("Fan Settings")]
    [SerializeField] private float degree_per_item = 10;
    [SerializeField] private MinMaxFloat fan_extremes = new MinMaxFloat(-90, 90);

    [SerializeField] private Vector2 rotate_around = new Vector2(0, 0);
    [SerializeField] private bool invert;

    [Header("Animation Settings")]
    [SerializeField] private float animation_duration = 0.5f;

    private MultiCoroutineRunner item_fan_runner;

    private List<Transform> children = new List<Transform>();

    private void Awake()
    {
        item_fan_runner = new MultiCoroutineRunner(this);
    }

    public void fanOutChildren(bool _animated = true, bool _fetch_children = true)
    {
        if (_fetch_children)
            children = transform.childTransforms();

        // An empty list returns early, so neither layout runs with zero children.
        if (children.Count == 0)
            return;

        if (_animated)
        {
            animateFanOut();
            return;
        }

        fanOutImmidiate();
    }

    private void animateFanOut()
    {
        float dpi = degree_per_item;

        // Shrinks the step when the whole fan would exceed the range. For example, 20 children at
        // 10 degrees need 200, but -90..90 allows 180, so the step becomes 9.
        if (fan_extremes.max - fan_extremes.min < dpi * children.Count)
            dpi = (fan_extremes.max - fan_extremes.min) / children.Count;

        // Centres the fan on the range's average: 3 children, step 10 and average 0 give angles
        // -10, 0 and 10.
        float initial_angle = fan_extremes.average - dpi * ((children.Count - 1) / 2f);


        List<IEnumerator> fan_out = new List<IEnumerator>();

        for (int i = 0; i < children.Count; i++)
        {
            float rotation = initial_angle + dpi * i;
            // With invert, the angles are handed out from the last child back to the first.
            int child = invert ? children.Count - 1 - i : i;

            fan_out.Add(CoroutineLibrary.rotateTransformSmart(children[child], rotation, animation_duration));
            if (rotate_around != Vector2.zero)
            {
                // Takes the offset from the pivot to the origin, turns it by the angle and adds
                // the pivot back, so the child swings around rotate_around.
                Vector3 move = ((Vector3)(-rotate_around)).Rotate(rotation).addVector2(rotate_around);
                fan_out.Add(CoroutineLibrary.moveTransform(children[child], move, animation_duration));
            }
        }

        item_fan_runner.run(fan_out.ToArray());
    }

    private void fanOutImmidiate()
    {
        float dpi = degree_per_item;

        if (fan_extremes.max - fan_extremes.min < dpi * children.Count)
            dpi = (fan_extremes.max - fan_extremes.min) / children.Count;

        float initial_angle = fan_extremes.average - dpi * ((children.Count - 1) / 2f);

        for (int i = 0; i < children.Count; i++)
        {
            float rotation = initial_angle + dpi * i;
            int child = invert ? children.Count - 1 - i : i;

            children[child].transform.localEulerAngles = new Vector3(0, 0, rotation);
            // Unlike the animated path, this always sets the position, so a zero rotate_around
            // puts every child at the local origin.
            children[child].transform.localPosition = ((Vector3)(-rotate_around)).Rotate(rotation).addVector2(rotate_around);
        }
    }
}
