// Stand-in for the Unity engine: Rigidbody, integrating velocity, forces, torque and gravity each fixed step (no collision solver).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public sealed class Rigidbody : Component
    {
        // A body whose mass-normalised kinetic energy stays under sleepThreshold this long falls asleep.
        const float TimeToSleep = 0.4f;

        Vector3 linearVelocity;
        Vector3 angularSpeed;
        Vector3 pendingAcceleration;
        Vector3 pendingAngularAcceleration;
        bool asleep;
        float stillTime;
        float bodyMass = 1f;
        bool kinematic;
        bool gravityOn = true;
        Vector3? inertiaOverride;

        public Vector3 velocity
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

        /// <summary>Radians per second.</summary>
        public Vector3 angularVelocity
        {
            get { return angularSpeed; }
            set
            {
                angularSpeed = value;
                if (value.sqrMagnitude > 0f)
                {
                    WakeUp();
                }
            }
        }

        public float mass
        {
            get { return bodyMass; }
            set { bodyMass = Math.Max(1e-7f, value); }
        }

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public float maxAngularVelocity { get; set; } = 7f;

        public float sleepThreshold { get; set; } = 0.005f;

        public bool useGravity
        {
            get { return gravityOn; }
            set
            {
                gravityOn = value;
                WakeUp();
            }
        }

        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                WakeUp();
            }
        }

        public bool detectCollisions { get; set; } = true;

        public RigidbodyConstraints constraints { get; set; }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                constraints = value ? constraints | RigidbodyConstraints.FreezeRotation
                                    : constraints & ~RigidbodyConstraints.FreezeRotation;
            }
        }

        /// <summary>Diagonal inertia: set, or a solid box of the attached colliders' size and the mass.</summary>
        public Vector3 inertiaTensor
        {
            get { return inertiaOverride ?? ShapeInertia(); }
            set { inertiaOverride = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAcceleration += force / bodyMass;
                    break;
                case ForceMode.Acceleration:
                    pendingAcceleration += force;
                    break;
                case ForceMode.Impulse:
                    linearVelocity += force / bodyMass;
                    break;
                case ForceMode.VelocityChange:
                    linearVelocity += force;
                    break;
            }
            WakeUp();
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (kinematic)
            {
                return;
            }
            // Torque to angular acceleration through the diagonal inertia, taken in world axes.
            Vector3 i = inertiaTensor;
            Vector3 perInertia = new Vector3(torque.x / Math.Max(1e-7f, i.x), torque.y / Math.Max(1e-7f, i.y), torque.z / Math.Max(1e-7f, i.z));
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAngularAcceleration += perInertia;
                    break;
                case ForceMode.Acceleration:
                    pendingAngularAcceleration += torque;
                    break;
                case ForceMode.Impulse:
                    angularSpeed += perInertia;
                    break;
                case ForceMode.VelocityChange:
                    angularSpeed += torque;
                    break;
            }
            WakeUp();
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        public bool IsSleeping()
        {
            return asleep;
        }

        /// <summary>Puts the body to sleep: it stops, and stays still until woken (a force, a velocity, WakeUp).</summary>
        public void Sleep()
        {
            asleep = true;
            linearVelocity = Vector3.zero;
            angularSpeed = Vector3.zero;
            pendingAcceleration = Vector3.zero;
            pendingAngularAcceleration = Vector3.zero;
        }

        public void WakeUp()
        {
            asleep = false;
            stillTime = 0f;
        }

        Vector3 ShapeInertia()
        {
            Bounds b = new Bounds(transform.position, Vector3.zero);
            bool any = false;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!any)
                {
                    b = c.bounds;
                    any = true;
                }
                else
                {
                    b.Encapsulate(c.bounds);
                }
            }
            Vector3 s = any ? b.size : Vector3.one;
            float k = bodyMass / 12f;
            return new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
        }

        internal override void EngineFixedStep(float dt)
        {
            PhysicsContacts.FixedStep();
            if (kinematic || asleep)
            {
                pendingAcceleration = Vector3.zero;
                pendingAngularAcceleration = Vector3.zero;
                return;
            }
            Vector3 a = pendingAcceleration + (gravityOn ? Physics.gravity : Vector3.zero);
            linearVelocity += a * dt;
            linearVelocity *= 1f / (1f + dt * Math.Max(0f, drag));
            angularSpeed += pendingAngularAcceleration * dt;
            angularSpeed *= 1f / (1f + dt * Math.Max(0f, angularDrag));
            if (angularSpeed.magnitude > maxAngularVelocity)
            {
                angularSpeed = angularSpeed.normalized * maxAngularVelocity;
            }
            pendingAcceleration = Vector3.zero;
            pendingAngularAcceleration = Vector3.zero;

            RigidbodyConstraints k = constraints;
            if ((k & RigidbodyConstraints.FreezePositionX) != 0)
            {
                linearVelocity.x = 0f;
            }
            if ((k & RigidbodyConstraints.FreezePositionY) != 0)
            {
                linearVelocity.y = 0f;
            }
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                linearVelocity.z = 0f;
            }
            if ((k & RigidbodyConstraints.FreezeRotationX) != 0)
            {
                angularSpeed.x = 0f;
            }
            if ((k & RigidbodyConstraints.FreezeRotationY) != 0)
            {
                angularSpeed.y = 0f;
            }
            if ((k & RigidbodyConstraints.FreezeRotationZ) != 0)
            {
                angularSpeed.z = 0f;
            }

            if (linearVelocity.sqrMagnitude > 0f)
            {
                transform.position = transform.position + linearVelocity * dt;
            }
            float w = angularSpeed.magnitude;
            if (w > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularSpeed / w) * transform.rotation;
            }

            float energy = 0.5f * (linearVelocity.sqrMagnitude + angularSpeed.sqrMagnitude);
            if (energy < sleepThreshold)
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
