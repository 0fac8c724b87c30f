// Stand-in for prime31's CharacterController2D: moves its transform by the deltas given.
using System;
using UnityEngine;

/// <summary>
/// A kinematic 2D mover. There is no collision sweep here (the engine stand-in has no solver):
/// <see cref="move"/> moves the transform by the whole delta and keeps the velocity it implies.
/// The trigger messages (its own, or forwarded by CC2DTriggerHelper) have no listener here.
/// </summary>
public class CharacterController2D : MonoBehaviour
{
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
    }

    public void OnTriggerStay2D(Collider2D col)
    {
    }

    public void OnTriggerExit2D(Collider2D col)
    {
    }
}
