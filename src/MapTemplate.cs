/*
 * Holds a fixed in-code table of 31 level rows keyed "1001" to "1031". Each row names a map config
 * and gives MapIndex, GroudIndex, a page Sequence, boss and empty flags, an UnLockBossID, start
 * and end dialogue values, a default-unlock flag and a group-end flag. The rows sit in the static
 * msData, which Dic fills once on first use. Lis and Tem call Dic themselves, so no setup call is
 * needed. Tem fetches a row by its exact ':'-joined key, and Lis gathers every row under a
 * ':'-separated prefix. The non-empty UnLockBossID values, "1001" to "1007", are the same strings
 * as the keys of the BossTemplate table.
 */
using System.Collections.Generic;

/// <summary>
/// Each instance is one level row. Dic, Lis and Tem return the stored instances themselves, so
/// changing a field, for example IsDefaultUnlock, changes it for every later lookup in the process.
/// </summary>
public class MapTemplate
{
    /// <summary>
    /// 无任何类型MAP可调对象_模板
    /// </summary>
    public string key;
    /// <summary>
    /// 关卡地图序号
    /// </summary>
    public int MapIndex;
    /// <summary>
    /// 挂点序号
    /// </summary>
    public int GroudIndex;
    /// <summary>
    /// 地图配置名
    /// </summary>
    public string MapConfigName;
    /// <summary>
    /// BOSS关
    /// </summary>
    public bool IsBossMap;
    /// <summary>
    /// 解锁条件
    /// </summary>
    public string UnLockBossID;
    /// <summary>
    /// 空关
    /// </summary>
    public bool IsNull;
    /// <summary>
    /// 开始游戏对话
    /// </summary>
    public string GameStartManage;
    /// <summary>
    /// 结束游戏对话
    /// </summary>
    public string GameOverManage;
    /// <summary>
    /// 页码排序
    /// </summary>
    public int Sequence;
    /// <summary>
    /// 默认解锁0
    /// </summary>
    public bool IsDefaultUnlock;
    /// <summary>
    /// 组内最终关卡
    /// </summary>
    public bool IsGroupEndMap;

    /// <summary>
    /// Shared by all callers for the life of the process. Every key here is a single segment, so
    /// the ':' joining in Lis and Tem only matters when a key is passed as one string.
    /// </summary>
    protected static Dictionary<string, MapTemplate> msData = new Dictionary<string, MapTemplate>();
    /// <summary>
    /// Set before the rows are added, so the population block runs at most once and later Dic calls
    /// only return msData.
    /// </summary>
    protected static bool msIsInit = false;
    /// <summary>
    /// Matches on keys only, so it cannot select rows by Sequence, IsBossMap or any other field.
    /// Lis("1010") builds "1010:" and returns just that row. Lis("101") builds "101:", which no key
    /// plus ':' starts with, so it returns an empty list rather than rows 1010 to 1019.
    /// </summary>
    public static List<MapTemplate> Lis(params object[] keys)
    {
        Dic();
        string _k = string.Empty;
        foreach (object item in keys)
        {
            _k += item.ToString() + ":";
        }
        List<MapTemplate> _list = new List<MapTemplate>();
        foreach (KeyValuePair<string, MapTemplate> dic in msData)
        {
            // The ':' added to the stored key makes a full key match its own prefix. With no
            // arguments _k is empty, and all 31 rows match because every string starts with the
            // empty string.
            if ((dic.Key.ToString() + ":").StartsWith(_k))
            {
                _list.Add(dic.Value);
            }
        }
        // The result holds the shared row objects in dictionary enumeration order, which
        // Dictionary does not guarantee, so callers needing page or index order should sort by
        // Sequence or MapIndex.
        return _list;
    }
    /// <summary>
    /// Fills the 31 rows on the first call and returns the same dictionary object every time. In
    /// every row, MapIndex is the key minus 1000, GroudIndex is MapIndex plus 100, and
    /// MapConfigName is "level_" plus the key. Row 1017, for example, has MapIndex 17, GroudIndex
    /// 117 and config "level_1017". Nothing here checks this pattern, so a new row that breaks it
    /// still loads.
    /// </summary>
    public static Dictionary<string, MapTemplate> Dic()
    {
        if (msIsInit == false)
        {
            msIsInit = true;
            MapTemplate tpl;
            // 第1行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            // Row 1001 is the only row with IsDefaultUnlock true. It is also a boss level, with
            // UnLockBossID "1001".
            tpl.key = "1001";
            tpl.MapIndex = 1;
            tpl.GroudIndex = 101;
            tpl.MapConfigName = "level_1001";
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1001";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            // Sequence is 0 for rows 1001 to 1010, 1 for rows 1011 to 1020, and 2 for rows 1021 to
            // 1031. Each value covers ten rows except the last, which covers eleven.
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = true;
            tpl.IsGroupEndMap = false;
            // Each block builds a fresh MapTemplate before filling it. Reusing the previous tpl
            // would leave several keys pointing at one object, which holds only the values set
            // last.
            msData.Add(tpl.key, tpl);
            // 第2行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1002";
            tpl.MapIndex = 2;
            tpl.GroudIndex = 102;
            tpl.MapConfigName = "level_1002";
            tpl.IsBossMap = false;
            // Rows that are not boss levels store string.Empty in UnLockBossID, while every boss
            // row holds a boss key.
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第3行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1003";
            tpl.MapIndex = 3;
            tpl.GroudIndex = 103;
            tpl.MapConfigName = "level_1003";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第4行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1004";
            tpl.MapIndex = 4;
            tpl.GroudIndex = 104;
            tpl.MapConfigName = "level_1004";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第5行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1005";
            tpl.MapIndex = 5;
            tpl.GroudIndex = 105;
            tpl.MapConfigName = "level_1005";
            // After row 1001, a boss level appears every five rows from 1005 to 1030. The
            // UnLockBossID value rises by one with each boss level: "1001" at row 1001, "1002" at
            // row 1005, and so on up to "1007" at row 1030.
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1002";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第6行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1006";
            tpl.MapIndex = 6;
            tpl.GroudIndex = 106;
            tpl.MapConfigName = "level_1006";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第7行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1007";
            tpl.MapIndex = 7;
            tpl.GroudIndex = 107;
            tpl.MapConfigName = "level_1007";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第8行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1008";
            tpl.MapIndex = 8;
            tpl.GroudIndex = 108;
            tpl.MapConfigName = "level_1008";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第9行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1009";
            tpl.MapIndex = 9;
            tpl.GroudIndex = 109;
            tpl.MapConfigName = "level_1009";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "0";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第10行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1010";
            tpl.MapIndex = 10;
            tpl.GroudIndex = 110;
            tpl.MapConfigName = "level_1010";
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1003";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            // GameOverManage changes from "0" to "3" at row 1010 and stays "3" in every later row.
            // GameStartManage is "0" in all 31 rows.
            tpl.GameOverManage = "3";
            tpl.Sequence = 0;
            tpl.IsDefaultUnlock = false;
            // IsGroupEndMap is true only in rows 1010, 1020 and 1031, which are the last rows of
            // Sequence 0, 1 and 2.
            tpl.IsGroupEndMap = true;
            msData.Add(tpl.key, tpl);
            // 第11行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1011";
            tpl.MapIndex = 11;
            tpl.GroudIndex = 111;
            tpl.MapConfigName = "level_1011";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            // From this row through row 1020, Sequence is 1.
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第12行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1012";
            tpl.MapIndex = 12;
            tpl.GroudIndex = 112;
            tpl.MapConfigName = "level_1012";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第13行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1013";
            tpl.MapIndex = 13;
            tpl.GroudIndex = 113;
            tpl.MapConfigName = "level_1013";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第14行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1014";
            tpl.MapIndex = 14;
            tpl.GroudIndex = 114;
            tpl.MapConfigName = "level_1014";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第15行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1015";
            tpl.MapIndex = 15;
            tpl.GroudIndex = 115;
            tpl.MapConfigName = "level_1015";
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1004";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第16行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1016";
            tpl.MapIndex = 16;
            tpl.GroudIndex = 116;
            tpl.MapConfigName = "level_1016";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第17行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1017";
            tpl.MapIndex = 17;
            tpl.GroudIndex = 117;
            tpl.MapConfigName = "level_1017";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第18行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1018";
            tpl.MapIndex = 18;
            tpl.GroudIndex = 118;
            tpl.MapConfigName = "level_1018";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第19行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1019";
            tpl.MapIndex = 19;
            tpl.GroudIndex = 119;
            tpl.MapConfigName = "level_1019";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第20行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1020";
            tpl.MapIndex = 20;
            tpl.GroudIndex = 120;
            tpl.MapConfigName = "level_1020";
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1005";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 1;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = true;
            msData.Add(tpl.key, tpl);
            // 第21行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1021";
            tpl.MapIndex = 21;
            tpl.GroudIndex = 121;
            tpl.MapConfigName = "level_1021";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            // From this row through the final row 1031, Sequence is 2.
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第22行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1022";
            tpl.MapIndex = 22;
            tpl.GroudIndex = 122;
            tpl.MapConfigName = "level_1022";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第23行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1023";
            tpl.MapIndex = 23;
            tpl.GroudIndex = 123;
            tpl.MapConfigName = "level_1023";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第24行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1024";
            tpl.MapIndex = 24;
            tpl.GroudIndex = 124;
            tpl.MapConfigName = "level_1024";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第25行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1025";
            tpl.MapIndex = 25;
            tpl.GroudIndex = 125;
            tpl.MapConfigName = "level_1025";
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1006";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第26行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1026";
            tpl.MapIndex = 26;
            tpl.GroudIndex = 126;
            tpl.MapConfigName = "level_1026";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第27行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1027";
            tpl.MapIndex = 27;
            tpl.GroudIndex = 127;
            tpl.MapConfigName = "level_1027";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第28行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1028";
            tpl.MapIndex = 28;
            tpl.GroudIndex = 128;
            tpl.MapConfigName = "level_1028";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第29行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1029";
            tpl.MapIndex = 29;
            tpl.GroudIndex = 129;
            tpl.MapConfigName = "level_1029";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 第30行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1030";
            tpl.MapIndex = 30;
            tpl.GroudIndex = 130;
            tpl.MapConfigName = "level_1030";
            // Rows 1010 and 1020 are both boss levels and group ends. This boss level at row 1030
            // is not flagged as a group end, because in Sequence 2 that flag sits on row 1031.
            tpl.IsBossMap = true;
            tpl.UnLockBossID = "1007";
            tpl.IsNull = false;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = false;
            msData.Add(tpl.key, tpl);
            // 最后一行 唯一id,关卡地图序号,挂点序号,地图配置名,BOSS关,解锁条件,空关,开始游戏对话,结束游戏对话,页码排序,默认解锁0,组内最终关卡
            tpl = new MapTemplate();
            tpl.key = "1031";
            tpl.MapIndex = 31;
            tpl.GroudIndex = 131;
            tpl.MapConfigName = "level_1031";
            tpl.IsBossMap = false;
            tpl.UnLockBossID = string.Empty;
            // Row 1031 is the only row with IsNull true. It still has a config name, "level_1031",
            // and an index pair of 31 and 131.
            tpl.IsNull = true;
            tpl.GameStartManage = "0";
            tpl.GameOverManage = "3";
            tpl.Sequence = 2;
            tpl.IsDefaultUnlock = false;
            tpl.IsGroupEndMap = true;
            // Dictionary.Add throws ArgumentException on a repeated key, so a copied row block
            // must get a new key before it is added.
            msData.Add(tpl.key, tpl);

        }
        // Returns the live shared dictionary, not a copy, so adding or removing entries through it
        // changes what Lis and Tem find.
        return msData;
    }
    /// <summary>
    /// Map keys have one segment, so Tem(1005) or Tem("1005") finds row 1005, while Tem("10", "05")
    /// builds "10:05" and returns null. keys[0] is read without a length check, so a call with no
    /// arguments throws IndexOutOfRangeException, and a null argument throws at ToString.
    /// </summary>
    public static MapTemplate Tem(params object[] keys)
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
        MapTemplate tpl;
        // A missing key gives null instead of an exception, so a caller that indexes by a computed
        // key must check before reading fields.
        return msData.TryGetValue(_k_buf.ToString(), out tpl) ? tpl : null;
    }
}
