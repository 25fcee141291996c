/*
 * Aims and fires the player's pooled bullets from the right stick. Start fills a list of inactive
 * bullet objects. Update reads the stick, flips the sprite to face it and, for the machine gun,
 * calls CastMachineGun at most once per fireRate seconds. CastMachineGun reuses the next inactive
 * bullet through a rotating index and pushes it along the stick direction. Bullets read
 * bulletDamage from this component when they are enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using System;

public class PlayerBulletEmitter : MonoBehaviour
{

    public GameObject bulletpreFab;
    public Collider2D lazer;
    public GameObject lazerFX;
    public SpriteRenderer playerSprite;
    private List<GameObject> bullets;
    private Vector2 dir;
    public float fireRate = 0.5f;
    public bool isMachineGun;
    public bool isLaserGun;
    public Transform gunPoint;
    public Transform enemy;   
    /// <summary>
    /// Each bullet adds this to its base damage when it is enabled, so a change reaches only
    /// bullets enabled afterwards.
    /// </summary>
    public int bulletDamage;
    public float speed;
    public int ammo;
    public ParticleSystem psBulletShell;
    public ParticleSystem psMuzzleFlash;
    public float spread;
    public bool isShooting;

    public int nextAmmoInClip;
    private float nextFire;
    private SoundManager soundManager;


    void Start()
    {
        playerSprite = GetComponent<SpriteRenderer>();
        bullets = new List<GameObject>();
        soundManager = SoundManager.Instance;
        // The loop runs ammo + 1 times, filling indices 0 to ammo, which CastMachineGun relies on
        // because it increments before indexing up to ammo.
        for (int i = 0; i <= ammo; i++)
        {
            GameObject goTemp = Instantiate(bulletpreFab, transform.position, Quaternion.identity);
            goTemp.SetActive(false);
            bullets.Add(goTemp);
        }

       
    }

    // Update is called once per frame
    void Update()
    {
        
        float moveHorizontal = CrossPlatformInputManager.GetAxis("Horizontal_2");
        float moveVertical = CrossPlatformInputManager.GetAxis("Vertical_2");

        if(moveHorizontal != 0 || moveVertical != 0)
        {
            isShooting = true;
            Vector2 mousePos = new Vector2(moveHorizontal, moveVertical);
            Vector2 PlayerPos = new Vector2(transform.position.x, transform.position.y);
            Vector2 direction = mousePos - PlayerPos;

            // A zero x keeps the previous facing; only a clear left or right push flips the
            // sprite.
            if (mousePos.x < 0)
            {
                playerSprite.flipX = true;
            }

            if (mousePos.x > 0)
            {
                playerSprite.flipX = false;
            }

            if(isMachineGun && Time.time > nextFire)
            {
                CastMachineGun(mousePos);
                soundManager.CallPlayerShootSound().start();
                // With fireRate 0.5, a shot at time 2.0 blocks the next one until after 2.5.
                nextFire = Time.time + fireRate;
                CamShake.Instance.shakeDuration = 0.01f;
                CamShake.Instance.shakeAmount = 0.1f;
            }


           
        }
        else
        {
            isShooting = false;
        }
    }

    void CastShotGun(Vector2 direction)
    {
        var bulletCount = 0;
        // Fires up to ten inactive bullets from the first ammo slots, each offset up to 0.5 units;
        // the force uses direction unnormalised, so stick tilt changes speed.
        for (int i = 0; i < ammo; i++)
        {
            if (!bullets[i].activeInHierarchy)
            {
                bullets[i].transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0);
                bullets[i].SetActive(true);
                bullets[i].GetComponent<TrailRenderer>().enabled = true;
                bullets[i].GetComponent<Rigidbody2D>().AddForce(direction * speed);

                bulletCount++;

                if (bulletCount >= 10)
                {
                    break;
                }
            }
        }

    }

    void CastLazer()
    {
        lazer.enabled = true;
        lazerFX.SetActive(true);
    }

    void CastLightingGun()
    {

    }

    Transform GetClosestEnemy(Transform[] enemies)
    {
        Transform bestTarget = null;
        float closestDistance = Mathf.Infinity;
        Vector3 cPos = transform.position;
        foreach (Transform potentialTarget in enemies)
        {
            Vector3 directionToTarget = potentialTarget.position - cPos;
            float dSqrToTarget = directionToTarget.sqrMagnitude;
            // Squared distances keep the ordering without square roots; an empty array returns
            // null, and ties keep the earlier enemy.
            if (dSqrToTarget < closestDistance)
            {
                closestDistance = dSqrToTarget;
                bestTarget = potentialTarget;
            }
        }

        return bestTarget;
    }


    void CastMachineGun(Vector2 direction)
    {

        // Advances the index before checking and stops at the first inactive bullet; if every
        // remaining bullet is active, the loop reaches ammo without firing.
        while(nextAmmoInClip < ammo)
        {
            nextAmmoInClip++;
            if (!bullets[nextAmmoInClip].activeInHierarchy)
            {
                bullets[nextAmmoInClip].transform.position = gunPoint.gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-spread, spread), UnityEngine.Random.Range(-spread, spread), 0);
                bullets[nextAmmoInClip].SetActive(true);
                psBulletShell.Play();
                psMuzzleFlash.Play();
                
                bullets[nextAmmoInClip].GetComponent<Rigidbody2D>().AddForce(direction.normalized * speed);

                break;
            }
        }
        // Wrapping to 0 means the next call starts at index 1. Example: with ammo 3, index 2 fires
        // bullet 3 and then resets.
        if(nextAmmoInClip >= ammo)
        {
            nextAmmoInClip = 0;
        }
    }
    
}
