/*
 * Game-specific user singleton whose properties map named settings onto the typed GetSetting and
 * SetSetting calls of UserBase. Getters supply a default when a key is missing. The audio setters
 * also push the new value into the sound manager and the music controller. PostLoadInit replays
 * the stored audio settings into those systems, ResetAll restores defaults, and FirstBoot works
 * out and stores a first-boot flag when none is saved.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using BrivaRo.MiniJSON;
using UnityEngine;
using UnityEngine.Purchasing;

public class User : UserBase<User>, IPostLoadInitializer
{
    [SerializeField] private int m_UserStartHardCurrency;

    private const int m_MINIMUMCASHCHECK = 45;

    public bool SfxOn
    {
        get
        {
            bool lValue = true;
            // A missing key falls back to sound on, overwriting the false that GetSetting writes
            // in that case.
            if (!GetSetting("User_Settings_Sfx", out lValue))
                lValue = true;
            return lValue;
        }
        set
        {
            SetSetting("User_Settings_Sfx", value);
            SingletonMonoBehaviour<IxmeZa.FFSoundManager>.Instance.SoundsOn = value;
            SingletonMonoBehaviour<GameController>.Instance.MusicController.OnSfxEnabledChanged(SfxOn);
        }
    }

    public bool MusicOn
    {
        get
        {
            bool lValue = true;
            if (!GetSetting("User_Settings_Music", out lValue))
                lValue = true;
            return lValue;
        }
        set
        {
            SetSetting("User_Settings_Music", value);
            SingletonMonoBehaviour<GameController>.Instance.MusicController.MusicOn = value;
        }
    }
    
    public bool IsRegisteredForLocalNotifications
    {
        get
        {
            bool lValue = false;
            if (!GetSetting("IsRegisteredForLocalNotifications", out lValue))
                lValue = false;
            return lValue;
        }
        set
        {
            SetSetting("IsRegisteredForLocalNotifications", value);
        }
    }

    public long NextLocalNotificationAskTime
    {
        get
        {
            long lValue = 0;
            // The return flag is ignored, and the long overload writes -1 for a missing key. An
            // unset time therefore reads as -1, not the 0 set just above.
            GetSetting("LocalNotificationAsk_Time", out lValue);
            return lValue;
        }
        set
        {
            SetSetting("LocalNotificationAsk_Time", value);
        }
    }

    public bool HasSeenFacebookPrompt
    {
        get
        {
            bool lValue = false;
            GetSetting("HasSeenFacebookPrompt", out lValue);
            return lValue;
        }
        set
        {
            SetSetting("HasSeenFacebookPrompt", value);
        }
    }

    public string FacebookName
    {
        get
        {
            string lValue = string.Empty;
            GetSetting("FacebookName", out lValue);
            return lValue;
        }
        set
        {
            SetSetting("FacebookName", value);
            // Commits at once instead of waiting for the LateUpdate flush in UserBase.
            TryCommitChanges();
            Debug.Log("Set Facebook Name = " + value);
        }
    }


    public void PostLoadInit()
    {
        // Assigning each property to itself runs its setter, which pushes the stored audio
        // settings into the sound manager and the music controller.
        MusicOn = MusicOn;
        SfxOn = SfxOn;

        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CheckForUnresolvedMatchConfig();
    }
    
    public void ResetAll()
    {
        // Going through the setters also updates the audio systems, not only the stored keys.
        MusicOn = true;
        SfxOn = true;
        DeleteKey("FTUXProgress");
        DeleteKey("PackOpeningResults");
        // Saves now rather than at the end of the frame.
        TryCommitChanges();
    }

    public bool FirstBoot
    {
        get
        {
            // Catching: Early versions didn't have User_FirstBoot
            // Sound settings keys existed by default (using key name as true instead of value as a double negative)
            bool lValue = true;
            // If the flag key is absent, a stored music setting means the game has run before, so
            // the flag becomes false. With neither key present it becomes true. The result is
            // saved, so this branch is skipped while the key stays stored.
            if(!GetSetting("User_FirstBoot", out lValue))
            {
                if(!GetSetting("User_Settings_Music", out lValue))
                {
                    lValue = true;
                }
                else
                {
                    lValue = false;
                }
                SetSetting("User_FirstBoot", lValue);
            }
            return lValue;
        }
        set
        {
            SetSetting("User_FirstBoot", value);
        }
    }
}
