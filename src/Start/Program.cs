using System;
using UnityEngine;

/// <summary>
/// The start: does the host's part. Builds the scene named on the command line, runs the frames,
/// prints the screen and reads typed commands in place of the mouse and the buttons.
/// </summary>
public static class Program
{
    const string Usage = "commands: click C R | press NAME | type N TEXT | quit";

    public static int Main(string[] args)
    {
        string scene = "main";
        int seed = Environment.TickCount;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
            else scene = args[i];
        }
        UnityEngine.Random.InitState(seed);
        Scenes.AddAll();
        Engine.LoadScene(scene);
        Engine.RunUntilIdle();
        Console.Write(Engine.Render());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Command(line)) break;
            Console.Write(Engine.Render());
        }
        return 0;
    }

    /// <summary>One typed command, then frames until nothing is pending; false on quit.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        if (verb == "quit") return false;
        if (verb == "click" && words.Length == 3 && int.TryParse(words[1], out int column) && int.TryParse(words[2], out int row))
            Engine.Click(column, row);
        else if (verb == "press" && words.Length >= 2)
        {
            string name = line.Trim().Substring(6).Trim();
            if (!Engine.Press(name)) Console.WriteLine("no button " + name);
        }
        else if (verb == "type" && words.Length >= 2 && int.TryParse(words[1], out int field))
            Engine.Type(field, words.Length == 3 ? words[2] : "");
        else
            Console.WriteLine(Usage);
        Engine.RunUntilIdle();
        return !Engine.QuitRequested;
    }
}
