// The start: does the host's part and no more. Loads scene 0, then turns each typed command into
// frames, a tap, a key or a button press: wait SECONDS, tap X Y, press NAME, key NAME, look.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    public static void Main()
    {
        // Begin has to run before any command, because every command steps frames of the scene
        // that Begin loads.
        Begin();
        string line;
        // Reading stops at the end of input or once a frame sets Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Begin()
    {
        // A builder's position in this array is its scene number: Loading is 0 and is loaded first
        // by Engine.Begin, Home is 1 and Level is 2.
        Engine.scenes = new Action[] { Scenes.Loading, Scenes.Home, Scenes.Level };
        Engine.Begin();
    }

    public static void Run(string line)
    {
        // The first word picks the command; a blank line leaves words[0] empty, which the empty
        // case ignores.
        string[] words = line.Trim().Split(' ');
        switch (words[0])
        {
            case "wait":
                // Frames are 0.02 s long, so the seconds are divided and rounded: wait 1.5 runs 75
                // frames. The loop stops early if a frame sets Engine.quit.
                for (int i = (int)Math.Round(Number(words[1]) / 0.02f); i > 0 && !Engine.quit; i--) Engine.Frame();
                break;
            case "tap":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                // Tap and key are set before the frame, and Engine.Frame clears them at its end,
                // so each lasts one frame.
                Input.tap = true;
                Engine.Frame();
                break;
            case "key":
                // Enum.Parse needs the exact name of a KeyCode member and throws on any other
                // word.
                Input.key = Enum.Parse<KeyCode>(words[1]);
                Engine.Frame();
                break;
            case "press":
                // The rest of the line is the object name, so names with spaces work, as in press
                // Slot 2.
                string name = string.Join(" ", words.Skip(1));
                // Only active objects count, so Yes is not found while its Exit panel is hidden.
                // Among equal names, the earliest object created wins.
                Button button = Engine.objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null)
                {
                    Console.WriteLine("no button " + name);
                    break;
                }
                // The listeners run at once, then one frame lets the scene react.
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "look":
                // One line per active object, in the order the objects were created.
                foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy)) Console.WriteLine(Look(g));
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static string Look(GameObject g)
    {
        // Coordinates are world positions shown with at most two decimals, such as 4.5 rather than
        // 4.50.
        string line = $"look {g.name} at {g.transform.position.x:0.##},{g.transform.position.y:0.##}";
        Text text = g.GetComponent<Text>();
        Image image = g.GetComponent<Image>();
        Slider slider = g.GetComponent<Slider>();
        if (text != null) line += " text " + text.text;
        if (image != null) line += $" sprite {image.sprite?.name} colour {image.color} fill {image.fillAmount:0.##}";
        if (slider != null) line += $" value {slider.value:0.##}";
        return line;
    }
}
