// Every test starts from an empty world: no objects, time at zero, fresh stored progress, a release
// build, and the scenes registered as the example registers them.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        // Clears every object and resets time, including whatever a failed earlier test left
        // behind.
        Engine.Reset();
        Debug.isDebugBuild = false;
        // A new file per test gives each test fresh stored progress, and Dispose deletes it.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        GMHZ_Show.ShowCount = 0;
        MIBEVO_Show.ShowCount = 0;
        AppAdvisory.VSRATE.RateUsManager.ShowCount = 0;
        Scenes.Register();
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(PlayerPrefs.path);
    }

    protected static GameObject Find(string name)
    {
        // Only active objects are returned here. FindAny also reaches inactive ones.
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == name)
                return t.gameObject;
        return null;
    }

    // Finds an object by name, active or not.
    protected static GameObject FindAny(string name)
    {
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>())
            foreach (var t in root.root.GetComponentsInChildren<Transform>(true))
                if (t.name == name)
                    return t.gameObject;
        return null;
    }

    protected static T Get<T>(object target, string field)
    {
        // DeclaredOnly limits GetField to the type's own fields, so the loop walks up the base
        // types to reach private fields declared there.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
                return (T)f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    protected static void NoExceptions()
    {
        // Fails the test if the engine recorded any exception while scenes ran.
        Assert.Empty(Engine.exceptions);
    }
}
