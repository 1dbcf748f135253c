using System;
using UnityEngine;

// The start: plays the engine's part for the game's three scenes, one command a line from standard input.
public static class Program
{
    public static void Main()
    {
        GameScenes.Register();
        EngineHost.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Execute(line))
        {
        }
    }
}
