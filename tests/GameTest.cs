/*
 * Base of the game's tests: the constructor starts a fresh host session on song.txt in the test
 * binaries' folder and empties the analytics events, so each test begins from the same state.
 * Tests then drive the session with text commands and look up scene objects by name. Parallel runs
 * are off because the host and the events list are static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new session of the example's host on the shipped beat map (src/song.txt).</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Start(Path.Combine(AppContext.BaseDirectory, "song.txt"));
        Events.Clear();
    }

    protected static List<(string name, Dictionary<string, object> parameters)> Events =>
        SingletonMono<AnalyticService>.instance.events;

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Run(command);
        }
    }

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<Text>(name).text;
    protected static bool Active(string name) => Host.Find(name).activeInHierarchy;
    protected static int ActiveCount(string name) => PlayerLoop.objects.Count(g => g.name == name && g.activeInHierarchy);
    protected static float X(string name) => Host.Find(name).transform.position.x;
}
