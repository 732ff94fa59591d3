// Stand-in for Unity's engine (Collider, BoxCollider, Rigidbody, Rigidbody2D, HingeJoint2D, JointMotor2D, Collision2D):
// not Unity. 3D bodies and colliders hold their values; the 2D wheel motion is in Physics2DStep.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class Rigidbody : Component
    {
    }

    public sealed class Rigidbody2D : Component
    {
        // Degrees per second.
        public float angularVelocity { get; set; }

        // Degrees about z.
        public float rotation { get; set; }

        // Unity's default is 0.05; here it also stands for the friction of the wheel's pointer, so a spin ends within seconds.
        public float angularDrag { get; set; } = 1f;

        public void MoveRotation(float angle)
        {
            rotation = angle;
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }
    }

    [Serializable]
    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class HingeJoint2D : Behaviour
    {
        public bool useMotor { get; set; }

        // No scene gives the motor its speed, so it turns two rounds a second.
        public JointMotor2D motor { get; set; } = new JointMotor2D { motorSpeed = 720f };
    }

    public class Collision2D
    {
    }
}
