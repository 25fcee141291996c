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
        Assert.Equal(0, EnemyManager.Instance.spawnCounter);
        Assert.True(Enemies.Length > 10);
        Assert.All(Enemies.Where(e => e.name != "ShootingEnemy(Clone)"), e => Assert.Equal(4f, e.GetComponent<EnemyStats>().enemySpeed));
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
        ShootUntil(() => Shown("CheckPointPanel"));
        Assert.Equal(10, PlayerStats.Instance.score);
        Assert.Equal("10", Text("txtScore"));
        Assert.Equal("2", Text("txtWaveCount"));
        Assert.EndsWith("s", Text("txtWaveTime"));
        Assert.Equal("5 Credits", Text("txtBuyCheckPoint"));
        Assert.Equal("CheckPoint_Open", Find("UIManager").GetComponent<Animator>().state);
        Assert.Empty(Enemies);
        Assert.All(EnemyManager.Instance.Enemies, e => Assert.False(e.GetComponent<EnemyStats>().isActivated));
        Assert.True(Logged("GUI_CheckPointReached"));
    }
}
