/*
 * Checks the game-over flow. Die opens scene 2 from a checkpoint save with one health point and
 * places a shooting enemy beside the player, then waits 0.1 seconds, after which the double-money
 * offer is expected. The tests click through that offer, the promotion, restart, quit and reset,
 * and check money, panels, the banner lines in Engine.log and the active scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GameOverTests
{
    // A player with one health point at a checkpoint, and a shooter beside him.
    static string Die(string stats = "")
    {
        string path = Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"playerMaxHealth\":1" + stats + "}"));
        PlaceEnemy(0, -1, 5, "ShootingEnemy(Clone)");
        Wait(0.1f);
        return path;
    }

    [Fact]
    public void WatchingAnAdDoublesTheMoneyThenGameOverShowsTheBannerAndRestartResumes()
    {
        Die(",\"moneyThisRound\":6,\"playerMoney\":1");
        Do("click btnDoubleMoneyYes");
        // Doubling turns the round's 6 into 12 and adds those 12 to the saved 1, giving 13.
        Assert.Equal(12, PlayerStats.Instance.moneyThisRound);
        Assert.Equal(13, PlayerStats.Instance.playerMoney);
        Assert.Equal("$ 12", Text("txtMoneyEarned"));
        Assert.False(Shown("DoubleMoneyPanel"));
        Assert.True(Shown("GameOverPanel"));
        Assert.Equal("Banner ad: shown (YOUR_BANNER_AD_UNIT_ID)", Engine.log.Last(l => l.StartsWith("Banner")));
        Do("click btnPromoNo");
        Assert.False(Shown("PromoPanel"));
        Do("click btnRestart");
        Assert.Equal("Banner ad: hidden", Engine.log.Last(l => l.StartsWith("Banner")));
        Assert.True(Find("Player").activeSelf);
        // Restart resumes at the checkpoint wave, 2, and keeps the doubled 12.
        Assert.Equal("2", Text("txtWaveCount"));
        Assert.Equal(12, PlayerStats.Instance.moneyThisRound);
    }

    [Fact]
    public void DecliningTheAdAndTakingThePromoLeadToGameOverAndQuitGoesToTheTitle()
    {
        Die(",\"moneyThisRound\":6");
        Do("click btnDoubleMoneyNo");
        Assert.Equal(6, PlayerStats.Instance.moneyThisRound);
        Assert.True(Shown("GameOverPanel"));
        Wait(0.3f);
        Assert.Equal("laughter", Find("Announcer").GetComponent<Animator>().state);
        Do("click btnPromoYes");
        // Both remove-ads buttons reach the store, which declines unpaid purchases, so
        // removeAdsIsPurchased stays false.
        Assert.True(Logged("Store: '" + IAPManager.PRODUCT_REMOVE_ADS_HALF_PRICE + "' was not paid for"));
        Assert.False(IAPManager.Instance.removeAdsIsPurchased);
        Do("click btnRemoveAds");
        Assert.True(Logged("Store: '" + IAPManager.PRODUCT_REMOVE_ADS + "' was not paid for"));
        Do("click btnQuitToTitle");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.True(Shown("btnEvaSkin"));
        Assert.Equal("Banner ad: hidden", Engine.log.Last(l => l.StartsWith("Banner")));
    }

    [Fact]
    public void ResetSendsTheNextRunBackToANewGame()
    {
        string path = Die(",\"moneyThisRound\":6,\"playerMoney\":30,\"playerLevel\":4");
        File.WriteAllText(Path.Combine(path, "PlayerSkillManager.json"), "{\"isSkillChoiceTwo\":true}");
        Do("click btnDoubleMoneyNo");
        Do("click btnReset");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        // After a reset the next run starts over: wave 1, no money, 10 maximum health and the base
        // skill price of 10, although the skill file written before the reset named one skill.
        Open(2, path);
        Assert.Equal("1", Text("txtWaveCount"));
        Assert.Equal(0, PlayerStats.Instance.playerMoney);
        Assert.Equal(10, PlayerStats.Instance.playerMaxHealth);
        Assert.Equal(10, PlayerSkillManager.Instance.nextSkillCost);
        Assert.NotEmpty(IdleManagerDTO.Load().resetDate);
    }
}
