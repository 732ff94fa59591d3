// Stand-in for Unity's engine (UnityEngine.Matrix4x4): not Unity, only what the game calls (Transform.worldToLocalMatrix fills it).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        /// <summary>
        /// Only the 3x3 part, unlike Unity.
        /// </summary>
        public float m00, m01, m02;
        public float m10, m11, m12;
        public float m20, m21, m22;

        public Vector3 MultiplyVector(Vector3 vector)
        {
            return new Vector3(
                m00 * vector.x + m01 * vector.y + m02 * vector.z,
                m10 * vector.x + m11 * vector.y + m12 * vector.z,
                m20 * vector.x + m21 * vector.y + m22 * vector.z);
        }
    }
}
