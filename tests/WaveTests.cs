/*
 * Plays whole waves and checks the spawner: endless mode, how a cleared wave frees the pools and
 * opens the checkpoint flow, how warning tiles lead to enemies, how the wave number changes what
 * spawns, and what follows a checkpoint, up to the boss. Progress comes from the saved checkpoint,
 * or EnemyManager's counters are set directly to reach an edge such as the last kill or a reached
 * limit. ShootUntil and WalkTo steer the sticks frame by frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class WaveTests
{
    [Fact]
    public void EndlessModeSpawnsEveryHalfSecondWithNoLimitAndStopsAtThePoolsEnd()
    {
        Open(2, save: Saved("PlayerStats.json", "{\"endlessMode\":true}"));
        Wait(20f);
        // In endless mode spawnCounter stays at 0, so no limit ends the run.
        Assert.Equal(0, EnemyManager.Instance.spawnCounter);
        Assert.True(Enemies.Length > 10);
        // Every enemy except the shooting kind moves at speed 4.
        Assert.All(Enemies.Where(e => e.name != "ShootingEnemy(Clone)"), e => Assert.Equal(4f, e.GetComponent<EnemyStats>().enemySpeed));
        // All 4 bullet enemies are out, and spawning past the end of that pool logs no
        // ArgumentOutOfRange.
        Assert.Equal(4, EnemyManager.Instance.bulletBoys.Count(b => b.activeSelf));
        Assert.False(Logged("ArgumentOutOfRange"));
    }
}

public class WaveFlowTests
{
    [Fact]
    public void ShootingWaveOnesTenEnemiesShowsTheWaveTimeFreesThePoolsAndOpensTheCheckpointPanel()
    {
        Open(2);
        // ShootUntil's default limit of 60 seconds ends the loop if the panel never opens.
        ShootUntil(() => Shown("CheckPointPanel"));
        // Ten kills at one point each clear wave one.
        Assert.Equal(10, PlayerStats.Instance.score);
        Assert.Equal("10", Text("txtScore"));
        Assert.Equal("2", Text("txtWaveCount"));
        Assert.EndsWith("s", Text("txtWaveTime"));
        // After wave one the checkpoint costs 5 credits.
        Assert.Equal("5 Credits", Text("txtBuyCheckPoint"));
        Assert.Equal("CheckPoint_Open", Find("UIManager").GetComponent<Animator>().state);
        Assert.Empty(Enemies);
        // Every pool slot is released, not just hidden.
        Assert.All(EnemyManager.Instance.Enemies, e => Assert.False(e.GetComponent<EnemyStats>().isActivated));
        Assert.True(Logged("GUI_CheckPointReached"));

        // A wave cleared while a spawn still waits out its warning hides that warning tile too.
        Open(2);
        // Puts the wave one kill short of its limit, so the next death clears it while the opening
        // warning tile is still up.
        EnemyManager.Instance.spawnKills = EnemyManager.Instance.spawnLimit - 1;
        PlaceEnemy(2, 2, 1).DealDamage(1);
        Assert.True(Shown("CheckPointPanel"));
        Assert.DoesNotContain(Engine.Objects, o => o.name == "WarningTile(Clone)" && o.activeSelf);
    }
}

public class SpawnTests
{
    [Fact]
    public void AWarningTileComesFirstThenAnEnemyNearThePlayerWithTheWavesHealthAndSpeedThatClosesOnThePlayerUpToTheLimit()
    {
        Open(2);
        // Right after opening, exactly one warning tile is up and there is no enemy yet.
        var tile = Engine.Objects.Single(o => o.name == "WarningTile(Clone)" && o.activeSelf);
        Assert.Empty(Enemies);
        Wait(1f);
        var enemy = Enemies.Single();
        // A second later the enemy appears exactly where its tile was, and the tile is hidden.
        Assert.Equal(tile.transform.position.ToString(), enemy.transform.position.ToString());
        Assert.False(tile.activeSelf);
        // Wave one gives health 2 and speed 0.8.
        Assert.Equal(2, enemy.GetComponent<EnemyStats>().enemyHealth);
        Assert.Equal(0.8f, enemy.GetComponent<EnemyStats>().enemySpeed);
        float distance = (enemy.transform.position - PlayerStats.Instance.transform.position).magnitude;
        Wait(0.5f);
        // In 0.5 seconds at speed 0.8 the enemy closes 0.4 units, or the whole distance if it
        // started nearer than that; checked to two decimals.
        Assert.Equal(System.Math.Min(distance, 0.4f), distance - (enemy.transform.position - PlayerStats.Instance.transform.position).magnitude, 2);
        Wait(30f);
        // After 30 more seconds the wave stops at its limit of 10.
        Assert.Equal(10, Enemies.Length);
        Assert.Equal(10, EnemyManager.Instance.spawnCounter);
        // Every enemy stays within x from -5 to 5 and y from -8 to 2.
        Assert.All(Enemies, e => Assert.True(Mathf.Clamp(e.transform.position.x, -5, 5) == e.transform.position.x && e.transform.position.y >= -8 && e.transform.position.y <= 2));
    }

    [Fact]
    public void WaveFourPlaysTheBossMusicAndAfterWaveSixMixedEnemiesSpawnTwiceASecond()
    {
        Open(2, save: Saved("PlayerStats.json", "{\"playerSavedCheckPoint\":4}", "PlayerPrefs.json", "{\"IsMusicActive\":1}"));
        // Walking onto the power-up at (3, 0) starts the saved wave.
        WalkTo(new Vector3(3, 0, 0));
        Wait(1.1f);
        // Wave four sets the boss music parameter.
        Assert.True(Logged("Sound: event:/Music/Music Boss = 1"));

        Open(2, save: Saved("PlayerStats.json", "{\"playerSavedCheckPoint\":7}"));
        WalkTo(new Vector3(3, 0, 0));
        Wait(11f);
        // Eleven seconds of wave seven spawn between 13 and 20 enemies of at least four kinds,
        // some of them with 22 health.
        Assert.InRange(EnemyManager.Instance.spawnCounter, 13, 20);
        Assert.True(Enemies.Select(e => e.name).Distinct().Count() >= 4);
        Assert.Contains(Enemies, e => e.GetComponent<EnemyStats>().enemyHealth == 22);

        // The limit is reached while spawns still wait out their warning: they show their enemies.
        EnemyManager.Instance.spawnLimit = EnemyManager.Instance.spawnCounter;
        // With the limit set to the current count, the spawns still behind a warning are the last
        // ones; after 3 seconds none is left waiting, and an enemy is shown exactly when it is
        // marked activated.
        Wait(3f);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "WarningTile(Clone)" && o.activeSelf);
        Assert.All(Engine.Objects.Where(o => o.CompareTag("Enemy")), e => Assert.Equal(e.GetComponent<EnemyStats>().isActivated, e.activeInHierarchy));
    }
}

public class NextWaveTests
{
    [Fact]
    public void SkippingTheCheckpointOffersThreePowerUpsAndTakingOneStartsWaveTwo()
    {
        Open(2);
        ShootUntil(() => Shown("CheckPointPanel"));
        // Skipping lays out three power-ups instead of saving the checkpoint.
        Do("click btnSkipCheckPoint");
        Assert.False(Shown("CheckPointPanel"));
        Assert.Equal(3, Engine.Objects.Count(o => o.GetComponent<PowerUpPickUp>() != null && o.activeInHierarchy));
        // No enemies come while the power-ups wait to be taken.
        Wait(3f);
        Assert.Empty(Enemies);
        // Taking the damage power-up raises the modifier to 2, and the emitter's bullet damage
        // follows it.
        WalkTo(new Vector3(3, 0, 0));
        Assert.Equal(2, PlayerStats.Instance.playerDamageModifier);
        Assert.Equal(2, Find("Player").GetComponent<PlayerBulletEmitter>().bulletDamage);
        Assert.True(Logged("Player_Upgrade"));
        Wait(0.1f);
        // The untaken power-ups are gone within 0.1 seconds.
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<PowerUpPickUp>() != null && o.activeInHierarchy);
        Wait(1f);
        // A second later wave two starts with a warning tile.
        Assert.Contains(Engine.Objects, o => o.name == "WarningTile(Clone)" && o.activeSelf);
    }

    [Fact]
    public void WithAdsRemovedAClearedWaveSavesTheCheckpointAndLevelsUpByItself()
    {
        Open(2);
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase();
        // Approved, so ads are removed before wave one is played.
        IAPManager.Instance.BuyRemoveAds();
        ShootUntil(() => EnemyManager.Instance.waveCounter == 2);
        // With ads removed the checkpoint panel is skipped: checkpoint 2 is saved, max health
        // returns to its initial value, and the level-up panel opens with three skill choices.
        Assert.False(Shown("CheckPointPanel"));
        Assert.Equal(2, PlayerStats.Instance.playerSavedCheckPoint);
        Assert.Equal(PlayerStats.Instance.playerMaxHealth, PlayerStats.Instance.initialPlayerMaxHealth);
        Assert.Equal("levelup_Open", Find("UIManager").GetComponent<Animator>().state);
        Assert.Equal(3, UIManager.Instance.skills.Count(s => s.activeSelf));
        Assert.NotNull(PowerUpManager.Instance.powerSlot1);
    }

    [Fact]
    public void FromWaveTenTheBossAloneComesAndItsDeathOpensTheWinnerPanel()
    {
        Open(2, save: Saved("PlayerStats.json", "{\"playerSavedCheckPoint\":10,\"playerHighScore\":90}"));
        WalkTo(new Vector3(3, 0, 0));
        Wait(1.1f);
        // From wave ten the boss comes alone.
        Assert.Equal("Boss(Clone)", Enemies.Single().name);
        ShootUntil(() => Shown("WinnerPanel"));
        // The total shown is 90, the saved high score.
        Assert.Equal("90", Text("txtTotalScore"));
        Wait(0.3f);
        // 0.3 seconds later the announcer is in its Surpise state.
        Assert.Equal("Surpise", Find("Announcer").GetComponent<Animator>().state);
        Assert.Empty(Enemies);
    }
}
