using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers: texts, settings flags, sound, ads and snapshots.
/// </summary>
public static class Common
{
    public enum AdsPosition
    {
        Bottom,
    }

    private const string KEY_SOUND_EFFECT = "IsHaveSoundEffect";
    private const string KEY_SHOCK_EFFECT = "IsHaveShockEffect";

    /// <summary>
    /// The StringsTemplate text of key, or the key itself when the table has no such row.
    /// </summary>
    public static string GetString(string key)
    {
        StringsTemplate tpl = StringsTemplate.Tem(key);
        return tpl != null ? tpl.text : key;
    }

    /// <summary>
    /// Sets the Text of the child named child to the formatted text of key.
    /// </summary>
    public static void SetString(GameObject go, string child, string key, params object[] args)
    {
        Text text = WJUtils.FindComponent<Text>(go, child);
        text.text = (args == null || args.Length == 0) ? GetString(key) : string.Format(GetString(key), args);
    }

    public static GameObject InstantiateDump(string path, GameObject parent)
    {
        return WJUtils.InstantiatePrefab(path, parent);
    }

    /// <summary>
    /// The value under key as a string, or def when the key is absent or null.
    /// </summary>
    public static string TryGetData(JsonData data, string key, string def)
    {
        if (data == null || !data.IsObject || !((System.Collections.IDictionary)data).Contains(key))
        {
            return def;
        }
        JsonData value = data[key];
        return value == null ? def : value.ToString();
    }

    /// <summary>
    /// Sound effects on (true, the default) or off, kept in PlayerPrefs.
    /// </summary>
    public static bool IsHaveSoundEffect
    {
        get { return PlayerPrefs.GetInt(KEY_SOUND_EFFECT, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_SOUND_EFFECT, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Vibration on (true, the default) or off, kept in PlayerPrefs.
    /// </summary>
    public static bool IsHaveShockEffect
    {
        get { return PlayerPrefs.GetInt(KEY_SHOCK_EFFECT, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_SHOCK_EFFECT, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static void PlaySoundEffect(string key)
    {
        if (!IsHaveSoundEffect)
        {
            return;
        }
        SoundTemplate tpl = SoundTemplate.Tem(key);
        if (tpl != null)
        {
            WJSound2D.PlayEffect(tpl.Name, tpl.Volume);
        }
    }

    public static bool IsPlaySoundEffect(string key)
    {
        SoundTemplate tpl = SoundTemplate.Tem(key);
        return tpl != null && WJSound2D.IsPlayingEffect(tpl.Name);
    }

    /// <summary>
    /// Starts the background track; WJSound2D keeps it silent while MuteBackground is set.
    /// </summary>
    public static void PlayBackground(string key)
    {
        SoundTemplate tpl = SoundTemplate.Tem(key);
        if (tpl != null)
        {
            WJSound2D.PlayBackground(tpl.Name, tpl.Volume);
        }
    }

    public static void ShowAds(AdsPosition pos)
    {
        WJUtils.ShowAds(pos.ToString());
    }

    public static void ShowChartBoost(bool isShow, bool isWait, int from)
    {
        if (isShow)
        {
            WJUtils.ShowInterstitial(from);
        }
    }

    /// <summary>
    /// Renders cam into a new w x h texture.
    /// </summary>
    public static Texture2D Snapshoot(Camera cam, int w, int h)
    {
        RenderTexture rt = new RenderTexture(w, h, 24);
        cam.targetTexture = rt;
        cam.Render();
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(w, h, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, w, h), 0, 0);
        texture.Apply();
        cam.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(rt);
        return texture;
    }
}
