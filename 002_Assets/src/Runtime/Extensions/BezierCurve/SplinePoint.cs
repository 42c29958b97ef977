using System;
using System.Linq;
using UnityEngine;

namespace GaldeRex.Extensions.Bezier
{
    /// <summary>
    /// This class houses constraints serialized as relative vectors from its point's location in space.
    /// The absolute constraints are calculated as SplinePoint.point + SplinePoint<_constraint_before|_constraint_after>
    /// </summary>
    [System.Serializable]
    public struct SplinePoint
    {
        /// <summary>
        /// The control handles are stored as offsets from this point, so moving the point moves
        /// both handles with it.
        /// </summary>
        public Vector3 point;
        [HideInInspector] [SerializeField] Vector3 m_constraint_before;
        [HideInInspector] [SerializeField] Vector3 m_constraint_after;

        /// <summary> Spline_Point.point + m_constraint_before </summary>
        public Vector3 constraint_before /// The absolute coordinates of this piont's in-control
        {
            get
            {
                // Example: point (1,0,0) with a stored offset of (-1,0,0) gives an absolute handle
                // at (0,0,0).
                return point + m_constraint_before;
            }
        }

        /// <summary> Spline_Point.point + m_constraint_after </summary>
        public Vector3 constraint_after /// The absolute coordinates of this piont's out-control (I only just realized how terrible these variable names are. I'll make do.)
        {
            get
            {
                return point + m_constraint_after;
            }
        }

        /// <summary>
        /// The constructor that all SplinePoints should ideally use.
        /// This constructor generates it's constraints in a way that the Cubic Bezier constructor can understand.
        /// </summary>
        /// <param name="_point"> The absolute coordinates of this point </param>
        /// <param name="_constraint_before"> The constraint before this point </param>
        /// <param name="_constraint_after"> The constraint after this point </param>
        public SplinePoint(Vector3 _point, Vector3 _constraint_before, Vector3 _constraint_after)
        {
            point = _point;
            // The constraint arguments are stored as offsets from _point, not as absolute
            // positions; passing absolute coordinates would add _point to them twice.
            m_constraint_after = _constraint_after;
            m_constraint_before = _constraint_before;
        }

        /// <summary> Returns the relative coordinates of this point's in-control </summary>
        public Vector3 getRelativeConstraintBefore()
        {
            return m_constraint_before;
        }

        /// <summary> Returns the relative coordinates of this point's out-control </summary>
        public Vector3 getRelativeConstraintAfter()
        {
            return m_constraint_after;
        }
    }
}
