/*
 * Shakes the camera around the local position it had on Awake. While shakeDuration is above zero,
 * Update moves it to a random offset and subtracts the frame time. Otherwise it returns the camera
 * to rest.
 */
using UnityEngine;

/// <summary>
/// Shakes the camera around its resting place while shakeDuration is above zero.
/// </summary>
public class CamShake : MonoBehaviour
{
    public static CamShake Instance { get; set; }

    public float shakeDuration;
    public float shakeAmount = 0.7f;

    private Vector3 restingPosition;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        restingPosition = transform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0f)
        {
            // With shakeAmount 0.7, x and y each move by up to 0.7 either way, and z stays put.
            transform.localPosition = restingPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
            shakeDuration -= Time.deltaTime;
        }
        else
        {
            // Clears a negative remainder left by the last frame's subtraction.
            shakeDuration = 0f;
            transform.localPosition = restingPosition;
        }
    }
}
