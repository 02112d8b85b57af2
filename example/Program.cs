// The host's part for the scripts in src/, which no engine loads here: it registers the scenes, runs
// frames, turns typed lines into the presses the UI would deliver and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Scenes;
using Object = UnityEngine.Object;

public static class Program
{
    // Optional argument: the build index to start at; 3 starts that scene in test mode.
    public static void Main(string[] args)
    {
        // Parsing "wait" times and the F2 numbers Print writes both follow the current culture, so
        // fixing it keeps a decimal point on every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A non-numeric argument makes int.Parse throw before anything is built.
        int start = args.Length > 0 ? int.Parse(args[0]) : 0;
        // Set before Register and the scene load, because BuildGameOver copies TestMode into the
        // game-over script while that scene is built.
        TestMode = start == 3;
        Register();
        SceneManager.LoadScene(start);
        // LoadScene only sends Awake; this first frame sends Start and Update, so the first Print
        // sees a started scene.
        Engine.Frame();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line gives null here and falls to the unknown case, as does "wait" with a
            // missing or unparsable time.
            bool done = words.FirstOrDefault() switch
            {
                "wait" when words.Length == 2 && float.TryParse(words[1], out var seconds) => Wait(seconds),
                "Escape" => Wait(Engine.FrameTime, KeyCode.Escape),
                "Left" => Press<InputManager>(input => input.Left()),
                "Right" => Press<InputManager>(input => input.Right()),
                "Button" => Press<InputManager>(input => input.Button()),
                "NewGame" => Press<MainMenu>(menu => menu.NewGame()),
                "Click" => Press<GameOverScene>(screen => screen.Click()),
                _ => Say("unknown line"),
            };
            // Only Say returns false, so an unknown line or a missing target prints its message
            // and no scene report.
            if (done)
            {
                Print();
            }
        }
    }

    // The key, if any, reads as pressed in the first frame.
    public static bool Wait(float seconds, KeyCode key = KeyCode.None)
    {
        Engine.Press(key);
        // The frame count is the time over FrameTime, rounded: wait 0.5 runs 25 frames, while wait
        // 0.005 runs none and leaves the key set until the next Frame.
        for (int frames = (int)Math.Round(seconds / Engine.FrameTime); frames > 0; frames--)
        {
            Engine.Frame();
        }
        return true;
    }

    private static bool Press<T>(Action<T> press)
    {
        // Only objects of the loaded scene are searched, so a press aimed at a script of another
        // scene reports it missing.
        var target = Object.FindObjectsOfType<T>().FirstOrDefault();
        if (target == null)
        {
            return Say($"this scene has no {typeof(T).Name} button");
        }
        press(target);
        // One frame runs after the call so the script's reaction reaches Update and its coroutines
        // before Print.
        return Wait(Engine.FrameTime);
    }

    private static bool Say(string text)
    {
        Console.WriteLine(text);
        return false;
    }

    private static void Print()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        Console.WriteLine($"scene {scene}, time {Time.time:F2}");
        if (scene == 0)
        {
            Console.WriteLine($"  logo {Logo.color}");
        }
        else if (scene == 1)
        {
            Console.WriteLine("  main menu: NewGame");
        }
        else if (scene == 3)
        {
            var spawn = PrefabSpawn.transform;
            Console.WriteLine($"  kills {KillsText.text}; defeated by {DefeatedByText.text}: \"{TauntText.text}\"");
            Console.WriteLine($"  spawned {(spawn.childCount > 0 ? spawn.GetChild(0).name : "nothing")}, mirrored {spawn.localScale.x < 0}");
        }
        else
        {
            // Any index other than 0, 1 and 3 is reported as the game scene; these fields hold
            // what the last BuildGame made, so they are current only while build index 2 is
            // loaded.
            var shown = new[] { StartScreen, TwoButtonUi, OneButtonUi, GameOverScreen }.Where(o => o.activeSelf);
            Console.WriteLine($"  shown: {string.Join(", ", shown.Select(o => o.name))}; camera {Camera.position}; "
                + $"cooldown bar {CooldownBar.sizeDelta.x:F0}; kills {GameData.Kills}");
            foreach (var lane in new[] { Left, Right })
            {
                Console.WriteLine($"  {lane.Side.name}: energy {lane.EnergyText.text}, bob {lane.Bob.activeSelf}, bob-shoot {lane.BobShoot.activeSelf}");
            }
            // Only scene objects are listed: the enemy and popup prefabs, made outside a build,
            // never appear, while their clones do.
            foreach (var enemy in Object.FindObjectsOfType<Enemy>())
            {
                Console.WriteLine($"  enemy {enemy.name} ({enemy.Type}) at {enemy.transform.position}, "
                    + $"walk {enemy.Animator.GetBool("Walk")}, dead {enemy.Animator.GetBool("Dead")}");
            }
            foreach (var popup in Object.FindObjectsOfType<TextMeshPro>())
            {
                Console.WriteLine($"  popup {popup.text} at {popup.transform.position}, alpha {popup.color.a:F2}");
            }
        }
    }
}
