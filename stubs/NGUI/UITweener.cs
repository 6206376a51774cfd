// Stand-in for NGUI (UI library): UITweener, TweenAlpha, TweenScale, TweenPosition, TweenRotation.
using System.Collections.Generic;
using UnityEngine;

// Runs in Update on game time: waits `delay`, then moves its factor 0..1 over `duration` and applies the value.
// Style.Once ends at 1: applies the end value, disables itself and calls the finished callbacks once.
// Style.PingPong (as the scene sets on the setting button's blink) goes back and forth until disabled.
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, PingPong }
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float _factor, _wait, _dir = 1f;
    bool _started;

    protected abstract void OnUpdate(float factor);

    public void Sample(float factor) { OnUpdate(Mathf.Clamp01(factor)); }

    void Update()
    {
        float dt = Time.deltaTime;
        if (!_started) { _started = true; _wait = delay; }
        if (_wait > 0f)
        {
            _wait -= dt;
            if (_wait > 0f) return;
            dt = -_wait;
            _wait = 0f;
        }
        _factor += duration > 0f ? _dir * dt / duration : _dir;
        if (style == Style.PingPong && (_factor > 1f || _factor < 0f))
        {
            _factor = _factor > 1f ? 2f - _factor : -_factor;
            _dir = -_dir;
        }
        Sample(_factor);
        if (style == Style.Once && _factor >= 0.9999f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void AddOnFinished(EventDelegate.Callback callback)
    {
        if (callback != null) onFinished.Add(new EventDelegate(callback));
    }

    // As NGUI's: reuses the object's tween of that type or adds one; restarts it from the start with no callbacks.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp._started = false;
        comp._factor = 0f;
        comp._dir = 1f;
        comp.duration = duration;
        comp.delay = 0f;
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    // A tween of no duration lands on its end value at once.
    protected static T Ready<T>(T comp) where T : UITweener
    {
        if (comp.duration <= 0f) { comp.Sample(1f); comp.enabled = false; }
        return comp;
    }
}

// Alpha of the UIWidget(s) on the object (else of the first widget below it).
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    float _alpha = 1f;

    List<UIWidget> Widgets()
    {
        List<UIWidget> list = new List<UIWidget>(GetComponents<UIWidget>());
        if (list.Count == 0)
        {
            UIWidget child = GetComponentInChildren<UIWidget>();
            if (child != null) list.Add(child);
        }
        return list;
    }

    public float value
    {
        get { List<UIWidget> w = Widgets(); return w.Count > 0 ? w[0].alpha : _alpha; }
        set { _alpha = value; foreach (UIWidget w in Widgets()) w.alpha = value; }
    }

    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return Ready(comp);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor) { value = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return Ready(comp);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    // The scripts pass worldSpace false: the tween moves the local position.
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return Ready(comp);
    }
}

// Lerps the local Euler angles from/to as NGUI does (no wrapping).
public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor) { value = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }

    // A zero quaternion (as `new Quaternion(0,0,0,0)`) counts as no rotation.
    static Vector3 Angles(Quaternion q)
    {
        return q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Vector3.zero : q.eulerAngles;
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = Angles(comp.value);
        comp.to = Angles(rot);
        return Ready(comp);
    }
}
