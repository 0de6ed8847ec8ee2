// The start: plays Unity's part. It sets the game's folders to a folder of this run, starts the telemetry
// stand-in and points the game at it, registers the scenes and prefabs, loads the hub and runs frames,
// reading input from standard input, one command a line:
//   press NAME      a button or key for one frame ("A 1", "Start 1", "Return", "Menu A")
//   hold NAME       ... until released;   release NAME
//   axis NAME VALUE set an axis ("axis Dpad Horizontal 1 1", "axis Vertical 1 0")
//   wait N          run N frames (1/60 s each)
//   show            print every text on screen, with its object's name
// Lines starting with # are comments. At the end of its input it stops.
using System;
using System.IO;
using System.Linq;
using Telemetry;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        string runFolder = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        using TelemetryServer telemetry = new TelemetryServer();
        Scenes.Setup(runFolder, telemetry.Url);
        Console.WriteLine($"# run folder {runFolder}, telemetry stand-in at {telemetry.Url}");
        SceneManager.LoadScene("map_hub");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }

        Console.WriteLine("# telemetry stand-in received:");
        lock (telemetry.Received)
        {
            foreach ((string path, string body) in telemetry.Received)
            {
                Console.WriteLine($"#   {path} {body}");
            }
        }
    }

    public static void Run(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#")) return;
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "press": Host.Press(rest); break;
            case "hold": Host.Hold(rest); break;
            case "release": Host.Release(rest); break;
            case "axis":
                int cut = rest.LastIndexOf(' ');
                Host.SetAxis(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "wait":
                for (int i = int.Parse(rest); i > 0; i--)
                {
                    Host.Step();
                }
                break;
            case "show": Show(); break;
            default: Console.WriteLine("# unknown command: " + line); break;
        }
    }

    // Every active text under no disabled canvas.
    static void Show()
    {
        Console.WriteLine($"# scene {SceneManager.GetActiveScene().name}:");
        foreach (Behaviour text in UnityEngine.Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled && OnScreen(b)))
        {
            string value = text is TextMeshProUGUI ugui ? ugui.text : text is TextMeshPro tmp ? tmp.text : (text as Text)?.text;
            if (!string.IsNullOrEmpty(value)) Console.WriteLine($"#   {text.gameObject.name}: {value.Replace("\n", " | ")}");
        }
    }

    static bool OnScreen(Component component)
    {
        for (Transform t = component.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }
}
