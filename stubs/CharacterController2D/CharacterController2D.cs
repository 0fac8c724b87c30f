// Stand-in for prime31's CharacterController2D: moves its transform by the deltas given and forwards trigger messages.
using System;
using UnityEngine;

/// <summary>
/// A kinematic 2D mover. There is no collision sweep here (the engine stand-in has no solver):
/// <see cref="move"/> moves the transform by the whole delta and keeps the velocity it implies.
/// Trigger messages (its own, or forwarded by CC2DTriggerHelper) are passed to the events.
/// </summary>
public class CharacterController2D : MonoBehaviour
{
    public event Action<Collider2D> onTriggerEnterEvent;
    public event Action<Collider2D> onTriggerStayEvent;
    public event Action<Collider2D> onTriggerExitEvent;

    /// <summary>The velocity of the last move: its delta divided by Time.deltaTime.</summary>
    [NonSerialized]
    public Vector3 velocity;

    /// <summary>Moves the transform by <paramref name="deltaMovement"/> in world space.</summary>
    public void move(Vector3 deltaMovement)
    {
        transform.position = transform.position + deltaMovement;
        float dt = Time.deltaTime;
        if (dt > 0f)
        {
            velocity = deltaMovement / dt;
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (onTriggerEnterEvent != null)
        {
            onTriggerEnterEvent(col);
        }
    }

    public void OnTriggerStay2D(Collider2D col)
    {
        if (onTriggerStayEvent != null)
        {
            onTriggerStayEvent(col);
        }
    }

    public void OnTriggerExit2D(Collider2D col)
    {
        if (onTriggerExitEvent != null)
        {
            onTriggerExitEvent(col);
        }
    }

    internal override void EngineCloned()
    {
        // A copy has no subscribers of its own yet.
        onTriggerEnterEvent = null;
        onTriggerStayEvent = null;
        onTriggerExitEvent = null;
    }
}
