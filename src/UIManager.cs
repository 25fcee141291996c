using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

/// <summary>
/// Singleton that drives the wave HUD, combo counter, checkpoint, level-up, ad and game-over
/// panels, and scene changes.
/// </summary>
public class UIManager : MonoBehaviour
{

    [Header("Text")]
    public Text txtPlayerHealth;
    public Text txtScore;
    public Text txtAmmo;
    public Text txtWaveCount;
    public Text txtMoneyEarned;
    public Text txtCombo;
    public Text txtWaveTime;
    public Text txtBuyCheckPoint;
    public Text txtTotalScore;
    public Text txtOverallTime;
    public Text txtGoldEarned;
    public GameObject slot1;
    public GameObject slot2;
    public GameObject slot3;

    public Text txtSlot1Cost;
    public Text txtSlot2Cost;
    public Text txtSlot3Cost;

    public List<GameObject> skills;
    public List<GameObject> availableSkills;

    public GameObject levelUpPanel;
    public GameObject GameOverPanel;
    public GameObject WinnerPanel;
    public GameObject CheckPointPanel;
    public GameObject PromoPanel;
    public GameObject DoubleMoneyPanel;
    public GameObject RemoveAdOffer;
    public GameObject RateUsPanel;
       

    public int killCombo;
    public float comboTimer;
    public Animator animUI; //animate all the gameobjects
    public Animator rankAnim;
    public Animator comboAnim;
    public Button btnCheckpoint;
    public int checkpointCost;

    public static UIManager Instance { get; set; }//instance

    void Awake() //set up a static reference to the UIManager
    {
        // The first instance stays. Any later copy destroys its whole GameObject, not just this
        // component.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyObject(this.gameObject);
        }
    }

    void Start()//turn off all the skills and start the combo counter
    {
        txtCombo.text = killCombo.ToString();  // update the kill combos
        foreach (GameObject s in skills)
        {
            s.SetActive(false);
        }
        animUI.Play("WavePanel_Open");
        ResetAvailableSkills();
        // The starting combo stays on screen for 1.5 seconds before the counter first drops back
        // to 0.
        comboTimer = 1.5f;
        StartCoroutine(KillCombos());
    }

    void OnEnable() //calculate checkpoint cost for player for current wave
    {
        // Cost grows with checkpoints already bought as n*n*4+5, so 0 gives 5, 1 gives 9, 2 gives
        // 21 and 3 gives 41. It is worked out again each time the checkpoint panel opens, and
        // PlayerStats.Instance must already exist when this component is enabled.
        checkpointCost = (int)(Mathf.Pow(PlayerStats.Instance.playerPurchasedCheckPoints, 2) * 4) + 5;
    }

    /// <summary>
    /// Runs for the life of this object. Setting comboTimer above zero keeps the combo on screen.
    /// Once the timer runs out, the combo is cleared every frame until the timer is raised again.
    /// </summary>
    IEnumerator KillCombos() //for killcomboes if a player manages to kill shortly after each other
    {
        while (true)
        {
            while (comboTimer > 0f)
            {
                txtCombo.text = killCombo.ToString();
                comboTimer -= Time.deltaTime;
                comboAnim.Play("Combo_IN");
                yield return null;
            }
            comboAnim.Play("Combo_OUT");
            killCombo = 0;
            txtCombo.text = killCombo.ToString();
            yield return null;
        }
    }

    /// <summary>
    /// Skills are matched by GameObject name, so renaming a button in the scene drops it from the
    /// pool. A name not listed here never becomes available.
    /// </summary>
    public void ResetAvailableSkills() //each time a player levels up we need to reset the skills and make in availble if unowned.
    {
        // Cleared first so skills taken at an earlier level-up do not stay on offer.
        availableSkills.Clear();
        
        foreach (GameObject gO in skills)
        {
            if (gO.name == "btnSkillOptionOne" && PlayerSkillManager.Instance.isSkillChoiceOne == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionTwo" && PlayerSkillManager.Instance.isSkillChoiceTwo == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionThree" && PlayerSkillManager.Instance.isSkillChoiceThree == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionFour" && PlayerSkillManager.Instance.isSkillChoiceFour == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionFive" && PlayerSkillManager.Instance.isSkillChoiceFive == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionSix" && PlayerSkillManager.Instance.isSkillChoiceSix == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionSeven" && PlayerSkillManager.Instance.isSkillChoiceSeven == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionNine" && PlayerSkillManager.Instance.isSkillChoiceNine == false)
            {
                availableSkills.Add(gO);
            }

            if (gO.name == "btnSkillOptionTen" && PlayerSkillManager.Instance.isSkillChoiceTen == false)
            {
                availableSkills.Add(gO);
            }

        }
    }    

    public void TurnOnPromoPanel() // enables a promo pnanel to offer a player a 50% discount on remove ads
    {
        PromoPanel.SetActive(true);
    }

    public void btnPromoYes()
    {
        PromoPanel.SetActive(false);
        // The game-over panel opens straight away, whatever the purchase result.
        IAPManager.Instance.BuyRemoveAdsHalfPrice();
        GameOverPanel.SetActive(true);
    }

    public void btnPromoNo()
    {
        PromoPanel.SetActive(false);
        GameOverPanel.SetActive(true);
    }

    public void TurnOnGameOverPanel() // enable game over panel
    {
        GameOverPanel.SetActive(true);
        // Shows the banner on game over. RestartLevel and OnClickQuitToTitle hide it again.
        GoogleAdsManager.Instance.hideBannerAd = false;      
        AnnounceAnimationManager.Instance.CallAnnounceLaugther();
    }

    public void TurnOnWinnerPanel() // on the final wave
    {
        WinnerPanel.SetActive(true);
        txtTotalScore.text = PlayerStats.Instance.playerHighScore.ToString();
        txtGoldEarned.text = PlayerStats.Instance.moneyThisRound.ToString();
        AnnounceAnimationManager.Instance.CallAnnounceSurpise();
    }

    public void TurnOnCheckPointPanel() // and enable the checkpoit panel after each wave.
    {
        checkpointCost = (int)(Mathf.Pow(PlayerStats.Instance.playerPurchasedCheckPoints, 2) * 4) + 5;
        // For example "21 Credits".
        txtBuyCheckPoint.text = checkpointCost.ToString() + " Credits";
        CheckPointPanel.SetActive(true);
        animUI.Play("CheckPoint_Open");
        AnnounceAnimationManager.Instance.CallAnnounceTalking();
        SoundManager.Instance.CallCheckPointReached().start();
        CheckPointButtonEnoughFunds(); // check if a player have enough to purchase
        
    }

    public void CheckPointButtonEnoughFunds()
    {
        // Paying the exact balance is allowed: with 9 money and a cost of 9 the button is enabled.
        if (PlayerStats.Instance.moneyThisRound - checkpointCost >= 0)
        {
            btnCheckpoint.interactable = true;
        }
        else
        {
            btnCheckpoint.interactable = false;
        }
    }

    public void TurnOffCheckPointPanel()
    {
        CheckPointPanel.SetActive(false);        
        // waveCounter below is read after NextWave() has run.
        EnemyManager.Instance.NextWave();
        SoundManager.Instance.CallGUIyesSound().start();
        rankAnim.Play("RankPanel_IN"); //after a checkpoint we play the rank panel animation.
        // && binds before ||, so playerLevel is compared only on wave 2. Waves 4, 6 and 8 always
        // open the level-up panel.
        if(PlayerStats.Instance.playerLevel < EnemyManager.Instance.waveCounter && EnemyManager.Instance.waveCounter == 2 || EnemyManager.Instance.waveCounter == 4 || EnemyManager.Instance.waveCounter == 6 || EnemyManager.Instance.waveCounter == 8) // on some waves the player will level up 
        {
            CamShake.Instance.shakeDuration = 0f;// stop the camera shaking
            TurnOnLevelUpPanel();
        }
        else
        {
            animUI.Play("WavePanel_Open");
        }
        
    }

    /// <summary>
    /// Spends credits and snapshots the current stats and score as the restore point for the wave
    /// just cleared. checkpointCost is not recomputed here.
    /// </summary>
    public void BuyCheckPoint() // player buys a checkpoint
    {
        if (PlayerStats.Instance.moneyThisRound - checkpointCost >= 0)
        {            
            SoundManager.Instance.CallGUIyesSound().start();
            PlayerStats.Instance.moneyThisRound = PlayerStats.Instance.moneyThisRound - checkpointCost;
            SoundManager.Instance.CallCheckPointEarnt().start();
            txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound;
            PlayerStats.Instance.playerSavedCheckPoint = EnemyManager.Instance.waveCounter;
            PlayerStats.Instance.playerHighScore = PlayerStats.Instance.score;
            PlayerStats.Instance.initialPlayerMaxHealth = PlayerStats.Instance.playerMaxHealth;
            PlayerStats.Instance.initialPlayerDamageModifier = PlayerStats.Instance.playerDamageModifier;
            PlayerStats.Instance.initialPlayerSpeed = PlayerStats.Instance.playerSpeed;
            PlayerStats.Instance.initialPlayerFireRate = PlayerStats.Instance.playerFireRate;
            PlayerStats.Instance.playerPurchasedCheckPoints++;
            // Must come after the snapshot, because it advances the wave.
            TurnOffCheckPointPanel();
        }
        
    }
    public void WatchAd() // player want to watch an ad instead to gain a checkpoint
    {
        // The coroutine's first check runs inside StartCoroutine, so ShowAd must already have set
        // the state to AdPending, or the wait ends at once.
        AdManager.Instance.ShowAd("rewardedVideo");
         StartCoroutine(WaitForAdToSaveCheckPoint());
    }

    private IEnumerator WaitForAdToSaveCheckPoint() // wait until the ad has been played
    {
         while (GameStateManager.Instance.gameState == GameStates.AdPending)
         {
             yield return null;
         }
        
         // Any end state other than AdPlayed saves nothing, yet the panel still closes and the
         // wave still advances.
         if (GameStateManager.Instance.gameState == GameStates.AdPlayed) // if finished then we can save our player stat for checkpoint
         {
            SoundManager.Instance.CallGUIyesSound().start();
            PlayerStats.Instance.playerSavedCheckPoint = EnemyManager.Instance.waveCounter;
            PlayerStats.Instance.playerHighScore = PlayerStats.Instance.score;
            PlayerStats.Instance.initialPlayerMaxHealth = PlayerStats.Instance.playerMaxHealth;
            PlayerStats.Instance.initialPlayerDamageModifier = PlayerStats.Instance.playerDamageModifier;
            PlayerStats.Instance.initialPlayerSpeed = PlayerStats.Instance.playerSpeed;
            PlayerStats.Instance.initialPlayerFireRate = PlayerStats.Instance.playerFireRate;
         }
        // The remove-ads offer follows every rewarded ad while ads are not removed.
        if (!IAPManager.Instance.removeAdsIsPurchased)
        {
            RemoveAdOffer.SetActive(true);
        }
        TurnOffCheckPointPanel();
        SoundManager.Instance.CallCheckPointEarnt().start();
        yield return null;
    }

    public void TurnOnDoubleYourMoneyPanel() // wwhen player has een killed offer to double their money by watching an add
    {
        DoubleMoneyPanel.SetActive(true);
    }

    public void WatchAdToDoubleYourMoneyYes()
    {
        AdManager.Instance.ShowAd("rewardedVideo");
        StartCoroutine(WaitForAdToDoubleYourMoney());
    }

    private IEnumerator WaitForAdToDoubleYourMoney()
    {
        while (GameStateManager.Instance.gameState == GameStates.AdPending)
        {
            yield return null;
        }
        if (GameStateManager.Instance.gameState == GameStates.AdPlayed)
        {
            // The doubled round total is added to playerMoney: 30 becomes 60 and playerMoney grows
            // by 60.
            PlayerStats.Instance.moneyThisRound = PlayerStats.Instance.moneyThisRound * 2;
            PlayerStats.Instance.playerMoney += PlayerStats.Instance.moneyThisRound;
        }
        txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound;
        DoubleMoneyPanel.SetActive(false);
        // Game over follows whether or not the ad finished.
        Instance.TurnOnGameOverPanel();
        yield return null;
    }
    public void WatchAdToDoubleYourMoneyNo() // if they dont want to watch
    {
        DoubleMoneyPanel.SetActive(false);
        Instance.TurnOnGameOverPanel();
    }

    public void TurnOnLevelUpPanel() // turn on level up panel when a player levels
    {
        animUI.Play("levelup_Open");
        var i = 1;

        // All three slots show the same price.
        txtSlot1Cost.text = "$" + PlayerSkillManager.Instance.nextSkillCost; // set up the cost to buy apowerup
        txtSlot2Cost.text = "$" + PlayerSkillManager.Instance.nextSkillCost;
        txtSlot3Cost.text = "$" + PlayerSkillManager.Instance.nextSkillCost;
        // Sorts by random keys and keeps the first 3. With fewer than 3 available the remaining
        // slots stay empty, and with none the panel opens bare.
        var randomSkill = availableSkills.OrderBy(x => Random.Range(0, availableSkills.Count)).Take(3).ToList();//every level up we randomly grad 3 available tablets. Gather a list of 3 items that are unlocked and random. Then begin adding each one to the abnimation form.
        
        foreach (GameObject s in randomSkill)
        {
            s.SetActive(true);
            if (i == 1)
            {
                // worldPositionStays is false so the button takes the slot's layout instead of
                // keeping its old screen position.
                s.transform.SetParent(slot1.transform, false);
            }
            if (i == 2)
            {
                s.transform.SetParent(slot2.transform, false);
            }
            if (i == 3)
            {
                s.transform.SetParent(slot3.transform, false);
            }
            i++;
        }
    }

    /// <summary>
    /// Buttons are hidden but stay parented under their slots until the next level-up moves them.
    /// </summary>
    public void TurnOffLevelUpPanel() // when the player has chosen a skill
    {        
        foreach (GameObject s in skills) // turn off all the panels
        {
            s.SetActive(false);
        }

        // Random.Range(0, 100) returns 0 to 99, so after wave 6 the rate panel has a 25 in 100
        // chance.
        if (EnemyManager.Instance.waveCounter > 6 && Random.Range(0, 100) < 25)
        {
            RateUsPanel.SetActive(true);
        }
      
        animUI.Play("levelup_Close");
        animUI.Play("WavePanel_Open");

    }


    public void RestartLevel() // load the game scene
    {
        GoogleAdsManager.Instance.hideBannerAd = true;
        SoundManager.Instance.CallGUIyesSound().start();
        // Build index 2 is the game scene and 1 is the title scene.
        SceneManager.LoadScene(2);
    }

    public void OnClickQuitToTitle() // load the start scene
    {
        GoogleAdsManager.Instance.hideBannerAd = true;
        SoundManager.Instance.CallGUIyesSound().start();
        SceneManager.LoadScene(1);
    }

    public void OnClickReset() // after a player dies they are able to choose reset to reset their payer stats and play through again
    {
        // All three stat holders are reset before the title scene loads, so the next run starts
        // from scratch.
        IdleManager.Instance.ResetState();
        PlayerStats.Instance.ResetState();
        PlayerSkillManager.Instance.ResetState();
        SoundManager.Instance.CallGUIyesSound().start();
        SceneManager.LoadScene(1);
    }

    public void OnClickRemoveAds() // the player buys remove ads from the offer
    {
        IAPManager.Instance.BuyRemoveAds();
        SoundManager.Instance.CallGUIyesSound().start();
        if(IAPManager.Instance.removeAdsIsPurchased)
        {
            
        }
        // Hidden right after the purchase request, whatever its outcome.
        RemoveAdOffer.SetActive(false); // turn off the offer if they hit remove ads button
    }

      
}
