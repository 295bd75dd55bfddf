// Stands in for the iTween tweening library. Each static call adds an iTween component to the
// object; it waits `delay`, then moves its value linearly (ease types are not modelled) over
// `time` seconds of game time (1 by default, or the distance over `speed`). A ValueTo sends
// `onupdate` with the value each frame; at the end `oncomplete` gets `oncompleteparams`. Both go
// by SendMessage to the object, or to `onupdatetarget`/`oncompletetarget`. Keys are matched
// without case. A `looptype` of "loop" restarts it for ever. A new tween of the same kind on an
// object replaces the running one, but value tweens run side by side; Stop ends every tween on an
// object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { MoveTo, MoveBy, ScaleTo, RotateTo, RotateBy, ValueTo }

    static readonly List<iTween> running = new List<iTween>();

    public float time;

    Kind kind;
    Hashtable args;
    float delay;
    float elapsed;
    bool begun;
    bool loop;
    bool local;
    Vector3 from;
    Vector3 to;
    Quaternion fromRotation;

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.RotateTo, args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.RotateBy, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.ValueTo, args); }

    public static void Stop(GameObject target)
    {
        running.RemoveAll(t => !t);
        foreach (iTween tween in running.ToArray())
        {
            if (tween.gameObject == target)
            {
                tween.End();
            }
        }
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        running.RemoveAll(t => !t);
        foreach (iTween other in running.ToArray())
        {
            if (other.gameObject == target && other.kind == kind && kind != Kind.ValueTo)
            {
                other.End();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.time = tween.args.ContainsKey("time") ? Convert.ToSingle(tween.args["time"]) : 1f;
        tween.delay = tween.args.ContainsKey("delay") ? Convert.ToSingle(tween.args["delay"]) : 0f;
        tween.loop = "loop".Equals(tween.args["looptype"] as string, StringComparison.OrdinalIgnoreCase);
        running.Add(tween);
    }

    void End()
    {
        running.Remove(this);
        enabled = false;
        Destroy(this);
    }

    // A copy made by Instantiate is not running.
    void Update()
    {
        if (!running.Contains(this))
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            Begin();
        }
        float t = elapsed - delay;
        if (time > 0 && t < time)
        {
            Apply(t / time);
            return;
        }
        Apply(1);
        if (loop)
        {
            elapsed = delay;
            return;
        }
        End();
        Notify("oncomplete", "oncompletetarget", args["oncompleteparams"]);
    }

    // The start and end values are taken when the tween starts, after its delay.
    void Begin()
    {
        begun = true;
        local = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
        switch (kind)
        {
            case Kind.MoveTo:
                from = local ? transform.localPosition : transform.position;
                to = Target("position", from);
                break;
            case Kind.MoveBy:
                from = transform.position;
                to = from + Target("amount", Vector3.zero);
                break;
            case Kind.ScaleTo:
                from = transform.localScale;
                to = Target("scale", from);
                break;
            case Kind.RotateTo:
                fromRotation = transform.localRotation;
                to = Target("rotation", Vector3.zero);
                break;
            case Kind.RotateBy:
                fromRotation = transform.localRotation;
                to = Target("amount", Vector3.zero) * 360;
                break;
            case Kind.ValueTo:
                from = new Vector3(Convert.ToSingle(args["from"]), 0, 0);
                to = new Vector3(Convert.ToSingle(args["to"]), 0, 0);
                break;
        }
        if (args.ContainsKey("speed"))
        {
            float distance = kind == Kind.RotateBy ? to.magnitude : Vector3.Distance(from, to);
            time = distance / Convert.ToSingle(args["speed"]);
        }
    }

    // The vector under key, or the "x"/"y"/"z" keys over the given one.
    Vector3 Target(string key, Vector3 value)
    {
        if (args.ContainsKey(key))
        {
            return (Vector3)args[key];
        }
        if (args.ContainsKey("x")) value.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) value.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) value.z = Convert.ToSingle(args["z"]);
        return value;
    }

    void Apply(float t)
    {
        Vector3 value = Vector3.Lerp(from, to, t);
        switch (kind)
        {
            case Kind.MoveTo:
            case Kind.MoveBy:
                if (local && kind == Kind.MoveTo) transform.localPosition = value; else transform.position = value;
                break;
            case Kind.ScaleTo:
                transform.localScale = value;
                break;
            case Kind.RotateTo:
                transform.localRotation = Nlerp(fromRotation, Euler(to), t);
                break;
            case Kind.RotateBy:
                transform.localRotation = Multiply(fromRotation, Euler(to * t));
                break;
            case Kind.ValueTo:
                Notify("onupdate", "onupdatetarget", value.x);
                break;
        }
    }

    void Notify(string key, string targetKey, object value)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = args[targetKey] as GameObject ?? gameObject;
        if (value == null)
        {
            target.SendMessage(method);
        }
        else
        {
            target.SendMessage(method, value);
        }
    }

    // Euler angles in degrees, applied z, then x, then y, as the engine does.
    static Quaternion Euler(Vector3 degrees)
    {
        Vector3 h = degrees * (float)(Math.PI / 360);
        Quaternion qx = new Quaternion((float)Math.Sin(h.x), 0, 0, (float)Math.Cos(h.x));
        Quaternion qy = new Quaternion(0, (float)Math.Sin(h.y), 0, (float)Math.Cos(h.y));
        Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(h.z), (float)Math.Cos(h.z));
        return Multiply(Multiply(qy, qx), qz);
    }

    static Quaternion Multiply(Quaternion a, Quaternion b)
    {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    static Quaternion Nlerp(Quaternion a, Quaternion b, float t)
    {
        float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
        Quaternion q = new Quaternion(
            a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t,
            a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
        float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
    }
}
