// Stand-in for Unity's 2D physics (Rigidbody2D, colliders, joints, collisions, Physics2D): holds values, simulates nothing.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public RigidbodyInterpolation2D interpolation { get; set; }
        public float rotation { get => transform.eulerAngles.z; set => MoveRotation(value); }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // The force changes velocity at once and whatever the body type. Unity adds it during
            // the next physics step and ignores it on kinematic and static bodies.
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }

        public void MoveRotation(float angle)
        {
            // The rotation goes straight onto the transform, whereas Unity moves the body to it
            // during the next physics step.
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class PolygonCollider2D : Collider2D { }
    public class EdgeCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
        public Vector2 relativeVelocity;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // The host's part may answer raycasts as the physics would (origin, direction, distance, layer mask); nothing is hit otherwise.
        public static Func<Vector2, Vector2, float, int, RaycastHit2D> RaycastAnswer;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
            => RaycastAnswer != null ? RaycastAnswer(origin, direction, distance, layerMask) : default;
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointTranslationLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointSuspension2D
    {
        public float frequency { get; set; }
        public float dampingRatio { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor { get; set; }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }
    }

    public class SliderJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }
        public JointTranslationLimits2D limits { get; set; }
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }
        public bool useMotor { get; set; }
        public JointSuspension2D suspension { get; set; } = new JointSuspension2D { frequency = 2f, dampingRatio = 0.7f };
    }
}
