// Stand-in for the iTween tweening library: tweens run over frames as components on their target, calling "onupdate"/"oncomplete" by name via SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, easeOutExpo, linear }

    enum Kind { Value, PunchRotation }

    Kind kind;
    Hashtable args;
    float time;
    float delay;
    float elapsed;
    EaseType easeType = EaseType.easeOutExpo;
    bool ignoreTimeScale;
    bool started;
    bool stopped;
    Vector3 punchAmount;
    Vector3 punchApplied;
    Space space = Space.Self;

    /// <summary>Builds the argument table from alternating names and values.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // An odd count silently drops the last name here, and repeated names overwrite. Real
        // iTween logs an error and returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Sends the eased value between floats "from" and "to" to "onupdate" each frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    /// <summary>Shakes the rotation by "amount" (or "x"/"y"/"z") degrees, settling back over "time".</summary>
    public static void PunchRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.PunchRotation);
    }

    /// <summary>Stops every tween on the target; none of its callbacks run again.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        // Only these eight ease names exist here. Real iTween also defines names such as
        // easeInCubic, and those throw in this Enum.Parse.
        if (args["easetype"] is EaseType ease) tween.easeType = ease;
        else if (args["easetype"] is string easeName) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), easeName, true);
        tween.ignoreTimeScale = args["ignoretimescale"] is bool ignore && ignore;
        if (args["space"] is Space sp) tween.space = sp;
        if (kind == Kind.PunchRotation)
        {
            Vector3 amount = args["amount"] is Vector3 v ? v : Vector3.zero;
            if (args.ContainsKey("x")) amount.x = Convert.ToSingle(args["x"]);
            if (args.ContainsKey("y")) amount.y = Convert.ToSingle(args["y"]);
            if (args.ContainsKey("z")) amount.z = Convert.ToSingle(args["z"]);
            tween.punchAmount = amount;
        }
    }

    void Update()
    {
        if (stopped) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            return;
        }
        if (!started)
        {
            started = true;
            Callback("onstart", "onstarttarget", "onstartparams");
        }
        else
        {
            elapsed += dt;
        }
        float percentage = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(percentage);
        if (percentage >= 1f && !stopped)
        {
            stopped = true;
            Callback("oncomplete", "oncompletetarget", "oncompleteparams");
            Destroy(this);
        }
    }

    void Apply(float percentage)
    {
        if (kind == Kind.PunchRotation)
        {
            Vector3 punch = new Vector3(Punch(punchAmount.x, percentage), Punch(punchAmount.y, percentage), Punch(punchAmount.z, percentage));
            transform.Rotate(punch - punchApplied, space);
            punchApplied = punch;
            Callback("onupdate", "onupdatetarget", "onupdateparams");
            return;
        }
        float t = Ease(easeType, percentage);
        // Only numeric "from"/"to" values work here. Real iTween also tweens Vector2, Vector3,
        // Color and Rect, and those values make Convert.ToSingle throw.
        float a = Convert.ToSingle(args["from"]), b = Convert.ToSingle(args["to"]);
        Send(args["onupdate"] as string, args["onupdatetarget"] as GameObject, a + (b - a) * t);
    }

    void Callback(string methodKey, string targetKey, string paramsKey)
    {
        Send(args[methodKey] as string, args[targetKey] as GameObject, args[paramsKey]);
    }

    void Send(string method, GameObject target, object value)
    {
        if (string.IsNullOrEmpty(method)) return;
        (target != null ? target : gameObject).SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    static float Punch(float amplitude, float value)
    {
        if (value == 0f || value == 1f) return 0f;
        const float period = 0.3f;
        return amplitude * Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -0.5f * ((2f * t - 1f) * (2f * t - 3f) - 1f);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default: return t;
        }
    }
}
