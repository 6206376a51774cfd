// Stand-in for NGUI (UI library): UIEventListener, EventDelegate.
using System.Collections.Generic;
using UnityEngine;

// Receives the input messages the host sends (OnClick, OnPress(bool), OnDrag(Vector2)) and fires the delegates.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class EventDelegate
{
    public delegate void Callback();
    public Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    public void Execute() { if (callback != null) callback(); }

    /// <summary>
    /// A null list makes the List copy throw here, while NGUI's static Execute skips a null list.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in new List<EventDelegate>(list)) del.Execute();
    }
}
