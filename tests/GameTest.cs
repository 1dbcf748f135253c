using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a fresh save folder, and reads what the player sees.
public abstract class GameTest
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "gametests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Environment.SetEnvironmentVariable("CROSSPROMOTION_DATA", null);
        UnityEngine.Purchasing.UnityPurchasing.TestPurchasesPaid = false;
        UnityEngine.Random.InitState(7);
    }

    // A start (or restart) of the program on the same save folder: boot, then the main menu.
    protected static void Boot()
    {
        EngineHost.Reset();
        GameScenes.Register();
        EngineHost.LoadScene(0);
        Run("wait 3");
    }

    // Boot, then a game on that stage, past the start banner.
    protected static void StartGame(int stage)
    {
        Boot();
        Run("call GameStartPopup.SelectStage " + stage, "wait 5");
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Commands.Execute(line);
    }

    protected static string Screen()
    {
        int n = EngineHost.Output.Count;
        Commands.Execute("screen");
        return string.Join("\n", EngineHost.Output.Skip(n));
    }

    protected static bool Printed(string text) => EngineHost.Output.Any(l => l.Contains(text));

    protected static GameObject Obj(string name) => EngineHost.Objects.First(g => g.name == name);
}
