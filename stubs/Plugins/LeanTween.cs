// Stand-in for LeanTween (tweening library): LeanTween.value / scale / moveLocal / delayedCall / cancel
// and the LTDescr the game chains (setOnComplete and the eases it uses). Tweens advance each engine
// frame by the virtual frame time (through the hidden plugin runner), starting on the frame after
// they were made; a tween whose GameObject was destroyed stops silently, with no onComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using PluginStandIns;

/// <summary>One running tween: its settings are chained onto it right after it is made.</summary>
public class LTDescr
{
    static readonly List<LTDescr> running = new List<LTDescr>();
    readonly PluginJob job;
    readonly GameObject target;
    readonly bool hasTarget;
    readonly float time;
    readonly Action begin;
    readonly Action<float> apply;
    Func<float, float> ease = Linear;
    Action onComplete;
    float passed;
    bool begun;

    internal LTDescr(GameObject target, float time, Action begin, Action<float> apply)
    {
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        this.time = time;
        this.begin = begin;
        this.apply = apply;
        job = PluginRunner.Schedule(Step);
        running.Add(this);
    }

    /// <summary>Stops every tween of that object where it is, with no onComplete.</summary>
    internal static void Cancel(GameObject gameObject)
    {
        running.RemoveAll(d => d.job.done);
        foreach (LTDescr d in running) if (ReferenceEquals(d.target, gameObject)) d.job.Dispose();
    }

    /// <summary>One frame: true when the tween has finished or its object is gone.</summary>
    bool Step()
    {
        if (hasTarget && target == null) return true;
        if (!begun)
        {
            begun = true;
            if (begin != null) begin();
        }
        passed += Time.deltaTime;
        bool finished = passed >= time - 1e-4f;
        float ratio = finished ? 1f : Mathf.Clamp01(passed / time);
        if (apply != null) apply(ease(ratio));
        if (finished && onComplete != null) onComplete();
        return finished;
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setEaseInQuart() { ease = t => t * t * t * t; return this; }
    public LTDescr setEaseOutQuart() { ease = t => 1f - Pow4(1f - t); return this; }
    public LTDescr setEaseInOutQuart() { ease = t => t < 0.5f ? 8f * t * t * t * t : 1f - 8f * Pow4(1f - t); return this; }
    public LTDescr setEaseInSine() { ease = t => 1f - (float)Math.Cos(t * Math.PI / 2); return this; }
    public LTDescr setEaseOutQuad() { ease = t => t * (2f - t); return this; }

    static float Linear(float t) { return t; }
    static float Pow4(float t) { return t * t * t * t; }
}

public static class LeanTween
{
    /// <summary>Calls onUpdate each frame with a value going from 'from' to 'to' over time seconds.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
    {
        return new LTDescr(gameObject, time, null, k => onUpdate(from + (to - from) * k));
    }

    /// <summary>Takes the object's localScale from where it is when the tween starts to 'to'.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return new LTDescr(gameObject, time,
            () => from = gameObject.transform.localScale,
            k => gameObject.transform.localScale = Vector3.Lerp(from, to, k));
    }

    /// <summary>Takes the object's localPosition from where it is when the tween starts to 'to'.</summary>
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return new LTDescr(gameObject, time,
            () => from = gameObject.transform.localPosition,
            k => gameObject.transform.localPosition = Vector3.Lerp(from, to, k));
    }

    /// <summary>Stops the object's tweens.</summary>
    public static void cancel(GameObject gameObject)
    {
        LTDescr.Cancel(gameObject);
    }

    /// <summary>Calls the action once delayTime seconds have passed.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return new LTDescr(null, delayTime, null, null).setOnComplete(callback);
    }
}
