/*
 * Drives a game scene from text commands. Scenes are registered, the scene from the first argument
 * is opened (build index 2 if none is given), and the engine runs two fixed steps so the scene is
 * built and started. Each input line then goes to Run, which sets input axes or keys, clicks a
 * button, or advances time. Screen.Show then prints only what changed. Screen keeps its last
 * snapshot and a read position in the log between calls, so the first Show prints everything and
 * later ones print differences. The loop ends at the end of input or on "quit", and the state
 * after Engine.Quit is shown once more.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: opens the scene named on the command line (2, the game, by default), then reads one
/// command a line and prints what changed on screen after each.
/// </summary>
public static class Program
{
    const string Help = "commands: move X Y | aim X Y | hold W|A|S|D | release W|A|S|D | click BUTTON | wait SECONDS | quit";

    public static void Main(string[] args)
    {
        Scenes.Register();
        // The first argument must parse as an int; for example "0" opens the title scene.
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 2);
        Engine.Run(2 * Time.fixedDeltaTime);
        // Made after the first run, so its first Show lists every object the started scene holds.
        var screen = new Screen();
        screen.Show(Console.Out);
        string line;
        // Run is not called once ReadLine gives null, and a false result ends the loop without
        // another Show.
        while ((line = Console.ReadLine()) != null && Run(line, Console.Out))
        {
            screen.Show(Console.Out);
        }
        // Closing the game, or the end of input.
        Engine.Quit();
        screen.Show(Console.Out);
    }

    /// <summary>Carries out one typed command; false once the player quits.</summary>
    public static bool Run(string line, TextWriter output)
    {
        // RemoveEmptyEntries treats runs of spaces as one separator, so a blank line gives zero
        // words.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // An empty line and any line whose first word is "#" both reach the "#" case and do
            // nothing, so "#" works as a comment line.
            switch (word.Length == 0 ? "#" : word[0])
            {
                case "move":
                    // The axes keep their values until the next "move"; for example "move 1 0"
                    // holds Horizontal at 1 and Vertical at 0. A missing number raises
                    // IndexOutOfRangeException and prints the help.
                    CrossPlatformInputManager.SetAxis("Horizontal", Number(word[1]));
                    CrossPlatformInputManager.SetAxis("Vertical", Number(word[2]));
                    break;
                case "aim":
                    CrossPlatformInputManager.SetAxis("Horizontal_2", Number(word[1]));
                    CrossPlatformInputManager.SetAxis("Vertical_2", Number(word[2]));
                    break;
                case "hold":
                case "release":
                    // Enum.Parse ignores case, so "hold w" presses KeyCode.W. Any KeyCode name is
                    // accepted, and an unknown name raises ArgumentException and prints the help.
                    Input.SetKey(Enum.Parse<KeyCode>(word[1], true), word[0] == "hold");
                    break;
                case "click":
                    // Active objects sort first, so a shown button wins over a hidden one of the
                    // same name. The first match that has a Button is used.
                    var button = Engine.Objects.Where(o => o.name == word[1]).OrderByDescending(o => o.activeInHierarchy)
                        .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
                    if (button == null || !button.Click())
                    {
                        output.WriteLine("(" + word[1] + " is not on screen or not enabled)");
                    }
                    // Two frames: a scene the click loads is built in the first and started in the second.
                    Engine.Run(2 * Time.fixedDeltaTime);
                    break;
                case "wait":
                    // The argument is in seconds, so "wait 1.5" runs the engine for 1.5 seconds.
                    Engine.Run(Number(word[1]));
                    break;
                case "quit":
                    return false;
                case "#":
                    break;
                default:
                    output.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            output.WriteLine(Help);
        }
        return true;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every machine, while "0,5" raises
    /// FormatException.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}

/// <summary>
/// What the screen shows: UI texts, panels and buttons, animations, where the player, camera,
/// enemies and pickups stand, and the log. Show prints what changed since the last call.
/// </summary>
public class Screen
{
    Dictionary<string, string> last = new Dictionary<string, string>();
    int logged;

    /// <summary>
    /// Builds a fresh map from names to descriptions on every call. Objects that share a name
    /// overwrite each other, and the one enumerated last wins. A key that disappears is never
    /// reported.
    /// </summary>
    public void Show(TextWriter output)
    {
        var now = new Dictionary<string, string>();
        foreach (var o in Engine.Objects)
        {
            string shown = o.activeInHierarchy ? "shown" : "hidden";
            var text = o.GetComponent<Text>();
            var button = o.GetComponent<Button>();
            var image = o.GetComponent<Image>();
            var animator = o.GetComponent<Animator>();
            // Active texts show their quoted content. Inactive ones show only "hidden".
            if (text != null) now[o.name] = o.activeInHierarchy ? "\"" + text.text + "\"" : shown;
            else if (button != null) now[o.name] = shown + (button.interactable ? "" : ", disabled");
            else if (o.name.Contains("anel") || o.name.Contains("Offer")) now[o.name] = shown;
            // An Image overrides any earlier entry for the same name and adds its material.
            if (image != null) now[o.name] = shown + ", " + image.material;
            // Uses its own key, so it never clashes with the object's entry. "isRunning" is
            // checked before "isIdle", and Trim drops the leading space when the state is empty.
            if (animator != null) now[o.name + " animation"] = (animator.state + (animator.GetBool("isRunning") ? " running" : animator.GetBool("isIdle") ? " idle" : "")).Trim();
            // The player and the camera report their position, which overrides every earlier entry
            // for them.
            if (o.CompareTag("Player") || o.GetComponent<CamShake>() != null) now[o.name] = o.activeInHierarchy ? "at " + o.transform.position : shown;
        }
        // Fixed keys that read "none" when empty. Any change in a member or its position reprints
        // the whole list.
        now["Enemies"] = List(o => o.CompareTag("Enemy"));
        now["Pickups"] = List(o => o.GetComponent<MoneyPickUp>() != null || o.GetComponent<PowerUpPickUp>() != null);

        output.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s, scene " + SceneManager.GetActiveScene().buildIndex + "]");
        foreach (var entry in now.Where(e => !last.TryGetValue(e.Key, out var v) || v != e.Value))
        {
            output.WriteLine("  " + entry.Key + ": " + entry.Value);
        }
        // logged persists between calls, so each log line is printed exactly once.
        for (; logged < Engine.log.Count; logged++)
        {
            output.WriteLine("  > " + Engine.log[logged]);
        }
        last = now;
    }

    static string List(Func<GameObject, bool> which)
    {
        // Counts only active objects and strips "(Clone)" so that copies read like their prefab.
        var found = Engine.Objects.Where(o => o.activeInHierarchy && which(o)).Select(o => o.name.Replace("(Clone)", "") + " " + o.transform.position).ToList();
        return found.Count == 0 ? "none" : string.Join(", ", found);
    }
}
