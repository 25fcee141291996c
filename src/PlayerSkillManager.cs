/*
 * Tracks which of ten purchasable player skills are owned, charges for them from the round's
 * money, and saves the owned set between sessions. Unity calls Awake first, which sets the
 * starting price to 10. It then calls OnEnable, which copies the saved flags from
 * PlayerSkillManagerDTO.Load, and then Start, which reapplies each saved skill through its
 * SkillChoice method with hasPaid set so nothing is charged again. Every SkillChoice call, whether
 * it buys or restores, raises the shared nextSkillCost by 10. The flags are written back through
 * DataController when the component is disabled, paused, quit or destroyed.
 */
using UnityEngine;
using System;

public class PlayerSkillManager : MonoBehaviour
{

    #region Skills

    /// <summary>
    /// Scene object switched on by SkillChoiceOne, both when the skill is bought and when it is
    /// restored from a save.
    /// </summary>
    public GameObject drone;

    /// <summary>
    /// Scene object switched on by SkillChoiceThree in both the buying and the restoring branch.
    /// </summary>
    public GameObject sheild;

    /// <summary>
    /// Particle effect started with Play by SkillChoiceTen in both branches.
    /// </summary>
    public ParticleSystem psTrail;

    #endregion


    /// <summary>
    /// Price of the next purchase, shared by all ten skills rather than set per skill. Awake sets
    /// it to 10 and every SkillChoice call adds 10, so it equals 10 plus 10 for each skill applied
    /// since Awake. It is not part of the save, so Start rebuilds it from the restored flags.
    /// </summary>
    public int nextSkillCost;

    #region skillbools

    /// <summary>
    /// Ownership flags, one per skill, mirrored field for field in PlayerSkillManagerDTO. OnEnable
    /// loads them, the matching SkillChoice method sets them to true, ResetState clears them and
    /// SaveState writes them out.
    /// </summary>
    public bool isSkillChoiceOne;
    public bool isSkillChoiceTwo;
    public bool isSkillChoiceThree;
    public bool isSkillChoiceFour;
    public bool isSkillChoiceFive;
    public bool isSkillChoiceSix;
    public bool isSkillChoiceSeven;
    public bool isSkillChoiceEight;
    public bool isSkillChoiceNine;
    public bool isSkillChoiceTen;

    #endregion


    public static PlayerSkillManager Instance { get; set; }
    void Awake()
    {
        // A later copy destroys its own GameObject rather than replacing Instance, so the first
        // instance stays registered.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        // Runs before OnEnable and Start, so the price is 10 before Start adds 10 for each
        // restored skill.
        nextSkillCost = 10;
    }
    void Start()
    {
        // Restores saved skills in order from one to ten with hasPaid true, which brings the
        // effect objects back and raises the price without touching money or the level-up panel.
        // Example: saved skills one, three and ten take nextSkillCost from 10 to 40, so the next
        // purchase costs 40. This relies on OnEnable running before Start, so the flags already
        // hold the saved values.
        if (this.isSkillChoiceOne)
        {
            SkillChoiceOne(true);
        }
        if (this.isSkillChoiceTwo)
        {
            SkillChoiceTwo(true);
        }
        if (this.isSkillChoiceThree)
        {
            SkillChoiceThree(true);
        }
        if (this.isSkillChoiceFour)
        {
            SkillChoiceFour(true);
        }
        if (this.isSkillChoiceFive)
        {
            SkillChoiceFive(true);
        }
        if (this.isSkillChoiceSix)
        {
            SkillChoiceSix(true);
        }
        if (this.isSkillChoiceSeven)
        {
            SkillChoiceSeven(true);
        }
        if (this.isSkillChoiceEight)
        {
            SkillChoiceEight(true);
        }
        if (this.isSkillChoiceNine)
        {
            SkillChoiceNine(true);
        }
        if (this.isSkillChoiceTen)
        {
            SkillChoiceTen(true);
        }
    }

    #region SaveAndReset

    void OnEnable()
    {
        // Runs on every enable, not only the first. Start runs only once, so flags reloaded by a
        // later enable are not reapplied to the skill objects.
        PlayerSkillManagerDTO load = PlayerSkillManagerDTO.Load();

        // OnEnable - Load
        this.isSkillChoiceOne     = load.isSkillChoiceOne;
        this.isSkillChoiceTwo     = load.isSkillChoiceTwo;
        this.isSkillChoiceThree   = load.isSkillChoiceThree;
        this.isSkillChoiceFour    = load.isSkillChoiceFour;
        this.isSkillChoiceFive    = load.isSkillChoiceFive;
        this.isSkillChoiceSix     = load.isSkillChoiceSix;
        this.isSkillChoiceSeven   = load.isSkillChoiceSeven;
        this.isSkillChoiceEight   = load.isSkillChoiceEight;
        this.isSkillChoiceNine    = load.isSkillChoiceNine;
        this.isSkillChoiceTen     = load.isSkillChoiceTen;
    }
    /// <summary>
    /// Saves on each way the component can stop: disable, pause, quit and destroy. Quitting can
    /// raise several of these in turn, which writes the same flags more than once.
    /// </summary>
    void OnDisable()
    {
        SaveState();
    }
    void OnApplicationPause()
    {
        SaveState();
    }
    void OnApplicationQuit()
    {
        SaveState();
    }
    void OnDestroy()
    {
        SaveState();
    }

    /// <summary>
    /// Copies the ten flags into a new DTO and serializes it with DataController.SaveToString. It
    /// then passes the string to DataController.SaveGameData under the fixed file name below.
    /// nextSkillCost is not stored, so only ownership survives.
    /// </summary>
    private void SaveState()
    {
        PlayerSkillManagerDTO dto = new PlayerSkillManagerDTO
        {
            isSkillChoiceOne = this.isSkillChoiceOne,
            isSkillChoiceTwo = this.isSkillChoiceTwo,
            isSkillChoiceThree = this.isSkillChoiceThree,
            isSkillChoiceFour = this.isSkillChoiceFour,
            isSkillChoiceFive = this.isSkillChoiceFive,
            isSkillChoiceSix = this.isSkillChoiceSix,
            isSkillChoiceSeven = this.isSkillChoiceSeven,
            isSkillChoiceEight = this.isSkillChoiceEight,
            isSkillChoiceNine = this.isSkillChoiceNine,
            isSkillChoiceTen = this.isSkillChoiceTen
        };

        string filename = "PlayerSkillManager.json";

        DataController.SaveGameData(DataController.SaveToString(dto), filename);
    }
    /// <summary>
    /// Clears the flags in memory only. It leaves nextSkillCost, the drone, shield and trail
    /// objects, and the saved file as they are, and the cleared flags reach the file the next time
    /// SaveState runs.
    /// </summary>
    public void ResetState()
    {
        this.isSkillChoiceOne = false;
        this.isSkillChoiceTwo = false;
        this.isSkillChoiceThree = false;
        this.isSkillChoiceFour = false;
        this.isSkillChoiceFive = false;
        this.isSkillChoiceSix = false;
        this.isSkillChoiceSeven = false;
        this.isSkillChoiceEight = false;
        this.isSkillChoiceNine = false;
        this.isSkillChoiceTen = false;
    }
    #endregion

    #region Skill Choices
    // Drone
    public void SkillChoiceOne(Boolean hasPaid = false)
    {
        // With hasPaid false this is a purchase from the level-up panel. With true it reapplies a
        // skill already owned, as Start does, and skips the money check, the charge, the sounds
        // and closing the panel.
        if (!hasPaid)
        {
            // Money equal to the price is enough. Example: with 25 money and a price of 20, 25 -
            // 20 = 5 >= 0, so the skill is bought, money drops to 5 and the price becomes 30. With
            // 15 money the else branch only plays the no-funds sound.
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                // Records the current wave from EnemyManager as the player's level at the moment
                // of purchase.
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                // CallGUIyesSound creates a new FMOD event instance, and start plays it.
                SoundManager.Instance.CallGUIyesSound().start();
                print("drone");
                isSkillChoiceOne = true;
                drone.SetActive(true);

                // The charge uses the price that the check above tested, taken before the increase
                // below. Raising the price first would charge 10 more than was checked and could
                // push the money below zero.
                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                // Refreshes the money label right after the charge so it shows the new
                // moneyThisRound.
                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                // Called after the flag and price are updated, so both are current when it runs,
                // and the panel is closed afterwards.
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                // Not enough money: only the failure sound plays, and the flag, money, price and
                // panel stay as they were.
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            // Restore branch: sets the flag and effect and still adds 10 to the price, which is
            // how Start rebuilds nextSkillCost from saved skills. The panel is left alone.
            isSkillChoiceOne = true;
            drone.SetActive(true);
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Magnet
    public void SkillChoiceTwo(Boolean hasPaid = false)
    {
        // Same buying and restoring steps as SkillChoiceOne, but with no scene object to switch on
        // here, so the flag is this skill's only effect in this class.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("Magent");
                isSkillChoiceTwo = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();
                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceTwo = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Player Sheild
    public void SkillChoiceThree(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceOne, switching on the shield object in both branches.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("sheild");
                isSkillChoiceThree = true;
                sheild.SetActive(true);

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceThree = true;
            sheild.SetActive(true);
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Piercing Bullet
    public void SkillChoiceFour(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceTwo: only the flag, money and price change here.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("peircingbullets");
                isSkillChoiceFour = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceFour = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Revive Once
    public void SkillChoiceFive(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceTwo, setting only its own flag.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("Revive on death");
                isSkillChoiceFive = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceFive = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Double Damage
    public void SkillChoiceSix(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceTwo, setting only its own flag.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("Double Damage");
                isSkillChoiceSix = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceSix = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Phase Amour
    public void SkillChoiceSeven(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceTwo, setting only its own flag.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("Phase Amour");
                isSkillChoiceSeven = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceSeven = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Lazer Beams
    public void SkillChoiceEight(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceTwo, setting only its own flag.
        if (!hasPaid)
        {

            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("Lazer");
                isSkillChoiceEight = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceEight = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    // Bombs
    public void SkillChoiceNine(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceTwo, setting only its own flag.
        if (!hasPaid)
        {
            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("Bombs");
                isSkillChoiceNine = true;

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceNine = true;
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();

        }
    }
    // Trail
    public void SkillChoiceTen(Boolean hasPaid = false)
    {
        // Same flow as SkillChoiceOne, but the effect is started with ParticleSystem.Play instead
        // of SetActive. Nothing in this class stops the trail again.
        if (!hasPaid)
        {

            if (PlayerStats.Instance.moneyThisRound - nextSkillCost >= 0)
            {
                PlayerStats.Instance.playerLevel = EnemyManager.Instance.waveCounter;
                SoundManager.Instance.CallGUIyesSound().start();
                print("skill10");
                isSkillChoiceTen = true;
                this.psTrail.Play();

                PlayerStats.Instance.moneyThisRound -= this.nextSkillCost;

                UIManager.Instance.txtMoneyEarned.text = "$ " + PlayerStats.Instance.moneyThisRound.ToString();

                this.nextSkillCost = this.nextSkillCost + 10;
                UIManager.Instance.ResetAvailableSkills();
                UIManager.Instance.TurnOffLevelUpPanel();
            }
            else
            {
                SoundManager.Instance.CallNoFunds().start();
            }
        }
        else
        {
            isSkillChoiceTen = true;
            this.psTrail.Play();
            this.nextSkillCost = this.nextSkillCost + 10;
            UIManager.Instance.ResetAvailableSkills();
        }
    }
    #endregion
}
