/*
 * The start: does the host's part and no more. It loads the plugin as BepInEx would, builds the
 * stand-in match, then reads commands from standard input, one a line (see README.md).
 */
using System;
using System.Globalization;
using FM.Match;
using FM.Match.Camera;
using SI.Translation;
using TacticalCam;
using UnityEngine;
using UnityEngine.InputSystem;

// Loads the plugin, builds a match in stadium 1, then turns each input line into one action on the
// engine loop, the input devices, the camera director, the match or the game's language. Each
// command is echoed with "> " before it runs, so its output follows the echo, and a malformed
// argument prints an error line without ending the session. Building the match already starts the
// tactical mode.
var plugin = new TacticalCamPlugin();
plugin.Load();
var match = StandInMatch.Build(1);

string line;
while ((line = Console.ReadLine()) != null)
{
    // RemoveEmptyEntries collapses runs of spaces, so a blank line gives an empty array.
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines starting with # are skipped without an echo.
    if (w.Length == 0 || w[0].StartsWith('#')) continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (w[0])
        {
            case "frame":
                // With no count one frame runs; "frame 3" runs three, and a zero or negative count
                // runs none.
                for (var i = w.Length > 1 ? int.Parse(w[1]) : 1; i > 0; i--) EngineLoop.RunFrame();
                break;
            case "key":
                // A key name must match a Key member exactly: an unknown name throws
                // ArgumentException and a missing one IndexOutOfRangeException, and the catch
                // below reports both.
                Keyboard.current.Press(Enum.Parse<Key>(w[1]));
                break;
            case "click":
            case "doubleclick":
                // The press carries the click count (1 for click, 2 for doubleclick) and the
                // release always 1; "doubleclick 100 200" queues MouseDown at (100, 200) with 2,
                // then MouseUp there with 1.
                Mouse(EventType.MouseDown, w[1], w[2], w[0] == "click" ? 1 : 2);
                Mouse(EventType.MouseUp, w[1], w[2], 1);
                break;
            case "drag":
                Mouse(EventType.MouseDown, w[1], w[2], 1);
                Mouse(EventType.MouseDrag, w[3], w[4], 1);
                Mouse(EventType.MouseUp, w[3], w[4], 1);
                break;
            case "mode":
                match.Director.StartMode(w[1] switch
                {
                    "tactical" => MatchCameraMode.Tactical,
                    "broadcast" => MatchCameraMode.Broadcast,
                    _ => throw new FormatException("mode is tactical or broadcast"),
                });
                break;
            case "lance":
                // Only "on" means inside a play; any other word cuts as outside one.
                match.Director.Cut(w[1] == "on");
                break;
            case "replay":
                match.CutToReplay();
                break;
            case "stadium":
                match.LoadStadium(int.Parse(w[1]));
                break;
            case "language":
                TranslationManager.CurrentLanguage = w[1];
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"error: unknown command '{w[0]}'");
                break;
        }
    }
    catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException or OverflowException)
    {
        // Only parse and argument errors are caught; any other exception ends the loop.
        Console.WriteLine($"error: {line.Trim()}: {e.Message}");
    }
}

static void Mouse(EventType type, string x, string y, int clicks) => EngineLoop.Queue(new UnityEngine.Event
{
    type = type,
    mousePosition = new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture)),
    clickCount = clicks,
});

// Up to three decimals without trailing zeros: 2 prints as "2", 0.5 as "0.5" and 1.23456 as
// "1.235".
static string N(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
static string V(Vector3 v) => $"({N(v.x)}, {N(v.y)}, {N(v.z)})";
static string Q(Quaternion q) => $"({N(q.x)}, {N(q.y)}, {N(q.z)}, {N(q.w)})";

void Show()
{
    var t = match.MainCamera.transform;
    Console.WriteLine($"camera: position {V(t.position)} rotation {Q(t.rotation)} forward {V(t.forward)} fov {N(match.MainCamera.fieldOfView)}");
    var s = match.Sideline;
    Console.WriteLine($"broadcast: m_xVariation {N(s.m_xVariation)} m_zBaseVariation {N(s.m_zBaseVariation)} " +
        $"m_zVariationValues ({N(s.m_zVariationValues.x)}, {N(s.m_zVariationValues.y)}) " +
        $"Damping ({N(match.Composer.Damping.x)}, {N(match.Composer.Damping.y)})");
    Console.WriteLine($"ball: scale {V(match.Ball.transform.localScale)}");
    Console.WriteLine($"names: rotation {Q(match.Names.transform.rotation)}");
    Console.WriteLine($"modes: Tactical = {MatchCameraDirector.ModeName(MatchCameraMode.Tactical)}, " +
        $"Broadcast = {MatchCameraDirector.ModeName(MatchCameraMode.Broadcast)}");
    if (GUI.Labels.Count == 0) Console.WriteLine("panel: hidden");
    foreach (var (area, text) in GUI.Labels) Console.WriteLine($"  [{N(area.x)},{N(area.y)}] {text}");
}
