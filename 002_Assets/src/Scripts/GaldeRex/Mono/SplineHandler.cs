/*
 * Holds editable spline control points and turns them into a sampled cubic Bézier curve through
 * BezierCurve.CubicBezier, honouring loops.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Bezier;

namespace GaldeRex.Mono
{
    [AddComponentMenu("GaldeRex/Bezier/SplineHandler")]
    public class SplineHandler : MonoBehaviour
    {
        [Header("Spline Settings")]

        public bool loops;

        [SerializeField] List<SplinePoint> spline_points;

        public List<Vector3> getCubicCurve(int _precision_per_segment = 100)
        {
            return BezierCurve.CubicBezier(spline_points, loops, _precision_per_segment);
        }

        public List<SplinePoint> getBasePoints()
        {
            // Returns the stored list itself, so changes made by the caller alter this handler's
            // points; setPoints likewise keeps the caller's list.
            return spline_points;
        }

        public void setPoints(List<SplinePoint> _points)
        {
            spline_points = _points;
        }
    }
}
