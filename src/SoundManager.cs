/*
 * Runs the game's FMOD audio. It holds one music event whose Middle and Boss parameters pick the
 * section, a snapshot that mutes effects, and factory methods that create sound events. The first
 * instance survives scene loads and later copies destroy themselves. On Start the PlayerPrefs
 * flags decide whether music begins and whether effects are muted, and the Enable and Disable
 * methods write those flags back.
 */
using UnityEngine;
using FMOD;
using FMOD.Studio;

public class SoundManager : 
    MonoBehaviour
{
    /// <summary>
    /// Kept so DisableMusic and the section methods act on the instance that EnableMusic created.
    /// </summary>
    EventInstance music;
    /// <summary>
    /// Effect-muting snapshot, created and started by DisableSFX and stopped and released by
    /// EnableSFX.
    /// </summary>
    EventInstance snapshot;

    string currentSound = string.Empty;

    public static SoundManager Instance { get; set; }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Only the registered instance is kept across scene loads, so the music it started
            // keeps playing between scenes.
            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }

    }

    // Use this for initialization
    void Start()
    {
        // An unset preference reads as 0, so music and effects both start off until the player
        // turns them on. The Enable and Disable calls below keep the preferences.
        if (PlayerPrefs.GetInt("IsMusicActive") == 1)
        {
            EnableMusic();
            // Music begins at the intro: both section parameters are set to 0 right after the
            // event starts.
            IntroSection();
        }
        else
        {
        }

        if (PlayerPrefs.GetInt("IsSFXActive") == 1)
        {
            EnableSFX();
        }
        else
        {
            // Effects are muted by the snapshot rather than per sound, so the Call methods need no
            // check of their own.
            DisableSFX();
        }

    }

    #region Utilities
    public void EnableMusic()
    {
        // Creates a new instance on each call and stores it in music, so later parameter changes
        // go to the newest one.
        music = FMODUnity.RuntimeManager.CreateInstance("event:/Music/Music");
        music.start();
        PlayerPrefs.SetInt("IsMusicActive", 1);
    }
    public void DisableMusic()
    {
        // Stops without a fade, then releases the instance so FMOD can free it.
        music.stop(STOP_MODE.IMMEDIATE);
        music.release();
        PlayerPrefs.SetInt("IsMusicActive", 0);
    }
    public void EnableSFX()
    {
        // Stopping the mute snapshot brings the effects back.
        snapshot.stop(STOP_MODE.IMMEDIATE);
        snapshot.release();
        PlayerPrefs.SetInt("IsSFXActive", 1);
    }
    public void DisableSFX()
    {
        snapshot = FMODUnity.RuntimeManager.CreateInstance("snapshot:/noSFX");
        snapshot.start();
        PlayerPrefs.SetInt("IsSFXActive", 0);
    }
    public void IntroSection()
    {
        // Middle and Boss at 0 give the intro. MiddleSection sets Middle to 1, and BossSection
        // sets both to 1, so the pair of values picks the section.
        music.setParameterValue("Middle", 0.0f);
        music.setParameterValue("Boss", 0.0f);
    }
    public void MiddleSection()
    {
        music.setParameterValue("Middle", 1.0f);
    }
    public void BossSection()
    {
        music.setParameterValue("Boss", 1.0f);
        music.setParameterValue("Middle", 1.0f);
    }
    
    /// <summary>
    /// Each Call method creates a new event instance without starting it, and the caller starts it,
    /// as PlayerSkillManager does with start().
    /// </summary>
    public EventInstance CallAnnHurt()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Announcer/Ann_Hurt");
    }
    public EventInstance CallAnnCheer()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Announcer/Ann_Cheer");
    }
    public EventInstance CallAnnLaugh()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Announcer/Ann_laugh");
    }

    public EventInstance CallAnnSurpise()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Announcer/Ann_Surprise");
    }

    public EventInstance CallEnemyDie()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Enemy/Enemy_Die");
    }

    public EventInstance CallEnemyHurt()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Enemy/Enemy_Hurt");
    }

    public EventInstance CallEnemyShoot()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Enemy/Enemy_Shoot");
    }

    public EventInstance CallEnemySpawn()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Enemy/Enemy_Spawn");
    }

    public EventInstance CallPlayerMoneySound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Player/Player_CollectMoney");
    }

    public EventInstance CallPlayerHurtSound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Player/Player_Hurt");
    }

    public EventInstance CallPlayerDieSound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Player/Player_Die");
    }

    public EventInstance CallPlayerShootSound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Player/Player_Shoot");
    }
    
    public EventInstance CallPlayerUpgradeSound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/Player/Player_Upgrade");
    }

    public EventInstance CallGUIyesSound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_Yes");
    }
    public EventInstance CallGUInoSound()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_No");
    }
    public EventInstance CallCheckPointEarnt()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_CheckPointEarnt");
    }
    public EventInstance CallCheckPointReached()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_CheckPointReached");
    }

    public EventInstance CallNoFunds()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_NoFunds");
    }
    public EventInstance CallSkillSelected()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_SkillSelected");
    }
    public EventInstance CallSkinSelected()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_SkinSelected");
    }
    public EventInstance CallTwoPrinces()
    {
        return FMODUnity.RuntimeManager.CreateInstance("event:/SFX/GUISounds/GUI_TwoPrinces");
    }
    #endregion
}
