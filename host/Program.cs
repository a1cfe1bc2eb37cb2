// The example host: it does the engine host's part for the game's scripts. It makes one
// GameObject per named script (by default BoxMiUpGO, the start), runs frames, and reads one
// command a line from standard input (see README.md).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Frames run after each command that changes the game, so its effects show before the next
    /// line is read. The wait, show and unknown-command branches use continue and skip this.
    /// </summary>
    const float SETTLE_SECONDS = 0.5f;

    static int Main(string[] args)
    {
        // A UNITY_DATA_PATH already set in the environment is kept; only when it is absent is the
        // nearest src folder used.
        if (Environment.GetEnvironmentVariable("UNITY_DATA_PATH") == null)
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", FindSrc());
        }

        string[] scripts = args.Length > 0 ? args : new[] { "BoxMiUpGO" };
        foreach (string script in scripts)
        {
            // Searches only the assembly holding BoxMiUpGO, by exact simple type name, and accepts
            // only MonoBehaviour types.
            Type type = typeof(BoxMiUpGO).Assembly.GetTypes().FirstOrDefault(t => t.Name == script && typeof(MonoBehaviour).IsAssignableFrom(t));
            if (type == null)
            {
                Console.Error.WriteLine("no such script: " + script);
                // Exit code 2 for a name with no script; objects made for earlier names in the
                // list stay.
                return 2;
            }
            new GameObject(script).AddComponent(type);
        }
        EngineHost.RunSeconds(1f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // rest is the line after the command word, so names with spaces survive: "tap Shape
            // Cube" gives rest "Shape Cube".
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "tap":
                    // Exactly two numbers tap a screen point, as in "tap 10 20"; anything else is
                    // looked up as an object name.
                    if (words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
                        EngineHost.Tap(x, y);
                    else if (Find(rest) is GameObject target)
                        EngineHost.Tap(target);
                    break;
                case "drag":
                    if (words.Length == 3 && Find(words[1]) is GameObject from && Find(words[2]) is GameObject to)
                        EngineHost.Drag(from, to);
                    break;
                case "type":
                    EngineHost.SetKeyboardText(rest);
                    break;
                case "key":
                    // Parsed ignoring case, so "space" works; text that names no KeyCode makes
                    // Enum.Parse throw.
                    EngineHost.PressKey(Enum.Parse<KeyCode>(rest, true));
                    break;
                case "send":
                    // Word two names the object, word three the method, and the remaining words
                    // joined by single spaces form the argument: "send Board Load a b" sends "a
                    // b".
                    EngineHost.UnitySendMessage(words[1], words.Length > 2 ? words[2] : "", words.Length > 3 ? string.Join(" ", words.Skip(3)) : "");
                    break;
                case "pause":
                case "resume":
                    EngineHost.Pause(words[0] == "pause");
                    break;
                case "wait":
                    // Invariant culture, so "0.5" reads as half a second on any locale.
                    EngineHost.RunSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                case "show":
                    Console.WriteLine("--- screen ---");
                    foreach (string text in EngineHost.ScreenTexts())
                        Console.WriteLine(text);
                    Console.WriteLine("--------------");
                    continue;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    continue;
            }
            EngineHost.RunSeconds(SETTLE_SECONDS);
        }
        return 0;
    }

    /// <summary>
    /// Prints a notice and returns null when nothing matches, so the pattern tests in tap and drag
    /// fail and the command does nothing.
    /// </summary>
    static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name);
        if (found == null)
            Console.WriteLine("nothing named " + name + " on screen");
        return found;
    }

    /// <summary>
    /// Walks up from the executable's folder to the first one containing src/Resources. If none is
    /// found, it falls back to src under the current directory without checking that it exists.
    /// </summary>
    static string FindSrc()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                return Path.Combine(dir.FullName, "src");
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "src");
    }
}
