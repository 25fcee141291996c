/*
 * Exercises the game's outside services through scenes opened by Play: ads, in-app purchases, save
 * files, the Play Games cloud save and leaderboards, a network time service, sound, the announcer,
 * skins and object pools. Each test checks game state, which panels are shown and what the engine
 * log holds. Runs are chained through save folders. Passing the path returned by one Open to the
 * next acts as the same device, while moving a folder's PlayGames directory into a fresh one acts
 * as a new device on the same cloud account. The time test starts a local HTTP service and points
 * Engine.wwwHost at it, then undoes both in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class ServiceTests
{
    [Fact]
    public void ARewardedAdLeavesTheGamePendingUntilTheAdServiceReportsItPlayed()
    {
        // Shown in the frame the scene wakes, before the ad service is set up.
        Open(2, frames: 1);
        // One frame in, the ad service isn't set up yet, so the request has to wait instead of
        // playing.
        AdManager.Instance.ShowAd("rewardedVideo");
        // AdPending is set at once, before anything plays.
        Assert.Equal(GameStates.AdPending, GameStateManager.Instance.gameState);
        Wait(0.3f);
        // The ad is still not playing after 0.3 seconds but is playing by 0.6, so it waits for
        // set-up and then plays.
        Assert.False(Logged("Ads: playing"));
        Wait(0.3f);
        Assert.Equal(GameStates.AdPlayed, GameStateManager.Instance.gameState);
        Assert.True(Logged("Ads: playing video ad 'rewardedVideo'"));

        // An ad service that never gets ready: after ten seconds the ad ends as a failed one.
        typeof(Advertisement).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // With initialized forced back to false, this second request can never become ready.
        AdManager.Instance.ShowAd("rewardedVideo");
        Wait(10.5f);
        // After the ten-second limit the state still ends as AdPlayed, and the log holds only the
        // first ad's playing line, so the failed ad never played.
        Assert.Equal(GameStates.AdPlayed, GameStateManager.Instance.gameState);
        Assert.Single(Engine.log, l => l.StartsWith("Ads: playing"));
    }

    [Fact]
    public void TheStoreSetsUpWithPricesRefusesUnpaidPurchasesAndRestoresAReceipt()
    {
        Open(1);
        // Both products report their price once the store is set up in the title scene.
        Assert.Equal("$0.99", IAPManager.Instance.getRemoveAdsPrice);
        Assert.Equal("$0.99", IAPManager.Instance.getRemoveAdsHalfPricePrice);
        // Without ApproveNextPurchase the payment is declined, and the failure is logged with the
        // product id and the reason.
        IAPManager.Instance.BuyRemoveAds();
        Assert.True(Logged("OnPurchaseFailed: FAIL. Product: '" + IAPManager.PRODUCT_REMOVE_ADS + "', PurchaseFailureReason: PaymentDeclined"));
        Assert.False(IAPManager.Instance.removeAdsIsPurchased);
        // Approves only the next purchase, so the half-price buy succeeds.
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase();
        IAPManager.Instance.BuyRemoveAdsHalfPrice();
        Assert.True(IAPManager.Instance.removeAdsIsPurchased);
        IAPManager.Instance.removeAdsIsPurchased = false;
        // Restoring the full-price product finds no receipt, since its purchase was declined, so
        // the flag stays false; the half-price restore finds the approved receipt.
        IAPManager.Instance.RestoreRemoveAds();
        Assert.False(IAPManager.Instance.removeAdsIsPurchased);
        IAPManager.Instance.RestoreRemoveAdsHalfPrice();
        Assert.True(IAPManager.Instance.removeAdsIsPurchased);
        Do("click btnRestorePurchases");
        // The restore button is refused on the Linux player.
        Assert.True(Logged("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer"));
    }

    [Fact]
    public void ProgressIsSavedAtTheCheckpointsStatsAndLoadedInTheNextRun()
    {
        // Money 7, high score 12, checkpoint 3, speed 6, level 2 and one purchased checkpoint, as
        // an earlier run left them.
        string path = Open(2, save: Saved("PlayerStats.json", "{\"playerMoney\":7,\"playerHighScore\":12,\"playerSavedCheckPoint\":3,\"playerSpeed\":6,\"playerLevel\":2,\"playerPurchasedCheckPoints\":1}"));
        // The score starts at the saved high score.
        Assert.Equal(12, PlayerStats.Instance.score);
        Assert.Equal(6f, Find("Player").GetComponent<PlayerController>().speed);
        Assert.Equal(0.5f, Find("Player").GetComponent<PlayerBulletEmitter>().fireRate);
        // This save gives a checkpoint cost of 9.
        Assert.Equal(9, UIManager.Instance.checkpointCost);
        PlayerStats.Instance.playerSpeed = 9;
        PlayerStats.Instance.playerMoney = 8;
        // Quitting writes the save: money follows the changed 8, while speed is still the loaded 6
        // and not the 9 set above.
        Engine.Quit();
        var saved = PlayerStatsDTO.Load();
        Assert.Equal(6f, saved.playerSpeed);
        Assert.Equal(8, saved.playerMoney);
        Assert.Equal(3, saved.playerSavedCheckPoint);
        Assert.Equal(2, saved.playerLevel);
    }

    [Fact]
    public void ACloudSaveWrittenInOneRunIsOfferedAndRestoredOnANewDevicesTitle()
    {
        // The first device's save holds 42 money, which is later found through the cloud.
        string first = Open(2, save: Saved("PlayerStats.json", AtCheckPoint + ",\"playerMoney\":42}"));
        Wait(1.1f);
        // Sign-in completes within 1.1 seconds of opening.
        Assert.True(Logged("Play Games: signed in"));
        // The leaderboard keeps the higher 50 over the later 30, and the best time of 61.4 is
        // reported as 61.
        GPGManager.Instance.OnAddHighScoreToLeaderBorad(50);
        GPGManager.Instance.OnAddHighScoreToLeaderBorad(30);
        GPGManager.Instance.OnAddBestTimeToLeaderBorad(61.4f);
        GPGManager.Instance.btnLeaderboard();
        Assert.True(Logged("Leaderboards: YOUR_HIGH_SCORE_LEADERBOARD_ID 50, YOUR_BEST_TIME_LEADERBOARD_ID 61"));
        // Pausing is what writes the cloud save here.
        Engine.Pause();
        Assert.True(Logged("Play Games: saved game 'com.example.arena.json' written"));
        Engine.Quit();

        // The fresh folder gets only the PlayGames directory from the first run: a new device with
        // the same account and no local save.
        string device = Open(1, save: path => Directory.Move(Path.Combine(first, "PlayGames"), Path.Combine(path, "PlayGames")));
        Wait(1.1f);
        // The title scene finds the cloud save and offers it in panelSavedGame.
        Assert.True(Shown("panelSavedGame"));
        Do("click btnRestoreData");
        Assert.False(Shown("panelSavedGame"));
        // Restoring writes the cloud copy into the local PlayerStats save.
        Assert.Equal(42, PlayerStatsDTO.Load().playerMoney);
        Do("click btnLogOut");
        Assert.True(Logged("Play Games: signed out"));

        // Reopening in the same folder loads the restored save, with money 42 and the saved
        // checkpoint 2 shown as the wave.
        Open(2, device);
        Assert.Equal(42, PlayerStats.Instance.playerMoney);
        Assert.Equal("2", Text("txtWaveCount"));
    }

    [Fact]
    public void StartingAgainClosesTheRestoreOfferAndLeavesTheLocalSave()
    {
        Open(1);
        Wait(1.1f);
        Do("click btnStartAgain");
        Assert.False(Shown("panelSavedGame"));
        // Starting again closes the offer without writing a PlayerStats save, so LoadGameData
        // returns an empty string for it.
        Assert.Equal("", DataController.LoadGameData("PlayerStats.json"));
    }

    [Fact]
    public void TheTimeServiceResetsProgressADayAfterTheResetDateAndNotBefore()
    {
        // Binding to port 0 makes the system pick a free port, which is read and released so the
        // time service can take it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var service = TimeServer.Start(port);
        // Sends the game's web requests to the local service.
        Engine.wwwHost = "http://localhost:" + port;
        try
        {
            // A reset date 25 hours ago is past a day, so opening the game must reset progress.
            string old = "{\"resetDate\":\"" + DateTime.Now.AddHours(-25).ToString() + "\"}";
            Open(2, save: Saved("PlayerStats.json", "{\"playerMoney\":9}", "IdleManager.json", old));
            // A reset loads scene 0; WaitFor counts real seconds because the service answers in
            // real time.
            WaitFor(() => SceneManager.GetActiveScene().buildIndex == 0, 5);
            // The reset clears money to 0 and stamps the reset date at about now.
            Assert.Equal(0, PlayerStatsDTO.Load().playerMoney);
            Assert.True((DateTime.Now - DateTime.Parse(IdleManagerDTO.Load().resetDate)).TotalMinutes < 2);

            // A reset date 23 hours ago is under a day, so nothing resets.
            string recent = "{\"resetDate\":\"" + DateTime.Now.AddHours(-23).ToString() + "\"}";
            Open(2, save: Saved("PlayerStats.json", "{\"playerMoney\":9}", "IdleManager.json", recent));
            // The condition never holds, so this steps a full second of real time to give a reset
            // the chance to happen.
            WaitFor(() => false, 1);
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            // The game is still in scene 2 with the saved money of 9.
            Assert.Equal(9, PlayerStats.Instance.playerMoney);

            // A time service whose clock runs five hours ahead of this device's: the reset date is
            // stamped on the service's clock.
            service.Stop();
            // Also assigned to service, so the finally block stops this listener instead of the
            // first one.
            var ahead = service = new HttpListener();
            ahead.Prefixes.Add("http://localhost:" + port + "/");
            ahead.Start();
            // Answers one request with a time five hours ahead, in the sortable "s" format inside
            // a dateTime element.
            Task.Run(() =>
            {
                var context = ahead.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("<dateTime>" + DateTime.Now.AddHours(5).ToString("s") + "</dateTime>");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            Open(2);
            WaitFor(() => SceneManager.GetActiveScene().buildIndex == 0, 5);
            // The stamped date lies 4.9 to 5.1 hours after this device's clock, so it came from
            // the service's reply and not from DateTime.Now.
            Assert.InRange((DateTime.Parse(IdleManagerDTO.Load().resetDate) - DateTime.Now).TotalHours, 4.9, 5.1);
        }
        finally
        {
            // Undone in every case, so later runs send no requests to a stopped local port.
            Engine.wwwHost = null;
            service.Stop();
        }
    }

    /// <summary>
    /// Steps frames until done holds or the given seconds of wall-clock time have passed; game time
    /// alone would not wait for network replies.
    /// </summary>
    static void WaitFor(Func<bool> done, double seconds)
    {
        for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds;) Engine.Step();
    }

    [Fact]
    public void MusicAndEffectsFollowThePreferencesAndTheWave()
    {
        string path = Open(1);
        // With no preferences saved, the title scene applies the no-effects snapshot.
        Assert.True(Logged("Sound: snapshot:/noSFX"));
        Do("click btnMusicOn");
        Do("click btnSFXOn");
        // Turning music on starts the music event.
        Assert.True(Logged("Sound: event:/Music/Music"));

        // Reuses the same folder, so the preferences set by the clicks carry over.
        Open(2, path);
        Assert.True(Logged("Sound: event:/Music/Music Middle = 0"));
        Assert.True(Logged("Sound: event:/Music/Music Middle = 1"));
        // With effects on, no snapshot is logged at all, and nothing logged an exception.
        Assert.False(Logged("snapshot"));
        Assert.False(Logged("Exception"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsSFXActive"));
    }

    [Fact]
    public void TheAnnouncerSlidesInPosesAndSlidesOut()
    {
        Open(2);
        var announcer = Find("Announcer").GetComponent<Animator>();
        Assert.Equal("OUT", announcer.state);
        AnnounceAnimationManager.Instance.CallAnnounceIdle();
        // Calling the idle announcement slides the announcer in at once; 0.2 seconds later it
        // poses, and after about two seconds more it has slid out again.
        Assert.Equal("IN", announcer.state);
        Wait(0.2f);
        Assert.Equal("Idle", announcer.state);
        Wait(2f);
        Assert.Equal("OUT", announcer.state);
    }

    [Fact]
    public void TitleButtonsSwitchTheSkinMaterial()
    {
        Open(1);
        var image = Find("PlayerTitleImage").GetComponent<UnityEngine.UI.Image>();
        Do("click btnEvaSkin");
        // Each button sets the title image's material, checked by its name.
        Assert.Equal("EvaSkin", image.material.name);
        Do("click btnDefaultSkin");
        Assert.Equal("DefaultSkin", image.material.name);
    }

    [Fact]
    public void EffectAndPickupPoolsHandOutFreeObjectsUpToTheirLimits()
    {
        Open(2, save: Saved("PlayerStats.json", AtCheckPoint + "}"));
        // Twelve requests show only 10, so the money pool hands out no more than 10 objects and
        // ignores the rest.
        for (int i = 0; i < 12; i++) PowerUpManager.Instance.CallMoney(new Vector2(9, 9));
        Assert.Equal(10, Engine.Objects.Count(o => o.name == "Money(Clone)" && o.activeSelf));
        PowerUpManager.Instance.CallTimeStop(Vector2.zero);
        // The second time stop finds no free slot, so only one is shown.
        PowerUpManager.Instance.CallTimeStop(Vector2.zero);
        Assert.Equal(1, Engine.Objects.Count(o => o.name == "TimeStop(Clone)" && o.activeSelf));
        // The count argument shows that many orbs.
        PowerUpManager.Instance.CallGunOrb(Vector2.zero, 5);
        Assert.Equal(5, Engine.Objects.Count(o => o.name == "GunOrb(Clone)" && o.activeSelf));
        ParticleManager.Instance.CallSmoke(new Vector2(1, 2));
        ParticleManager.Instance.CallPsExp(Vector2.zero);
        ParticleManager.Instance.CallDamageExpolsion(Vector2.zero);
        ParticleManager.Instance.CallTrophy(Vector2.zero);
        // The smoke appears at the position it was given.
        Assert.Equal("(1.00, 2.00)", Engine.Objects.Single(o => o.name == "Smoke(Clone)" && o.activeSelf).transform.position.ToString());
        Assert.Contains(Engine.Objects, o => o.name == "Exp(Clone)" && o.activeSelf);
        Assert.Contains(Engine.Objects, o => o.name == "DamageExplosion(Clone)" && o.activeSelf);
        Assert.Contains(Engine.Objects, o => o.name == "Trophy(Clone)" && o.activeSelf);
        Wait(0.6f);
        // After 0.6 seconds the smoke is back in its pool.
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Smoke(Clone)" && o.activeSelf);
    }
}
