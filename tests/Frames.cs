using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//runs the engine's frames until a condition holds (false if it doesn't in time), or for a while
public static class Frames
{
    /// <summary>
    /// Simulated time summed over all tests. Only the difference between two readings means
    /// anything.
    /// </summary>
    public static float Clock;

    public static bool Until(Func<bool> condition, float seconds = 30f)
    {
        for (float time = 0; time < seconds; time += Level.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame(Level.FrameTime);
            Clock += Level.FrameTime;
        }
        // One last check, so a condition met on the final frame still counts.
        return condition();
    }

    public static void Run(float seconds)
    {
        Until(() => false, seconds);
    }
}
