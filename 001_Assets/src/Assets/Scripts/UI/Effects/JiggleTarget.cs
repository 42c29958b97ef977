/*
 * Marks the RectTransform that JiggleButton animates.
 */
using UnityEngine;

public class JiggleTarget : MonoBehaviour
{
    public RectTransform rect_trans => transform as RectTransform;
}
