/*
 * Runs the game as a console program: Main hands the engine Scene0.Build as scene 0 and loads it.
 * For each line read, Run turns the command into frames with input, or into a direct call on the
 * game's components. Print then reports the state, and it consumes what it reports: it deletes
 * popups and stops one-shot sounds, so each shows once. Components are looked up through
 * Camera.main on every call because key R rebuilds the scene and leaves older references on
 * destroyed objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's player: loads scene 0, runs frames from typed commands and prints what the screen
/// and the speakers give after each one.
/// </summary>
public static class Program
{
    const string Commands = "commands: click, key Q, key R, key M, wait SECONDS, leave, dest 1, dest 2, dest 3, cabin, engine, auto";
    /// <summary>
    /// The last words printed for each Text, so Print shows only changes; a Text first seen after a
    /// reload has no entry and prints its words once.
    /// </summary>
    static readonly Dictionary<Text, string> shownWords = new Dictionary<Text, string>();

    public static void Main()
    {
        // Makes ToString("0.00") and float.TryParse use a dot, so "wait 0.5" parses the same on
        // any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.scene0 = Scene0.Build;
        Engine.Load();
        Print();
        string line;
        // Engine.quit is tested before reading, so no line is read once key Q has quit the game.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line.Trim());
            Print();
        }
        if (Engine.quit)
        {
            Console.WriteLine("The game quit.");
        }
    }

    static void Run(string command)
    {
        Conductor conductor = Camera.main.GetComponent<Conductor>();
        ResourceMonitor resourceMonitor = Camera.main.GetComponent<ResourceMonitor>();
        MapManager mapManager = conductor.mapManager;
        switch (command)
        {
            // Mouse and key input last for that single frame; the engine clears them when the
            // frame ends.
            case "click":
                Engine.Frame(true);
                return;
            case "key Q":
                Engine.Frame(false, KeyCode.Q);
                return;
            case "key R":
                Engine.Frame(false, KeyCode.R);
                return;
            case "key M":
                Engine.Frame(false, KeyCode.M);
                return;
            // These commands call the game directly without running a frame, so whatever the game
            // does in its next Update waits for a later click, key or wait.
            case "leave":
                conductor.LeaveStation();
                return;
            case "dest 1":
                Choose(mapManager, 0, mapManager.ChooseDest1);
                return;
            case "dest 2":
                Choose(mapManager, 1, mapManager.ChooseDest2);
                return;
            case "dest 3":
                Choose(mapManager, 2, mapManager.ChooseDest3);
                return;
            case "cabin":
                resourceMonitor.UpgradeTrain(0);
                return;
            case "engine":
                resourceMonitor.UpgradeTrain(1);
                return;
            case "auto":
                resourceMonitor.UpgradeTrain(2);
                return;
        }
        // Only "wait SECONDS" is left; RemoveEmptyEntries allows extra spaces, and a negative or
        // unparsable number falls through to the help line.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds) && seconds >= 0)
        {
            // At 60 frames a second, wait 0.5 runs 30 frames, wait 0.01 rounds 0.6 up to 1 frame,
            // and wait 0 runs none.
            for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
            {
                Engine.Frame();
            }
            return;
        }
        Console.WriteLine(Commands);
    }

    /// <summary>
    /// A panel can be pressed when it is shown and the map is on the screen: at a station the map
    /// eases to x = 960, the middle of a 1920-wide canvas, and it slides off for the trip.
    /// </summary>
    static void Choose(MapManager mapManager, int panel, Action choose)
    {
        // World x of the map; Scene0 starts it at 4000, so no panel can be chosen before the first
        // arrival.
        float mapX = mapManager.transform.position.x;
        if (mapManager.transform.GetChild(panel).gameObject.activeSelf && mapX > 0 && mapX < 1920)
        {
            choose();
        }
        else
        {
            Console.WriteLine("Destination " + (panel + 1) + " is hidden: its button can't be pressed.");
        }
    }

    /// <summary>
    /// The status line, the words that changed on screen, each popup (then removed as its clip's
    /// end would) and each one-shot sound that started.
    /// </summary>
    static void Print()
    {
        Conductor conductor = Camera.main.GetComponent<Conductor>();
        ResourceMonitor resourceMonitor = Camera.main.GetComponent<ResourceMonitor>();
        SoundScript sound = Object.FindObjectsOfType<SoundScript>()[0];
        AudioSource trainLoop = sound.GetComponent<AudioSource>();
        Console.WriteLine("[" + conductor.tState + "] speed " + conductor.currentSpeed.ToString("0.00")
            + " | distance " + conductor.distanceCovered.ToString("0.0") + "/" + conductor.destination.distance + " km"
            + " | money " + resourceMonitor.currency
            + " | passengers " + resourceMonitor.passengersBoarded + "/" + resourceMonitor.passengersCapacity
            + " | train loop " + (trainLoop.isPlaying ? "playing" : "paused") + ", pitch " + trainLoop.pitch.ToString("0.00")
            + " | speech bubble " + (sound.transform.GetChild(0).gameObject.activeSelf ? "shown" : "hidden"));
        foreach (CurrencyPopupScript popup in Object.FindObjectsOfType<CurrencyPopupScript>())
        {
            Image icon = popup.GetComponentInChildren<Image>();
            // Text bubbles have no Image, so Object's bool conversion gives false and only the
            // words show; the Animator's state is the name of the animation last played.
            Console.WriteLine("  popup: " + (icon ? icon.sprite.name + " " : "") + popup.GetComponentInChildren<Text>().text
                + " (" + popup.GetComponent<Animator>().state + ")");
            // Deleted right after printing, so the next Print lists only newer popups.
            popup.deleteBubble();
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            // A Text never printed counts as empty, so labels that are still blank are skipped
            // until they get words.
            if (shownWords.GetValueOrDefault(text, "") != text.text)
            {
                Console.WriteLine("  " + text.name + ": " + text.text);
                shownWords[text] = text.text;
            }
        }
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            // Only non-looping sources that are playing are printed; stopping them makes each
            // start print once, while the looping train sound stays in the status line.
            if (!source.loop && source.isPlaying)
            {
                Console.WriteLine("  sound: " + source.name);
                source.Stop();
            }
        }
    }
}
