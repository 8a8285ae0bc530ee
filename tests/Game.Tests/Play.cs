using System.IO;
using UnityEngine;
using Xunit;

// the engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the start does, with a save file of the test's own.</summary>
static class Play
{
    public static void Start(string scene = "main", int seed = 1, bool keepSave = false)
    {
        Engine.PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        if (!keepSave) File.Delete(Engine.PrefsFile);
        Engine.QuitRequested = false;
        Engine.Errors.Clear();
        UnityEngine.Random.InitState(seed);
        Scenes.AddAll();
        Engine.LoadScene(scene);
        Engine.RunUntilIdle();
    }

    public static string Do(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
        return Engine.Render();
    }
}
