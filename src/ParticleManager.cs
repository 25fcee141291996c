/*
 * Pools particle effect objects so that hits, pickups, explosions, smoke and experience effects
 * reuse instances instead of creating new ones. Start fills six lists with inactive copies of
 * their prefabs at spawnLoc. Each Call method then moves the first inactive copy it finds to the
 * given point and activates it. A copy becomes available again only once something deactivates it,
 * and when every scanned copy is active the call shows nothing. The Call methods need Start to
 * have run, because the lists do not exist before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance { get; set; }

    /// <summary>
    /// There is one pool per prefab. Each pool holds the instances created in Start, in creation
    /// order, and is only scanned, never resized, afterwards.
    /// </summary>
    List<GameObject> explosions;
    List<GameObject> bulletHits;
    List<GameObject> pickUpParticles;
    List<GameObject> damageExplosions;
    List<GameObject> psSmokes;
    List<GameObject> psEXPs;
    //position x y for where to spawn the prefab
    public Vector2 spawnLoc = new Vector2();
    //prefab to be instantiated
    public GameObject explosionPrefab;
    public GameObject pickUpPSPrefab;
    public GameObject bulletHitPsPrefab;
    public GameObject damageExplosionPrefab;
    public GameObject trophyPrefab;
    public GameObject psSmokePrefab;
    public GameObject psExpPrefab;

    public ParticleSystem psConfetti;

    // Has both as the assest are the same, but just as a reminder to change the values
    public int pooledMax = 10;

    /// <summary>
    /// Only the first instance becomes Instance, and later copies destroy their own game object.
    /// The manager is not marked to survive scene loads.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        explosions = new List<GameObject>();
        pickUpParticles = new List<GameObject>();
        bulletHits = new List<GameObject>();
        damageExplosions = new List<GameObject>();
        psSmokes = new List<GameObject>();
        psEXPs = new List<GameObject>();

        // The loop bound is inclusive, so each of these pools holds pooledMax + 1 objects, which
        // is 11 with the default of 10.
        for (int i = 0; i <= pooledMax; i++)
        {
            GameObject newAnimationComponent = Instantiate(explosionPrefab, spawnLoc, Quaternion.identity);
            newAnimationComponent.SetActive(false);
            explosions.Add(newAnimationComponent);
        }

        for (int i = 0; i <= pooledMax; i++)
        {
            GameObject newAnimationComponent = Instantiate(pickUpPSPrefab, spawnLoc, Quaternion.identity);
            newAnimationComponent.SetActive(false);
            pickUpParticles.Add(newAnimationComponent);
        }

        // The bullet hit pool has its own fixed size, independent of pooledMax: 0 to 30 inclusive
        // gives 31 objects.
        for (int i = 0; i <= 30; i++)
        {
            GameObject newAnimationComponent = Instantiate(bulletHitPsPrefab, spawnLoc, Quaternion.identity);
            newAnimationComponent.SetActive(false);
            bulletHits.Add(newAnimationComponent);
        }

        for (int i = 0; i <= pooledMax; i++)
        {
            GameObject newAnimationComponent = Instantiate(damageExplosionPrefab, spawnLoc, Quaternion.identity);
            newAnimationComponent.SetActive(false);
            damageExplosions.Add(newAnimationComponent);
        }

        for (int i = 0; i <= pooledMax; i++)
        {
            GameObject newAnimationComponent = Instantiate(psSmokePrefab, spawnLoc, Quaternion.identity);
            newAnimationComponent.SetActive(false);
            psSmokes.Add(newAnimationComponent);
        }

        for (int i = 0; i <= pooledMax; i++)
        {
            GameObject newAnimationComponent = Instantiate(psExpPrefab, spawnLoc, Quaternion.identity);
            newAnimationComponent.SetActive(false);
            psEXPs.Add(newAnimationComponent);
        }
    }

    //instantiate a trophy on location
    public void CallTrophy(Vector2 location)
    {
        // Trophies are not pooled. Each call creates a new object that this class does not track
        // or deactivate.
        Instantiate(trophyPrefab, location, Quaternion.identity);
    }

    //used for when enemies die to call an explosion and instantaite in on location
    public void CallExplosion(Vector2 location)
    {
        // A linear scan over the first pooledMax entries. The first inactive one is moved before
        // it is activated, so it is already at the new location when it turns on, and break stops
        // after a single effect. With the default of 10, if all ten scanned entries are active,
        // nothing is shown.
        for (int i = 0; i < pooledMax; i++)
        {
            if (!explosions[i].activeInHierarchy)
            {
                explosions[i].transform.position = location;
                explosions[i].SetActive(true);
                break;
            }
        }
    }

    //when player picks up dollar sign, call the partciles and set it to location of portion picked up
    public void CallPickUpParticle(Vector2 location)
    {
        for (int i = 0; i < pooledMax; i++)
        {
            if (!pickUpParticles[i].activeInHierarchy)
            {
                pickUpParticles[i].transform.position = location;
                pickUpParticles[i].SetActive(true);
                break;
            }
        }
    }


    public void CallBulletHit(Vector2 location)
    {
        // Bullet hits use their own bound of 30 rather than pooledMax, matching the fixed size of
        // that pool.
        for (int i = 0; i < 30; i++)
        {
            if (!bulletHits[i].activeInHierarchy)
            {
                bulletHits[i].transform.position = location;
                bulletHits[i].SetActive(true);
                break;
            }
        }
    }

    //when enemies attack player call a explosion
    public void CallDamageExpolsion(Vector2 location)
    {
        for (int i = 0; i < pooledMax; i++)
        {
            if (!damageExplosions[i].activeInHierarchy)
            {
                damageExplosions[i].transform.position = location;
                damageExplosions[i].SetActive(true);
                break;
            }
        }
    }

    //call a pooled smoke effect on location
    public void CallSmoke(Vector2 location)
    {
        // The same first-free scan as the other pools. The list must hold at least pooledMax
        // entries, which Start ensures as long as pooledMax is not raised after Start.
        for (int i = 0; i < pooledMax; i++)
        {
            if (!psSmokes[i].activeInHierarchy)
            {
                psSmokes[i].transform.position = location;
                psSmokes[i].SetActive(true);
                break;
            }
        }
    }

    //call a pooled exp effect on location
    public void CallPsExp(Vector2 location)
    {
        for (int i = 0; i < pooledMax; i++)
        {
            if (!psEXPs[i].activeInHierarchy)
            {
                psEXPs[i].transform.position = location;
                psEXPs[i].SetActive(true);
                break;
            }
        }
    }


}
