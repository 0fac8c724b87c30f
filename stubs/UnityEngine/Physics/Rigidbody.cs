// Stand-in for the Unity engine: Rigidbody, moving by its velocity and gravity each fixed step (no collision solver).

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        Vector3 linearVelocity;
        bool asleep;

        /// <summary>Setting a velocity other than zero wakes the body.</summary>
        public Vector3 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
                if (value.sqrMagnitude > 0f)
                {
                    asleep = false;
                }
            }
        }

        public bool IsSleeping()
        {
            return asleep;
        }

        /// <summary>Puts the body to sleep: it stops, and stays still until given a velocity.</summary>
        public void Sleep()
        {
            asleep = true;
            linearVelocity = Vector3.zero;
        }

        internal override void EngineFixedStep(float dt)
        {
            if (asleep)
            {
                return;
            }
            linearVelocity += Physics.gravity * dt;
            transform.position = transform.position + linearVelocity * dt;
        }
    }
}
