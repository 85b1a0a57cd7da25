/*
 * Holds a fixed in-code table of boss display settings keyed by a string id. Each row gives an
 * icon, an icon for the locked state, a model name, and the scale, offset and rotation to apply to
 * that model. The rows live in the static msData, which Dic fills the first time it runs. Lis and
 * Tem both call Dic before reading, so callers need no setup call and may use any of the three
 * first. Tem finds one row by joining its arguments with ':' into an exact key, and Lis returns
 * every row whose key begins with the given ':'-separated segments.
 */
using System.Collections.Generic;

/// <summary>
/// Each instance is one table row. The fields are public, and Dic, Lis and Tem hand out the very
/// instances stored in msData, so writing to a field changes what every later caller sees.
/// </summary>
public class BossTemplate
{
    /// <summary>
    /// 无任何类型BOSS可调对象_模板
    /// </summary>
    public string key;
    /// <summary>
    /// 图标
    /// </summary>
    public string IconName;
    /// <summary>
    /// 图标(未解锁)
    /// </summary>
    public string NoIconName;
    /// <summary>
    /// 模型名
    /// </summary>
    public string PrefabName;
    /// <summary>
    /// 缩放X
    /// </summary>
    public float ScaleX;
    /// <summary>
    /// 缩放Y
    /// </summary>
    public float ScaleY;
    /// <summary>
    /// 缩放Z
    /// </summary>
    public float ScaleZ;
    /// <summary>
    /// 偏移量X
    /// </summary>
    public float PositionX;
    /// <summary>
    /// 偏移量Y
    /// </summary>
    public float PositionY;
    /// <summary>
    /// 偏移量Z
    /// </summary>
    public float PositionZ;
    /// <summary>
    /// 角度X
    /// </summary>
    public float RotateX;
    /// <summary>
    /// 角度Y
    /// </summary>
    public float RotateY;
    /// <summary>
    /// 角度Z
    /// </summary>
    public float RotateZ;

    /// <summary>
    /// Shared by every caller for the life of the process. Keys are single-segment row ids from
    /// "1001" to "1009", and no code shown removes entries.
    /// </summary>
    protected static Dictionary<string, BossTemplate> msData = new Dictionary<string, BossTemplate>();
    /// <summary>
    /// The first Dic call sets this to true before adding rows, so the rows are added once and
    /// every later call goes straight to the return.
    /// </summary>
    protected static bool msIsInit = false;
    /// <summary>
    /// Returns every row whose key lies under the given segments. With keys = {"1001"} the prefix
    /// is "1001:" and only row 1001 matches. With no arguments the prefix is empty, every key
    /// starts with it, and all nine rows come back. A null argument throws a NullReferenceException
    /// at ToString.
    /// </summary>
    public static List<BossTemplate> Lis(params object[] keys)
    {
        Dic();
        string _k = string.Empty;
        foreach (object item in keys)
        {
            _k += item.ToString() + ":";
        }
        List<BossTemplate> _list = new List<BossTemplate>();
        foreach (KeyValuePair<string, BossTemplate> dic in msData)
        {
            // Appending ':' to the stored key lets a full key match itself and stops a partial
            // segment from matching. Lis("100") builds "100:", which "1001:" does not start with,
            // so it returns an empty list rather than rows 1001 to 1009.
            if ((dic.Key.ToString() + ":").StartsWith(_k))
            {
                _list.Add(dic.Value);
            }
        }
        // The list holds the shared instances in the dictionary's enumeration order, which the
        // Dictionary contract does not promise.
        return _list;
    }
    /// <summary>
    /// Fills msData on the first call and returns that same dictionary object on every call, not a
    /// copy, so changes made through it are seen by Lis and Tem.
    /// </summary>
    public static Dictionary<string, BossTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            BossTemplate tpl;
            // 第1行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            // Every block first creates a new BossTemplate; reusing the previous tpl would store
            // one object under several keys.
            tpl.key = "1001";
            tpl.IconName = "boss_icon_00";
            tpl.NoIconName = "boss_icon_off_00";
            tpl.PrefabName = "CH_10";
            tpl.ScaleX = 10f;
            tpl.ScaleY = 10f;
            tpl.ScaleZ = 10f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = -145f;
            tpl.RotateZ = 0f;
            // Dictionary.Add throws ArgumentException on a repeated key, so each new row needs a
            // key not used above.
            msData.Add(tpl.key, tpl);
            // 第2行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1002";
            tpl.IconName = "boss_icon_01";
            tpl.NoIconName = "boss_icon_off_01";
            tpl.PrefabName = "CH_01";
            tpl.ScaleX = 11f;
            tpl.ScaleY = 11f;
            tpl.ScaleZ = 11f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = -165f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第3行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1003";
            tpl.IconName = "boss_icon_02";
            tpl.NoIconName = "boss_icon_off_02";
            tpl.PrefabName = "CH_02";
            tpl.ScaleX = 12f;
            tpl.ScaleY = 12f;
            tpl.ScaleZ = 12f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = -150f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第4行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1004";
            tpl.IconName = "boss_icon_03";
            tpl.NoIconName = "boss_icon_off_03";
            tpl.PrefabName = "CH_03";
            tpl.ScaleX = 11f;
            tpl.ScaleY = 11f;
            tpl.ScaleZ = 11f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = -130f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第5行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1005";
            tpl.IconName = "boss_icon_04";
            tpl.NoIconName = "boss_icon_off_04";
            tpl.PrefabName = "CH_04";
            tpl.ScaleX = 11f;
            tpl.ScaleY = 11f;
            tpl.ScaleZ = 11f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = -145f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第6行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1006";
            tpl.IconName = "boss_icon_05";
            tpl.NoIconName = "boss_icon_off_05";
            tpl.PrefabName = "CH_05";
            tpl.ScaleX = 10f;
            tpl.ScaleY = 10f;
            tpl.ScaleZ = 10f;
            tpl.PositionX = 0.2f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = 120f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第7行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1007";
            tpl.IconName = "boss_icon_07";
            tpl.NoIconName = "boss_icon_off_07";
            tpl.PrefabName = "CH_07";
            tpl.ScaleX = 10f;
            tpl.ScaleY = 10f;
            tpl.ScaleZ = 10f;
            tpl.PositionX = 0.3f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = -125f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第8行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1008";
            tpl.IconName = "boss_icon_08";
            tpl.NoIconName = "boss_icon_off_08";
            tpl.PrefabName = "CH_08";
            tpl.ScaleX = 12f;
            tpl.ScaleY = 12f;
            tpl.ScaleZ = 12f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = 180f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);
            // 第9行 唯一id,图标,图标(未解锁),模型名,X缩放,Y缩放,Z缩放,X偏移量,Y偏移量,Z偏移量,X角度,Y角度,Z角度
            tpl = new BossTemplate();
            tpl.key = "1009";
            tpl.IconName = "boss_icon_09";
            tpl.NoIconName = "boss_icon_off_09";
            tpl.PrefabName = "CH_09";
            tpl.ScaleX = 12f;
            tpl.ScaleY = 12f;
            tpl.ScaleZ = 12f;
            tpl.PositionX = 0f;
            tpl.PositionY = -0.5f;
            tpl.PositionZ = 0f;
            tpl.RotateX = 0f;
            tpl.RotateY = 180f;
            tpl.RotateZ = 0f;
            msData.Add(tpl.key, tpl);

        }
        return msData;
    }
    /// <summary>
    /// Looks up exactly one row. The arguments are turned into strings and joined with ':' with no
    /// trailing separator, so Tem(1001) and Tem("1001") both look up "1001". keys[0] is read
    /// without a length check, so a call with no arguments throws IndexOutOfRangeException.
    /// </summary>
    public static BossTemplate Tem(params object[] keys)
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
        BossTemplate tpl;
        // A missing key returns null rather than throwing, so callers must check the result before
        // using its fields.
        return msData.TryGetValue(_k_buf.ToString(), out tpl) ? tpl : null;
    }
}
