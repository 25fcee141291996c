/*
 * Spawns enemies for a gameplay level from object pools built in advance. Start sets the wave and
 * the spawn limit from the saved checkpoint, fills the pools with inactive enemies, warning tiles
 * and one boss, then starts either the wave loop or the endless loop. In wave mode, WaveSpawner
 * keeps starting SpawnEnemyWave, which claims a free pooled enemy, marks its spot with a warning
 * tile, waits, then shows it. Once kills reach spawnLimit, CheckNextWave clears the pools,
 * advances waveCounter and leads to StartWave, which waits for a power-up pickup before the next
 * wave or, at waveLimit, the boss. The endless loop spawns through SpawnEnemy with no limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager Instance { get; set; }

    public GameObject bossPrefab;
    public GameObject enemyPrefab;
    public GameObject enemyShootingPrefab;
    public GameObject fastEnemyPrefab;
    public GameObject bulletBoyPrefab;
    public GameObject fireBoyPrefab;
    public GameObject warningTilePrefab;

    /// <summary>
    /// The current wave, starting at 1; it picks which enemy types spawn and sets their speed and
    /// health.
    /// </summary>
    public int waveCounter;
    public int waveLimit;
    /// <summary>
    /// Only reset in this class; CheckNextWave compares it with spawnLimit.
    /// </summary>
    public int spawnKills;
    /// <summary>
    /// Enemies shown so far in the wave by SpawnEnemyWave; that coroutine spawns no more once it
    /// reaches spawnLimit.
    /// </summary>
    public int spawnCounter;
    public int spawnLimit;
    /// <summary>
    /// StartWave sets this false and then waits until it becomes true before the wave spawns.
    /// </summary>
    public bool hasPickedUpPowerUp;
    public float waveTime;
    public float waveTimeStart;
    /// <summary>
    /// Seconds a warning tile stays up before its enemy appears.
    /// </summary>
    public float warningTimerLenght = 1.0f;

    public int pooledMax = 20;
    private GameObject bigBoss;
    /// <summary>
    /// Handle to the running WaveSpawner, so SpawnEnemyWave can stop it at the spawn limit.
    /// </summary>
    private Coroutine waveSpawner;
    public GameObject player;

    /// <summary>
    /// Half-extents of the random spawn box: around the player for enemies, around the world origin
    /// for the boss.
    /// </summary>
    Vector3 range = new Vector3(5.0f, 5.0f, 0);

    public Vector2 spawnEnemyLoc;

    public List<GameObject> Enemies;
    public List<GameObject> shootingEnemies;
    public List<GameObject> fastEnemies;
    public List<GameObject> bulletBoys;
    public List<GameObject> fireBoys;
    public List<GameObject> warningTiles;

    public bool willful;

    [Range(0f, 200f)]
    public int neighbourDistance = 50;
    [Range(0f, 2f)]
    public float maxForce = 0.5f;
    [Range(0f, 5f)]
    public float maxVelocity = 2f;

    public bool seekGoal = true;
    public bool obedient = true;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }
    }

     void Start()
    {
            // Setup Enemy Manager for gameplay level
            waveCounter = ((PlayerStats.Instance.playerSavedCheckPoint <= 0) ? 1 : PlayerStats.Instance.playerSavedCheckPoint);
            // waveCounter starts at the saved checkpoint, or at 1 when the checkpoint is 0 or
            // below.
            UIManager.Instance.txtWaveCount.text = waveCounter.ToString();
            // Enemy spawn positions are offsets from this object; FindGameObjectWithTag returns
            // null when no object carries the tag.
            player = GameObject.FindGameObjectWithTag("Player");
            waveLimit = 10;
            spawnKills = 0;
            // Scales with the checkpoint, not with waveCounter: checkpoint 0 gives 10 spawns,
            // checkpoint 3 gives 40.
            spawnLimit = 10 + 10 * PlayerStats.Instance.playerSavedCheckPoint;
            spawnCounter = 0;

            // fastEnemies and warningTiles are not created here, so they must already be assigned,
            // for example from the inspector, before Start runs.
            Enemies = new List<GameObject>();
            shootingEnemies = new List<GameObject>();
            bulletBoys = new List<GameObject>();
            fireBoys = new List<GameObject>();

            #region Object Pooling from start
            // Each of these loops runs while i <= pooledMax, so the pool gets pooledMax + 1
            // inactive objects (21 at the default), all placed at spawnEnemyLoc.
            for (int i = 0; i <= pooledMax; i++)
            {
                GameObject temp_enemy = Instantiate(enemyPrefab, spawnEnemyLoc, Quaternion.identity);
                temp_enemy.SetActive(false);
                Enemies.Add(temp_enemy);
            }

            for (int i = 0; i <= pooledMax; i++)
            {
                GameObject temp_shootEnemy = Instantiate(enemyShootingPrefab, spawnEnemyLoc, Quaternion.identity);
                temp_shootEnemy.SetActive(false);
                shootingEnemies.Add(temp_shootEnemy);
            }

            for (int i = 0; i <= pooledMax; i++)
            {
                GameObject temp_fastEnemy = Instantiate(fastEnemyPrefab, spawnEnemyLoc, Quaternion.identity);
                temp_fastEnemy.SetActive(false);
                fastEnemies.Add(temp_fastEnemy);
            }

            // The bullet-boy pool is fixed at 4 objects, whatever pooledMax is.
            for (int i = 0; i <= 3; i++)
            {
                GameObject temp_bulletEnemy = Instantiate(bulletBoyPrefab, spawnEnemyLoc, Quaternion.identity);
                temp_bulletEnemy.SetActive(false);
                bulletBoys.Add(temp_bulletEnemy);
            }

            for (int i = 0; i <= pooledMax; i++)
            {
                GameObject temp_warningTiles = Instantiate(warningTilePrefab, spawnEnemyLoc, Quaternion.identity);
                temp_warningTiles.SetActive(false);
                warningTiles.Add(temp_warningTiles);
            }

            for (int i = 0; i <= pooledMax; i++)
            {
                GameObject temp_firelBoys = Instantiate(fireBoyPrefab, spawnEnemyLoc, Quaternion.identity);
                temp_firelBoys.SetActive(false);
                fireBoys.Add(temp_firelBoys);
            }

            // A single boss is pooled; StartWave moves it and shows it at waveLimit.
            bigBoss = Instantiate(bossPrefab, spawnEnemyLoc, Quaternion.identity);
            bigBoss.SetActive(false);
            #endregion
            // A fresh run starts spawning at once; a resumed checkpoint goes through NextWave, so
            // it first waits for a power-up pickup in StartWave.
            if (waveCounter == 1)
            {
            if (!PlayerStats.Instance.endlessMode)
                {
                    // CheckNextWave measures the wave time from this moment.
                    waveTimeStart = Time.time;
                    waveSpawner = StartCoroutine(WaveSpawner());

                    // Start song as middle section
                    SoundManager.Instance.MiddleSection();
                }
                else
                {
                    StartCoroutine(EndlessSpawner());
                    
                }
            }
            else
            {
                NextWave();
            }
    }

    /// <summary>
    /// Chooses between the wave start gated by a power-up and the endless loop.
    /// </summary>
    public void NextWave()
    {
        if (!PlayerStats.Instance.endlessMode)
        {
            StartCoroutine(StartWave());
        }
        else
        {
            StartCoroutine(EndlessSpawner());
        }
    }

    public void CheckNextWave()
    {
        // Runs only in wave mode and only once kills have reached the limit; otherwise the call
        // does nothing. With spawnLimit 10, a call with spawnKills at 10 or more passes.
        if(spawnLimit <= spawnKills && PlayerStats.Instance.endlessMode == false)
        {
            waveTime = Time.time - waveTimeStart;
            UIManager.Instance.txtWaveTime.text = Mathf.RoundToInt(waveTime).ToString() + "s";
            // Every pooled enemy and warning tile is hidden and freed before the next wave, so
            // stragglers don't carry over.
            for (int i = 0; i < pooledMax; i++)
            {
                Enemies[i].SetActive(false);
                Enemies[i].GetComponent<EnemyStats>().isActivated = false;
                shootingEnemies[i].SetActive(false);
                shootingEnemies[i].GetComponent<EnemyStats>().isActivated = false;
                fastEnemies[i].SetActive(false);
                fastEnemies[i].GetComponent<EnemyStats>().isActivated = false;
                fireBoys[i].SetActive(false);
                fireBoys[i].GetComponent<EnemyStats>().isActivated = false;
                warningTiles[i].SetActive(false);
            }

            for (int i = 0; i <= 3; i++)
            {
                bulletBoys[i].SetActive(false);
                bulletBoys[i].GetComponent<EnemyStats>().isActivated = false;
            }

            waveCounter++;
            spawnKills = 0;
            // Each wave allows 50 more spawns than the last: 10, 60, 110 from a fresh start.
            spawnLimit += 50;
            spawnCounter = 0;
            // Stops WaveSpawner and any SpawnEnemyWave still waiting out a warning; the enemies
            // those spawns claimed were already freed by the loop above.
            StopAllCoroutines();

            UIManager.Instance.txtWaveCount.text = waveCounter.ToString();

            // Without the remove-ads purchase, the checkpoint panel takes over and NextWave is not
            // called here; with it, progress and current stats are saved and the next wave starts
            // directly.
            if (IAPManager.Instance.removeAdsIsPurchased == false)
            {
                UIManager.Instance.TurnOnCheckPointPanel();
            }
            else
            {
                PlayerStats.Instance.playerSavedCheckPoint = EnemyManager.Instance.waveCounter;

                // Save Current stats
                PlayerStats.Instance.initialPlayerMaxHealth = PlayerStats.Instance.playerMaxHealth;
                PlayerStats.Instance.initialPlayerDamageModifier = PlayerStats.Instance.playerDamageModifier;
                PlayerStats.Instance.initialPlayerSpeed = PlayerStats.Instance.playerSpeed;
                PlayerStats.Instance.initialPlayerFireRate = PlayerStats.Instance.playerFireRate;

                // waveCounter has already been advanced, so this matches entering wave 2 (only
                // while playerLevel is below 2) or entering wave 4, 6 or 8.
                if ((PlayerStats.Instance.playerLevel < EnemyManager.Instance.waveCounter && EnemyManager.Instance.waveCounter == 2) || EnemyManager.Instance.waveCounter == 4 || EnemyManager.Instance.waveCounter == 6 || EnemyManager.Instance.waveCounter == 8)
                {
                    CamShake.Instance.shakeDuration = 0f;
                    UIManager.Instance.TurnOnLevelUpPanel();
                }
                else
                {
                    UIManager.Instance.animUI.Play("WavePanel_Open");
                }

                NextWave();
            }
        }
    }

    /// <summary>
    /// Restarts the wave clock, spawns power-ups and checks once a frame until hasPickedUpPowerUp
    /// becomes true. After one more second it starts WaveSpawner while waveCounter is below
    /// waveLimit; once waveCounter reaches it (wave 10 with the default) it shows the boss instead.
    /// </summary>
    IEnumerator StartWave()
    {
        waveTimeStart = Time.time;

        PowerUpManager.Instance.SpawnPowerUps();
        hasPickedUpPowerUp = false;

        while (hasPickedUpPowerUp == false)
        {
            yield return null;
        }

        

        if (waveCounter < waveLimit)
        {
            yield return new WaitForSeconds(1.0f);
            waveSpawner = StartCoroutine(WaveSpawner());
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            // The boss appears within 5 units of the world origin on each axis, not around the
            // player.
            bigBoss.transform.position = new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), 0);
            bigBoss.SetActive(true);
        }
    }

    /// <summary>
    /// Never ends by itself. It is stopped at the spawn limit, or with every other coroutine when
    /// the wave is cleared.
    /// </summary>
    IEnumerator WaveSpawner()
    {
        while (true)
        {

            // Each tick starts one spawn attempt; wave 1 uses standard enemies only.
            if(waveCounter == 1)
            {
                StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
            }


            if (waveCounter == 2)
            {
                // Integer Random.Range excludes its upper bound, so this yields 0, 1 or 2; 0 falls
                // to default, which gives standard enemies 2 chances in 3 and fast enemies 1 in 3.
                switch (Random.Range(0, 3))
                {
                    case 1:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                    case 2:
                        StartCoroutine(SpawnEnemyWave(fastEnemies, EnemyTypes.FastEnemy));
                        break;
                    default:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                }

            }

            if (waveCounter == 3)
            {
                // Values 0 to 3: standard enemies 1 chance in 2, fast and shooting enemies 1 in 4
                // each.
                switch (Random.Range(0, 4))
                {
                    case 1:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                    case 2:
                        StartCoroutine(SpawnEnemyWave(fastEnemies, EnemyTypes.FastEnemy));
                        break;
                    case 3:
                        StartCoroutine(SpawnEnemyWave(shootingEnemies, EnemyTypes.ShootingEnemy));
                        break;
                    default:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                }

            }

            // Wave 4 calls BossSection on every tick, not just once.
            if (waveCounter == 4)
            {
                // Values 0 to 4: standard enemies 2 chances in 5, each of the other three types 1
                // in 5.
                switch (Random.Range(0, 5))
                {
                    case 1:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                    case 2:
                        StartCoroutine(SpawnEnemyWave(fastEnemies, EnemyTypes.FastEnemy));
                        break;
                    case 3:
                        StartCoroutine(SpawnEnemyWave(shootingEnemies, EnemyTypes.ShootingEnemy));
                        break;
                    case 4:
                        StartCoroutine(SpawnEnemyWave(bulletBoys, EnemyTypes.BulletBoy));
                        break;
                    default:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                }

                // Play Boss music
                SoundManager.Instance.BossSection();
            }
            if (waveCounter >= 5)
            {
                // Values 0 to 5: standard enemies 2 chances in 6, each other type 1 in 6. Bullet
                // boys here go through SpawnEnemy, which neither checks spawnLimit nor adds to
                // spawnCounter.
                switch (Random.Range(0, 6))
                {
                    case 1:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                    case 2:
                        StartCoroutine(SpawnEnemyWave(fastEnemies, EnemyTypes.FastEnemy));
                        break;
                    case 3:
                        StartCoroutine(SpawnEnemyWave(shootingEnemies, EnemyTypes.ShootingEnemy));
                        break;
                    case 4:
                        StartCoroutine(SpawnEnemy(bulletBoys, EnemyTypes.BulletBoy));
                        break;
                    case 5:
                        StartCoroutine(SpawnEnemyWave(fireBoys, EnemyTypes.FireBoy));
                        break;
                    default:
                        StartCoroutine(SpawnEnemyWave(Enemies, EnemyTypes.Standard));
                        break;
                }

            }

            // Spawn interval: 1 second through wave 6, 0.5 seconds from wave 7 on.
            if (waveCounter > 6)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }
            
        }
    }

    /// <summary>
    /// Scans the pool for the first entry not yet claimed, waiting one frame for each claimed entry
    /// it passes. A claim sets isActivated before the warning delay, so spawns running at the same
    /// time skip that entry even though it is still hidden.
    /// </summary>
    IEnumerator SpawnEnemyWave(List<GameObject> enemyList,EnemyTypes enemyType)
    {

 
        // The scan also stops at the pool's end: the bullet-boy pool is smaller than pooledMax.
        for (int i = 0; i < pooledMax && i < enemyList.Count; i++)
        {
            if (!enemyList[i].GetComponent<EnemyStats>().isActivated)
            {
                if (spawnCounter < spawnLimit)
                {

                    enemyList[i].GetComponent<EnemyStats>().isActivated = true;
                    if (enemyType == EnemyTypes.ShootingEnemy)
                    {
                        // Clamping 5 into [-5, -2] gives -2, and Mathf.Clamp(5, 5, 2) gives 2, so
                        // shooting enemies land within 2 units of the player on each axis instead
                        // of 5.
                        enemyList[i].transform.position = player.transform.position + new Vector3(Random.Range(Mathf.Clamp(range.x,-5,-2), Mathf.Clamp(range.x,5,2)), Random.Range(Mathf.Clamp(range.y,-5,-2), Mathf.Clamp(range.y,5,2)), 0);
                    }
                    else
                    {
                        enemyList[i].transform.position = player.transform.position + new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), 0);
                    }

                    // Spawn Warning Tile Prefab
                    GameObject warningTile = WarningTileSpawner(enemyList[i].transform.position);
                    // Delay spawning the new enemy
                    yield return new WaitForSeconds(warningTimerLenght);
                    if (warningTile != null)
                    {
                        warningTile.SetActive(false);
                    }
                    
                    // Health is (int)(waveCounter^1.25 * 2): wave 1 gives 2, wave 2 gives 4, wave
                    // 4 gives 11.
                    enemyList[i].GetComponent<EnemyStats>().enemyHealth = (int)(Mathf.Pow(waveCounter, 1.25f) * 2);
                    // Set each wave's speed base on the wave number
                    if (waveCounter == 1)
                    {
                        enemyList[i].GetComponent<EnemyStats>().enemySpeed = 0.8f;
                    }
                    else if (waveCounter == 2)
                    {
                        enemyList[i].GetComponent<EnemyStats>().enemySpeed = 1f;
                    }
                    else if (waveCounter == 3)
                    {
                        enemyList[i].GetComponent<EnemyStats>().enemySpeed = 2f;
                    }
                    else if (waveCounter == 4)
                    {
                        enemyList[i].GetComponent<EnemyStats>().enemySpeed = 3f;
                    }
                    else
                    {
                        enemyList[i].GetComponent<EnemyStats>().enemySpeed = 4f;
                    }

                    // Shooting enemies move at 0.2 in every wave, whatever the table above set.
                    if(enemyType == EnemyTypes.ShootingEnemy)
                    {
                        enemyList[i].GetComponent<EnemyStats>().enemySpeed = 0.2f;
                    }
                    
                    // Finally show the enemy
                    enemyList[i].SetActive(true);
                    // Counted only when the enemy is shown, after the warning delay.
                    spawnCounter++;
                    // One spawn per call; the break also skips the frame wait below.
                    break;
                }
                else
                {
                    // Stop the wave spawner once the spawn count has reached the spawn limit. Spawns
                    // still waiting out their warning go on and show their enemies.
                    StopCoroutine(waveSpawner);
                }
            }
            yield return null;
        }
        
    }

    /// <summary>
    /// Every 0.5 seconds it starts one SpawnEnemy: standard enemies 2 chances in 6, each other type
    /// 1 in 6. It never ends by itself, and CheckNextWave does nothing in endless mode, so
    /// waveCounter, and with it enemy health, stays at its starting value.
    /// </summary>
    IEnumerator EndlessSpawner()
    {
        while (true)
        {
            switch (Random.Range(0, 6))
            {
                case 1:
                    StartCoroutine(SpawnEnemy(Enemies, EnemyTypes.Standard));
                    break;
                case 2:
                    StartCoroutine(SpawnEnemy(shootingEnemies, EnemyTypes.ShootingEnemy));
                    break;
                case 3:
                    StartCoroutine(SpawnEnemy(fastEnemies, EnemyTypes.FastEnemy));
                    break;
                case 4:
                    StartCoroutine(SpawnEnemy(bulletBoys, EnemyTypes.BulletBoy));
                    break;
                case 5:
                    StartCoroutine(SpawnEnemy(fireBoys, EnemyTypes.FireBoy));
                    break;
                default:
                    StartCoroutine(SpawnEnemy(Enemies, EnemyTypes.Standard));
                    break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Follows the same claim, warning and reveal steps as SpawnEnemyWave, but with no spawn limit
    /// or count, a fixed speed of 4 (0.2 for shooting enemies) and health taken from the current
    /// waveCounter.
    /// </summary>
    IEnumerator SpawnEnemy(List<GameObject> enemyList, EnemyTypes enemyType)
    {
        for (int i = 0; i < pooledMax && i < enemyList.Count; i++)
        {
            if (!enemyList[i].GetComponent<EnemyStats>().isActivated)
            {
                enemyList[i].GetComponent<EnemyStats>().isActivated = true;
                enemyList[i].transform.position = player.transform.position + new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), 0);
                // Spawn Warning Tile Prefab
                GameObject warningTile = WarningTileSpawner(enemyList[i].transform.position);
                // Delay spawning the new enemy
                yield return new WaitForSeconds(warningTimerLenght);
                if(warningTile != null)
                {
                    warningTile.SetActive(false);
                }
                enemyList[i].GetComponent<EnemyStats>().enemySpeed = 4f;
                if(enemyType == EnemyTypes.ShootingEnemy)
                {
                    enemyList[i].GetComponent<EnemyStats>().enemySpeed = 0.2f;
                }
                enemyList[i].GetComponent<EnemyStats>().enemyHealth = (int)(Mathf.Pow(waveCounter, 1.25f) * 2);
                // Finally show the enemy
                enemyList[i].SetActive(true);
                break;
            }
            yield return null;
        }

    }

    /// <summary>
    /// Shows the first inactive tile among the first pooledMax at the given position and returns
    /// it. When every one of those tiles is in use it returns null, and the callers then skip
    /// hiding it, so the enemy appears without a warning.
    /// </summary>
    private GameObject WarningTileSpawner(Vector3 position)
    {
        GameObject tilePrefab = null;
        for (int i = 0; i < pooledMax; i++)
        {
            if (!warningTiles[i].activeInHierarchy)
            {
                warningTiles[i].transform.position = position;
                warningTiles[i].SetActive(true);
                tilePrefab = warningTiles[i];
                break;
            }
        }
        return tilePrefab;
    }
}
