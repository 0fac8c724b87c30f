// Stand-in for the Unity engine: Rigidbody2D, integrating velocity, torque and gravity each fixed step (no collision solver).
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse = 1
    }

    public sealed class Rigidbody2D : Component
    {
        // Below these speeds for this long a body falls asleep, as a physics engine lets resting bodies sleep.
        const float LinearSleepSpeed = 0.01f;
        const float AngularSleepSpeed = 2f;
        const float TimeToSleep = 0.5f;
        // The share of its spin a body loses per second.
        const float AngularDrag = 0.05f;

        Vector2 linearVelocity;
        float angularSpeed;
        float pendingTorque;
        bool asleep;
        float stillTime;
        float bodyMass = 1f;
        float gravity = 1f;
        bool kinematic;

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

        public bool freezeRotation { get; set; }

        /// <summary>A kinematic body moves by its velocity only: no gravity, impulses or torque.</summary>
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                WakeUp();
            }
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

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (kinematic)
            {
                return;
            }
            linearVelocity += force / bodyMass;
            WakeUp();
        }

        /// <summary>A torque applied over the next fixed step, through the shape's rotational inertia.</summary>
        public void AddTorque(float torque)
        {
            if (kinematic)
            {
                return;
            }
            pendingTorque += torque;
            WakeUp();
        }

        /// <summary>Puts the body to sleep: it stops, and stays still until woken (an impulse, a velocity, a torque).</summary>
        public void Sleep()
        {
            asleep = true;
            linearVelocity = Vector2.zero;
            angularSpeed = 0f;
            pendingTorque = 0f;
        }

        void WakeUp()
        {
            asleep = false;
            stillTime = 0f;
        }

        /// <summary>Rotational inertia from the attached circle/box colliders' shapes and the mass.</summary>
        float Inertia()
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
            if (asleep)
            {
                pendingTorque = 0f;
                return;
            }
            if (!kinematic)
            {
                linearVelocity += Physics2D.gravity * gravity * dt;
                linearVelocity *= 1f / (1f + dt * Math.Max(0f, drag));
                angularSpeed += pendingTorque / Math.Max(1e-6f, Inertia()) * Mathf.Rad2Deg * dt;
                angularSpeed *= 1f / (1f + dt * AngularDrag);
            }
            pendingTorque = 0f;
            if (freezeRotation)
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
            if (linearVelocity.magnitude < LinearSleepSpeed && Math.Abs(angularSpeed) < AngularSleepSpeed)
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
