/*
 * Drives whole waves, breaks, purchases, pauses and saves through the Scene, asserting coins,
 * stats, enemy counts and the save file's text. xUnit builds a new instance for each test, so the
 * constructor's temporary folder and new Scene give each test a fresh start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, as the engine's state is static; each test starts a new scene in a folder of its own.
public class GameTests
{
    private readonly Scene scene;

    public GameTests()
    {
        Application.persistentDataPath=Directory.CreateTempSubdirectory().FullName;
        scene=new Scene();
    }

    private static GameObject[] Enemies()=>GameObject.FindGameObjectsWithTag("enemy");

    /// <summary>
    /// Prices each living enemy by name, using the 1 and 3 that Scene gives the Goblin and Ogre
    /// prefabs.
    /// </summary>
    private static int Cost()=>Enemies().Sum(e=>e.name=="Ogre" ? 3 : 1);

    private void EndFirstWave()
    {
        // 1250 frames; after these frames, the kill and one more frame, the tests expect wave 1 to
        // be over and the break open.
        scene.Wait(25);
        scene.Kill();
        scene.Frame();
    }

    [Fact]
    public void HealthBarNumberShowsTheFillAsAPercentage()
    {
        scene.healthBar.fillAmount=0.456f;
        scene.Frame();
        // A fill of 0.456 is expected to show as "46".
        Assert.Equal("46",scene.healthText.text);
    }

    [Fact]
    public void WaveSpawnsItsBudgetAtSpawnPointsAndEndsWhenTimeIsUpAndNoEnemyIsLeft()
    {
        scene.Wait(10);
        int cost=Cost();
        Assert.NotEmpty(scene.waves.EnemiesToSpawn);
        scene.Kill();
        scene.Wait(15);
        Assert.All(Enemies(),e=>Assert.Contains(e.transform.position,scene.spawnPoints.Select(p=>p.position)));
        // The enemies alive at 10 s plus those spawned afterwards must add up to a budget of 10.
        Assert.Equal(10,cost+Cost());
        Assert.False(scene.game.InBrake);
        scene.Kill();
        scene.Frame();
        Assert.Equal(2,scene.game.wave);
        Assert.True(scene.game.InBrake);
    }

    [Fact]
    public void BreakOpensTheShopAtTheWavePriceAndEndBrakeStartsTheNextWaveAfterTheCountdown()
    {
        EndFirstWave();
        Assert.Equal(0,Time.timeScale);
        Assert.Equal(new[]{"Damage: 6","Health: 6","War Flag: 6"},scene.shopContent.Cast<Transform>().Select(c=>Scene.Text(c,"Title")+Scene.Text(c,"cost")));
        // This changes enemy prices before the next wave, and the count of 5 asserted below is
        // expected under these prices.
        scene.waves.enemies[0].cost=3;
        scene.game.EndBrake();
        // 240 frames, with no enemy yet; 20 frames more and enemies must have appeared, so the
        // countdown ends between 4.8 and 5.2 s.
        scene.Wait(4.8f);
        Assert.False(scene.shop.gameObject.activeSelf);
        Assert.Empty(Enemies());
        scene.Wait(0.4f);
        Assert.NotEmpty(Enemies());
        Assert.Equal(5,scene.waves.EnemiesToSpawn.Count);
    }

    [Fact]
    public void BuyingSpendsTheCostAndRaisesItsStatOnlyWhenTheCoinsAreEnough()
    {
        EndFirstWave();
        scene.game.money=12;
        scene.Buy("War Flag");
        scene.Buy("Health");
        scene.Buy("Damage");
        scene.Frame();
        // 12 coins cover War Flag and Health at 6 each, leaving 0, so Damage fails; health goes
        // from 100 to 105.
        Assert.Equal((0,0f,105f,0.1f),(scene.game.money,scene.game.damage,scene.game.health,scene.game.shootingRate));
        Assert.True(scene.noCoins.activeSelf);
        scene.Wait(0.6f);
        // The warning shown after the failed buy must be gone after 30 frames.
        Assert.False(scene.noCoins.activeSelf);
        scene.game.money=6;
        scene.Buy("Damage");
        Assert.Equal(2f,scene.game.damage);
    }

    [Fact]
    public void PauseStopsTheWaveUntilResumedAndGameOverStopsIt()
    {
        scene.Frame();
        int left=scene.waves.EnemiesToSpawn.Count;
        scene.pause.TogglePause();
        scene.Wait(30);
        // While paused, timeScale is 0 and FixedUpdate is skipped, so the spawn queue must not
        // shrink.
        Assert.Equal(left,scene.waves.EnemiesToSpawn.Count);
        scene.pause.TogglePause();
        scene.Wait(30);
        Assert.Empty(scene.waves.EnemiesToSpawn);
        // Health reaching 0 sets gameOver, after which clearing the wave must not open a break.
        scene.game.modifyHealth(-100);
        scene.Kill();
        scene.Wait(1);
        Assert.False(scene.game.InBrake);
    }

    [Fact]
    public void BoughtUpgradesAreSavedAtTheNextWaveAndLoadedByANewGame()
    {
        EndFirstWave();
        scene.Buy("Health");
        scene.game.EndBrake();
        scene.Wait(5.2f);
        string file=Path.Combine(Application.persistentDataPath,"save.json");
        Assert.Equal("{\"skillquantity\":[0,1,0]}",File.ReadAllText(file));
        // A new Scene loads the file as its DataPersistenceManager wakes, and one frame must leave
        // the file unchanged.
        new Scene().Frame();
        Assert.Equal("{\"skillquantity\":[0,1,0]}",File.ReadAllText(file));
    }
}
