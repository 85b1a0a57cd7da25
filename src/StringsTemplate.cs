/*
 * Holds a fixed table of six texts keyed by id. Dic fills the shared static dictionary on its
 * first call, and Tem calls Dic before every lookup, so the table is ready whichever is called
 * first. Tem joins its keys into one id and returns that row, or null when there is none.
 */
using System.Collections.Generic;

/// <summary>
/// Fixed text table keyed "@1004" and so on. Rows are built in code on first use and are never
/// reloaded.
/// </summary>
public class StringsTemplate
{
    /// <summary>
    /// 唯一id
    /// </summary>
    public string key;
    /// <summary>
    /// 文本
    /// </summary>
    public string text;

    protected static Dictionary<string, StringsTemplate> msData = new Dictionary<string, StringsTemplate>();
    /// <summary>
    /// This is set before the rows are added, so a later call returns the same dictionary without
    /// adding the rows again (Add would throw on a repeated key).
    /// </summary>
    protected static bool msIsInit = false;
    public static Dictionary<string, StringsTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            StringsTemplate tpl;
            // 第1行 唯一id,文本
            tpl = new StringsTemplate();
            tpl.key = "@1004";
            tpl.text = "This level is locked";
            msData.Add(tpl.key, tpl);
            // 第2行 唯一id,文本
            tpl = new StringsTemplate();
            tpl.key = "@1008";
            tpl.text = "Come and play this ball shooter with me!";
            msData.Add(tpl.key, tpl);
            // 第3行 唯一id,文本
            tpl = new StringsTemplate();
            tpl.key = "@1009";
            tpl.text = "Level";
            msData.Add(tpl.key, tpl);
            // 第4行 唯一id,文本
            tpl = new StringsTemplate();
            tpl.key = "@1010";
            tpl.text = "The video is not ready, please try again later";
            msData.Add(tpl.key, tpl);
            // 第5行 唯一id,文本
            tpl = new StringsTemplate();
            tpl.key = "@1012";
            tpl.text = "Boss Level";
            msData.Add(tpl.key, tpl);
            // 第6行 唯一id,文本
            tpl = new StringsTemplate();
            tpl.key = "@1013";
            tpl.text = "Game Over";
            msData.Add(tpl.key, tpl);

        }
        return msData;
    }
    public static StringsTemplate Tem(params object[] keys)
    {
        Dic();
        // Keys are joined with colons: Tem("@1009") looks up "@1009", while Tem("@1009", 2) looks
        // up "@1009:2", which no row has, so it gives null.
        System.Text.StringBuilder _k_buf = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                _k_buf.Append(":").Append(keys[i].ToString());
            }
        }
        StringsTemplate tpl;
        return msData.TryGetValue(_k_buf.ToString(), out tpl) ? tpl : null;
    }
}
