// The console host: does the Unity player's part. It opens "splash", runs frames of game time,
// takes one command a line (click, swipe, release, tap, bomb, wait, quit) and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All simulated input lives in the static fields below. It reaches the game only through Run,
/// which copies the touches into Input before each frame. A command that stepped Engine.Frame
/// directly would run with no touches.
/// </summary>
public static class Host
{
    /// <summary>
    /// Screen point, in pixels, where a swipe's finger and the first tap go down.
    /// </summary>
    static readonly Vector2 centre = new Vector2(640, 360);
    /// <summary>
    /// Each swipe moves the finger 40 pixels within a single frame and reports the same 40 as
    /// deltaPosition.
    /// </summary>
    static readonly Dictionary<string, Vector2> swipes = new Dictionary<string, Vector2>
    {
        ["left"] = new Vector2(-40, 0), ["right"] = new Vector2(40, 0), ["up"] = new Vector2(0, 40), ["down"] = new Vector2(0, -40),
    };
    /// <summary>
    /// finger is the main touch, which a swipe keeps down across commands until release. second is
    /// a brief extra touch that tap uses only while finger is held. Null means no touch.
    /// </summary>
    static Touch? finger, second;

    // what each object shows on the map, in drawing order: later marks cover earlier ones
    const string DrawingOrder = "#+ADP$@x*bdsokB";
    const string Legend = "# block  + wall  A ad wall  D door  P power-up  $ ad power  @ bomb  x destroyed  * flame  b balloon  d dungli  s sherkhan  o octopus  k kabila  B bomber";
    /// <summary>
    /// Keys are object names with any "(Clone)" removed. A name not listed here gets 'P' if it
    /// starts with "Power" and otherwise no mark, so it is not drawn. Within a cell the mark with
    /// the higher DrawingOrder index wins: a bomb '@' (index 6) covers a door 'D' (index 3).
    /// </summary>
    static readonly Dictionary<string, char> marks = new Dictionary<string, char>
    {
        ["block"] = '#', ["blockPlain"] = '#', ["wall"] = '+', ["adWall"] = 'A', ["door"] = 'D', ["PowerAd"] = '$', ["bomb"] = '@',
        ["WallDestroyer"] = 'x', ["enemyDestroyer"] = 'x', ["charDestroyer"] = 'x', ["flameX"] = '*', ["flameY"] = '*', ["flameCenter"] = '*',
        ["balloon"] = 'b', ["dungli"] = 'd', ["sherkhan"] = 's', ["octopus"] = 'o', ["kabila"] = 'k', ["bomber"] = 'B',
    };

    /// <summary>
    /// Reading stops when the game sets Engine.quitting, when input ends or when the line is
    /// "quit". In each case Engine.Quit afterwards runs every script's OnApplicationQuit.
    /// </summary>
    public static void Main()
    {
        Console.Write(Start());
        string line;
        while (!Engine.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Command(line));
        }
        Engine.Quit();
    }

    /// <summary>
    /// Reset empties the scene and the clock, and the touches are cleared, so a second Start
    /// carries nothing over. The two frames run the splash scripts' Start and their first updates
    /// before the first screen is printed.
    /// </summary>
    public static string Start()
    {
        Engine.Reset();
        finger = second = null;
        Scenes.Register();
        Engine.Open("splash");
        Run(2);
        return Screen();
    }

    /// <summary>
    /// A load happens at the end of a frame, so the screen Act took after a scene change shows the
    /// new objects before their Start. One more frame lets them start, and the screen is taken
    /// again.
    /// </summary>
    public static string Command(string line)
    {
        string scene = Engine.scene;
        string screen = Act(line);
        if (Engine.scene != scene)
        {
            // a new scene shows once its scripts have started
            Run(1);
            screen = Screen();
        }
        return screen;
    }

    /// <summary>
    /// The line splits into a command word and the rest, so "click btnPlay" gives arg "btnPlay". An
    /// unknown word, an unknown swipe direction, or a wait whose number does not parse falls
    /// through to default and prints the help line instead of a screen.
    /// </summary>
    static string Act(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words.FirstOrDefault())
        {
            case "click":
                return Click(arg) + Screen();
            // With no finger down, a swipe first presses at the centre for one frame, so the game
            // sees Began before Moved.
            case "swipe" when swipes.ContainsKey(arg):
                if (finger == null)
                {
                    finger = At(centre, TouchPhase.Began);
                    Run(1);
                }
                // Successive swipes keep moving the same finger from where Held left it. For
                // example, right then up goes 640,360 → 680,360 → 680,400.
                finger = new Touch { position = finger.Value.position + swipes[arg], deltaPosition = swipes[arg], phase = TouchPhase.Moved };
                Run(1);
                break;
            // Without a held finger, release does nothing and no frame runs.
            case "release":
                if (finger != null)
                {
                    finger = At(finger.Value.position, TouchPhase.Ended);
                    Run(1);
                }
                break;
            case "tap" when finger == null:
                finger = At(centre, TouchPhase.Began);
                Run(1);
                finger = At(centre, TouchPhase.Ended);
                Run(1);
                break;
            // While a swipe holds finger down, the tap uses second, 200 pixels below the centre,
            // so the held finger stays down and the game sees two touches in those frames.
            case "tap":
                second = At(centre + new Vector2(0, -200), TouchPhase.Began);
                Run(1);
                second = At(second.Value.position, TouchPhase.Ended);
                Run(1);
                break;
            // Jump reads 1 for this one frame only, because Run clears the axes after each frame.
            case "bomb":
                Input.axes["Jump"] = 1;
                Run(1);
                break;
            // Seconds become whole frames: wait 0.5 is 0.5 / 0.02 = 25 frames. A negative value
            // runs no frame.
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Run((int)Math.Round(seconds / Engine.Step));
                break;
            default:
                return "commands: click NAME, swipe left|right|up|down, release, tap, bomb, wait SECONDS, quit\n";
        }
        return Screen();
    }

    // frames of 0.02 s; a finger that is down stays down, still
    public static void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.quitting; i++)
        {
            // Touches are rebuilt before every frame from the two fields, with finger first.
            Input.touches = new[] { finger, second }.Where(t => t != null).Select(t => t.Value).ToArray();
            Engine.Frame();
            Input.axes.Clear();
            // Held turns Began or Moved into Stationary at the same place and drops an Ended
            // touch. So each of those phases is seen for exactly one frame, and nothing is seen
            // after Ended.
            finger = Held(finger);
            second = Held(second);
        }
    }

    static Touch At(Vector2 position, TouchPhase phase) => new Touch { position = position, phase = phase };

    static Touch? Held(Touch? touch) => touch == null || touch.Value.phase == TouchPhase.Ended ? null : At(touch.Value.position, TouchPhase.Stationary);

    /// <summary>
    /// Zero scale on x or y is the only thing treated as hidden; this is how Scenes.Hide hides UI.
    /// </summary>
    static bool Hidden(GameObject ui) => ui.transform.localScale.x == 0 || ui.transform.localScale.y == 0;

    /// <summary>
    /// Find takes the first live object with that name. The single frame run after a successful
    /// click lets scripts react before the caller prints the screen after the empty string.
    /// </summary>
    static string Click(string name)
    {
        GameObject ui = GameObject.Find(name);
        Toggle toggle = ui?.GetComponent<Toggle>();
        Button button = ui?.GetComponent<Button>();
        if (toggle == null && button == null)
        {
            return $"no {name} to click here\n";
        }
        if (Hidden(ui))
        {
            return $"{name} is hidden\n";
        }
        // An object with both a Toggle and a Button is handled as a toggle, so it flips even if
        // the button is not interactable.
        if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
        }
        else if (button.interactable)
        {
            button.onClick.Invoke();
        }
        else
        {
            return $"{name} is disabled\n";
        }
        Run(1);
        return "";
    }

    /// <summary>
    /// The screen lists every object with a RectTransform in scene order, then every playing or
    /// paused AudioSource, then, in Main only, the map. A UI line reads, for example, "  btnPlay
    /// [enabled]" or "  panelSettings (hidden)".
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder($"== {Engine.scene} == time {Time.time:0.00}\n");
        foreach (GameObject ui in Engine.Objects.Where(o => o.GetComponent<RectTransform>() != null))
        {
            List<string> parts = new List<string> { ui.name };
            if (Hidden(ui))
            {
                parts.Add("(hidden)");
            }
            if (ui.GetComponent<Text>() is Text text)
            {
                parts.Add($"\"{text.text}\"");
            }
            if (ui.GetComponent<Toggle>() is Toggle toggle)
            {
                parts.Add(toggle.isOn ? "[on]" : "[off]");
            }
            if (ui.GetComponent<Button>() is Button button)
            {
                parts.Add(button.interactable ? "[enabled]" : "[disabled]");
            }
            if (ui.GetComponent<Animator>() is Animator animator)
            {
                parts.AddRange(animator.parameters.Select(p => $"{p.Key}={p.Value}"));
            }
            screen.AppendLine("  " + string.Join(" ", parts));
        }
        IEnumerable<string> sounds = Engine.Objects.SelectMany(o => o.GetComponents<AudioSource>().Where(a => a.isPlaying || a.paused)
            .Select(a => $"{o.name}: {a.clip?.name}{(a.paused ? " (paused)" : "")}"));
        screen.AppendLine("  sound: " + (sounds.Any() ? string.Join(", ", sounds) : "none"));
        if (Engine.scene == "Main")
        {
            Map(screen);
        }
        return screen.ToString();
    }

    /// <summary>
    /// A copy of "bomb" is named "bomb(Clone)" and still marks '@'. PowerRange is not a key, so it
    /// marks 'P', while PowerAd keeps '$'.
    /// </summary>
    static char Mark(GameObject obj) => marks.GetValueOrDefault(obj.name.Replace("(Clone)", ""), obj.name.StartsWith("Power") ? 'P' : ' ');

    // the grid of 51 × 11 cells, top row first
    static void Map(StringBuilder screen)
    {
        char[,] grid = new char[11, 51];
        for (int r = 0; r < 11; r++)
        {
            for (int c = 0; c < 51; c++)
            {
                grid[r, c] = '.';
            }
        }
        foreach (GameObject obj in Engine.Objects.Where(o => Mark(o) != ' ').OrderBy(o => DrawingOrder.IndexOf(Mark(o))))
        {
            Vector3 p = obj.transform.position, scale = obj.transform.localScale;
            // w and h are half the extent beyond one cell. At scale 3, w is 1, so an object at x
            // 10 with first_block_x 0 fills columns 9 to 11; at scale 1 it fills only column 10.
            float w = (Math.Abs(scale.x) - 1) / 2, h = (Math.Abs(scale.y) - 1) / 2;
            // Positions are counted from BuildBackground.first_block_x and first_block_y at one
            // world unit per cell. Any part outside the 51 × 11 grid is clipped by the check
            // below.
            for (int r = Mathf.RoundToInt(p.y - h - BuildBackground.first_block_y); r <= Mathf.RoundToInt(p.y + h - BuildBackground.first_block_y); r++)
            {
                for (int c = Mathf.RoundToInt(p.x - w - BuildBackground.first_block_x); c <= Mathf.RoundToInt(p.x + w - BuildBackground.first_block_x); c++)
                {
                    if (r >= 0 && r < 11 && c >= 0 && c < 51)
                    {
                        grid[r, c] = Mark(obj);
                    }
                }
            }
        }
        // Main always contains the Main Camera built by Scenes, so First finds it.
        Camera cam = Engine.Objects.Select(o => o.GetComponent<Camera>()).First(c => c != null);
        screen.AppendLine($"  camera x {cam.transform.position.x:0.00}");
        // Row 10 prints first, so a higher y appears higher on the screen.
        for (int r = 10; r >= 0; r--)
        {
            screen.Append("  ");
            for (int c = 0; c < 51; c++)
            {
                screen.Append(grid[r, c]);
            }
            screen.AppendLine();
        }
        screen.AppendLine("  " + Legend);
    }
}
