/*
 * Checks three faults seen in play: the gun point drifting away from the walking player, a reused
 * bullet keeping its old lifetime, and the price of a second checkpoint in one run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Faults each seen in a run of the game.</summary>
public class FaultTests
{
    [Fact]
    public void TheGunPointAndSoEveryShotStaysOnThePlayerWhereverHeWalks()
    {
        Open(2, frames: 1);
        // Placed half a unit to the player's right before the game begins.
        Find("GunPoint").transform.localPosition = new Vector3(0.5f, 0, 0);
        // After the walk to (3, 2), the gun point must still sit 0.5 to the player's right within
        // 0.1, and the new shot must be within 1 of it.
        WalkTo(new Vector3(3, 2, 0));
        Do("aim 1 0");
        Wait(0.1f);
        var gunPoint = Find("GunPoint").transform.position;
        Assert.True((gunPoint - PlayerStats.Instance.transform.position - new Vector3(0.5f, 0, 0)).magnitude < 0.1f);
        var shot = Engine.Objects.First(o => o.name == "Bullet(Clone)" && o.activeInHierarchy);
        Assert.True((shot.transform.position - gunPoint).magnitude < 1f);
    }

    [Fact]
    public void ABulletSwitchedOffPartWayLivesAFullHundredStepsWhenFiredAgain()
    {
        Open(2);
        var bullet = Engine.Objects.First(o => o.name == "Bullet(Clone)");
        bullet.SetActive(true);
        Wait(30 * Time.fixedDeltaTime);
        bullet.SetActive(false);
        bullet.SetActive(true);
        // The bullet runs 30 steps, is switched off and on, then runs 99 more and is still active;
        // it goes only at the 100th, so switching it on restarts its count.
        Wait(99 * Time.fixedDeltaTime);
        Assert.True(bullet.activeSelf);
        Wait(Time.fixedDeltaTime);
        Assert.False(bullet.activeSelf);
    }

    [Fact]
    public void TheSecondCheckpointBoughtInOneRunCostsNine()
    {
        Open(2, save: Saved("PlayerStats.json", "{\"moneyThisRound\":20}"));
        UIManager.Instance.TurnOnCheckPointPanel();
        Assert.Equal("5 Credits", Text("txtBuyCheckPoint"));
        Do("click btnCheckpoint");
        // From 20 money, the first checkpoint costs 5 and leaves 15; the second costs 9 and leaves
        // 6.
        Assert.Equal(15, PlayerStats.Instance.moneyThisRound);
        UIManager.Instance.TurnOnCheckPointPanel();
        Assert.Equal("9 Credits", Text("txtBuyCheckPoint"));
        Do("click btnCheckpoint");
        Assert.Equal(6, PlayerStats.Instance.moneyThisRound);
    }
}
