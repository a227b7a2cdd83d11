using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Makes the scenes that a test needs, on the example's build, with the screen and the log kept.</summary>
static class World
{
    public static StringWriter screen, log;

    /// <summary>The example's scenes, nothing beaten yet.</summary>
    public static void Start()
    {
        Scenes.Register();
        foreach (var f in new[] { "defeatedLevels", "rewardedPoints" })
            ((System.Collections.IList)typeof(Progress).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Host.Screen = screen = new StringWriter();
        Host.Log = log = new StringWriter();
    }

    /// <summary>The example's level with what the test adds, loaded as scene "test".</summary>
    public static void Level(Action extra = null)
    {
        Start();
        Host.AddScene("test", () => { Scenes.Level(); extra?.Invoke(); });
        Host.Load("test");
        Host.Frames(3);
    }

    /// <summary>A scene of only what the test makes.</summary>
    public static void Scene(Action build)
    {
        Start();
        Host.AddScene("test", build);
        Host.Load("test");
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static GameObject Player => GameObject.Find("player");
    public static bool[] Done => Find("QuestTracker").GetComponent<QuestTrackerScript>().done;

    /// <summary>An object with a body (unless body is null) and a circle collider (unless radius is 0).</summary>
    public static GameObject Body(string name, float x, float y, string layer = "Default", float radius = 0.5f, bool? kinematic = false, bool trigger = false)
    {
        var g = Scenes.Make(name, x, y);
        g.layer = LayerMask.NameToLayer(layer);
        if (kinematic != null) g.AddComponent<Rigidbody2D>().isKinematic = kinematic.Value;
        if (radius > 0)
        {
            var c = g.AddComponent<CircleCollider2D>();
            c.radius = radius;
            c.isTrigger = trigger;
        }
        return g;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        var g = Host.Asset(name);
        foreach (var t in components) Add(g, t);
        return g;
    }

    public static void Add(GameObject g, Type component) =>
        typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(component).Invoke(g, null);

    public static List<GameObject> All(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToList();

    /// <summary>Runs frames until the condition holds, or fails after the limit.</summary>
    public static void Until(Func<bool> condition, int limit = 500, params KeyCode[] held)
    {
        for (int i = 0; i < limit && !condition(); i++) Host.Frame(held);
        Assert.True(condition(), "not reached in " + limit + " frames");
    }

    /// <summary>Wins the level by the cheat, so that it unloads with what is left in it; nothing may throw.</summary>
    public static void Leave()
    {
        Host.Frame(KeyCode.H, KeyCode.O, KeyCode.P);
        Assert.Equal("overworld", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
