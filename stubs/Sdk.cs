// Stand-in for the game maker's own SDK (WJUtils, WJSound2D, NCUtils, MT) and for the Facebook
// SDK namespace. Finding and instantiating objects is real; ads, rating, device, native actions,
// sound, sharing and analytics are plain stand-ins for services this machine lacks: they write
// what they would do to the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class WJUtils
{
    /// <summary>No ad is ever ready unless a test sets these.</summary>
    public static bool InterstitialReady = false;
    public static bool RewardVideoReady = false;

    public static event Action onInterstitialStart;
    public static event Action onInterstitialStop;
    public static event Action<string, int> OnGetFreeRewardVideoClose;

    private static bool sAdsVisible = false;
    private static HashSet<string> sFreeUnlocked = new HashSet<string>();

    /// <summary>
    /// The T component of the first object named name, searching go itself and all its
    /// descendants (inactive ones too) depth first; null when none.
    /// </summary>
    public static T FindComponent<T>(GameObject go, string name) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        if (go.name == name)
        {
            T component = go.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        Transform transform = go.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            T found = FindComponent<T>(transform.GetChild(i).gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>The direct child of go named name, or null.</summary>
    public static GameObject FindGameObjectByName(GameObject go, string name)
    {
        Transform child = go == null ? null : go.transform.Find(name);
        return child == null ? null : child.gameObject;
    }

    /// <summary>The first descendant of go named name (depth first), or null.</summary>
    public static GameObject FindGameObjectByNameInAllChildren(GameObject go, string name)
    {
        if (go == null)
        {
            return null;
        }
        foreach (Transform child in go.transform)
        {
            GameObject found = child.name == name ? child.gameObject : FindGameObjectByNameInAllChildren(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>A clone of the prefab at path under parent; null (and an error) when missing.</summary>
    public static GameObject InstantiatePrefab(string path, GameObject parent = null)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("[WJUtils] prefab not found: " + path);
            return null;
        }
        return UnityEngine.Object.Instantiate(prefab, parent == null ? null : parent.transform);
    }

    // ---- banner ----
    public static void ShowAds(string position)
    {
        if (!sAdsVisible)
        {
            sAdsVisible = true;
            Debug.Log("[ads] banner shown (" + position + ")");
        }
    }

    public static void HideAds()
    {
        if (sAdsVisible)
        {
            sAdsVisible = false;
            Debug.Log("[ads] banner hidden");
        }
    }

    public static bool IsAdsVisible()
    {
        return sAdsVisible;
    }

    // ---- interstitial ----
    public static bool IsInterstitialReady()
    {
        return InterstitialReady;
    }

    /// <summary>
    /// When ready, the interstitial starts and closes on the next frame; otherwise it is only
    /// logged.
    /// </summary>
    public static void ShowInterstitial(int from)
    {
        if (!InterstitialReady)
        {
            Debug.Log("[ads] interstitial not ready (from " + from + ")");
            return;
        }
        Debug.Log("[ads] interstitial shown (from " + from + ")");
        AdsRunner.Next(() =>
        {
            onInterstitialStart?.Invoke();
            Debug.Log("[ads] interstitial closed");
            onInterstitialStop?.Invoke();
        });
    }

    // ---- rewarded video ----
    public static bool IsGetFreeRewardVideoReady(bool isCheck, string key)
    {
        return RewardVideoReady;
    }

    /// <summary>
    /// When ready, the video is watched to the end on the next frame: key is unlocked and
    /// OnGetFreeRewardVideoClose is raised with 1.
    /// </summary>
    public static void PlayGetFreeRewardVideo(string key, bool isShowTips)
    {
        if (!RewardVideoReady)
        {
            Debug.Log("[ads] rewarded video not ready (" + key + ")");
            return;
        }
        Debug.Log("[ads] rewarded video shown (" + key + ")");
        AdsRunner.Next(() =>
        {
            sFreeUnlocked.Add(key);
            Debug.Log("[ads] rewarded video closed (" + key + ")");
            OnGetFreeRewardVideoClose?.Invoke(key, 1);
        });
    }

    public static bool IsGetFreeUnlocked(string key)
    {
        return sFreeUnlocked.Contains(key);
    }

    // ---- rating, device, native actions ----
    public static void FirstTimeRating(string title, string message, string url)
    {
        Debug.Log("[rating] title=\"" + title + "\" message=\"" + message + "\" url=" + url);
    }

    public static void CallAction_Void(int action, string arg)
    {
        Debug.Log("[action] " + action + " \"" + arg + "\"");
    }

    /// <summary>A stable 8-digit hex id made from the machine name (FNV-1a).</summary>
    public static string GetDeviceUID()
    {
        uint hash = 2166136261;
        foreach (char c in Environment.MachineName)
        {
            hash = (hash ^ c) * 16777619;
        }
        return hash.ToString("x8");
    }

    /// <summary>Runs queued ad callbacks on the next frame.</summary>
    private class AdsRunner : MonoBehaviour
    {
        private static AdsRunner sInst;
        private List<Action> mQueue = new List<Action>();

        public static void Next(Action action)
        {
            if (sInst == null)
            {
                GameObject go = new GameObject("___WJAdsRunner");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sInst = go.AddComponent<AdsRunner>();
            }
            sInst.mQueue.Add(action);
        }

        private void Update()
        {
            if (mQueue.Count == 0)
            {
                return;
            }
            List<Action> actions = new List<Action>(mQueue);
            mQueue.Clear();
            foreach (Action action in actions)
            {
                action();
            }
        }
    }
}

public static class WJSound2D
{
    private const string KEY_MUTE_BACKGROUND = "WJSound2D_MuteBackground";
    /// <summary>An effect counts as playing for this long (unscaled seconds).</summary>
    private const float EFFECT_LENGTH = 0.5f;

    private static string sBackground = null;
    private static string sEffect = null;
    private static float sEffectTime = 0f;

    /// <summary>Kept in PlayerPrefs; while set the background is silent.</summary>
    public static bool MuteBackground
    {
        get { return PlayerPrefs.GetInt(KEY_MUTE_BACKGROUND, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_MUTE_BACKGROUND, value ? 1 : 0);
            PlayerPrefs.Save();
            Debug.Log("[sound] background " + (value ? "muted" : "unmuted"));
            if (!value && sBackground != null)
            {
                Debug.Log("[sound] background " + sBackground);
            }
        }
    }

    public static void PlayBackground(string name, float volume = 1f)
    {
        sBackground = name;
        Debug.Log("[sound] background " + name + (MuteBackground ? " (muted)" : string.Empty));
    }

    public static void PlayEffect(string name, float volume = 1f)
    {
        sEffect = name;
        sEffectTime = Time.unscaledTime;
        Debug.Log("[sound] effect " + name);
    }

    public static bool IsPlayingEffect(string name)
    {
        return sEffect != null && sEffect == name && Time.unscaledTime - sEffectTime < EFFECT_LENGTH;
    }

    public static void StopAllEffect()
    {
        sEffect = null;
    }
}

public static class NCUtils
{
    public static void ShareMore(string text, string url, string imagePath)
    {
        Debug.Log("[share] text=\"" + text + "\" url=" + url + " image=" + imagePath);
    }
}

/// <summary>Analytics: each event and its values go to the log in one line.</summary>
public static class MT
{
    public enum ADS_FAILED
    {
        NotReady,
        Cooldown,
        Timeout,
    }

    public static void Track(string name, params object[] values)
    {
        string line = "[MT] " + name;
        if (values != null)
        {
            foreach (object value in values)
            {
                line += " " + Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
        Debug.Log(line);
    }

    public static void TrackADS(string kind, int a, int from, ADS_FAILED reason)
    {
        Debug.Log("[MT] ads " + kind + " " + a + " " + from + " " + reason);
    }
}

namespace Facebook.Unity
{
    /// <summary>The scripts only import this namespace.</summary>
    public static class FB
    {
    }
}
