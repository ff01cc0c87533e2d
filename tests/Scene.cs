/*
 * Steps the engine by hand for tests. Frames runs a fixed number of frames with a chosen time
 * step, and Until runs 0.02 s frames until a condition holds, throwing once a real-time limit
 * passes. The assembly attribute stops tests from running in parallel, because they share static
 * engine and host state.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: objects built into an emptied scene, and frames run until a condition holds.</summary>
public static class Scene
{
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    public static void Frames(int count, float dt = 0.02f)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(dt);
    }

    public static void Until(Func<bool> condition, float seconds = 10f)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        // The condition is checked before any frame, so one that is already true returns at once;
        // the 2 ms sleep lets other threads run.
        while (!condition())
        {
            if (DateTime.Now > end)
                throw new TimeoutException("condition not met in " + seconds + " s");
            Engine.Frame(0.02f);
            System.Threading.Thread.Sleep(2);
        }
    }
}
