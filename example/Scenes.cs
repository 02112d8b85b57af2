// The game's assets and scenes, built as their files would be: each builder makes the objects and
// sets the scripts' serialized fields by name. Blank objects stand in for art and UI.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// One side of the game scene: its Side script and the objects it and its Energy drive, kept
/// together so Print can report both lanes the same way.
/// </summary>
public class Lane
{
    public Side Side;
    public Energy Energy;
    public TextMeshProUGUI EnergyText;
    public GameObject Bob, BobShoot;
    public AudioSource BobShootAudio;
}

/// <summary>
/// Builders store what they make in these statics; Register must run before any scene loads, since
/// the builders read Enemies and the two prefabs.
/// </summary>
public static class Scenes
{
    // Blue at 0 and 1, red at 2 and 3; the first of each colour has 1 hp.
    public static EnemyData[] Enemies;
    public static GameObject EnemyPrefab, EnergyPopupPrefab;
    /// <summary>
    /// Copied into the game-over script when BuildGameOver runs, so a change after scene 3 is built
    /// has no effect until it is built again.
    /// </summary>
    public static bool TestMode;

    // What the last build of each scene made.
    public static Image Logo;
    public static Transform Camera;
    public static RectTransform CooldownBar;
    public static GameObject StartScreen, TwoButtonUi, OneButtonUi, GameOverScreen, PrefabSpawn;
    public static Lane Left, Right;
    public static TextMeshProUGUI KillsText, DefeatedByText, TauntText;

    public static void Register()
    {
        // The indices are fixed by use: 0 and 1 go to the left lane and to the game-over flipped
        // list, 2 and 3 to the right lane, and 1 is the fixed slain enemy.
        Enemies = new[]
        {
            MakeEnemy("Blue Imp", 1f, 1, 10, "Too slow!"),
            MakeEnemy("Blue Brute", 0.8f, 2, 20, "You never looked left."),
            MakeEnemy("Red Imp", 1f, 1, 10, "Wrong side!"),
            MakeEnemy("Red Brute", 0.8f, 2, 20, "Should have turned around."),
        };
        // Made while no scene is building, so the prefab is not a scene object: loads never remove
        // it and FindObjectsOfType never finds it, but Instantiate can copy it in.
        EnemyPrefab = new GameObject("Enemy");
        EnemyPrefab.AddComponent<Enemy>();
        EnemyPrefab.AddComponent<SortingGroup>();
        EnergyPopupPrefab = new GameObject("EnergyPopup");
        // The popup's text sits at its origin and its icon half a unit to the right; as children
        // they move with the popup.
        Set(EnergyPopupPrefab.AddComponent<EnergyUi>(), "_distance", 1f, "_duration", 1f,
            "_text", Make("Text", 0, 0, EnergyPopupPrefab).AddComponent<TextMeshPro>(),
            "_icon", Make("Icon", 0.5f, 0, EnergyPopupPrefab).AddComponent<SpriteRenderer>());
        // Clearing first keeps each builder's build index equal to its list position even when
        // Register runs twice.
        Engine.Scenes.Clear();
        // Build indices follow this order: 0 splash, 1 main menu, 2 game, 3 game over, which
        // Program's Print and its test-mode argument rely on.
        Engine.Scenes.AddRange(new Action[] { BuildSplash, BuildMainMenu, BuildGame, BuildGameOver });
    }

    public static void BuildSplash()
    {
        Logo = Make("Logo").AddComponent<Image>();
        Logo.color = new Color(0, 0, 0, 1);
        Set(Make("Splash").AddComponent<Splash>(), "_logo", Logo);
    }

    public static void BuildMainMenu() => Make("MainMenu").AddComponent<MainMenu>();

    public static void BuildGame()
    {
        Make("Player").AddComponent<PlayerLocator>();
        Camera = Make("Main Camera").transform;
        StartScreen = Make("StartScreen");
        TwoButtonUi = Make("TwoButtonUI");
        OneButtonUi = Make("OneButtonUI");
        GameOverScreen = Make("GameOverScreen");
        // A direction of -1 puts the left lane's spawn points at x -8 and -9, mirroring the right
        // lane's 8 and 9.
        Left = MakeLane("Left", Enemy.EnemyType.Blue, -1, Enemies[0], Enemies[1]);
        Right = MakeLane("Right", Enemy.EnemyType.Red, 1, Enemies[2], Enemies[3]);
        // The RectTransform is an added component beside the object's own Transform; only its
        // sizeDelta is set, 300 wide, and Print reports that width.
        CooldownBar = Make("CooldownBar").AddComponent<RectTransform>();
        CooldownBar.sizeDelta = new Vector2(300, 20);
        // Created before the Set call because the AttackManager built inside that call points back
        // at this SideManager.
        var sideManager = Make("SideManager").AddComponent<SideManager>();
        // Set returns its target, so the Cooldown and AttackManager are built, wired and passed in
        // one expression.
        Set(sideManager, "_camera", Camera, "_cameraLeftPosition", Make("CameraLeft", -4).transform,
            "_cameraRightPosition", Make("CameraRight", 4).transform, "_sides", new[] { Left.Side, Right.Side },
            "_defaultUI", TwoButtonUi, "_oneButtonUI", OneButtonUi, "_startScreen", StartScreen,
            "_cooldown", Set(Make("Cooldown").AddComponent<Cooldown>(), "_cooldownBar", CooldownBar),
            "_attackManager", Set(Make("AttackManager").AddComponent<AttackManager>(), "_sideManager", sideManager, "_aoeDistance", 4f),
            "_audioLeftSnapshot", new AudioMixerSnapshot { name = "LeftSnapshot" }, "_audioRightSnapshot", new AudioMixerSnapshot { name = "RightSnapshot" });
        Set(Make("InputManager").AddComponent<InputManager>(), "_sideManager", sideManager);
    }

    public static void BuildGameOver()
    {
        KillsText = Make("KillsText").AddComponent<TextMeshProUGUI>();
        DefeatedByText = Make("DefeatedByText").AddComponent<TextMeshProUGUI>();
        TauntText = Make("TauntText").AddComponent<TextMeshProUGUI>();
        PrefabSpawn = Make("PrefabSpawn", 0, -1);
        // The slain enemy is fixed to the Blue Brute whatever ended the game, and the test flag is
        // read from TestMode at this moment.
        Set(Make("GameOverScene").AddComponent<GameOverScene>(), "_killsText", KillsText, "_defeatedByText", DefeatedByText,
            "_tauntText", TauntText, "_prefabSpawn", PrefabSpawn, "_flippedEnemies", new List<EnemyData> { Enemies[0], Enemies[1] },
            "_testMode", TestMode, "_slainEnemy", Enemies[1]);
    }

    // Sets serialized fields by name, as a scene file does: name, value, name, value, …
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            // Fields are looked up on T, the static type, private ones included; a misspelled name
            // gives a null field so the next line throws, and an odd count of arguments runs past
            // the array's end.
            var field = typeof(T).GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The value must be of a type the field accepts, or SetValue throws an
            // ArgumentException.
            field.SetValue(target, namesAndValues[i + 1]);
        }
        return target;
    }

    private static Lane MakeLane(string name, Enemy.EnemyType type, float direction, params EnemyData[] enemies)
    {
        var lane = new Lane
        {
            EnergyText = Make(name + "EnergyText").AddComponent<TextMeshProUGUI>(),
            Bob = Make(name + "Bob"),
            BobShoot = Make(name + "BobShoot"),
            BobShootAudio = Make(name + "BobShootAudio").AddComponent<AudioSource>(),
        };
        // Energy is built before the Side because the Side holds a reference to it.
        lane.Energy = Set(Make(name + "Energy").AddComponent<Energy>(), "_type", type, "_maxEnergy", 100,
            "_energyText", lane.EnergyText, "_energyUiPrefab", EnergyPopupPrefab);
        // All three points are named Spawn: two at 8 units out, one above and one below the centre
        // line, and one 9 units out on it, each x multiplied by the direction.
        var spawnPoints = new[] { Make("Spawn", 8 * direction, 1).transform, Make("Spawn", 8 * direction, -1).transform, Make("Spawn", 9 * direction, 0).transform };
        lane.Side = Set(Make(name + "Side").AddComponent<Side>(), "_enemyType", type, "_enemyPrefab", EnemyPrefab,
            "_enemyData", enemies, "_spawnPoints", spawnPoints, "_enemyParent", Make(name + "Enemies").transform,
            "_energy", lane.Energy, "_gameOverScreen", GameOverScreen, "_gameOverDistance", 0.5f,
            "_bob", lane.Bob, "_bobShoot", lane.BobShoot, "_bobShootAudio", lane.BobShootAudio);
        return lane;
    }

    private static EnemyData MakeEnemy(string displayName, float speed, int hitPoints, int energyGain, string taunt)
    {
        // Spaces are dropped for object names: "Blue Imp" becomes BlueImp and its visual
        // BlueImpVisual, while DisplayName keeps the spaces.
        var name = displayName.Replace(" ", "");
        // Made outside a build, the visual stays an asset like the prefabs and is never removed by
        // a scene load.
        var visual = new GameObject(name + "Visual");
        visual.AddComponent<Animator>();
        visual.AddComponent<AudioSource>().clip = new AudioClip { length = 2f };
        return new EnemyData { name = name, Prefab = visual, Speed = speed, HitPoints = hitPoints, EnergyGain = energyGain, DisplayName = displayName, Taunt = taunt };
    }

    private static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        // The parent is set before the position, so x and y are world coordinates and the stored
        // local position is their offset from the parent.
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }
}
