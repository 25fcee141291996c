/*
 * Tests each particle collision for an object tagged Player.
 */
using UnityEngine;

public class ParticleSendMessage : MonoBehaviour
{
    void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag("Player"))
        {
        }
    }

}
