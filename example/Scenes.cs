/*
 * Builds each scene in code. Register maps build indices to builder methods, and indices 0 and 1
 * both use Title. Every builder first calls Persistent, then creates objects with the small
 * helpers Make, Add, Btn, Circle and Particles, and assigns the fields a component would get from
 * the inspector. Game puts every prefab under one inactive root, creates the player and the
 * managers, and then calls UI. UI wires the panels and buttons to UIManager and PlayerSkillManager
 * methods.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes in code, as the engine would load them: the game (build index 2) and the
/// title (0 and 1). Art is left out; values the inspector would hold are set plainly here.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene(0, Title);
        Engine.RegisterScene(1, Title);
        Engine.RegisterScene(2, Game);
    }

    /// <summary>
    /// SetParent with false keeps the local values. A null parent makes a root object, and active
    /// false hides the object and everything under it.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call creates a separate GameObject that holds just this one component.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Returns the same object so a call can be chained, as in Circle(Make(...), r).
    /// </summary>
    static GameObject Circle(GameObject go, float radius)
    {
        go.AddComponent<Collider2D>().radius = radius;
        return go;
    }

    /// <summary>
    /// Looping systems keep running. One-shot systems get disableOnStop, so their object turns off
    /// after the 0.5 second run. A collision radius of 0 is the default.
    /// </summary>
    static ParticleSystem Particles(GameObject go, bool loop, float collisionRadius = 0f)
    {
        var ps = go.AddComponent<ParticleSystem>();
        ps.playOnAwake = true;
        ps.loop = loop;
        ps.disableOnStop = !loop;
        ps.duration = 0.5f;
        ps.collisionRadius = collisionRadius;
        return ps;
    }

    // The managers kept across scene loads; each scene holds a copy and the singletons keep the first.
    static void Persistent()
    {
        Add<GameStateManager>("GameStateManager");
        Add<SoundManager>("SoundManager");
        Add<AdManager>("AdManager");
        Add<IAPManager>("IAPManager");
        Add<GoogleAdsManager>("GoogleAdsManager");
        var gpg = Add<GPGManager>("GPGManager");
        // The restore and start-again buttons sit under the hidden saved-game panel, so they show
        // only with it. The loading text starts hidden on its own.
        gpg.panelSavedGame = Make("panelSavedGame", gpg.transform, false);
        gpg.btnRestoreData = Btn("btnRestoreData", gpg.panelSavedGame.transform, gpg.btnRestoreDataClicked).gameObject;
        gpg.btnStartAgain = Btn("btnStartAgain", gpg.panelSavedGame.transform, gpg.btnStartAgainClicked).gameObject;
        gpg.txtLoading = Make("txtLoading", gpg.panelSavedGame.transform, false);
        gpg.txtLoading.AddComponent<Text>().text = "Loading...";
    }

    /// <summary>
    /// The skin buttons are bound to this scene's SkinManager. The title image starts with the
    /// default skin material.
    /// </summary>
    public static void Title()
    {
        Persistent();
        var skins = Add<SkinManager>("SkinManager");
        skins.defaultSkin = new Material("DefaultSkin");
        skins.titleEva = new Material("EvaSkin");
        skins.playerTitleScreen = Add<Image>("PlayerTitleImage");
        skins.playerTitleScreen.material = skins.defaultSkin;
        Btn("btnDefaultSkin", null, skins.CallDefaultSkin);
        Btn("btnEvaSkin", null, skins.CallEvaSkin);
        // These lambdas read Instance at click time, so they reach whichever manager the singleton
        // holds, not necessarily this scene's copy.
        Btn("btnLeaderboard", null, () => GPGManager.Instance.btnLeaderboard());
        Btn("btnLogOut", null, () => GPGManager.Instance.OnLogOut());
        Btn("btnRestorePurchases", null, () => IAPManager.Instance.RestorePurchases());
        Btn("btnMusicOn", null, () => SoundManager.Instance.EnableMusic());
        Btn("btnMusicOff", null, () => SoundManager.Instance.DisableMusic());
        Btn("btnSFXOn", null, () => SoundManager.Instance.EnableSFX());
        Btn("btnSFXOff", null, () => SoundManager.Instance.DisableSFX());
    }

    public static void Game()
    {
        Persistent();
        // Prefabs sit under an inactive root, so they never wake; their copies do.
        Transform prefabs = Make("Prefabs", null, false).transform;
        // Placed at z -10.
        Add<CamShake>("Main Camera").transform.position = new Vector3(0, 0, -10);

        // Below the power-ups' places, so a resumed checkpoint waits for the player to take one.
        var player = Circle(Make("Player"), 0.5f);
        player.transform.position = new Vector3(0, -3, 0);
        player.tag = "Player";
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        player.AddComponent<PlayerStats>();
        player.AddComponent<PlayerController>();
        var gun = player.AddComponent<PlayerBulletEmitter>();
        // A machine gun with 30 rounds. Every bullet copies the inactive Bullet prefab.
        gun.isMachineGun = true;
        gun.ammo = 30;
        gun.speed = 400f;
        gun.spread = 0.1f;
        gun.gunPoint = Add<GunPoint>("GunPoint", player.transform).transform;
        gun.psBulletShell = Particles(Make("BulletShell", player.transform), true);
        gun.psMuzzleFlash = Particles(Make("MuzzleFlash", player.transform), true);
        // The laser collider starts disabled and its effect object hidden.
        gun.lazer = Add<Collider2D>("Lazer", player.transform);
        gun.lazer.enabled = false;
        gun.lazerFX = Make("LazerFX", player.transform, false);
        var bullet = Circle(Make("Bullet", prefabs), 0.2f);
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<TrailRenderer>();
        bullet.AddComponent<Bullet>();
        gun.bulletpreFab = bullet;

        // Drone and shield are hidden children of the player. The drone carries a looping particle
        // system that reaches 3 units, and the trail runs from the start.
        var skills = Add<PlayerSkillManager>("PlayerSkillManager");
        skills.drone = Make("Drone", player.transform, false);
        Particles(skills.drone, true, 3f).gameObject.AddComponent<ParticleBullet>();
        skills.sheild = Make("Sheild", player.transform, false);
        skills.psTrail = Make("Trail", player.transform).AddComponent<ParticleSystem>();
        skills.psTrail.loop = true;

        var enemies = Add<EnemyManager>("EnemyManager");
        enemies.enemyPrefab = Enemy("Enemy", prefabs, 0.5f, null);
        enemies.fastEnemyPrefab = Enemy("FastEnemy", prefabs, 0.4f, null);
        enemies.enemyShootingPrefab = Enemy("ShootingEnemy", prefabs, 0.5f, typeof(EnemyParticleBullet));
        enemies.bulletBoyPrefab = Enemy("BulletBoy", prefabs, 0.5f, typeof(EnemyParticleBullet));
        enemies.fireBoyPrefab = Enemy("FireBoy", prefabs, 0.5f, typeof(ParticleSendMessage));
        enemies.bossPrefab = Enemy("Boss", prefabs, 1f, typeof(EnemyParticleBullet));
        // Only the boss gets a health value here, 50. The other enemies keep EnemyStats' own field
        // value.
        enemies.bossPrefab.GetComponent<EnemyStats>().enemyHealth = 50;
        enemies.warningTilePrefab = Make("WarningTile", prefabs);

        // Each power-up prefab has a 0.5 radius collider and a PowerUpPickUp of its own type.
        var powerUps = Add<PowerUpManager>("PowerUpManager");
        powerUps.TimeStopPrefab = Make("TimeStop", prefabs);
        powerUps.moneyPrefab = Circle(Make("Money", prefabs), 0.3f);
        powerUps.moneyPrefab.AddComponent<MoneyPickUp>();
        powerUps.gunOrbPrefab = Make("GunOrb", prefabs);
        powerUps.powerUpBulletPrefab = PowerUp("PowerUpBullet", prefabs, PowerUpPickUp.PowerUpType.Bullet);
        powerUps.powerUpSheildPrefab = PowerUp("PowerUpSheild", prefabs, PowerUpPickUp.PowerUpType.Sheild);
        powerUps.powerUpSpeedPrefab = PowerUp("PowerUpSpeed", prefabs, PowerUpPickUp.PowerUpType.Speed);

        var effects = Add<ParticleManager>("ParticleManager");
        // The explosion damages through its radius 1 collider. The listed particle prefabs are
        // one-shot.
        effects.explosionPrefab = Circle(Make("Explosion", prefabs), 1f);
        effects.explosionPrefab.AddComponent<ExplosionDamage>();
        effects.pickUpPSPrefab = Particles(Make("PickUpPS", prefabs), false).gameObject;
        effects.bulletHitPsPrefab = Particles(Make("BulletHitPS", prefabs), false).gameObject;
        effects.damageExplosionPrefab = Particles(Make("DamageExplosion", prefabs), false).gameObject;
        effects.trophyPrefab = Make("Trophy", prefabs);
        effects.psSmokePrefab = Particles(Make("Smoke", prefabs), false).gameObject;
        effects.psExpPrefab = Particles(Make("Exp", prefabs), false).gameObject;
        // Confetti is a live root object, not a prefab.
        effects.psConfetti = Make("Confetti").AddComponent<ParticleSystem>();

        Add<IdleManager>("IdleManager");
        var announcer = Make("Announcer");
        announcer.AddComponent<Animator>();
        announcer.AddComponent<AnnounceAnimationManager>();
        // Built last, after skills exists, so the skill buttons can bind to it.
        UI(skills);
    }

    /// <summary>
    /// Every enemy gets the "Enemy" tag and an EnemyStats. Only those given a gunScript also get a
    /// "Gun" child with that component, added by Type.
    /// </summary>
    static GameObject Enemy(string name, Transform prefabs, float radius, Type gunScript)
    {
        var enemy = Circle(Make(name, prefabs), radius);
        enemy.tag = "Enemy";
        enemy.AddComponent<EnemyStats>();
        if (gunScript != null)
        {
            // Shooters fire particles that reach what stands within 3 units, once a second.
            Particles(Make("Gun", enemy.transform), true, 3f).gameObject.AddComponent(gunScript);
        }
        return enemy;
    }

    static GameObject PowerUp(string name, Transform prefabs, PowerUpPickUp.PowerUpType type)
    {
        var powerUp = Circle(Make(name, prefabs), 0.5f);
        powerUp.AddComponent<PowerUpPickUp>().powerUpType = type;
        return powerUp;
    }

    static void UI(PlayerSkillManager skills)
    {
        // The root holds both the Animator that animUI uses and the UIManager. Most texts and
        // panels hang directly under it.
        var root = Make("UIManager");
        root.AddComponent<Animator>();
        var ui = root.AddComponent<UIManager>();
        Transform hud = root.transform;
        ui.animUI = root.GetComponent<Animator>();
        ui.rankAnim = Add<Animator>("RankPanel", hud);
        ui.comboAnim = Add<Animator>("ComboPanel", hud);
        ui.txtPlayerHealth = Add<Text>("txtPlayerHealth", hud);
        ui.txtScore = Add<Text>("txtScore", hud);
        ui.txtAmmo = Add<Text>("txtAmmo", hud);
        ui.txtWaveCount = Add<Text>("txtWaveCount", hud);
        ui.txtMoneyEarned = Add<Text>("txtMoneyEarned", hud);
        // Sits under the combo panel, so it shows and animates with it.
        ui.txtCombo = Add<Text>("txtCombo", ui.comboAnim.transform);
        ui.txtWaveTime = Add<Text>("txtWaveTime", hud);
        ui.txtOverallTime = Add<Text>("txtOverallTime", hud);

        // Every panel starts hidden. The three slots start shown.
        ui.levelUpPanel = Make("levelUpPanel", hud, false);
        ui.slot1 = Make("slot1", hud);
        ui.slot2 = Make("slot2", hud);
        ui.slot3 = Make("slot3", hud);
        ui.txtSlot1Cost = Add<Text>("txtSlot1Cost", ui.slot1.transform);
        ui.txtSlot2Cost = Add<Text>("txtSlot2Cost", ui.slot2.transform);
        ui.txtSlot3Cost = Add<Text>("txtSlot3Cost", ui.slot3.transform);
        // names and choices are parallel arrays of ten, so index i pairs them. For example, i = 2
        // gives btnSkillOptionThree, which calls SkillChoiceThree, and ui.skills keeps the same
        // order.
        string[] names = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten" };
        UnityAction[] choices =
        {
            () => skills.SkillChoiceOne(), () => skills.SkillChoiceTwo(), () => skills.SkillChoiceThree(),
            () => skills.SkillChoiceFour(), () => skills.SkillChoiceFive(), () => skills.SkillChoiceSix(),
            () => skills.SkillChoiceSeven(), () => skills.SkillChoiceEight(), () => skills.SkillChoiceNine(),
            () => skills.SkillChoiceTen()
        };
        for (int i = 0; i < names.Length; i++)
        {
            ui.skills.Add(Btn("btnSkillOption" + names[i], hud, choices[i]).gameObject);
        }

        ui.CheckPointPanel = Make("CheckPointPanel", hud, false);
        // The buy button holds its own price text as a child.
        ui.btnCheckpoint = Btn("btnCheckpoint", ui.CheckPointPanel.transform, ui.BuyCheckPoint);
        ui.txtBuyCheckPoint = Add<Text>("txtBuyCheckPoint", ui.btnCheckpoint.transform);
        Btn("btnWatchAd", ui.CheckPointPanel.transform, ui.WatchAd);
        Btn("btnSkipCheckPoint", ui.CheckPointPanel.transform, ui.TurnOffCheckPointPanel);

        ui.DoubleMoneyPanel = Make("DoubleMoneyPanel", hud, false);
        Btn("btnDoubleMoneyYes", ui.DoubleMoneyPanel.transform, ui.WatchAdToDoubleYourMoneyYes);
        Btn("btnDoubleMoneyNo", ui.DoubleMoneyPanel.transform, ui.WatchAdToDoubleYourMoneyNo);
        ui.PromoPanel = Make("PromoPanel", hud, false);
        Btn("btnPromoYes", ui.PromoPanel.transform, ui.btnPromoYes);
        Btn("btnPromoNo", ui.PromoPanel.transform, ui.btnPromoNo);
        ui.GameOverPanel = Make("GameOverPanel", hud, false);
        Btn("btnRestart", ui.GameOverPanel.transform, ui.RestartLevel);
        Btn("btnQuitToTitle", ui.GameOverPanel.transform, ui.OnClickQuitToTitle);
        Btn("btnReset", ui.GameOverPanel.transform, ui.OnClickReset);
        // Both this button and btnRemoveAdsOffer call OnClickRemoveAds.
        Btn("btnRemoveAds", ui.GameOverPanel.transform, ui.OnClickRemoveAds);
        ui.RemoveAdOffer = Make("RemoveAdOffer", hud, false);
        Btn("btnRemoveAdsOffer", ui.RemoveAdOffer.transform, ui.OnClickRemoveAds);
        ui.WinnerPanel = Make("WinnerPanel", hud, false);
        ui.txtTotalScore = Add<Text>("txtTotalScore", ui.WinnerPanel.transform);
        ui.txtGoldEarned = Add<Text>("txtGoldEarned", ui.WinnerPanel.transform);
        // Created with no buttons under it.
        ui.RateUsPanel = Make("RateUsPanel", hud, false);
    }
}
