/*
 * The start: plays the engine's part. It registers the game's scenes, loads Preloader and runs
 * frames, taking one typed command a line from standard input (see README). PlayerPrefs are kept
 * in a file between runs (--prefs PATH).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The prefs path is the word after --prefs; without that flag the prefs are kept in
        // prefs.txt in the working directory.
        int at = Array.IndexOf(args, "--prefs");
        Host.LoadPrefs(at >= 0 ? args[at + 1] : "prefs.txt");
        // The leaderboard address comes from LEADERBOARD_URL, or else the local default. Register
        // captures it in the MainMenu and Main scene builders, which pass it to their Highscores
        // components.
        Scenes.Register(Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "http://localhost:5080");
        Host.LoadScene("Preloader");
        // Two frames give Preloader's scripts their Start and first Update. Any scene load they
        // request happens at a frame's end (see Host.Frame), so it is done before the first
        // command is read.
        Host.Frames(2);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line.Trim());
            // Prefs are saved after every line, even an unknown or bad one, so the file stays
            // current whenever input stops or the process is ended.
            Host.SavePrefs();
        }
    }

    static void Run(string line)
    {
        // Runs of spaces count as one, so words holds only the command and its arguments.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Host.Wait rounds the seconds up to whole 1/60 s frames; for example, 0.5
                    // runs 30 frames.
                    Host.Wait(float.Parse(words[1]));
                    return;
                case "press":
                    if (!Host.Press(words[1])) Console.WriteLine("no active, interactable button: " + words[1]);
                    return;
                case "type":
                    var field = GameObject.Find(words[1])?.GetComponent<InputField>();
                    if (field == null) Console.WriteLine("no active input field: " + words[1]);
                    else field.text = line.Substring(line.IndexOf(words[1], 4) + words[1].Length).Trim();
                    return;
                case "click":
                    Host.Click(float.Parse(words[1]), float.Parse(words[2]));
                    return;
                case "touch":
                    // Phase and key names match without regard to case, as in "touch began 540
                    // 960" or "key space down".
                    Host.Touch(Enum.Parse<TouchPhase>(words[1], true), float.Parse(words[2]), float.Parse(words[3]));
                    return;
                case "key":
                    // Any word other than "down" releases the key. The key state holds until it is
                    // changed, and no frame is run here.
                    Host.Key(Enum.Parse<KeyCode>(words[1], true), words[2] == "down");
                    return;
                case "show":
                    Show();
                    return;
                case "prefs":
                    Console.Write(Host.PrefsText());
                    return;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            return;
        }
        // Reached only when the first word matches no case, since every case returns.
        Console.WriteLine("unknown command: " + line);
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " volume=" + AudioListener.volume);
        var camera = Camera.main;
        foreach (var go in Host.Objects())
        {
            var parts = new List<string> { go.name };
            var p = go.transform.position;
            // UI objects are already placed in screen pixels. Other objects are mapped through the
            // main camera, but the next line prints a position only for those with a
            // SpriteRenderer.
            if (go.transform is not RectTransform && camera != null) p = camera.WorldToScreenPoint(p);
            if (go.transform is RectTransform || camera != null && go.GetComponent<SpriteRenderer>() != null) parts.Add($"@({p.x:F0}, {p.y:F0})");
            if (go.GetComponent<Text>() is Text text) parts.Add("text=\"" + text.text + "\"");
            if (go.GetComponent<InputField>() is InputField field) parts.Add("field=\"" + field.text + "\"");
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr) parts.Add("colour=" + sr.color + " sprite=" + sr.sprite);
            if (go.GetComponent<Image>() is Image image) parts.Add("colour=" + image.color + " sprite=" + image.sprite);
            if (go.GetComponent<Button>() is Button button) parts.Add(button.interactable ? "button" : "button(disabled)");
            if (go.GetComponent<Slider>() is Slider slider) parts.Add($"slider={slider.value:F2}");
            // An audio source is listed only after it has played or its pitch has changed, so idle
            // sources are not shown.
            if (go.GetComponent<AudioSource>() is AudioSource audio && (audio.plays > 0 || audio.pitch != 1)) parts.Add($"played={audio.plays} pitch={audio.pitch:F2}");
            if (go.GetComponent<Animation>() is Animation animation && animation.playing != null) parts.Add("animation=" + animation.playing);
            Console.WriteLine("  " + string.Join(" ", parts));
        }
    }
}
