// The host program: plays the engine's part for the soccer duel. Each line on standard input is
// "<seconds> <KeyCode> down|up" (game time at which the key changes); it prints what a player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 1f / 60f;

    public struct KeyEvent
    {
        public float Time;
        public KeyCode Key;
        public bool Down;
    }

    /// <summary>Reads the key lines; a line it can't read is reported and skipped.</summary>
    public static List<KeyEvent> ReadInput(TextReader input, TextWriter output)
    {
        List<KeyEvent> events = new List<KeyEvent>();
        string line;
        for (int n = 1; (line = input.ReadLine()) != null; n++)
        {
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                continue;
            }
            if (parts.Length == 3 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float time)
                && Enum.TryParse(parts[1], out KeyCode key) && (parts[2] == "down" || parts[2] == "up"))
            {
                events.Add(new KeyEvent { Time = time, Key = key, Down = parts[2] == "down" });
            }
            else
            {
                output.WriteLine("line " + n + " skipped: " + line);
            }
        }
        events.Sort((a, b) => a.Time.CompareTo(b.Time));
        return events;
    }

    /// <summary>Loads the duel and runs frames until game over, or the last input plus a few seconds.</summary>
    public static void Run(List<KeyEvent> events, TextWriter output, float extraSeconds = 5f)
    {
        Host.BuildScene = DuelScene.Build;
        Host.Scenes = new List<string>(DuelScene.Scenes);
        SceneManager.LoadScene("Soccer Duel");
        float end = (events.Count > 0 ? events[events.Count - 1].Time : 0f) + extraSeconds;
        int next = 0;
        string score = null, clock = null, state = null;
        SoccerDuel duel = null;
        while (Time.time < end || next < events.Count)
        {
            for (; next < events.Count && events[next].Time <= Time.time; next++)
            {
                if (events[next].Down)
                {
                    Host.Press(events[next].Key);
                }
                else
                {
                    Host.Release(events[next].Key);
                }
            }
            float before = Time.time;
            Host.Step(FrameTime);
            if (Time.time == before && next < events.Count)
            {
                // paused: game time stands still, so the next input comes now
                Time.time = events[next].Time;
            }
            if (duel == null)
            {
                duel = UnityEngine.Object.FindObjectOfType<SoccerDuel>();
                continue;
            }
            Report(ref score, duel.Score.text, "Score ", output);
            string shown = duel.GameOver.activeSelf ? "Game over" : duel.SpaceToStart.activeSelf ? duel.PauseText.text
                : duel.Go.activeSelf ? "Go!" : duel.Ready.activeSelf ? "Ready" : null;
            Report(ref state, shown, "", output);
            int seconds = (int)(duel.TimeLeft + .001f);
            if (seconds % 10 == 0 || duel.GameOver.activeSelf)
            {
                Report(ref clock, duel.Clock.text, "Clock ", output);
            }
            if (duel.GameOver.activeSelf)
            {
                break;
            }
        }
        Host.Quit();
        output.WriteLine("Storage written: " + PlayerPrefs.GetString("Storage"));
    }

    static void Report(ref string last, string now, string label, TextWriter output)
    {
        if (now != last && !string.IsNullOrEmpty(now))
        {
            output.WriteLine(label + now.Trim());
        }
        last = now;
    }

    public static void Main()
    {
        // one seed for the game's random choices, so that the same keys play the same duel
        UnityEngine.Random.InitState(1);
        Run(ReadInput(Console.In, Console.Out), Console.Out);
    }
}
