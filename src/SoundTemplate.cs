/*
 * Holds a fixed in-code table of ten sound rows, each with a file name, two mutex ids, a delay, a
 * loop flag and a volume. Each key is a category and a name joined with ':', such as "SFX:hit".
 * The rows sit in the static msData, which Dic fills once on first use; Lis and Tem call Dic
 * themselves. Tem takes the category and the name and joins them into the exact key, while Lis
 * returns every row in a category.
 */
using System.Collections.Generic;

public class SoundTemplate
{
    /// <summary>
    /// 无任何类型Sound可调对象_模板
    /// </summary>
    public string key;
    /// <summary>
    /// 互斥音效
    /// </summary>
    public string MutexSoundID;
    /// <summary>
    /// 互斥清空序号音效
    /// </summary>
    public string MutexAndStopSoundID;
    /// <summary>
    /// 文件名
    /// </summary>
    public string Name;
    /// <summary>
    /// 发声间隔
    /// </summary>
    public float Delay;
    /// <summary>
    /// 是否循环
    /// </summary>
    public bool IsLoop;
    /// <summary>
    /// 音量
    /// </summary>
    public float Volume;

    /// <summary>
    /// Keys here have two segments, category then name, unlike the single-segment keys in the boss
    /// and map tables.
    /// </summary>
    protected static Dictionary<string, SoundTemplate> msData = new Dictionary<string, SoundTemplate>();
    protected static bool msIsInit = false;
    /// <summary>
    /// Lis("SFX") builds the prefix "SFX:" and returns the eight SFX rows. Lis("SFX", "hit")
    /// returns just "SFX:hit", and Lis("SF") returns nothing, because matching stops at ":"
    /// boundaries.
    /// </summary>
    public static List<SoundTemplate> Lis(params object[] keys)
    {
        Dic();
        string _k = string.Empty;
        foreach (object item in keys)
        {
            _k += item.ToString() + ":";
        }
        List<SoundTemplate> _list = new List<SoundTemplate>();
        foreach (KeyValuePair<string, SoundTemplate> dic in msData)
        {
            if ((dic.Key.ToString() + ":").StartsWith(_k))
            {
                _list.Add(dic.Value);
            }
        }
        return _list;
    }
    /// <summary>
    /// Fills the ten rows once and returns the same dictionary on every call. Common and BGM hold
    /// one row each, and SFX holds eight. In every row, Name equals the part of the key after ':',
    /// Delay is 0, and both mutex fields are string.Empty.
    /// </summary>
    public static Dictionary<string, SoundTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            SoundTemplate tpl;
            // 第1行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "Common:button";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "button";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第2行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "BGM:bg";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "bg";
            tpl.Delay = 0f;
            // "BGM:bg" is the only row with IsLoop true.
            tpl.IsLoop = true;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第3行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:star";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "star";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // The second star sound, which StarControl.PlaySound_B plays.
            tpl = new SoundTemplate();
            tpl.key = "SFX:star2";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "star2";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第4行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:ribbon";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "ribbon";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第5行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:crash";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "crash";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            // "SFX:crash" is the only row below full volume, at 0.4; every other row uses 1.
            tpl.Volume = 0.4f;
            msData.Add(tpl.key, tpl);
            // 第6行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:hit";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "hit";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第7行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:turntable";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "turntable";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第8行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:coins";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "coins";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);
            // 第9行 唯一id,互斥音效,互斥清空序号音效,文件名,发声间隔,是否循环,音量
            tpl = new SoundTemplate();
            tpl.key = "SFX:getware";
            tpl.MutexSoundID = string.Empty;
            tpl.MutexAndStopSoundID = string.Empty;
            tpl.Name = "getware";
            tpl.Delay = 0f;
            tpl.IsLoop = false;
            tpl.Volume = 1f;
            msData.Add(tpl.key, tpl);

        }
        return msData;
    }
    /// <summary>
    /// Tem("SFX", "hit") builds "SFX:hit" and returns that row. Tem("hit") builds "hit" and returns
    /// null, because the category is part of the key. Tem("SFX:hit") also works, since a single
    /// argument is used as the whole key. A call with no arguments throws IndexOutOfRangeException
    /// at keys[0].
    /// </summary>
    public static SoundTemplate Tem(params object[] keys)
    {
        Dic();
        System.Text.StringBuilder _k_buf = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                _k_buf.Append(":").Append(keys[i].ToString());
            }
        }
        SoundTemplate tpl;
        // Returns the shared stored instance, or null when no row has that exact key.
        return msData.TryGetValue(_k_buf.ToString(), out tpl) ? tpl : null;
    }
}
