// Stand-in for the Unity engine: Rigidbody2D, integrating velocity, forces and gravity each fixed step (no collision solver).
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum RigidbodySleepMode2D
    {
        NeverSleep = 0,
        StartAwake = 1,
        StartAsleep = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public sealed class Rigidbody2D : Component
    {
        // Below these speeds for this long a body falls asleep, as a physics engine lets resting bodies sleep.
        const float LinearSleepSpeed = 0.01f;
        const float AngularSleepSpeed = 2f;
        const float TimeToSleep = 0.5f;

        Vector2 linearVelocity;
        float angularSpeed;
        Vector2 pendingForce;
        float pendingTorque;
        bool asleep;
        float stillTime;
        float bodyMass = 1f;
        float gravity = 1f;
        bool isSimulated = true;
        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        float? inertiaOverride;

        public Vector2 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
                if (value.sqrMagnitude > 0f)
                {
                    WakeUp();
                }
            }
        }

        /// <summary>Degrees per second around z.</summary>
        public float angularVelocity
        {
            get { return angularSpeed; }
            set
            {
                angularSpeed = value;
                if (value != 0f)
                {
                    WakeUp();
                }
            }
        }

        public float mass
        {
            get { return bodyMass; }
            set { bodyMass = Math.Max(1e-4f, value); }
        }

        public float gravityScale
        {
            get { return gravity; }
            set
            {
                gravity = value;
                WakeUp();
            }
        }

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public RigidbodyConstraints2D constraints { get; set; }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation
                                    : constraints & ~RigidbodyConstraints2D.FreezeRotation;
            }
        }

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                WakeUp();
            }
        }

        public bool isKinematic
        {
            get { return type == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool simulated
        {
            get { return isSimulated; }
            set
            {
                isSimulated = value;
                WakeUp();
            }
        }

        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;

        /// <summary>Rotational inertia: set, or from the attached circle/box colliders' shapes and the mass.</summary>
        public float inertia
        {
            get { return inertiaOverride ?? ShapeInertia(); }
            set { inertiaOverride = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Degrees around z.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (type != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                linearVelocity += force / bodyMass;
            }
            else
            {
                pendingForce += force;
            }
            WakeUp();
        }

        public void AddTorque(float torque)
        {
            AddTorque(torque, ForceMode2D.Force);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (type != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                angularSpeed += torque / Math.Max(1e-6f, inertia) * Mathf.Rad2Deg;
            }
            else
            {
                pendingTorque += torque;
            }
            WakeUp();
        }

        public bool IsSleeping()
        {
            return asleep;
        }

        public bool IsAwake()
        {
            return !asleep;
        }

        /// <summary>Puts the body to sleep: it stops, and stays still until woken (a force, a velocity, WakeUp).</summary>
        public void Sleep()
        {
            asleep = true;
            linearVelocity = Vector2.zero;
            angularSpeed = 0f;
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
        }

        public void WakeUp()
        {
            asleep = false;
            stillTime = 0f;
        }

        float ShapeInertia()
        {
            float best = 0f;
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
            {
                Vector3 s = c.transform.lossyScale;
                if (c is CircleCollider2D circle)
                {
                    float r = circle.radius * c.WorldRadiusScale;
                    best = Math.Max(best, 0.5f * bodyMass * r * r);
                }
                else if (c is BoxCollider2D box)
                {
                    float w = box.size.x * Math.Abs(s.x), h = box.size.y * Math.Abs(s.y);
                    best = Math.Max(best, bodyMass * (w * w + h * h) / 12f);
                }
            }
            return best > 0f ? best : bodyMass * 0.5f * 0.25f;
        }

        internal override void EngineFixedStep(float dt)
        {
            PhysicsContacts.FixedStep();
            if (!isSimulated || type == RigidbodyType2D.Static || asleep)
            {
                pendingForce = Vector2.zero;
                pendingTorque = 0f;
                return;
            }
            if (type == RigidbodyType2D.Dynamic)
            {
                linearVelocity += (Physics2D.gravity * gravity + pendingForce / bodyMass) * dt;
                linearVelocity *= 1f / (1f + dt * Math.Max(0f, drag));
                angularSpeed += pendingTorque / Math.Max(1e-6f, inertia) * Mathf.Rad2Deg * dt;
                angularSpeed *= 1f / (1f + dt * Math.Max(0f, angularDrag));
            }
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                linearVelocity.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                linearVelocity.y = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularSpeed = 0f;
            }
            if (linearVelocity.sqrMagnitude > 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + linearVelocity.x * dt, p.y + linearVelocity.y * dt, p.z);
            }
            if (angularSpeed != 0f)
            {
                rotation = rotation + angularSpeed * dt;
            }
            if (sleepMode != RigidbodySleepMode2D.NeverSleep && linearVelocity.magnitude < LinearSleepSpeed
                && Math.Abs(angularSpeed) < AngularSleepSpeed)
            {
                stillTime += dt;
                if (stillTime >= TimeToSleep)
                {
                    Sleep();
                }
            }
            else
            {
                stillTime = 0f;
            }
        }
    }
}
