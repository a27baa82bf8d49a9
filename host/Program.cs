using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs the player's typed commands until their end or the quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        PlayerPrefs.path = "playerprefs.txt";
        Scene scene = Scene.Build();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            scene.Run(line);
    }
}
