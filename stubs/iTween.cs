// Stand-in for iTween: ValueTo, ScaleTo, Stop and Hash, with time, delay, looptype, onstart, onupdate and
// oncomplete (method names sent to the object, or delegates). Each tween is a component on its object that
// runs, linearly, in the engine's simulated time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    Hashtable args;
    bool scale, running, stopped;
    object from, to;
    float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, bool scale)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.scale = scale;
    }

    float Get(string key) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0; }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        // A missing time or delay reads as 0, so a tween without a time ends on its first running
        // frame. iTween itself defaults time to one second.
        float delay = Get("delay"), time = Get("time");
        if (elapsed < delay) return;
        if (!running)
        {
            running = true;
            from = scale ? transform.localScale : args["from"];
            to = scale ? args["scale"] : args["to"];
            Call(args["onstart"], gameObject, args["onstartparams"]);
        }
        float t = time <= 0 ? 1 : (elapsed - delay) / time;
        var loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        bool done = t >= 1 && loop == LoopType.none;
        t = loop == LoopType.pingPong ? 1 - Math.Abs(t % 2 - 1) : loop == LoopType.loop ? t % 1 : Mathf.Clamp01(t);
        if (scale)
        {
            Vector3 a = (Vector3)from, b = (Vector3)to;
            transform.localScale = a + (b - a) * t;
        }
        else if (from is Color)
        {
            Call(args["onupdate"], gameObject, Color.Lerp((Color)from, (Color)to, t));
        }
        else
        {
            float a = Convert.ToSingle(from), b = Convert.ToSingle(to);
            Call(args["onupdate"], gameObject, a + (b - a) * t);
        }
        if (!done || stopped) return;
        stopped = true;
        Destroy(this);
        Call(args["oncomplete"], (args["oncompletetarget"] as GameObject) ?? gameObject, args["oncompleteparams"]);
    }

    static void Call(object callback, GameObject target, object value)
    {
        if (callback is string) target.SendMessage((string)callback, value, SendMessageOptions.DontRequireReceiver);
        else if (callback is Delegate) ((Delegate)callback).DynamicInvoke(new[] { value });
    }
}
