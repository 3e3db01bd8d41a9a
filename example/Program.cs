// Text-mode host: plays the engine's part (levels, frames, input) and prints the screen. Commands come from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One simulated frame lasts 1/30 second, so Run(1) steps 30 frames.
    /// </summary>
    const float Step = 1f / 30f;
    /// <summary>
    /// Seconds run after most commands so the screen settles before the next line is read; Mouse
    /// runs one frame less because it has stepped one itself.
    /// </summary>
    const float Settle = 1f;

    /// <summary>
    /// Reads --level, --data and --platform, each followed by its value; any other argument prints
    /// an error and returns 2. Then it makes the data folder, starts the engine, runs one settling
    /// second and reads commands until input ends or "quit", calling Engine.Quit before returning
    /// 0.
    /// </summary>
    public static int Main(string[] args)
    {
        int level = 0;
        string data = null;
        for (int i = 0; i < args.Length; i++)
        {
            // A flag given last gets null as its value.
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                // i++ skips the value just used.
                case "--level": level = int.Parse(value); i++; break;
                case "--data": data = value; i++; break;
                case "--platform": Application.platform = Enum.Parse<RuntimePlatform>(value, true); i++; break;
                default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
            }
        }
        if (data == null)
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Falls back to ./data when there is no local application data folder.
            data = string.IsNullOrEmpty(local) ? Path.Combine(".", "data") : Path.Combine(local, "FestivalGames");
        }
        Directory.CreateDirectory(data);
        // persistentDataPath gets the absolute path of the folder just made.
        Application.persistentDataPath = Path.GetFullPath(data);

        Engine.Start(level);
        Run(Settle);

        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            // Runs of spaces give no empty parts; parts[0] always exists because blank lines were
            // skipped.
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0].ToLowerInvariant();
            if (command == "quit")
            {
                break;
            }
            // A failing command, such as "wait" with no number or a word that is not a number,
            // prints its message and reading goes on.
            try
            {
                Execute(command, parts, line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in '" + line + "': " + e.Message);
            }
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>
    /// Commands that break run Settle seconds after acting; wait, show, mouse and unknown commands
    /// return without it, and mouse settles by itself.
    /// </summary>
    static void Execute(string command, string[] parts, string line)
    {
        switch (command)
        {
            case "wait":
                Run(ParseFloat(parts[1]));
                return;
            case "show":
                Show();
                return;
            case "click":
                // Everything after the first space is the name, so "click Play Again" looks for
                // "Play Again".
                Click(line.Substring(line.IndexOf(' ') + 1).Trim());
                break;
            case "type":
                // The first word names the field; the rest, joined by single spaces, is the text,
                // or "" when there is none.
                TypeText(parts[1], parts.Length > 2 ? string.Join(" ", parts.Skip(2)) : "");
                break;
            case "key":
                // The key name is case-insensitive: "key space" gives KeyCode.Space.
                Input.PressKey(Enum.Parse<KeyCode>(parts[1], true));
                break;
            case "mouse":
                Mouse(ParseFloat(parts[1]), ParseFloat(parts[2]), parts[3].ToLowerInvariant());
                return;
            case "axis":
                Input.SetAxis(parts[1], ParseFloat(parts[2]));
                break;
            case "tilt":
                // Marks the accelerometer present so code checking for one reads the tilt.
                SystemInfo.supportsAccelerometer = true;
                Input.acceleration = new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3]));
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                return;
        }
        Run(Settle);
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every machine.
    /// </summary>
    static float ParseFloat(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static void Run(float seconds)
    {
        // Rounds up to whole frames, the 0.001 keeping float error from adding a frame on an exact
        // multiple: 1 second gives 30 frames, 0.05 gives 1.5 and so 2, zero or less gives none.
        int frames = (int)Math.Ceiling(seconds / Step - 0.001);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(Step);
        }
    }

    /// <summary>
    /// Sets the mouse and one touch with fingerId 0, steps one frame with phase Began, Moved or
    /// Ended, then leaves a Stationary touch held or clears it on up, so later frames see a held or
    /// lifted finger.
    /// </summary>
    public static void Mouse(float x, float y, string action)
    {
        // Any other action throws; Main's loop prints the message.
        TouchPhase phase = action == "down" ? TouchPhase.Began : action == "drag" ? TouchPhase.Moved : action == "up" ? TouchPhase.Ended : throw new ArgumentException("mouse X Y down|drag|up");
        Vector2 position = new Vector2(x, y);
        Input.mousePosition = new Vector3(x, y, 0f);
        Input.SetMouseButton(0, action != "up");
        Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase });
        Engine.Step(Step);
        if (action == "up")
        {
            Input.SetTouches();
        }
        else
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Stationary });
        }
        Run(Settle - Step);
    }

    /// <summary>
    /// Usable means present, interactable and not covered.
    /// </summary>
    static bool Usable(Selectable s)
    {
        return s != null && s.IsInteractable() && !s.IsCovered();
    }

    /// <summary>
    /// Walks the objects lazily; an object with both a Button and a Toggle yields both.
    /// </summary>
    static IEnumerable<Selectable> Clickables()
    {
        foreach (GameObject go in Engine.AllObjects())
        {
            Button button = go.GetComponent<Button>();
            if (Usable(button))
            {
                yield return button;
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (Usable(toggle))
            {
                yield return toggle;
            }
        }
    }

    /// <summary>
    /// Compares trimmed label text, case-insensitively, on the component and its children:
    /// TextMeshPro labels first, then legacy Text.
    /// </summary>
    static bool ShowsText(Component c, string name)
    {
        foreach (TextMeshProUGUI t in c.GetComponentsInChildren<TextMeshProUGUI>())
        {
            if (t.text != null && string.Equals(t.text.Trim(), name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        foreach (Text t in c.GetComponentsInChildren<Text>())
        {
            if (t.text != null && string.Equals(t.text.Trim(), name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    public static bool Click(string name)
    {
        List<Selectable> all = Clickables().ToList();
        // A name match wins over a label match; among several, the first in Engine.AllObjects
        // order is taken.
        Selectable target = all.FirstOrDefault(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase))
            ?? all.FirstOrDefault(s => ShowsText(s, name));
        if (target == null)
        {
            Console.WriteLine("No clickable button or toggle named or showing '" + name + "'");
            return false;
        }
        if (target is Button button)
        {
            button.Press();
        }
        else
        {
            Toggle toggle = (Toggle)target;
            // A toggle flips its state instead of being pressed.
            toggle.isOn = !toggle.isOn;
        }
        return true;
    }

    public static void TypeText(string name, string text)
    {
        foreach (GameObject go in Engine.AllObjects())
        {
            InputField field = go.GetComponent<InputField>();
            // The first active object with an InputField whose name matches, case-insensitively,
            // gets the text.
            if (field != null && go.activeInHierarchy && string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
            {
                field.EndEdit(text);
                return;
            }
        }
        Console.WriteLine("No input field named '" + name + "'");
    }

    /// <summary>
    /// Builds the path from the root down, e.g. Canvas/Panel/Title.
    /// </summary>
    static string PathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    static string OneLine(string text)
    {
        // Drops carriage returns and turns newlines into spaces so each label prints on one line.
        return text.Replace("\r", "").Replace("\n", " ");
    }

    public static void Show()
    {
        // Prints the game state if a GameController exists, then each active object's enabled,
        // non-empty label, then the clickables with toggles marked [on] or [off].
        GameController controller = UnityEngine.Object.FindObjectOfType<GameController>();
        if (controller != null)
        {
            Console.WriteLine("State: " + controller.GetCurrentGameState());
        }
        foreach (GameObject go in Engine.AllObjects())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
            if (tmp != null && tmp.enabled && !string.IsNullOrEmpty(tmp.text))
            {
                Console.WriteLine(PathOf(go.transform) + ": " + OneLine(tmp.text));
            }
            // An object holding both kinds of label prints two lines.
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine(PathOf(go.transform) + ": " + OneLine(text.text));
            }
        }
        Console.WriteLine("Clickable: " + string.Join(", ", Clickables().Select(s => s is Toggle t ? t.name + (t.isOn ? "[on]" : "[off]") : s.name)));
    }
}
