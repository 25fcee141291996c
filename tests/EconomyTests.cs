/*
 * Checks the economy of a run in scene 2: dropped money, combos and score, skill purchases, the
 * rating prompt and checkpoints. Each test opens the scene through the Play helpers with a saved
 * JSON file. It then kills, walks, clicks or waits, and asserts on the singleton managers, UI
 * texts, animator states and Engine.log. Open returns the save folder, so a later Open of that
 * path reads what the earlier run wrote.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class EconomyTests
{
    [Fact]
    public void AKilledEnemyDropsMoneyThatThePlayerCollectsByTouchingIt()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        PlaceEnemy(3, -3, 1).DealDamage(1);
        // Single also proves that the kill left exactly one active Money clone, and the next line
        // checks that it lies at the enemy's spot, (3, -3).
        var money = Engine.Objects.Single(o => o.name == "Money(Clone)" && o.activeSelf);
        Assert.Equal("(3.00, -3.00)", money.transform.position.ToString());
        WalkTo(money.transform.position);
        Assert.False(money.activeSelf);
        Assert.Equal(1, PlayerStats.Instance.moneyThisRound);
        Assert.Equal("$ 1", Text("txtMoneyEarned"));
        Assert.True(Logged("Player_CollectMoney"));
        Assert.Contains(Engine.Objects, o => o.name == "PickUpPS(Clone)" && o.activeSelf);
    }

    [Fact]
    public void KillsInQuickSuccessionShowAComboThatClearsAfterwardsAndRaiseTheScore()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"playerHighScore\":5}"));
        PlaceEnemy(4, 0, 1).DealDamage(1);
        PlaceEnemy(-4, 0, 1).DealDamage(1);
        Wait(0.1f);
        Assert.Equal("2", Text("txtCombo"));
        // The expected 7 is the saved 5 plus one for each of the two kills.
        Assert.Equal("7", Text("txtScore"));
        Assert.Equal("Combo_IN", Find("ComboPanel").GetComponent<Animator>().state);
        Wait(1.5f);
        Assert.Equal("0", Text("txtCombo"));
        Assert.Equal(2, EnemyManager.Instance.spawnKills);
    }

    [Fact]
    public void LevelUpOffersThreeUnownedSkillsAtThePriceAndBuyingOneRaisesIt()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"moneyThisRound\":25}"));
        UIManager.Instance.TurnOnLevelUpPanel();
        var offered = UIManager.Instance.skills.Where(s => s.activeSelf).ToList();
        Assert.Equal(3, offered.Count);
        Assert.Equal(new[] { "slot1", "slot2", "slot3" }, offered.Select(s => s.transform.parent.name).OrderBy(n => n));
        // With 25 money and no skill owned the price is 10; buying one leaves 15 and raises the
        // price to 20.
        Assert.Equal("$10", Text("txtSlot2Cost"));
        Do("click " + offered[0].name);
        Assert.Equal(15, PlayerStats.Instance.moneyThisRound);
        Assert.Equal(20, PlayerSkillManager.Instance.nextSkillCost);
        Assert.Equal(2, PlayerStats.Instance.playerLevel);
        Assert.DoesNotContain(offered[0], UIManager.Instance.availableSkills);
        Assert.All(UIManager.Instance.skills, s => Assert.False(s.activeSelf));
        Assert.Equal("WavePanel_Open", Find("UIManager").GetComponent<Animator>().state);

        // The next offer costs 20 against the 15 left, so the click is refused and the money stays
        // at 15.
        UIManager.Instance.TurnOnLevelUpPanel();
        Do("click " + UIManager.Instance.skills.First(s => s.activeSelf).name);
        Assert.True(Logged("GUI_NoFunds"));
        Assert.Equal(15, PlayerStats.Instance.moneyThisRound);
    }

    [Fact]
    public void AfterWaveSixClosingTheLevelUpSometimesAsksForARating()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        EnemyManager.Instance.waveCounter = 6;
        // The prompt rests on chance, so each wave is tried twenty times: at wave 6 it must never
        // show, and at wave 7 it must show at least once.
        for (int i = 0; i < 20; i++) UIManager.Instance.TurnOffLevelUpPanel();
        Assert.False(Shown("RateUsPanel"));
        EnemyManager.Instance.waveCounter = 7;
        for (int i = 0; i < 20; i++) UIManager.Instance.TurnOffLevelUpPanel();
        Assert.True(Shown("RateUsPanel"));
    }

    [Fact]
    public void OwnedSkillsAreKeptAndRestoredWithTheirVisualsAndPrice()
    {
        string path = Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"moneyThisRound\":25}"));
        UIManager.Instance.TurnOnLevelUpPanel();
        string bought = UIManager.Instance.skills.First(s => s.activeSelf).name;
        Do("click " + bought);
        Engine.Quit();

        Open(2, path);
        Assert.Equal(20, PlayerSkillManager.Instance.nextSkillCost);
        Assert.Equal(8, UIManager.Instance.availableSkills.Count);
        Assert.DoesNotContain(UIManager.Instance.availableSkills, s => s.name == bought);

        // Three owned skills cost 40, so with 10 for none and 20 for one the price rises by 10 per
        // owned skill; each restored skill also shows its visual again.
        Open(2, save: Saved("PlayerSkillManager.json", "{\"isSkillChoiceOne\":true,\"isSkillChoiceThree\":true,\"isSkillChoiceTen\":true}"));
        Assert.Equal(40, PlayerSkillManager.Instance.nextSkillCost);
        Assert.True(Shown("Drone"));
        Assert.True(Shown("Sheild"));
        Assert.True(Find("Trail").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void TheCheckpointButtonNeedsTheFundsAndAnAdBuysTheCheckpointWithTheRemoveAdsOffer()
    {
        Open(2, save: Saved("PlayerStats.json", "{\"moneyThisRound\":4,\"playerHighScore\":3}"));
        EnemyManager.Instance.waveCounter = 2;
        UIManager.Instance.TurnOnCheckPointPanel();
        // With 4 money the button stays disabled, because a first checkpoint costs 5, and clicking
        // it saves no checkpoint.
        Assert.False(Find("btnCheckpoint").GetComponent<UnityEngine.UI.Button>().interactable);
        Do("click btnCheckpoint");
        Assert.Equal(0, PlayerStats.Instance.playerSavedCheckPoint);
        PlayerStats.Instance.score = 8;
        // The ad saves wave 2 as the checkpoint without spending anything: money stays at 4, and
        // the high score rises from the saved 3 to the current 8.
        Do("click btnWatchAd");
        Assert.True(Logged("Ads: playing video ad 'rewardedVideo'"));
        Assert.Equal(GameStates.AdPlayed, GameStateManager.Instance.gameState);
        Assert.Equal(2, PlayerStats.Instance.playerSavedCheckPoint);
        Assert.Equal(8, PlayerStats.Instance.playerHighScore);
        Assert.Equal(4, PlayerStats.Instance.moneyThisRound);
        Assert.True(Shown("RemoveAdOffer"));
        Assert.False(Shown("CheckPointPanel"));
        Assert.True(Logged("GUI_CheckPointEarnt"));
        Assert.NotNull(PowerUpManager.Instance.powerSlot1);
    }
}
