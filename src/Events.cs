/*
 * A singleton bus that keeps one multicast delegate for each event type. AddListener combines a
 * handler into its type's entry, and RemoveListener takes it out again, dropping the entry once it
 * is empty. Raise looks up only the event's runtime type, so a listener for a base class hears
 * nothing from its subclasses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Game-wide event bus: listeners are kept per event type, and Raise calls those of the event's
/// exact type.
/// </summary>
public class Events
{
    public delegate void EventDelegate<T>(T e) where T : GameEvent;

    static Events _instance;
    public static Events instance
    {
        get { return _instance ?? (_instance = new Events()); }
    }

    readonly Dictionary<Type, Delegate> delegates = new Dictionary<Type, Delegate>();

    public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        Delegate current;
        delegates.TryGetValue(typeof(T), out current);
        // Combining with a null current gives del itself, so the first listener needs no special
        // case.
        delegates[typeof(T)] = Delegate.Combine(current, del);
    }

    public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        Delegate current;
        if (!delegates.TryGetValue(typeof(T), out current))
            return;
        current = Delegate.Remove(current, del);
        // Removing the last handler gives null; dropping the key then keeps Raise from invoking a
        // null delegate.
        if (current == null)
            delegates.Remove(typeof(T));
        else
            delegates[typeof(T)] = current;
    }

    public void Raise(GameEvent e)
    {
        Delegate del;
        if (!delegates.TryGetValue(e.GetType(), out del))
            return;
        try
        {
            del.DynamicInvoke(e);
        }
        catch (TargetInvocationException ex)
        {
            // DynamicInvoke wraps a handler's exception in TargetInvocationException; rethrowing
            // the inner one keeps its stack trace, so callers such as Grant see the real error.
            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        }
    }
}

public class GameEvent
{
}

// Events raised outside the player model.
public class EventBuyItem : GameEvent { public string name; }
public class EventUILoaded : GameEvent { }
public class EventSetLang : GameEvent { }
public class EventShowShare : GameEvent { }
public class EventGPGSLogin : GameEvent { }
