using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scene that host/ builds, as a fresh process would, and plays it through its commands.
/// </summary>
static class Game
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "knife-game-tests-playerprefs.txt");
    static StringWriter output;
    static Dictionary<FieldInfo, object> initialGD;

    public static string Output => output.ToString();
    public static GameController Controller => GameController._instance;

    /// <summary>
    /// saved is the PlayerPrefs file's content; null keeps what the last start saved.
    /// </summary>
    public static Scene Start(string saved = "")
    {
        if (saved != null)
            File.WriteAllText(prefs, saved);
        ResetGD();
        Application.hasQuit = false;
        PlayerPrefs.path = prefs;
        Console.SetOut(output = new StringWriter());
        Scene scene = Scene.Build();
        scene.Run("wait 7");
        return scene;
    }

    /// <summary>
    /// Gives GD back the values it had before the first start, as a new process would: its arrays
    /// copied, its dictionaries empty.
    /// </summary>
    static void ResetGD()
    {
        initialGD ??= typeof(GD).GetFields(BindingFlags.Static | BindingFlags.Public).ToDictionary(f => f, f => f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null));
        foreach (KeyValuePair<FieldInfo, object> field in initialGD)
            field.Key.SetValue(null, field.Value is Array a ? a.Clone() : field.Value is IDictionary ? Activator.CreateInstance(field.Key.FieldType) : field.Value);
    }

    /// <summary>
    /// Opens the level grid and starts the level there, with the logs grown and a knife waiting;
    /// unless saved says otherwise, the levels up to it are unlocked.
    /// </summary>
    public static Scene Play(int level, string saved = null)
    {
        Scene scene = Start(saved ?? $"played=1\nLevel={level}\nU_Level={level}\nD_count=0\n");
        scene.Run("tap Start");
        scene.Run("wait 1");
        scene.Run("level " + level);
        scene.Run("wait 1.5");
        return scene;
    }

    /// <summary>
    /// Stops a log turning, so that a knife stuck at its bottom stays in the way of the next; its
    /// diamonds are turned away from the bottom.
    /// </summary>
    public static void Freeze(int log)
    {
        Controller.Logs[log].GetComponent<rotate_Cube>().direction_rot = 0;
        Controller.Logs[log].transform.localRotation = Quaternion.Euler(0, 0, 60);
    }

    public static void Swipe(Scene scene, float from, float to)
    {
        Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(540, from) });
        scene.Run("wait 0.017");
        Input.touches.Add(new Touch { phase = TouchPhase.Ended, position = new Vector2(540, to) });
        scene.Run("wait 0.017");
    }

    /// <summary>
    /// Sticks a knife at the bottom of the frozen outer log, throws the next on it and waits for
    /// the game-over menu.
    /// </summary>
    public static void LoseRound(Scene scene)
    {
        scene.Run("swipe");
        scene.Run("wait 1");
        scene.Run("swipe");
        scene.Run("wait 2");
    }
}
