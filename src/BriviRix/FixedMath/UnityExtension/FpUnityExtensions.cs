/*
 * Extension methods that convert Unity's float vectors and quaternions to the fixed-point types
 * and back by casting each component.
 */
using UnityEngine;

namespace BriviRix.FixedMath.UnityExtension
{
    public static class FpUnityExtensions
    {
        //Vector2 -> FpVector2 -> Vector2
        public static FpVector2 FpVector2(this Vector2 lValue)
        {
            return new FpVector2((FpValue)lValue.x, (FpValue)lValue.y);
        }

        public static Vector2 Vector2(this FpVector2 lValue)
        {
            return new Vector2((float)lValue.x, (float)lValue.y);
        }

        /// <summary>
        /// Places a 2D point on the world ground plane: 2D y becomes world z and height is 0. This
        /// is the same mapping the gizmo debug drawer uses.
        /// </summary>
        public static Vector3 ToWorldSpaceVector3(this FpVector2 lValue)
        {
            return new Vector3((float)lValue.x, 0, (float)lValue.y);
        }

        //Vector3 -> FpVector3 -> Vector3
        public static FpVector3 FpVector3(this Vector3 lValue)
        {
            return new FpVector3((FpValue)lValue.x, (FpValue)lValue.y, (FpValue)lValue.z);
        }

        public static Vector3 Vector3(this FpVector3 lValue)
        {
            return new Vector3((float)lValue.x, (float)lValue.y, (float)lValue.z);
        }

        public static FpQuaternion FpQuaternion(this Quaternion lValue)
        {
            return new FpQuaternion((FpValue)lValue.x, (FpValue)lValue.y, (FpValue)lValue.z, (FpValue)lValue.w);
        }

        /// <summary>
        /// Components are copied in x, y, z, w order without normalising.
        /// </summary>
        public static Quaternion Quaternion(this FpQuaternion lValue)
        {
            return new Quaternion((float)lValue.x, (float)lValue.y, (float)lValue.z, (float)lValue.w);
        }
    }
}
