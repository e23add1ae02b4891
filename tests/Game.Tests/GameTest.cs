// Each test: its own save folder, a fresh engine (its random rolls seeded, the same each run) and the game's static state
// as at launch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FairyGUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static Dictionary<FieldInfo, object> s_launch;
    static readonly Dictionary<FieldInfo, object[]> s_launchItems = new Dictionary<FieldInfo, object[]>();
    static string s_launchPath;

    protected GameTest()
    {
        EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1);
        ResetStatics();
        // the host's prefabs and scenes are installed by Boot (after a test's own provider, if any)
        Resources.Provider = null;
        UnityEngine.SceneManagement.SceneManager.SceneBuilder = null;
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(EngineLoop.PersistentDataPath, true); } catch (IOException) { }
    }

    /// <summary>Puts every static field of the game back to its value at launch; static caches are emptied.</summary>
    static void ResetStatics()
    {
        Type[] types = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
        if (s_launch == null)
        {
            s_launch = new Dictionary<FieldInfo, object>();
            s_launchPath = EngineLoop.PersistentDataPath;
            foreach (Type t in types)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in StaticFields(t))
                {
                    s_launch[f] = f.GetValue(null);
                    if (s_launch[f] is IList items && !items.IsFixedSize) s_launchItems[f] = items.Cast<object>().ToArray();
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> e in s_launch)
        {
            object now = e.Key.GetValue(null);
            if (now is IList list && !list.IsFixedSize) list.Clear();
            else if (now is IDictionary dic) dic.Clear();
            // a path under the first test's save folder (e.g. CollectLogs' log folder) moves to this test's folder
            object value = e.Value is string path && path.StartsWith(s_launchPath) ? EngineLoop.PersistentDataPath + path.Substring(s_launchPath.Length) : e.Value;
            if (!e.Key.IsInitOnly) e.Key.SetValue(null, value);
            // a list filled at launch (e.g. MailHelper's receivers) gets its launch items back
            if (s_launchItems.TryGetValue(e.Key, out object[] launchItems) && launchItems.Length > 0)
            {
                IList launch = (IList)e.Value;
                launch.Clear();
                foreach (object item in launchItems) launch.Add(item);
            }
        }
        foreach (Type t in types.Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
            typeof(Singleton<>).MakeGenericType(t).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
        // MonoSingleton<T>.Instance: the old engine's object is gone
        foreach (Type b in types.Select(t => t.BaseType).Where(b => b != null && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
            b.GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    static IEnumerable<FieldInfo> StaticFields(Type t)
    {
        return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Where(f => !f.IsLiteral);
    }

    /// <summary>A later launch: a fresh engine and statics on the same saves, then Boot.</summary>
    protected static GameManager Relaunch(float seconds = 1f)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1);
        ResetStatics();
        Resources.Provider = null;
        UnityEngine.SceneManagement.SceneManager.SceneBuilder = null;
        return Boot(seconds);
    }

    /// <summary>
    /// A new player's way to the camp as the start program takes it: the intro video skipped, the title's enter
    /// button, then in each of the two tutorial rooms its waves killed and its exit door.
    /// </summary>
    protected static void BootToCamp()
    {
        Boot(3f);
        FairyGUI.UITree.Click("FullScreenSkip/btn");
        EngineLoop.RunFor(4f);
        FairyGUI.UITree.Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        for (int i = 0; i < 2; i++)
            ClearTutorialRoom();
    }

    /// <summary>A tutorial room: the hero kills its waves (the room's FSM spawns them), then walks into its exit door.</summary>
    internal static void ClearTutorialRoom()
    {
        Monster wave;
        for (int n = 0; n < 10 && (wave = UnityEngine.Object.FindObjectOfType<Monster>()) != null; n++)
            HeroFightTests.Kill(wave);
        GameHost.Touch("DoorRight/EnterPos");
        EngineLoop.RunFor(5f);
    }

    /// <summary>BootToCamp, then the login pop-up closed as the player closes it.</summary>
    protected static void Camp()
    {
        BootToCamp();
        if (UITree.Click("ActBaseUI/closeBtn")) EngineLoop.RunFor(1f);
    }

    /// <summary>Clicks a shown object by its path (it must be there), then runs a second of frames.</summary>
    protected static void Click(string path)
    {
        Assert.True(UITree.Click(path), "nothing to click at " + path + "\n" + UITree.Dump());
        EngineLoop.RunFor(1f);
    }

    /// <summary>Boots the game as the start program does and runs the given seconds of frames.</summary>
    protected static GameManager Boot(float seconds = 1f)
    {
        GameManager gm = GameHost.Boot();
        EngineLoop.RunFor(seconds);
        return gm;
    }
}
