/*
 * Opens game scene 2 and checks how it starts: wave 1 is shown, the enemy, bullet-enemy and
 * warning-tile pools are built at 21, 4 and 21, the state is still Menu, and enemies are out after
 * 2.1 seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GameSceneTests
{
    [Fact]
    public void OpeningTheGameBuildsThePoolsShowsTheWaveAndStartsWaveOne()
    {
        Open(2);
        Assert.Equal("1", Text("txtWaveCount"));
        Assert.Equal(21, EnemyManager.Instance.Enemies.Count);
        Assert.Equal(4, EnemyManager.Instance.bulletBoys.Count);
        Assert.Equal(21, EnemyManager.Instance.warningTiles.Count);
        Assert.Equal(GameStates.Menu, GameStateManager.Instance.gameState);
        Wait(2.1f);
        Assert.NotEmpty(Enemies);
    }
}
