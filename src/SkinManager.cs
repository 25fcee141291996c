/*
 * Swaps the material on the title-screen player image between a default and an alternate skin. A
 * singleton keeps one instance reachable and destroys any later copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinManager : 
    MonoBehaviour
{

    public Image playerTitleScreen;

    [Header("Skin Material")]
    public Material defaultSkin;
    public Material titleEva;

    public static SkinManager Instance { get; set; }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void CallDefaultSkin()
    {
        playerTitleScreen.material = defaultSkin;
    }
    public void CallEvaSkin()
    {
        playerTitleScreen.material = titleEva;
    }
}
