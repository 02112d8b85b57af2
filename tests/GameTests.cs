using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;
using static Scenes;
using static Enemy.EnemyType;
using Object = UnityEngine.Object;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The static constructor runs Register once, before any member of GameTests is first used, so
    /// every test starts with it done.
    /// </summary>
    static GameTests() => Register();

    private static int SceneIndex => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// Single throws unless the scene holds exactly one InputManager, so a missing or duplicated
    /// one fails the test.
    /// </summary>
    private static InputManager Buttons => Object.FindObjectsOfType<InputManager>().Single();

    // setup runs between the scene's Awake and its first frame.
    private static void Load(int index, Action setup = null, bool testMode = false)
    {
        // TestMode is set before the scene loads, and it defaults to false, so a Load without
        // testMode clears a value an earlier test left on.
        TestMode = testMode;
        SceneManager.LoadScene(index);
        setup?.Invoke();
        // This one frame runs after setup, so the test starts with the scene's first update
        // already done.
        Engine.Frame();
    }

    /// <summary>
    /// The array is a snapshot; enemies spawned afterwards are not in it.
    /// </summary>
    private static Enemy[] Of(Enemy.EnemyType type) => Object.FindObjectsOfType<Enemy>().Where(e => e.Type == type).ToArray();

    /// <summary>
    /// Single fails if spawning has already added a second Blue, which ties the test to the scene's
    /// initial state.
    /// </summary>
    private static Enemy OnlyBlueAt(float x)
    {
        var enemy = Of(Blue).Single();
        enemy.transform.position = new Vector3(x, 0, 0);
        return enemy;
    }

    [Fact]
    public void SplashFadesTheLogoThenLoadsTheMenuOrSkipsOnEscape()
    {
        Load(0);
        // The logo is still dark at 1.98 s and fully white by 5.08 s; the menu loads between 7.98
        // s and 8.08 s.
        Wait(1.98f);
        Assert.Equal(0f, Logo.color.r);
        Wait(3.1f);
        Assert.Equal(Color.white, Logo.color);
        Wait(2.9f);
        Assert.Equal(0, SceneIndex);
        Wait(0.1f);
        Assert.Equal(1, SceneIndex);
        Load(0);
        // Escape during a short wait skips the fade and loads the menu at once.
        Wait(0.02f, KeyCode.Escape);
        Assert.Equal(1, SceneIndex);
    }

    [Fact]
    public void MainMenuButtonLoadsTheGame()
    {
        Load(1);
        Object.FindObjectsOfType<MainMenu>().Single().NewGame();
        Assert.Equal(2, SceneIndex);
    }

    [Fact]
    public void GameStartsIdleWithTheStartScreenAndOneEnemyASide()
    {
        // Kills is preset so that the zero read after loading proves the game scene resets it.
        GameData.Kills = 5;
        Load(2);
        Assert.Equal(0, GameData.Kills);
        Assert.True(TwoButtonUi.activeSelf && StartScreen.activeSelf);
        Assert.False(OneButtonUi.activeSelf || GameOverScreen.activeSelf || Left.Bob.activeSelf || Right.BobShoot.activeSelf);
        Assert.Equal("100", Right.EnergyText.text);
        Assert.Equal((1, 1, 0f), (Of(Blue).Length, Of(Red).Length, CooldownBar.sizeDelta.x));
        Wait(4.9f);
        Assert.True(StartScreen.activeSelf);
        Wait(0.1f);
        Assert.False(StartScreen.activeSelf);
    }

    [Fact]
    public void SpawnsComeFasterAtNoRepeatedPointAndEnemiesWalkFasterOverTime()
    {
        Load(2, () => Set(Left.Side, "_timeToSpawn", 1f, "_timeToSpawnMulPerSecond", 0.5f));
        var enemy = Of(Red).Single();
        // The Red side's data comes from entries after the first two in Enemies.
        Assert.Contains(enemy.Data, Enemies.Skip(2));
        Assert.InRange(enemy.AudioSource.time, 0f, enemy.AudioSource.clip.length);
        float distance = enemy.transform.position.magnitude;
        Wait(1);
        // One second at 1 + t × 0.05, t from 0.02 to 1.02 s.
        Assert.InRange((distance - enemy.transform.position.magnitude) / enemy.Data.Speed, 1.02f, 1.03f);
        // The order is floor(-1000·y), so y = -0.4 gives 400 and enemies lower on screen draw over
        // higher ones.
        Assert.Equal(Mathf.FloorToInt(enemy.transform.position.y * -1000), enemy.GetComponent<SortingGroup>().sortingOrder);
        // Spawns after 1, 0.5 and 0.25 s.
        Wait(0.8f);
        // One initial Blue plus spawns at 1, 1.5 and 1.75 s gives 4 by about 1.8 s, while Red
        // still has 1.
        Assert.Equal((4, 1), (Of(Blue).Length, Of(Red).Length));
        for (int i = 0; i < 30; i++)
        {
            Left.Side.SpawnEnemy();
        }
        // The four Blues already present are skipped, so only the thirty forced spawns are checked
        // and no two in a row share a point.
        var points = Of(Blue).Skip(4).Select(e => e.transform.position).ToArray();
        Assert.All(points.Zip(points.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
    }

    [Fact]
    public void SwitchingSwingsTheCameraShowsTheShotAndRunsTheCooldown()
    {
        Load(2);
        Buttons.Left();
        Assert.True(OneButtonUi.activeSelf && Left.Bob.activeSelf);
        Assert.False(TwoButtonUi.activeSelf || StartScreen.activeSelf);
        Assert.Equal("RightSnapshot", AudioMixerSnapshot.Current.name);
        Assert.Equal(300, CooldownBar.sizeDelta.x);
        Wait(0.12f);
        Assert.True(Left.BobShoot.activeSelf && Left.BobShootAudio.isPlaying);
        Wait(0.2f);
        Assert.Equal(-4, Camera.position.x);
        Wait(0.2f);
        Assert.False(Left.BobShoot.activeSelf);
        Wait(0.98f);
        // About 1.5 s into the cooldown the bar is near half of 300, which puts the full cooldown
        // near 3 s. Right is pressed while that cooldown runs, so the right Bob stays off.
        Assert.InRange(CooldownBar.sizeDelta.x, 149, 151);
        Buttons.Right();
        Assert.False(Right.Bob.activeSelf);
        Wait(1.6f);
        Assert.Equal(0, CooldownBar.sizeDelta.x);
    }

    [Fact]
    public void OneButtonStartsRightThenTogglesButNotDuringTheCooldown()
    {
        Load(2);
        Buttons.Button();
        Assert.True(Right.Bob.activeSelf);
        Wait(2.9f);
        // At 2.9 s the cooldown is still running, so this press changes nothing; the press at 3.1
        // s switches to Left.
        Buttons.Button();
        Assert.True(Right.Bob.activeSelf && Camera.position.x == 4);
        Wait(0.2f);
        Buttons.Button();
        Assert.True(Left.Bob.activeSelf && !Right.Bob.activeSelf);
        Wait(3.1f);
        Buttons.Button();
        Assert.True(Right.Bob.activeSelf);
    }

    [Fact]
    public void ShotOnArrivalCostsEnergyAndHitsInRangeWhereTwoHitPointsSurviveOnce()
    {
        Load(2, () => Set(Left.Side, "_enemyData", new[] { Enemies[1] }));
        var near = OnlyBlueAt(-2);
        Left.Side.SpawnEnemy();
        var far = Of(Blue).Last();
        float farX = far.transform.position.x;
        Buttons.Left();
        // Energy is still 100 at 0.28 s and reads 80 at 0.3 s, so the shot costs 20 once the
        // camera arrives.
        Wait(0.28f);
        Assert.Equal(100, Left.Energy.CurrentEnergy);
        Wait(0.02f);
        Assert.Equal("80", Left.EnergyText.text);
        float x = near.transform.position.x;
        Assert.True(x < -2.5f && far.transform.position.x > farX && !near.Animator.GetBool("Dead"));
        // The near enemy survived the first hit; this second HitEnemies kills it.
        Left.Side.HitEnemies(4);
        Assert.True(near.Animator.GetBool("Dead"));
        // It has left the side's list and is not hit again.
        Left.Side.HitEnemies(4);
        Assert.Equal(1, GameData.Kills);
    }

    [Fact]
    public void KillRefillsOnlyTheOtherColourShowsAPopupAndCounts()
    {
        Load(2, () => Set(Left.Side, "_enemyData", new[] { Enemies[0] }));
        var enemy = OnlyBlueAt(-2);
        // Right drops to 50, so the kill's +10 shows as 60 there while Left only pays its 20 for
        // the shot.
        Right.Energy.ReduceEnergy(50);
        Buttons.Left();
        Wait(0.3f);
        Assert.True(enemy.Animator.GetBool("Dead"));
        Assert.Equal(1, GameData.Kills);
        Assert.Equal("60", Right.EnergyText.text);
        Assert.Equal("80", Left.EnergyText.text);
        var popup = Object.FindObjectsOfType<EnergyUi>().Single();
        var text = popup.GetComponentInChildren<TextMeshPro>();
        float y = popup.transform.position.y;
        Assert.Equal("+10", text.text);
        Wait(0.5f);
        Assert.True(popup.transform.position.y > y && text.color.a < 1);
        Wait(0.6f);
        // The popup rises and fades, then is gone by 1.1 s.
        Assert.Empty(Object.FindObjectsOfType<EnergyUi>());
        Wait(2f);
        // By 3.1 s the dead enemy's object has been removed.
        Assert.DoesNotContain(enemy, Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void ActiveSideStopsItsEnemiesAndSpawnsWhileTheOtherGoesOn()
    {
        Load(2);
        Buttons.Left();
        Wait(0.6f);
        var blue = Of(Blue).Single();
        var red = Of(Red).Single();
        var bluePosition = blue.transform.position;
        var redPosition = red.transform.position;
        Assert.False(blue.Animator.GetBool("Walk"));
        Wait(4.6f);
        Assert.Equal(bluePosition, blue.transform.position);
        Assert.NotEqual(redPosition, red.transform.position);
        // Only the non-active Red side spawned a second enemy; the Blue count stays at 1.
        Assert.Equal((1, 2), (Of(Blue).Length, Of(Red).Length));
    }

    [Fact]
    public void EnemyReachingThePlayerEndsTheGameWhoseSceneShowsItMirroredOnlyWhenListed()
    {
        Load(2);
        var red = Of(Red).Single();
        // Placing Red at x = 0.55 counts as reaching the player within 0.1 s.
        red.transform.position = new Vector3(0.55f, 0, 0);
        Wait(0.1f);
        Assert.True(GameOverScreen.activeSelf);
        Wait(1.8f);
        Assert.Equal(2, SceneIndex);
        Wait(0.2f);
        // The game-over scene loads between 1.9 s and 2.1 s after the defeat.
        Assert.Equal(3, SceneIndex);
        Wait(0.02f);
        Assert.Equal($"0 {red.Data.DisplayName} {red.Data.Taunt}", $"{KillsText.text} {DefeatedByText.text} {TauntText.text}");
        Assert.Equal(red.Data.Prefab.name + "(Clone)", PrefabSpawn.transform.GetChild(0).name);
        Assert.True(PrefabSpawn.transform.localScale.x > 0);
        // In test mode the scene shows fixed values and mirrors the prefab with a negative x
        // scale; after a real defeat the scale stays positive.
        Load(3, testMode: true);
        Assert.Equal("666 Blue Brute", $"{KillsText.text} {DefeatedByText.text}");
        Assert.True(PrefabSpawn.transform.localScale.x < 0);
        Object.FindObjectsOfType<GameOverScene>().Single().Click();
        Assert.Equal(1, SceneIndex);
    }

    [Fact]
    public void NewestPlayerLocatorTakesOverAndOnlyTheOldComponentGoes()
    {
        Load(2);
        var first = PlayerLocator.Instance;
        var copy = Object.Instantiate(first.gameObject, new Vector3(), Quaternion.identity);
        // Instance already points at the copy once it is created; one frame later the old
        // component is destroyed but its GameObject stays.
        Assert.Same(copy.GetComponent<PlayerLocator>(), PlayerLocator.Instance);
        Engine.Frame();
        Assert.Null(first.GetComponent<PlayerLocator>());
        Assert.Contains(first.transform, Object.FindObjectsOfType<Transform>());
    }

    [Fact]
    public void EnergyRefusesOverspendingSoTheShotHitsNothingAllowsZeroAndIsCapped()
    {
        Load(2);
        var energy = Left.Energy;
        var enemy = OnlyBlueAt(-2);
        // Spending 101 of 100 is refused and leaves energy unchanged. After spending 90, the 10
        // left cannot pay the 20 shot, so it hits nothing.
        Assert.False(energy.ReduceEnergy(101));
        energy.ReduceEnergy(90);
        Buttons.Left();
        Wait(0.4f);
        Assert.Equal(10, energy.CurrentEnergy);
        Assert.True(enemy.transform.position.x > -2 && !enemy.Animator.GetBool("Dead"));
        // Spending exactly the remaining 10 is allowed and leaves 0.
        Assert.True(energy.ReduceEnergy(10));
        Assert.Equal("0", Left.EnergyText.text);
        // Adding 150 stops at the cap of 100.
        energy.IncreaseEnergy(150);
        Assert.Equal(100, energy.CurrentEnergy);
    }
}
