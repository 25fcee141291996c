/*
 * Spawns power-up pickups and reuses pooled time-stop, money and gun-orb objects. Start fills
 * three pools with inactive copies at PowerUpLoc. The Call methods then reuse inactive pooled
 * objects by moving them to a given location and activating them. SpawnPowerUps instead
 * instantiates three new pickups at fixed positions on each call. TimeStopLimit and
 * activeTimeStops together cap how many time stops CallTimeStop switches on.
 */
using UnityEngine;
using System.Collections.Generic;

// PowerUp Mgr should handle available slots for pwoerups and addition to powerUps in general
public class PowerUpManager : MonoBehaviour
{

    #region Power Ups
    public GameObject TimeStopPrefab;
    public GameObject moneyPrefab;
    public GameObject gunOrbPrefab;
    public GameObject powerUpBulletPrefab;
    public GameObject powerUpSheildPrefab;
    public GameObject powerUpSpeedPrefab;
    public GameObject powerSlot1;
    public GameObject powerSlot2;
    public GameObject powerSlot3;
    public Vector2 PowerUpLoc;
    public float powerUpSpawnTime;
    #endregion

    private List<GameObject> powerUps;
    private List<GameObject> timeStops;
    private List<GameObject> moneys;
    private List<GameObject> gunOrbs;

    /// <summary>
    /// Awake sets the limit to 1. This class only ever increases activeTimeStops, so once it
    /// reaches the limit, CallTimeStop does nothing unless other code lowers it.
    /// </summary>
    public int TimeStopLimit;
    public int activeTimeStops;
    /// <summary>
    /// Sets the money pool's size in Start and the number of entries searched by CallTimeStop and
    /// CallMoney.
    /// </summary>
    public int pooledMax = 10;

    public Vector3 range = new Vector3(5.0f, 5.0f, 0.0f);

    #region Singleton 
    public static PowerUpManager Instance { get; set; }
    void Awake()
    {
        TimeStopLimit = 1;
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    #endregion

    void Start()
    {
        timeStops = new List<GameObject>();
        moneys = new List<GameObject>();
        gunOrbs = new List<GameObject>();

        // The loops use <=, so the pools hold 4 time stops, pooledMax + 1 money objects (11 with
        // the default) and 51 gun orbs.
        for (int i = 0; i <= 3; i++)
        {
            GameObject timeStop = Instantiate(TimeStopPrefab, PowerUpLoc, Quaternion.identity);
            timeStop.SetActive(false);
            timeStops.Add(timeStop);
        }
        for (int i = 0; i <= pooledMax; i++)
        {
            GameObject money = Instantiate(moneyPrefab, PowerUpLoc, Quaternion.identity);
            money.SetActive(false);
            moneys.Add(money);
        }
        for (int i = 0; i <= 50; i++)
        {
            GameObject gunOrb = Instantiate(gunOrbPrefab, PowerUpLoc, Quaternion.identity);
            gunOrb.SetActive(false);
            gunOrbs.Add(gunOrb);
        }

    }
    #region Utiliies
    public void SpawnPowerUps()
    {
        // Each call instantiates new pickups and overwrites the three slot fields. The positions
        // set below replace PowerUpLoc.
        powerSlot1 = Instantiate(powerUpBulletPrefab, PowerUpLoc, Quaternion.identity);
        powerSlot1.transform.position = new Vector3(3f, 0, 0);
        powerSlot1.SetActive(true);

        powerSlot2 = Instantiate(powerUpSheildPrefab, PowerUpLoc, Quaternion.identity);
        powerSlot2.transform.position = new Vector3(-3f, 0, 0);
        powerSlot2.SetActive(true);

        powerSlot3 = Instantiate(powerUpSpeedPrefab, PowerUpLoc, Quaternion.identity);
        powerSlot3.transform.position = new Vector3(0, 0, 0);
        powerSlot3.SetActive(true);

    }
    public void CallTimeStop(Vector2 location)
    {
        // Takes the first inactive time stop in pool order, counts it, then breaks, so at most one
        // activates per call.
        if (activeTimeStops < TimeStopLimit)
        {
            for (int i = 0; i < pooledMax; i++)
            {
                if (!timeStops[i].activeInHierarchy)
                {
                    timeStops[i].transform.position = location;
                    timeStops[i].SetActive(true);
                    activeTimeStops++;
                    break;
                }
            }
        }
    }

    public void CallMoney(Vector2 location)
    {

        // Activates at most one money object per call, the first inactive one in pool order. If
        // every entry checked is active, the call changes nothing.
        for (int i = 0; i < pooledMax; i++)
        {
            if (!moneys[i].activeInHierarchy)
            {
                moneys[i].transform.position = location;
                moneys[i].SetActive(true);
                break;
            }
        }

    }
    public void CallGunOrb(Vector2 location, int Amount)
    {
        // There is no break, so every inactive orb among the first Amount entries is activated at
        // the same spot, and active ones are skipped rather than replaced. Example: Amount 3 with
        // orb 1 already active activates orbs 0 and 2, so two new orbs appear, not three.
        for (int i = 0; i < Amount; i++)
        {
            if (!gunOrbs[i].activeInHierarchy)
            {
                gunOrbs[i].transform.position = location;
                gunOrbs[i].SetActive(true);
            }
        }
    }
    #endregion
}
