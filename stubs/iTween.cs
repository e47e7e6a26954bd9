// Stand-in for the iTween tween library, written from its callers in the game code.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeOutElastic
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    enum Kind
    {
        Move,
        MoveBy,
        Scale,
        Rotate
    }

    Kind kind;
    Vector3 target;
    float time = 1f;
    float delay;
    EaseType easeType = EaseType.easeOutExpo;
    public LoopType loopType = LoopType.none;
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;

    bool running;
    bool stopped;
    bool forward = true;
    float elapsed;
    Vector3 from;
    Vector3 to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args, "position");
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.MoveBy, args, "amount");
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args, "scale");
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        ScaleFrom(target, Hash("scale", scale, "time", time));
    }

    // Sets the given scale at once and tweens back to the current one.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Hashtable table = Lower(args);
        Vector3 current = target.transform.localScale;
        target.transform.localScale = (Vector3)table["scale"];
        table["scale"] = current;
        Launch(target, Kind.Scale, table, "scale");
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        RotateTo(target, Hash("rotation", rotation, "time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, args, "rotation");
    }

    // Ends every tween on the object at once, without callbacks.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.End();
        }
    }

    static Hashtable Lower(Hashtable args)
    {
        Hashtable table = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            table[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return table;
    }

    static void Launch(GameObject go, Kind kind, Hashtable args, string valueKey)
    {
        Hashtable table = Lower(args);
        iTween tween = go.AddComponent<iTween>();
        tween.kind = kind;
        // The value must be a Vector3 here, where iTween also takes a Transform for it. Only time,
        // delay, easetype, looptype and the oncomplete keys are read; others that iTween honours,
        // such as speed or islocal, are ignored.
        tween.target = (Vector3)table[valueKey];
        if (table.ContainsKey("time")) tween.time = Convert.ToSingle(table["time"]);
        if (table.ContainsKey("delay")) tween.delay = Convert.ToSingle(table["delay"]);
        if (table.ContainsKey("easetype")) tween.easeType = (EaseType)table["easetype"];
        if (table.ContainsKey("looptype")) tween.loopType = (LoopType)table["looptype"];
        tween.onComplete = table["oncomplete"] as string;
        // A target that is not a GameObject gets no callback.
        tween.onCompleteTarget = table.ContainsKey("oncompletetarget") ? table["oncompletetarget"] as GameObject : go;
        tween.onCompleteParams = table["oncompleteparams"];
    }

    void End()
    {
        stopped = true;
        enabled = false;
        Destroy(this);
    }

    void Begin()
    {
        running = true;
        // A newer tween of the same kind takes over the object.
        foreach (iTween other in gameObject.GetComponents<iTween>())
        {
            if (other != this && other.running && !other.stopped && other.kind == kind)
            {
                other.End();
            }
        }
        if (kind == Kind.Move)
        {
            from = transform.position;
            to = target;
        }
        else if (kind == Kind.MoveBy)
        {
            from = transform.position;
            to = from + target;
        }
        else if (kind == Kind.Scale)
        {
            from = transform.localScale;
            to = target;
        }
        else
        {
            from = transform.eulerAngles;
            to = from + new Vector3(Turn(from.x, target.x), Turn(from.y, target.y), Turn(from.z, target.z));
        }
    }

    // The shortest turn from one angle to another, in degrees.
    static float Turn(float a, float b)
    {
        float d = (b - a) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (!running)
        {
            if (elapsed < delay)
            {
                return;
            }
            elapsed -= delay;
            Begin();
        }
        float t = time > 0f ? Mathf.Min(elapsed / time, 1f) : 1f;
        Apply(Ease(easeType, forward ? t : 1f - t));
        if (t < 1f)
        {
            return;
        }
        if (loopType == LoopType.none)
        {
            End();
        }
        else
        {
            elapsed = 0f;
            if (loopType == LoopType.pingPong) forward = !forward;
        }
        if (onCompleteTarget != null && !string.IsNullOrEmpty(onComplete))
        {
            if (onCompleteParams == null)
            {
                onCompleteTarget.SendMessage(onComplete);
            }
            else
            {
                onCompleteTarget.SendMessage(onComplete, onCompleteParams);
            }
        }
    }

    void Apply(float e)
    {
        Vector3 value = from + (to - from) * e;
        if (kind == Kind.Scale)
        {
            transform.localScale = value;
        }
        else if (kind == Kind.Rotate)
        {
            transform.eulerAngles = value;
        }
        else
        {
            transform.position = value;
        }
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeInBack:
                return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutBack:
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeInOutBack:
                float s2 = s * 1.525f;
                t *= 2f;
                if (t < 1f) return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                t -= 2f;
                return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            default:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
