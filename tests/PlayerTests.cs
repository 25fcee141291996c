/*
 * Drives the player through typed commands and stepped frames, then checks movement, shooting and
 * damage by reading positions, animator flags, pooled objects and the engine log. Each test opens
 * game scene 2 from a checkpoint save, so no wave enemy is about and every enemy is placed by hand
 * in a free pool slot. Settings such as the damage modifier or owned skills come in through save
 * files written before the game opens. Health figures are read as differences from the values that
 * the save or PlaceEnemy gave.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class PlayerTests
{
    /// <summary>
    /// Read fresh on each use, since the player's transform moves between asserts.
    /// </summary>
    static Vector3 PlayerAt => PlayerStats.Instance.transform.position;

    [Fact]
    public void TheLeftStickAndWASDMoveThePlayerWithRunAndIdleAnimation()
    {
        // The checkpoint save keeps wave enemies away, so only the typed input moves the player.
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        var animator = Find("Player").GetComponent<Animator>();
        Do("move -1 0");
        Wait(1f);
        // One second of full left stick takes the player to x = -5; the third argument compares to
        // one decimal place.
        Assert.Equal(-5f, PlayerAt.x, 1);
        Assert.True(animator.GetBool("isRunning"));
        Do("move 0 0");
        Do("hold S");
        Wait(1f);
        Assert.Equal(-8f, PlayerAt.y, 1);
        Assert.True(animator.GetBool("isIdle"));
        Do("release S");
        Wait(0.5f);
        // Half a second after S is released the player is still at y = -8, so there is no drift
        // once the key is up.
        Assert.Equal(-8f, PlayerAt.y, 1);
    }

    [Fact]
    public void AimingFiresPooledBulletsAtTheFireRateFlipsTheSpriteAndShakesTheCamera()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        var camera = Find("Main Camera").transform;
        Do("aim -1 0");
        bool shaken = false;
        // The camera is sampled on each of the 55 fixed steps, because the shake may be over by
        // the time the loop ends.
        for (int step = 0; step < 55; step++)
        {
            Engine.Step();
            shaken |= camera.position.x != 0 || camera.position.y != 0;
        }
        Assert.True(shaken);
        // Three live bullets and three shoot sounds in those 55 steps pin the fire rate; a
        // different rate changes both counts.
        Assert.Equal(3, Engine.Objects.Count(o => o.name == "Bullet(Clone)" && o.activeSelf));
        Assert.Equal(3, Engine.log.Count(l => l == "Sound: event:/SFX/Player/Player_Shoot"));
        Assert.True(Find("Player").GetComponent<SpriteRenderer>().flipX);
        Assert.True(Find("MuzzleFlash").GetComponent<ParticleSystem>().isPlaying);
        Do("aim 0 0");
        Wait(0.1f);
        // 0.1 seconds after aiming stops, the camera is back at rest at (0, 0, -10); comparing the
        // printed strings lets float differences too small to print still pass.
        Assert.Equal(new Vector3(0, 0, -10).ToString(), camera.position.ToString());
        // Aiming left sends the live bullet more than one unit left of the player.
        Assert.True(Engine.Objects.First(o => o.name == "Bullet(Clone)" && o.activeSelf).transform.position.x < PlayerAt.x - 1);
    }
}

public class DamageTests
{
    /// <summary>
    /// Null once every bullet has gone back to its pool.
    /// </summary>
    static GameObject ActiveBullet => Engine.Objects.FirstOrDefault(o => o.name == "Bullet(Clone)" && o.activeSelf);

    [Fact]
    public void ABulletDealsBasePlusModifierWithAHitEffectAndStops()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        var enemy = PlaceEnemy(2, -3, 10);
        Do("aim 1 0");
        Wait(0.3f);
        // Health going from 10 to 8 is one hit of 2, and ActiveBullet is null because the bullet
        // stopped on the enemy.
        Assert.Equal(8, enemy.enemyHealth);
        Assert.Null(ActiveBullet);
        Assert.Contains(Engine.Objects, o => o.name == "BulletHitPS(Clone)" && o.activeSelf);
        Assert.True(Logged("Enemy_Hurt"));
    }

    [Fact]
    public void SkillSixDoublesTheModifierAndSkillFourPiercesToTheNextEnemy()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"playerDamageModifier\":2}", "PlayerSkillManager.json", "{\"isSkillChoiceFour\":true,\"isSkillChoiceSix\":true}"));
        var first = PlaceEnemy(2, -3, 10);
        var second = PlaceEnemy(3.5f, -3, 10);
        Do("aim 1 0");
        Wait(0.4f);
        // Both enemies lose 5, one hit each from the same bullet, which is still live afterwards
        // because skill four lets it go on.
        Assert.Equal(5, first.enemyHealth);
        Assert.Equal(5, second.enemyHealth);
        Assert.NotNull(ActiveBullet);
    }

    [Fact]
    public void AnEnemysDeathExplosionKillsEnemiesAndHurtsThePlayerStandingInIt()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        var neighbour = PlaceEnemy(1.5f, -2.5f, 50);
        // The health-1 enemy dies at once, and its explosion must reach both the neighbour half a
        // unit away and the player.
        PlaceEnemy(1, -3, 1).DealDamage(1);
        Wait(0.1f);
        Assert.Equal(9, PlayerStats.Instance.playerHealth);
        Assert.Equal("9", Text("txtPlayerHealth"));
        Assert.False(neighbour.isActivated);
        // A score of 2 counts both deaths: the direct kill and the one the explosion caused.
        Assert.Equal(2, PlayerStats.Instance.score);
        Wait(0.2f);
        // After a further 0.2 seconds the explosion object is back in its pool.
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Explosion(Clone)" && o.activeSelf);
    }

    [Fact]
    public void TheDronesParticlesDealTenAndEnemyParticlesOneUnlessSkillSevenIsOwned()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}", "PlayerSkillManager.json", "{\"isSkillChoiceOne\":true}"));
        var enemy = PlaceEnemy(2, -3, 25);
        Wait(2.1f);
        // Health going from 25 to 5 in 2.1 seconds is two drone hits of 10.
        Assert.Equal(5, enemy.enemyHealth);

        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        PlaceEnemy(0, -1, 5, "ShootingEnemy(Clone)");
        Wait(1.1f);
        // The shooting enemy's particles take the player from 10 to 8 in 1.1 seconds, which is two
        // hits of 1; each Open is a new run, so the three parts share nothing.
        Assert.Equal(8, PlayerStats.Instance.playerHealth);

        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}", "PlayerSkillManager.json", "{\"isSkillChoiceSeven\":true}"));
        PlaceEnemy(0, -1, 5, "ShootingEnemy(Clone)");
        Wait(1.1f);
        // With skill seven owned, the same setup leaves health at 10.
        Assert.Equal(10, PlayerStats.Instance.playerHealth);
    }

    [Fact]
    public void AtZeroHealthThePlayerDiesOnceAndTheGameOverFlowOpens()
    {
        // A max health of 1 makes the first particle hit fatal.
        string path = Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"playerMaxHealth\":1}"));
        PlaceEnemy(0, -1, 5, "ShootingEnemy(Clone)");
        Wait(3f);
        Assert.False(Find("Player").activeSelf);
        Assert.Equal("0", Text("txtPlayerHealth"));
        // Exactly one death sound is logged in three seconds of play.
        Assert.Equal(1, Engine.log.Count(l => l == "Sound: event:/SFX/Player/Player_Die"));
        Assert.True(Shown("DoubleMoneyPanel"));
        Assert.True(Shown("PromoPanel"));
        // The game-over panel stays hidden while the double-money and promo panels are offered.
        Assert.False(Shown("GameOverPanel"));
    }
}
