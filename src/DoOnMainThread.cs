using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from any thread (SDK callbacks) on the main thread, in the next Update of
/// the scene's DoOnMainThread object.
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
    static readonly Queue<Action> actions = new Queue<Action>();

    public static void AddAction(Action action)
    {
        lock (actions)
            actions.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (actions)
            {
                if (actions.Count == 0)
                    return;
                action = actions.Dequeue();
            }
            action();
        }
    }
}
