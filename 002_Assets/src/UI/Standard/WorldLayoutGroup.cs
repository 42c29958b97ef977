/*
 * Supplies CustomLayoutGroup with inspector-set values: a box from box_min to box_max, element
 * spacing of element_distance, and whether z positions are changed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRex.UI
{
    [AddComponentMenu("GaldeRex/UI/WorldLayoutGroup"),]
    public class WorldLayoutGroup : CustomLayoutGroup
    {
        [SerializeField, Header("Advanced Settings")] private bool change_z_position = true;

        [SerializeField] private Vector2 box_min;
        [SerializeField] private Vector2 box_max;

        [SerializeField] private Vector2 element_distance;

        protected override Vector2 Min => box_min;
        protected override Vector2 Max => box_max;
        protected override Vector2 Distance => element_distance;
        protected override bool set_z_pos => change_z_position;
    }
}
