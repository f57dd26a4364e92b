/*
 * Generic singleton base that stores typed settings in ObscuredPrefs. Every write or delete sets a
 * dirty flag, and LateUpdate calls TryCommitChanges, so any number of changes in one frame end in
 * a single Save. Callers may also commit earlier. Each GetSetting overload returns whether the key
 * existed and falls back to a default for its type. Colours are kept as strings through
 * ColorToString and StringToColor.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UserBase<T> : SingletonMonoBehaviour<T> where T : UserBase<T>
{
    /// <summary>
    /// Dirty flag set by every write path, and by ClearSetting when it removes a key. Only
    /// TryCommitChanges clears it.
    /// </summary>
    private bool m_Save = false;

    /// <summary>
    /// An override that skips this base call stops the per-frame flush, leaving only explicit
    /// TryCommitChanges calls to save.
    /// </summary>
    public virtual void LateUpdate()
    {
        TryCommitChanges();
    }

    public virtual void TryCommitChanges()
    {
        if (m_Save)
        {
            // The flag is cleared first, so any write made afterwards sets it again and is saved
            // on the next call.
            m_Save = false;
            ObscuredPrefs.Save();
        }   
    }

    public bool GetSetting(string lKey, out int lValue)
    {
        if (ObscuredPrefs.HasKey(lKey))
        {
            lValue = ObscuredPrefs.GetInt(lKey);
            return true;
        }
        lValue = 0;
        return false;
    }

    public bool GetSetting(string lKey, out string lValue)
    {
        if (ObscuredPrefs.HasKey(lKey))
        {
            lValue = ObscuredPrefs.GetString(lKey);
            return true;
        }
        lValue = string.Empty;
        return false;
    }

    public bool GetSetting(string lKey, out float lValue)
    {
        if (ObscuredPrefs.HasKey(lKey))
        {
            lValue = ObscuredPrefs.GetFloat(lKey);
            return true;
        }
        lValue = 0;
        return false;
    }

    public bool GetSetting(string lKey, out Color lValue)
    {
        if (ObscuredPrefs.HasKey(lKey))
        {
            lValue = StringToColor(ObscuredPrefs.GetString(lKey));
            return true;
        }
        // A missing colour reads as opaque white.
        lValue = Color.white;
        return false;
    }

    public bool GetSetting(string lKey, out bool lValue)
    {
        if (ObscuredPrefs.HasKey(lKey))
        {
            lValue = ObscuredPrefs.GetBool(lKey);
            return true;
        }
        lValue = false;
        return false;
    }

    public bool GetSetting(string lKey, out long lValue)
    {
        if (ObscuredPrefs.HasKey(lKey))
        {
            lValue = ObscuredPrefs.GetLong(lKey);
            return true;
        }
        // Unlike the other overloads, the default for a missing key is -1 rather than zero or
        // empty.
        lValue = -1;
        return false;
    }

    public void SetSetting(string lKey, string lValue)
    {
        m_Save = true;
        ObscuredPrefs.SetString(lKey, lValue);
    }

    public void SetSetting(string lKey, int lValue)
    {
        m_Save = true;
        ObscuredPrefs.SetInt(lKey, lValue);
    }

    public void SetSetting(string lKey, float lValue)
    {
        m_Save = true;
        ObscuredPrefs.SetFloat(lKey, lValue);
    }

    public void SetSetting(string lKey, Color lValue)
    {
        m_Save = true;
        ObscuredPrefs.SetString(lKey, ColorToString(lValue));
    }

    public void SetSetting(string lKey, bool lValue)
    {
        m_Save = true;
        ObscuredPrefs.SetBool(lKey, lValue);
    }

    public void SetSetting(string lKey, long lValue)
    {
        m_Save = true;
        ObscuredPrefs.SetLong(lKey, lValue);
    }

    public void DeleteKey(string lKey)
    {
        m_Save = true;
        ObscuredPrefs.DeleteKey(lKey);
    }

    //We have to track this, because right now we are tracking counts and that can only increase.
    public int IncrementSetting(string lKey, int lValue)
    {
        // A missing key counts as 0, so incrementing an unset key by 3 stores and returns 3.
        int lSetValue = 0;
        GetSetting(lKey, out lSetValue);
        lSetValue += lValue;
        SetSetting(lKey, lSetValue);
        return lSetValue;
    }

    public int DecrementSetting(string lKey, int lValue)
    {
        int lSetValue = 0;
        GetSetting(lKey, out lSetValue);
        lSetValue -= lValue;
        // Negative results are refused. With 2 stored, decrementing by 5 gives -3, so nothing is
        // written and -1 is returned. A result of exactly 0 is stored.
        if (lSetValue >= 0)
        {
            SetSetting(lKey, lSetValue);
            return lSetValue;
        }

        return -1;
    }

    public string ColorToString(Color lColor)
    {
        // Color32 prints out as "RGBA(255, 255, 255, 255)"
        return ((Color32)lColor).ToString();
    }

    public Color StringToColor(string lString)
    {
        // Remove junk from the string
        string lStripped = lString.Replace("RGBA(", string.Empty).Replace(")", string.Empty).Replace(" ", string.Empty);
        
        // Separate the string into its rgba components
        string[] lPieces = lStripped.Split(',');
        
        // Default to solid white, but allow us to adjust the color from there (always fully opaque)
        Color32 lColor = (Color32)Color.white;
        // Only the first three parts are read. For "RGBA(255, 128, 0, 64)" the stripped text is
        // "255,128,0,64", giving r 255, g 128 and b 0, and alpha is then forced to 255.
        lColor.r = (byte)int.Parse(lPieces[0]);
        lColor.g = (byte)int.Parse(lPieces[1]);
        lColor.b = (byte)int.Parse(lPieces[2]);
        lColor.a = 255;
        return lColor;
    }

    public bool ClearSetting(string lKey)
    {
        // Unlike DeleteKey, this marks the prefs dirty only when the key existed, and it reports
        // whether it did.
        if (ObscuredPrefs.HasKey(lKey))
        {
            ObscuredPrefs.DeleteKey(lKey);
            m_Save = true;
            return true;
        }
        
        return false;
    }
}
