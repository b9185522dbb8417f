/*
 * Wraps PlayerPrefs keys as properties, and each getter returns a built-in default until a value
 * has been set. Booleans are stored as the ints 1 and 0. The guest account name and password
 * defaults are built from SystemInfo.deviceUniqueIdentifier, so they stay the same on one device
 * while nothing has been saved.
 */
using UnityEngine;

/// <summary>
/// The player's saved settings, kept in PlayerPrefs. The first start uses a guest account made
/// from the device id.
/// </summary>
public class PlayerPreference : NormalSingleton<PlayerPreference>
{
    public string AccountName
    {
        // The default is not written back, so the name keeps following the device id until the
        // setter stores one.
        get { return PlayerPrefs.GetString("AccountName", "guest_" + SystemInfo.deviceUniqueIdentifier); }
        // PlayerPrefs holds the value in memory and writes it to disk on PlayerPrefs.Save or a
        // normal quit.
        set { PlayerPrefs.SetString("AccountName", value); }
    }

    public string AccountPassword
    {
        get { return PlayerPrefs.GetString("AccountPassword", "pwd_" + SystemInfo.deviceUniqueIdentifier + "_guest"); }
        set { PlayerPrefs.SetString("AccountPassword", value); }
    }

    public string PlayerName
    {
        get { return PlayerPrefs.GetString("PlayerName", "Player"); }
        set { PlayerPrefs.SetString("PlayerName", value); }
    }

    public int PlayerCarModelId
    {
        get { return PlayerPrefs.GetInt("PlayerCarModelId", 20001); }
        set { PlayerPrefs.SetInt("PlayerCarModelId", value); }
    }

    public int PlayerMonsterModelId
    {
        get { return PlayerPrefs.GetInt("PlayerMonsterModelId", 30001); }
        set { PlayerPrefs.SetInt("PlayerMonsterModelId", value); }
    }

    public bool NeedTutorise
    {
        // The key reads as true while it is absent; any stored value other than 1 reads as false.
        get { return PlayerPrefs.GetInt("NeedTutorise", 1) == 1; }
        set { PlayerPrefs.SetInt("NeedTutorise", value ? 1 : 0); }
    }

    public bool IsFirstRateBonous
    {
        get { return PlayerPrefs.GetInt("IsFirstRateBonous", 1) == 1; }
        set { PlayerPrefs.SetInt("IsFirstRateBonous", value ? 1 : 0); }
    }

    public int Rate_State
    {
        get { return PlayerPrefs.GetInt("Rate_State", 0); }
        set { PlayerPrefs.SetInt("Rate_State", value); }
    }

    // Won matches that went on to the growth panel
    public int PlayTimeTrack
    {
        get { return PlayerPrefs.GetInt("PlayTimeTrack", 0); }
        set { PlayerPrefs.SetInt("PlayTimeTrack", value); }
    }
}
