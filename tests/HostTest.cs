using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine stand-in is one shared world: each test starts from a reset one, store unpaid.</summary>
public abstract class HostTest
{
    protected HostTest()
    {
        Host.Reset();
        SubscriptionStore.SetPaid(false);
        // The save is kept in memory for the whole run; each test starts from a new one.
        typeof(SaveData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float d = 0.001f)
    {
        Assert.True(Vector3.Distance(expected, actual) < d, actual.ToString());
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
        }
    }
}
