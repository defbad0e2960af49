using System;
using UnityEngine;

/// <summary>
/// Loads the menu scene, then runs commands from standard input until it ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Commands.Start();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Commands.Execute(line);
            if (output != null) Console.WriteLine(output);
        }
    }
}
