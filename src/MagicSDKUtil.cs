/*
 * Reads the in_app_opts online parameter from MagicSdk and uses its values to decide when to show
 * interstitials, banners and the rating prompt. ShowInterstitial, ShowBanner, NeedToShowRateBoard
 * and GetCurrentRateState each fetch the whole option string again and pull out one key through
 * parseUMengOnlineConfig. An empty result makes them return early or give a default. Most
 * decisions compare the numeric value with PlayerPreference's PlayTimeTrack count.
 */
using System;
using UnityEngine;

public static class MagicSDKUtil
{
    public static void ShowInterstitial()
    {
        string OnlineConfig = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_opts");
        string STR_AdInt = parseUMengOnlineConfig(OnlineConfig, "ad_interstitial");
        if (STR_AdInt == String.Empty)
        {
            return;
        }
        // Convert.ToInt32 throws FormatException when the value is not an integer.
        int AdIntround = Convert.ToInt32(STR_AdInt);

        // Shows an ad every AdIntround plays: with 3, a PlayTimeTrack of 3, 6 or 9 shows one and 4
        // does not. Zero turns ads off and keeps the modulo from dividing by zero.
        if (AdIntround != 0 && NormalSingleton<PlayerPreference>.Instance.PlayTimeTrack % AdIntround == 0)
        {
            MagicSingleton<MagicSdk>.Instance.ShowInterstitial();
        }
    }

    public static void ShowBanner()
    {
        string OnlineConfig = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_opts");
        string STR_Banner = parseUMengOnlineConfig(OnlineConfig, "ad_banner");
        if (STR_Banner == String.Empty)
        {
            return;
        }

        // 0 hides the banner, 2 shows it only when IsFirstRateBonous is set, and 1, 3 or any other
        // number shows it.
        switch (Convert.ToInt32(STR_Banner))
        {
            case 0:
                MagicSingleton<MagicSdk>.Instance.HideBanner();
                break;
            case 1:
                MagicSingleton<MagicSdk>.Instance.ShowBanner();
                break;
            case 2:
                if (NormalSingleton<PlayerPreference>.Instance.IsFirstRateBonous)
                {
                    MagicSingleton<MagicSdk>.Instance.ShowBanner();
                }
                break;
            case 3:
                MagicSingleton<MagicSdk>.Instance.ShowBanner();
                break;
            default:
                MagicSingleton<MagicSdk>.Instance.ShowBanner();
                break;
        }
    }

    public static bool NeedToShowRateBoard()
    {
        string OnlineConfig = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_opts");
        string STR_RatePop = parseUMengOnlineConfig(OnlineConfig, "rate_pop");
        if (STR_RatePop == String.Empty)
        {
            return false;
        }
        int RatePop = Convert.ToInt32(STR_RatePop);
        // This is an exact match, unlike the interstitial modulo: with rate_pop 5 the prompt is
        // due only when PlayTimeTrack is 5, and 0 never triggers it.
        if (RatePop != 0 && NormalSingleton<PlayerPreference>.Instance.PlayTimeTrack == RatePop)
        {
            return true;
        }
        return false;
    }

    public static int GetCurrentRateState()
    {
        string OnlineConfig = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_opts");
        string STR_RatePopType = parseUMengOnlineConfig(OnlineConfig, "rate_pop_type");
        if (STR_RatePopType == String.Empty)
        {
            // -1 means no rate_pop_type is set; otherwise the raw integer is returned for callers
            // to interpret.
            return -1;
        }
        return Convert.ToInt32(STR_RatePopType);
    }

    public static void RateUs()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=smashy.city.games.run.crash.smashy.cars.multiplayer");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=smashy.city.games.run.crash.smashy.cars.multiplayer");
        }
    }

    // 格式 {key=value}{key=value}
    public static string parseUMengOnlineConfig(string str, string keyStr)
    {
        // Scans one character at a time. '{' opens an entry, characters before '=' build the key
        // and those after it the value, and spaces, tabs and newlines are dropped. '}' closes the
        // entry and compares its key. Example: looking up rate_pop in "{ad_banner =
        // 2}{rate_pop=5}" gathers key ad_banner with value 2, resets at the first '}', and returns
        // "5" at the second.
        if (str != string.Empty && keyStr != string.Empty)
        {
            int num = str.Length;
            string CurrentKeyStr = string.Empty;
            string CurrentValStr = string.Empty;
            bool isValueR = false;
            bool isThisConfigOpen = false;
            for (int i = 0; i < num; i++)
            {
                if (str[i] == '{')
                {
                    isThisConfigOpen = true;
                }
                else if (str[i] == '}')
                {
                    isThisConfigOpen = false;
                    isValueR = false;
                    // Only the first matching entry is returned, so a key that appears twice gives
                    // its earlier value.
                    if (string.Compare(keyStr, CurrentKeyStr) == 0)
                    {
                        return CurrentValStr;
                    }
                    CurrentKeyStr = string.Empty;
                    CurrentValStr = string.Empty;
                }
                else if (str[i] == '=' && isThisConfigOpen)
                {
                    isValueR = true;
                }
                else if (str[i] != ' ' && str[i] != '\n' && str[i] != '\t' && !isValueR && isThisConfigOpen)
                {
                    CurrentKeyStr += str[i];
                }
                else if (isValueR && str[i] != ' ' && str[i] != '\n' && str[i] != '\t')
                {
                    CurrentValStr += str[i];
                }
            }
        }
        // Reached when either argument is empty or no closed entry has the key; an entry without
        // its closing '}' is never matched.
        Debug.Log("Maybe UMengOnlineConfigSTR is unable !");
        return string.Empty;
    }
}
