// Stand-in for the LeanTween library: one tween (LTDescr), its settings and how it advances each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a tween drives.
/// </summary>
internal enum LeanTweenAction
{
    Move,
    MoveLocal,
    MoveX,
    MoveY,
    MoveLocalX,
    MoveLocalY,
    CanvasMove,
    Scale,
    ScaleX,
    ScaleY,
    Rotate,
    RotateZ,
    RotateAround,
    RotateAroundLocal,
    Alpha,
    ValueFloat,
    ValueVector2,
    ValueVector3,
    ValueColor,
    DelayedCall
}

internal enum LeanTweenLoop
{
    None,
    Clamp,
    PingPong
}

/// <summary>
/// One tween. It is created by the <see cref="LeanTween"/> calls, starts on the frame after it was
/// made (after its delay), reads its start value then, and advances by Time.deltaTime each frame.
/// The setters return the same descriptor so they can be chained.
/// </summary>
public class LTDescr
{
    static int nextId;

    internal readonly LeanTweenAction action;
    /// <summary>The GameObject the tween belongs to (cancel matches it); null for a bare delayedCall.</summary>
    internal readonly GameObject target;
    internal readonly Transform trans;
    internal readonly int createdFrame;

    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool paused;
    internal bool removed;
    bool backwards;

    LeanTweenType easeType = LeanTweenType.linear;
    AnimationCurve easeCurve;
    LeanTweenLoop loopType = LeanTweenLoop.None;
    bool destroyOnComplete;

    readonly float[] from = new float[4];
    readonly float[] to = new float[4];
    readonly float[] current = new float[4];

    Vector3 axis;
    Quaternion startRotation;
    List<Component> alphaTargets;

    Action onComplete;
    Action<float> onUpdateFloat;
    Action<float, object> onUpdateFloatObject;
    object onUpdateParam;
    Action<Vector2> onUpdateVector2;
    Action<Vector3> onUpdateVector3;
    Action<Color> onUpdateColor;

    internal LTDescr(LeanTweenAction action, GameObject target, Transform trans, float time)
    {
        this.action = action;
        this.target = target;
        this.trans = trans;
        this.time = time;
        createdFrame = Time.frameCount;
        id = ++nextId;
    }

    /// <summary>A number unique to this tween, for LeanTween.cancel(gameObject, id).</summary>
    public int id { get; private set; }

    internal void SetTo(float a, float b = 0f, float c = 0f, float d = 0f)
    {
        to[0] = a;
        to[1] = b;
        to[2] = c;
        to[3] = d;
    }

    internal void SetFrom(float a, float b = 0f, float c = 0f, float d = 0f)
    {
        from[0] = a;
        from[1] = b;
        from[2] = c;
        from[3] = d;
    }

    internal void SetAxis(Vector3 rotationAxis)
    {
        axis = rotationAxis;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        easeCurve = null;
        return this;
    }

    /// <summary>The curve maps the time ratio 0..1 to the blend between start and end.</summary>
    public LTDescr setEase(AnimationCurve easeCurve)
    {
        this.easeCurve = easeCurve;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    /// <summary>The callback gets the value and <paramref name="onUpdateParam"/>.</summary>
    public LTDescr setOnUpdate(Action<float, object> onUpdate, object onUpdateParam)
    {
        onUpdateFloatObject = onUpdate;
        this.onUpdateParam = onUpdateParam;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector2> onUpdate)
    {
        onUpdateVector2 = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Goes back and forth forever; each leg takes the tween's time.</summary>
    public LTDescr setLoopPingPong()
    {
        loopType = LeanTweenLoop.PingPong;
        return this;
    }

    /// <summary>Restarts from the start value each time the end is reached, forever.</summary>
    public LTDescr setLoopClamp()
    {
        loopType = LeanTweenLoop.Clamp;
        return this;
    }

    /// <summary>When set, the tween's GameObject is destroyed once the tween completes.</summary>
    public LTDescr setDestroyOnComplete(bool doesDestroy)
    {
        destroyOnComplete = doesDestroy;
        return this;
    }

    public LTDescr pause()
    {
        paused = true;
        return this;
    }

    public LTDescr resume()
    {
        paused = false;
        return this;
    }

    /// <summary>Stops this tween without completing it.</summary>
    public LTDescr cancel()
    {
        LeanTween.Remove(this);
        return this;
    }

    /// <summary>Stops this tween if it belongs to <paramref name="gameObject"/>.</summary>
    public LTDescr cancel(GameObject gameObject)
    {
        if (!ReferenceEquals(gameObject, null) && ReferenceEquals(gameObject, target))
        {
            LeanTween.Remove(this);
        }
        return this;
    }

    /// <summary>True once the GameObject or transform the tween drives has been destroyed.</summary>
    internal bool TargetLost
    {
        get
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                return true;
            }
            return !ReferenceEquals(trans, null) && trans == null;
        }
    }

    /// <summary>Advances by <paramref name="dt"/> seconds: the delay first, then the tween itself.</summary>
    internal void Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            dt = -delay;
            delay = 0f;
        }

        if (!started)
        {
            started = true;
            Init();
        }

        passed += dt;

        if (loopType != LeanTweenLoop.None && time > 0f)
        {
            while (passed >= time)
            {
                passed -= time;
                if (loopType == LeanTweenLoop.PingPong)
                {
                    backwards = !backwards;
                }
            }
        }

        if (passed >= time)
        {
            Apply(backwards ? 0f : 1f);
            if (!removed)
            {
                Complete();
            }
            return;
        }

        float ratio = passed / time;
        Apply(backwards ? 1f - ratio : ratio);
    }

    void Complete()
    {
        LeanTween.Remove(this);
        if (onComplete != null)
        {
            onComplete();
        }
        if (destroyOnComplete && target != null)
        {
            UnityEngine.Object.Destroy(target);
        }
    }

    /// <summary>Reads the start values when the tween starts (after its delay).</summary>
    void Init()
    {
        switch (action)
        {
            case LeanTweenAction.Move:
                SetFromVector(trans.position);
                break;
            case LeanTweenAction.MoveLocal:
                SetFromVector(trans.localPosition);
                break;
            case LeanTweenAction.MoveX:
                SetFrom(trans.position.x);
                break;
            case LeanTweenAction.MoveY:
                SetFrom(trans.position.y);
                break;
            case LeanTweenAction.MoveLocalX:
                SetFrom(trans.localPosition.x);
                break;
            case LeanTweenAction.MoveLocalY:
                SetFrom(trans.localPosition.y);
                break;
            case LeanTweenAction.CanvasMove:
                SetFromVector(((RectTransform)trans).anchoredPosition3D);
                break;
            case LeanTweenAction.Scale:
                SetFromVector(trans.localScale);
                break;
            case LeanTweenAction.ScaleX:
                SetFrom(trans.localScale.x);
                break;
            case LeanTweenAction.ScaleY:
                SetFrom(trans.localScale.y);
                break;
            case LeanTweenAction.Rotate:
            {
                // Each angle turns the short way round to its target.
                Vector3 e = trans.eulerAngles;
                SetFromVector(e);
                to[0] = from[0] + DeltaAngle(from[0], to[0]);
                to[1] = from[1] + DeltaAngle(from[1], to[1]);
                to[2] = from[2] + DeltaAngle(from[2], to[2]);
                break;
            }
            case LeanTweenAction.RotateZ:
            {
                Vector3 e = trans.localEulerAngles;
                SetFrom(e.z, e.x, e.y);
                to[0] = from[0] + DeltaAngle(from[0], to[0]);
                to[1] = e.x;
                to[2] = e.y;
                break;
            }
            case LeanTweenAction.RotateAround:
                startRotation = trans.rotation;
                SetFrom(0f);
                break;
            case LeanTweenAction.RotateAroundLocal:
                startRotation = trans.localRotation;
                SetFrom(0f);
                break;
            case LeanTweenAction.Alpha:
                alphaTargets = FindAlphaTargets(target);
                SetFrom(alphaTargets.Count > 0 ? ReadAlpha(alphaTargets[0]) : 1f);
                break;
        }
    }

    void SetFromVector(Vector3 v)
    {
        SetFrom(v.x, v.y, v.z);
    }

    static float DeltaAngle(float current, float target)
    {
        float d = (target - current) % 360f;
        if (d < 0f)
        {
            d += 360f;
        }
        if (d > 180f)
        {
            d -= 360f;
        }
        return d;
    }

    /// <summary><paramref name="v"/> with one axis (0 = x, 1 = y) set to <paramref name="value"/>.</summary>
    static Vector3 With(Vector3 v, int axis, float value)
    {
        v[axis] = value;
        return v;
    }

    /// <summary>Sets the eased value for the time ratio <paramref name="ratio"/> and calls onUpdate.</summary>
    void Apply(float ratio)
    {
        float e = easeCurve != null ? easeCurve.Evaluate(ratio) : LeanTweenEasing.Evaluate(easeType, ratio);
        for (int i = 0; i < 4; i++)
        {
            current[i] = from[i] + (to[i] - from[i]) * e;
        }
        float v = current[0];

        switch (action)
        {
            case LeanTweenAction.Move:
                trans.position = CurrentVector3();
                break;
            case LeanTweenAction.MoveLocal:
                trans.localPosition = CurrentVector3();
                break;
            case LeanTweenAction.MoveX:
                trans.position = With(trans.position, 0, v);
                break;
            case LeanTweenAction.MoveY:
                trans.position = With(trans.position, 1, v);
                break;
            case LeanTweenAction.MoveLocalX:
                trans.localPosition = With(trans.localPosition, 0, v);
                break;
            case LeanTweenAction.MoveLocalY:
                trans.localPosition = With(trans.localPosition, 1, v);
                break;
            case LeanTweenAction.CanvasMove:
                ((RectTransform)trans).anchoredPosition3D = CurrentVector3();
                break;
            case LeanTweenAction.Scale:
                trans.localScale = CurrentVector3();
                break;
            case LeanTweenAction.ScaleX:
                trans.localScale = With(trans.localScale, 0, v);
                break;
            case LeanTweenAction.ScaleY:
                trans.localScale = With(trans.localScale, 1, v);
                break;
            case LeanTweenAction.Rotate:
                trans.eulerAngles = CurrentVector3();
                break;
            case LeanTweenAction.RotateZ:
                trans.localEulerAngles = new Vector3(current[1], current[2], v);
                break;
            case LeanTweenAction.RotateAround:
                // About the world axis through the object's own position, which stays put.
                trans.rotation = Quaternion.AngleAxis(v, axis) * startRotation;
                break;
            case LeanTweenAction.RotateAroundLocal:
                // About the axis in the object's own (starting) frame.
                trans.localRotation = startRotation * Quaternion.AngleAxis(v, axis);
                break;
            case LeanTweenAction.Alpha:
                for (int i = 0; i < alphaTargets.Count; i++)
                {
                    WriteAlpha(alphaTargets[i], v);
                }
                break;
        }

        // Value tweens hand their value to onUpdate; the others hand the eased ratio.
        bool isValue = action == LeanTweenAction.ValueFloat || action == LeanTweenAction.ValueVector2 ||
            action == LeanTweenAction.ValueVector3 || action == LeanTweenAction.ValueColor;
        float f = isValue ? v : e;
        if (onUpdateFloat != null)
        {
            onUpdateFloat(f);
        }
        if (onUpdateFloatObject != null)
        {
            onUpdateFloatObject(f, onUpdateParam);
        }
        if (onUpdateVector2 != null)
        {
            onUpdateVector2(new Vector2(current[0], current[1]));
        }
        if (onUpdateVector3 != null)
        {
            onUpdateVector3(CurrentVector3());
        }
        if (onUpdateColor != null)
        {
            onUpdateColor(new Color(current[0], current[1], current[2], current[3]));
        }
    }

    Vector3 CurrentVector3()
    {
        return new Vector3(current[0], current[1], current[2]);
    }

    /// <summary>
    /// The components whose alpha an alpha tween sets: CanvasGroups, SpriteRenderers and UI
    /// graphics (Image, Text...) on the object and its children.
    /// </summary>
    static List<Component> FindAlphaTargets(GameObject go)
    {
        List<Component> list = new List<Component>();
        list.AddRange(go.GetComponentsInChildren<CanvasGroup>(true));
        list.AddRange(go.GetComponentsInChildren<SpriteRenderer>(true));
        list.AddRange(go.GetComponentsInChildren<Graphic>(true));
        // The object's own component gives the start value when it has one.
        int own = list.FindIndex(c => ReferenceEquals(c.gameObject, go));
        if (own > 0)
        {
            Component c = list[own];
            list.RemoveAt(own);
            list.Insert(0, c);
        }
        return list;
    }

    static float ReadAlpha(Component c)
    {
        CanvasGroup group = c as CanvasGroup;
        if (group != null)
        {
            return group.alpha;
        }
        SpriteRenderer sprite = c as SpriteRenderer;
        if (sprite != null)
        {
            return sprite.color.a;
        }
        Graphic graphic = c as Graphic;
        if (graphic != null)
        {
            return graphic.color.a;
        }
        return 1f;
    }

    static void WriteAlpha(Component c, float alpha)
    {
        if (c == null)
        {
            return;
        }
        CanvasGroup group = c as CanvasGroup;
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        SpriteRenderer sprite = c as SpriteRenderer;
        if (sprite != null)
        {
            Color col = sprite.color;
            sprite.color = new Color(col.r, col.g, col.b, alpha);
            return;
        }
        Graphic graphic = c as Graphic;
        if (graphic != null)
        {
            Color col = graphic.color;
            graphic.color = new Color(col.r, col.g, col.b, alpha);
        }
    }
}
