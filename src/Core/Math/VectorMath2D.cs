/*
 * Static helpers that rotate points in the XY plane about the origin or a pivot, and build a
 * perpendicular of a given length. The angle overloads turn degrees into a z-axis rotation and all
 * end in the quaternion overload.
 */
#region Using

using UnityEngine;

#endregion

namespace Core.Math
{
	public static class VectorMath2D
    {
        #region Publics

        public static Vector3 RotateAroundOrigin(Vector3 target, float angle)
        {
            Quaternion rotation = Quaternion.Euler(0, 0, angle);
            return RotateAroundPivot(target, Vector3.zero, rotation);
        }

        public static Vector3 RotateAroundPivot(Vector3 target, Vector3 pivot, float angle)
        {
            Quaternion rotation = Quaternion.Euler(0, 0, angle);
            return RotateAroundPivot(target, pivot, rotation);
        }

        public static Vector3 RotateAroundPivot(Vector3 target, Vector3 pivot, Quaternion q)
        {
            // Shifts the pivot to the origin, rotates, then shifts back; e.g. target (2,1), pivot
            // (1,1), 90 degrees gives (1,2).
            return q * (target - pivot) + pivot;
        }

        public static Vector3 Perpendicular(Vector3 target, float distance)
        {
            // Turns (x,y) 90 degrees counterclockwise and drops z; e.g. (3,0) with distance 2
            // gives (0,2), and a zero vector stays zero.
            return new Vector3(-target.y, target.x).normalized * distance;
        }

        #endregion
    }
}
