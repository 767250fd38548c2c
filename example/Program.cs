// The host's part: builds scene 0 and plays it from typed lines, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The --mobile flag may appear anywhere among the arguments and only reaches Scene.Build. The
    /// first Frame after Load sends OnEnable and Start, so the first printed screen already shows
    /// what they set up.
    /// </summary>
    public static void Main(string[] args)
    {
        bool mobile = args.Contains("--mobile");
        Engine.Load(() => Scene.Build(mobile));
        Engine.Frame(1f / 60);
        PrintScreen();
        string line;
        // Quit is checked before each read, so no line is read after a command calls
        // Application.Quit. A closed input stream also ends the loop.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
            // Empty words are dropped, so extra spaces change nothing. A blank line gives no
            // words, and Run refuses it.
            string refused = Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (refused != null) {
                Console.WriteLine(refused);
            }
            else if (!Application.quitRequested) {
                PrintScreen();
            }
        }
    }

    /// <summary>
    /// Runs one line; returns why it cannot, or null once it ran.
    /// </summary>
    private static string Run(string[] words)
    {
        float seconds = 0;
        // The last word counts as a duration only if it parses as a number of at least zero. It is
        // read in the invariant culture, so a dot is the decimal mark everywhere: "wait 0.5" is
        // timed, but "wait -1" falls through to the refusal.
        bool timed = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
        string command = words.Length > 0 ? words[0] : "";
        if (command == "click" && words.Length == 2) {
            Button button = Visible(words[1]);
            if (button == null) {
                return "no visible button " + words[1];
            }
            button.onClick.Invoke();
            Engine.Frame(1f / 60);
            return null;
        }
        if (command == "wait" && words.Length == 2 && timed) {
            // Run turns seconds into 1/60 frames: 0.5 gives 30 frames, and a value under 1/120
            // gives none.
            Engine.Run(seconds);
            return null;
        }
        if (command == "hold" && words.Length > 2 && timed) {
            KeyCode[] keys = new KeyCode[words.Length - 2];
            for (int i = 0; i < keys.Length; i++) {
                // Every key word is parsed before any key goes down, so one bad name presses
                // nothing. IsDefined is needed because Enum.TryParse also accepts a number that
                // names no key.
                if (!Enum.TryParse(words[i + 1], out keys[i]) || !Enum.IsDefined(keys[i])) {
                    return "no key " + words[i + 1];
                }
            }
            foreach (KeyCode key in keys) {
                Input.Press(key);
            }
            Engine.Run(seconds);
            foreach (KeyCode key in keys) {
                Input.Release(key);
            }
            return null;
        }
        if (command == "press" && words.Length == 3 && timed) {
            // Only buttons that carry PointerEvents qualify (Left, Right, Up and Down in Scene). A
            // missing button becomes null through ?. and gets the refusal.
            PointerEvents events = Visible(words[1])?.GetComponent<PointerEvents>();
            if (events == null) {
                return "no visible on-screen button " + words[1];
            }
            events.down();
            Engine.Run(seconds);
            events.up();
            return null;
        }
        return "cannot run: " + string.Join(' ', words) + " (click NAME, hold KEY... SECONDS, press NAME SECONDS, wait SECONDS)";
    }

    private static Button Visible(string name)
    {
        // Only buttons on objects active in the hierarchy are found, so the pointer buttons stay
        // out of reach while their Buttons parent is hidden. With two buttons of the same name,
        // the first one made wins.
        return UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
    }

    private static void PrintScreen()
    {
        Console.WriteLine("-- screen --");
        foreach (string line in Engine.Screen()) {
            Console.WriteLine(line);
        }
    }
}
