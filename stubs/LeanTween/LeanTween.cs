// Stand-in for the LeanTween library: the static calls that start, pause and cancel tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts tweens on GameObjects and RectTransforms. The tweens are driven by a hidden
/// MonoBehaviour on a GameObject named "Tween driver" (kept across scene loads), created on first
/// use: each frame every running tween advances by Time.deltaTime. A tween starts on the frame
/// after the call that made it, reading its start value then (after any delay), and is dropped
/// when the GameObject it belongs to is destroyed.
/// </summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenDriver driver;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Start(LeanTweenAction.Move, gameObject, time).Vector(to);
    }

    /// <summary>Moves a UI element's anchoredPosition3D.</summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Start(LeanTweenAction.CanvasMove, rectTrans, time).Vector(to);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Start(LeanTweenAction.MoveLocal, gameObject, time).Vector(to);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.MoveX, gameObject, time).Float(to);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.MoveY, gameObject, time).Float(to);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.MoveLocalX, gameObject, time).Float(to);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.MoveLocalY, gameObject, time).Float(to);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Start(LeanTweenAction.Scale, gameObject, time).Vector(to);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Start(LeanTweenAction.Scale, rectTrans, time).Vector(to);
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.ScaleX, gameObject, time).Float(to);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.ScaleY, gameObject, time).Float(to);
    }

    /// <summary>Turns the world euler angles to <paramref name="to"/>, each the short way round.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Start(LeanTweenAction.Rotate, gameObject, time).Vector(to);
    }

    /// <summary>Turns the local z angle to <paramref name="to"/> degrees, the short way round.</summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.RotateZ, gameObject, time).Float(to);
    }

    /// <summary>Turns by <paramref name="add"/> degrees about the world axis (any amount, not the short way).</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return Start(LeanTweenAction.RotateAround, gameObject, time).Axis(axis, add);
    }

    public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time)
    {
        return Start(LeanTweenAction.RotateAround, rectTrans, time).Axis(axis, add);
    }

    /// <summary>Turns by <paramref name="add"/> degrees about an axis in the object's own frame.</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return Start(LeanTweenAction.RotateAroundLocal, gameObject, time).Axis(axis, add);
    }

    /// <summary>
    /// Fades to <paramref name="to"/> the alpha of the CanvasGroups, SpriteRenderers and UI
    /// graphics on the object and its children (starting from the object's own).
    /// </summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Start(LeanTweenAction.Alpha, gameObject, time).Float(to);
    }

    /// <summary>Tweens a number from <paramref name="from"/> to <paramref name="to"/>; read it in setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = Start(LeanTweenAction.ValueFloat, gameObject, time);
        d.SetFrom(from);
        d.SetTo(to);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        LTDescr d = Start(LeanTweenAction.ValueVector2, gameObject, time);
        d.SetFrom(from.x, from.y);
        d.SetTo(to.x, to.y);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        LTDescr d = Start(LeanTweenAction.ValueVector3, gameObject, time);
        d.SetFrom(from.x, from.y, from.z);
        d.SetTo(to.x, to.y, to.z);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr d = Start(LeanTweenAction.ValueColor, gameObject, time);
        d.SetFrom(from.r, from.g, from.b, from.a);
        d.SetTo(to.r, to.g, to.b, to.a);
        return d;
    }

    /// <summary>Calls <paramref name="callback"/> after <paramref name="delayTime"/> seconds.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Start(LeanTweenAction.DelayedCall, null, null, delayTime).setOnComplete(callback);
    }

    /// <summary>As delayedCall(delayTime, callback), belonging to <paramref name="gameObject"/> (cancelled with it).</summary>
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Start(LeanTweenAction.DelayedCall, gameObject, null, delayTime).setOnComplete(callback);
    }

    /// <summary>Stops every tween of <paramref name="gameObject"/> without completing them.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
        {
            return;
        }
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (ReferenceEquals(tweens[i].target, gameObject))
            {
                Remove(tweens[i]);
            }
        }
    }

    /// <summary>Stops the tween of <paramref name="gameObject"/> whose id is <paramref name="uniqueId"/>.</summary>
    public static void cancel(GameObject gameObject, int uniqueId)
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (tweens[i].id == uniqueId && ReferenceEquals(tweens[i].target, gameObject))
            {
                Remove(tweens[i]);
            }
        }
    }

    /// <summary>Pauses every running tween (tweens made afterwards run).</summary>
    public static void pauseAll()
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            tweens[i].paused = true;
        }
    }

    public static void resumeAll()
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            tweens[i].paused = false;
        }
    }

    static LTDescr Start(LeanTweenAction action, GameObject gameObject, float time)
    {
        return Start(action, gameObject, gameObject.transform, time);
    }

    static LTDescr Start(LeanTweenAction action, RectTransform rectTrans, float time)
    {
        return Start(action, rectTrans.gameObject, rectTrans, time);
    }

    static LTDescr Start(LeanTweenAction action, GameObject gameObject, Transform trans, float time)
    {
        EnsureDriver();
        LTDescr d = new LTDescr(action, gameObject, trans, time);
        tweens.Add(d);
        return d;
    }

    static LTDescr Vector(this LTDescr d, Vector3 to)
    {
        d.SetTo(to.x, to.y, to.z);
        return d;
    }

    static LTDescr Float(this LTDescr d, float to)
    {
        d.SetTo(to);
        return d;
    }

    static LTDescr Axis(this LTDescr d, Vector3 axis, float add)
    {
        d.SetAxis(axis);
        d.SetTo(add);
        return d;
    }

    internal static void Remove(LTDescr d)
    {
        d.removed = true;
        tweens.Remove(d);
    }

    /// <summary>
    /// Makes the driver object if there is none. A destroyed driver means the engine was restarted
    /// (or the object destroyed), so the tweens it ran are dropped.
    /// </summary>
    static void EnsureDriver()
    {
        if (driver != null)
        {
            return;
        }
        if (!ReferenceEquals(driver, null))
        {
            Clear();
        }
        GameObject go = new GameObject("Tween driver");
        driver = go.AddComponent<LeanTweenDriver>();
        UnityEngine.Object.DontDestroyOnLoad(go);
    }

    static void Clear()
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            tweens[i].removed = true;
        }
        tweens.Clear();
    }

    internal static void DriverDestroyed(LeanTweenDriver destroyed)
    {
        if (ReferenceEquals(destroyed, driver))
        {
            Clear();
        }
    }

    /// <summary>One frame: every tween made before this frame advances by <paramref name="dt"/>.</summary>
    internal static void Update(float dt)
    {
        int frame = Time.frameCount;
        LTDescr[] snapshot = tweens.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            LTDescr d = snapshot[i];
            if (d.removed || d.paused || d.createdFrame == frame)
            {
                continue;
            }
            if (d.TargetLost)
            {
                Remove(d);
                continue;
            }
            d.Advance(dt);
        }
    }
}
