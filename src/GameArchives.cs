/*
 * Keeps the player's save data in static fields backed by PlayerPrefs: coin and tip counters, a
 * daily login count, per-level records, unlocked bosses and the A/B config choice. Init runs its
 * steps once, guarded by isInit, in this order: login count, basic counters, level records, then
 * boss state. Inst triggers Init lazily, and callers such as GameScene call it directly. Level
 * templates are grouped by Sequence into Dic_AllMapTemp, and records of unlocked levels go into
 * Dic_MapDataCollect, keyed by Sequence and then by map key. SaveGarde updates a record after each
 * play, unlocks the next level and bosses, and writes the record back.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
//游戏存档类
public class GameArchives
{
    #region 单例模式
    /// <summary>
    /// Holds the lazily created instance; all archive data lives in static members, so the instance
    /// itself carries no state.
    /// </summary>
    private static GameArchives _gamearchives = null;
    public static GameArchives Inst
    {
        get
        {
            if (_gamearchives == null)
            {
                _gamearchives = new GameArchives();
                // Init runs after the instance is stored, and its isInit flag makes this call a
                // no-op when Init was already called directly.
                Init();
            }
            return _gamearchives;
        }
    }
    #endregion


    #region 静态数据
    /// <summary>
    /// 行之间的间距
    /// </summary>
    public static float s_vertical_spacing = 1.2f;
    /// <summary>
    /// 子弹速度
    /// </summary>
    public static float s_bullet_speed = 10;
    #region 统计用
    /// <summary>
    /// 上次开始游戏时间
    /// </summary>
    public static DateTime s_start_game_time = DateTime.Now;
    /// <summary>
    /// 本次开始转到后台的时间
    /// </summary>
    public static DateTime s_to_backstage_time = DateTime.Now;
    /// <summary>
    /// 上次显示广告的时间
    /// </summary>
    public static DateTime s_last_show_ads_time = DateTime.Now;
    #endregion
    #endregion
    /// <summary>
    /// 关卡组的最大通关关卡
    /// </summary>
    public static Dictionary<string, int> Dic_GroupMaxPassLevel = new Dictionary<string, int>();
    /// <summary>
    /// Maps a Sequence number to every template with that Sequence, in the order MapTemplate.Lis
    /// returns them; InitGrade fills it.
    /// </summary>
    public static Dictionary<int, List<MapTemplate>> Dic_AllMapTemp = new Dictionary<int, List<MapTemplate>>();
	/// <summary>
	/// Maps Sequence to map key to record; a level counts as unlocked when it has an entry here,
	/// and GetGarde returns -1 for levels without one.
	/// </summary>
	public static Dictionary<int, Dictionary<string, MapDataCollect>> Dic_MapDataCollect = new Dictionary<int, Dictionary<string, MapDataCollect>>();
    /// <summary>
    /// GameScene.SuperAwake assigns this the sp_bg renderer found under the main camera.
    /// </summary>
    public static SpriteRenderer sSpriteRenderer { get; set; }
	private static MapTemplate sNowMapTemplate;
	private static int sTipsUseTimes;
	private static int sRestartUseTimes;
	private static int sGoldCount;
	private static int sTipsCount;
	/// <summary>
	/// Number of distinct calendar days on which the game was started, kept by Login.
	/// </summary>
	public static int LoginTimes { get; private set; }

	/// <summary>
	/// Guards Init so the loading steps run once per process.
	/// </summary>
	private static bool isInit = false;//是否初始化过
	/// <summary>
	/// 操作记录
	/// </summary>
	public static List<DateTime> BackstageOperationTimes { get; set; }
    /// <summary>
    /// 游戏场次(自动保存)
    /// </summary>
    public static int OnLineGameTimes { get; set; }

    /// <summary>
    /// 已解锁boss数量(自动保存)
    /// </summary>
    public static int UnLockBossCount { get; set; }

    /// <summary>
    /// Loaded from the SelectBoss pref by InitUnLockBoss and updated by SetSelectBoss, which
    /// requires the boss to be unlocked.
    /// </summary>
    public static string SelectBossTempKey { get; set; }

	public static MapTemplate NowMapTemplate
	{
		get
		{
			return sNowMapTemplate;
		}
		set
		{
			sNowMapTemplate = value;
		}
	}


	private static MapTemplate sHomeMapTemplate;
	public static MapTemplate HomeMapTemplate
	{
		get
		{
			return sHomeMapTemplate;
		}
		set
		{
			sHomeMapTemplate = value;
            // Every assignment writes the key to PlayerPrefs and saves, so the value must not be
            // null.
            PlayerPrefs.SetString("GA-HomeMapTemplate",sHomeMapTemplate.key);
            PlayerPrefs.Save();
        }
	}

  

	private static string MapConfigPath = "MapConfig";
    public static int TipsContinuousFailureCount { get; set; }

    /// <summary>
    /// ABconfVersion and confVersion stay empty until ABTYPE is first computed.
    /// </summary>
    public static string ABconfVersion = string.Empty;
    public static string confVersion = string.Empty;

    private static string abtype = string.Empty;

    public static string ABTYPE
    {
        get
        {
            // The letter is computed once and cached in abtype. If the setter supplies a value
            // before the first read, the computation is skipped and confVersion is never assigned.
            if (abtype != string.Empty)
            {
                return abtype;
            }
            else
            {
                if (IsDomesticAdChannel())
                {
                    abtype = "a";
                    ABconfVersion = "1000";
                }
                else
                {
                    // The ABTESTSIGN pref picks the branch, and a missing value reads as 0; every
                    // branch shown caches the letter a and version 1000.
                    if (PlayerPrefs.GetInt(ABTESTSIGN, 0) == 0)
                    {
                        abtype = "a";
                        ABconfVersion = "1000";
                    }
                    else
                    {
                        string deviceId = WJUtils.GetDeviceUID();
                        deviceId = deviceId.Substring(deviceId.Length - 6, 6);
                        int convid = Convert.ToInt32(deviceId, 16);
                        abtype = "a";
                        ABconfVersion = "1000";
                    }
                }
                Debug.Log("------------------------------ABconfVersion=" + ABconfVersion);
                // confVersion copies ABconfVersion only here, on the read that computes the value.
                confVersion = ABconfVersion;
                return abtype;
            }
        }
        set
        {
            abtype = value;
        }
    }

    public static bool IsABTestingForB
    {
        get
        {
            // Both A/B checks read ABTYPE, so whichever is called first also fixes the cached type
            // and versions.
            return ABTYPE == "b";
        }
    }

    public static bool IsABTestingForA
    {
        get
        {
            return ABTYPE == "a";
        }
    }
    public const string ABTESTSIGN = "A_BTEST1.0.0";

    public static int TipsUseTimes
    {
        get
        {
            return sTipsUseTimes;
        }
        set
        {
            // Like the other counters below, each assignment persists the value with an immediate
            // PlayerPrefs.Save, so an increment through the property is stored right away.
            sTipsUseTimes = value;
            PlayerPrefs.SetInt("GA-TipsUseTimes", sTipsUseTimes);
            PlayerPrefs.Save();
        }
    }

    public static int RestartUseTimes
    {
        get
        {
            return sRestartUseTimes;
        }
        set
        {
            sRestartUseTimes = value;
            PlayerPrefs.SetInt("GA-RestartUseTimes", sRestartUseTimes);
            PlayerPrefs.Save();
        }
    }

    public static int GoldCount
    {
        get
        {
            return sGoldCount;
        }
        set
        {
            sGoldCount = value;
            PlayerPrefs.SetInt("GA-GoldCount", sGoldCount);
            PlayerPrefs.Save();
        }
    }

    public static int TipsCount
    {
        get
        {
            return sTipsCount;
        }
        set
        {
            sTipsCount = value;
            PlayerPrefs.SetInt("GA-TipsCount", sTipsCount);
            PlayerPrefs.Save();
        }
    }

    public static bool IsAndroidPackage()
    {
        return true;
    }

    public static bool IsDomesticAdChannel()
    {
        return false;
    }

    public static bool IsTestFlightPackage()
    {
        return false;
    }

    public static void Init()
    {
        // Only the first call loads anything; later calls return at once and keep whatever state
        // has changed since.
        if (!isInit)
        {
            isInit = true;
            Login();
            InitInfo();
            InitGrade();
            InitUnLockBoss();
        }
    }
    /// <summary>
    /// 进入游戏时调用的方法
    /// </summary>
    private static void Login()
    {
        // Starts empty on each load; the list is not restored from PlayerPrefs.
        BackstageOperationTimes = new List<DateTime>();
        LoginTimes = PlayerPrefs.GetInt("GA-LoginTimes", 0);
        // The string uses the local clock and no zero padding. Only a change from the saved string
        // counts a new day, so several starts on one day add one login.
        string loginDate = System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day;
        if (loginDate != PlayerPrefs.GetString("GA-LastLoginDate", string.Empty))
        {
            LoginTimes++;
            PlayerPrefs.SetInt("GA-LoginTimes", LoginTimes);
            PlayerPrefs.SetString("GA-LastLoginDate", loginDate);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 初始化游戏基本数据
    /// </summary>
    private static void InitInfo()
    {
        // Falls back to template key 1001 when no home level was saved; the setter then saves that
        // key.
        HomeMapTemplate = MapTemplate.Tem(PlayerPrefs.GetString("GA-HomeMapTemplate", "1001"));
        // These assignments go through the property setters, so each value just read is written
        // back and saved again.
        TipsUseTimes = PlayerPrefs.GetInt("GA-TipsUseTimes", 0);
        RestartUseTimes = PlayerPrefs.GetInt("GA-RestartUseTimes", 0);

        GoldCount = PlayerPrefs.GetInt("GA-GoldCount", 0);
        TipsCount = PlayerPrefs.GetInt("GA-TipsCount", 0);
    }

    private static void InitGrade()
    {
        //是否需要解锁
        bool islock = false;
        // All templates are grouped by Sequence first, because the second loop needs
        // Dic_AllMapTemp to be complete.
        List<MapTemplate> temps = MapTemplate.Lis();
        for (var r = 0; r < temps.Count; r++)
        {
            if (Dic_AllMapTemp.ContainsKey(temps[r].Sequence))
			{
				Dic_AllMapTemp[temps[r].Sequence].Add(temps[r]);
			}
			else
			{
				List<MapTemplate> lis = new List<MapTemplate>();
				lis.Add(temps[r]);
				Dic_AllMapTemp.Add(temps[r].Sequence, lis);
			}
        }
        foreach (int sequence in Dic_AllMapTemp.Keys)
        {
            List<MapTemplate> value = Dic_AllMapTemp[sequence];
            for (int index = 0; index < value.Count; index++)
            {
                // Templates flagged IsNull never get a record.
                if (!value[index].IsNull)
                {
                    // In this branch every level gets a record, with grade 0 when nothing was
                    // saved, so all levels appear unlocked; IsTestFlightPackage as shown returns
                    // false, so the branch below runs.
                    if (IsTestFlightPackage())
                    {
                        int Grade = PlayerPrefs.GetInt(value[index].key, -1);
                        int playCount = 0;
                        float drawL = 0;
                        int pass = 0;
                        int three=0;
                        if (Grade == -1)
                        {
                            Grade = 0;
                        }
                        else
                        {
                            playCount = PlayerPrefs.GetInt("PlayCount_" + value[index].key, 0);
                            drawL = PlayerPrefs.GetFloat("DrawLength_" + value[index].key, 0);
                            pass = PlayerPrefs.GetInt("Pass_" + value[index].key, 0);
                            three = PlayerPrefs.GetInt("ThreeStarPass_" + value[index].key, 0);
                        }
                        MapDataCollect collect = new MapDataCollect(Grade,   drawL, playCount,pass,three);
                        if (Dic_MapDataCollect.ContainsKey(sequence))
                        {
                            Dic_MapDataCollect[sequence].Add(value[index].key, collect);
                        }
                        else
                        {
                            Dictionary<string, MapDataCollect> collects = new Dictionary<string, MapDataCollect>();
                            collects.Add(value[index].key, collect);
                            Dic_MapDataCollect.Add(sequence, collects);
                        }
                    }
                    else
                    {
                        // A missing key reads as -1, meaning the level was never unlocked, so no
                        // record is made. A stored 0 means the level is unlocked but not yet
                        // passed.
                        int Grade = PlayerPrefs.GetInt(value[index].key, -1);
                        if (Grade != -1)
                        {
                            if (Grade == 0)
                            {
                                islock = true;
                            }
                            int playCount = PlayerPrefs.GetInt("PlayCount_" + value[index].key, 0);
                            float drawL = PlayerPrefs.GetFloat("DrawLength_" + value[index].key, 0);
                            int pass = PlayerPrefs.GetInt("Pass_" + value[index].key, 0);
                            int three = PlayerPrefs.GetInt("ThreeStarPass_" + value[index].key, 0);
                            MapDataCollect collect = new MapDataCollect(Grade, drawL, playCount, pass, three);
                            if (Dic_MapDataCollect.ContainsKey(sequence))
                            {
                                Dic_MapDataCollect[sequence].Add(value[index].key, collect);
                            }
                            else
                            {
                                Dictionary<string, MapDataCollect> collects = new Dictionary<string, MapDataCollect>();
                                collects.Add(value[index].key, collect);
                                Dic_MapDataCollect.Add(sequence, collects);
                            }
                        }
                    }
                }
            }
        }
        // With no saved level at all, the first template of sequence 0 is unlocked by saving a
        // zeroed record. This needs sequence 0 to exist with at least one template.
        if (Dic_MapDataCollect.Count <= 0)
        {
            Dictionary<string, MapDataCollect> collects = new Dictionary<string, MapDataCollect>();
            collects.Add(Dic_AllMapTemp[0][0].key,SaveMapDataCollect(Dic_AllMapTemp[0][0].key, null));
            Dic_MapDataCollect.Add(0, collects);
        }
    }
    #region 游戏存档操作模块

    /// <summary>
    /// 保存地图的评分
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="garde"></param>
    public static void SaveGarde(MapTemplate temp, int garde,string group="")
    {
		// Counted on every call, even when the map has no record and nothing else changes.
		OnLineGameTimes++;
        int Sequence = temp.Sequence;
        if (Dic_MapDataCollect.ContainsKey(Sequence) && Dic_MapDataCollect[Sequence].ContainsKey(temp.key))
        {
            // oldCollect is the live record itself, read before its Garde is raised below. Garde
            // == 0 here therefore means this is the first successful play of the level.
            MapDataCollect oldCollect = Dic_MapDataCollect[Sequence][temp.key];
            //只有成功的时候才进行解锁
            if (garde > 0)
            {
                //解除当前关卡的boss解锁状态
                if (temp.IsBossMap)
                {
                    UnLockBoss(temp.UnLockBossID);
                }
                //解除下一关卡的时间
                MapTemplate nextTemp = GetNextMapTemp(temp);
                if (nextTemp != null)
                {
                    MapDataCollect OldNextCollect = null;
                    if(Dic_MapDataCollect.ContainsKey(nextTemp.Sequence)&&Dic_MapDataCollect[nextTemp.Sequence].ContainsKey(nextTemp.key))
                    {
                        OldNextCollect=Dic_MapDataCollect[nextTemp.Sequence][nextTemp.key];
                    }
                    // The next level is unlocked when it has no record yet, or on this level's
                    // first success; in the second case an existing next record is replaced by a
                    // zeroed one.
                    if (OldNextCollect == null || oldCollect.Garde == 0)
                    {
                        if (!nextTemp.IsNull)
                        {
                            // Home moves to the next level only on this unlock, and the setter
                            // saves it at once.
                            HomeMapTemplate = nextTemp;
                        }
                        if (Dic_MapDataCollect.ContainsKey(nextTemp.Sequence))
                        {
                            if (Dic_MapDataCollect[nextTemp.Sequence].ContainsKey(nextTemp.key))
                            {
                                Dic_MapDataCollect[nextTemp.Sequence][nextTemp.key] = SaveMapDataCollect(nextTemp.key);
                            }
                            else
                            {
                                Dic_MapDataCollect[nextTemp.Sequence].Add(nextTemp.key, SaveMapDataCollect(nextTemp.key));
                            }
                        }
                        else
                        {
                            Dictionary<string, MapDataCollect> collects = new Dictionary<string, MapDataCollect>();
                            collects.Add(nextTemp.key, SaveMapDataCollect(nextTemp.key));
                            Dic_MapDataCollect.Add(nextTemp.Sequence, collects);
                        }
                    }
                }
            }
            //设置游戏次数的统计
            Dic_MapDataCollect[Sequence][temp.key].PlayCount++;
            //只在没有取得三星的情况下更改pass类型
            if (Dic_MapDataCollect[Sequence][temp.key].Garde <= 0)
            {
                Dic_MapDataCollect[Sequence][temp.key].Pass -= 1;
                if (garde > 0)
                {
                    Dic_MapDataCollect[Sequence][temp.key].Pass = Math.Abs(Dic_MapDataCollect[Sequence][temp.key].Pass);
                }
            }
            // ThreeStarPass works the same way but turns positive only on a grade of exactly 3,
            // and stops changing after that. Example: grades 1, 2, 3 give -1, -2, then -3 becomes
            // 3.
            if (Dic_MapDataCollect[Sequence][temp.key].ThreeStarPass <= 0)
            {
                Dic_MapDataCollect[Sequence][temp.key].ThreeStarPass -= 1;
                if (garde == 3)
                {
                    Dic_MapDataCollect[Sequence][temp.key].ThreeStarPass = Math.Abs(Dic_MapDataCollect[Sequence][temp.key].ThreeStarPass);
                }

            }
            // Only a better grade replaces the old one, and only then is the star total recomputed
            // and saved under GA-SatrAllCount.
            if (garde > Dic_MapDataCollect[Sequence][temp.key].Garde)
            {
                Dic_MapDataCollect[Sequence][temp.key].Garde = garde;
                PlayerPrefs.SetInt("GA-SatrAllCount",GetAllStarCount());
                PlayerPrefs.Save();
            }
            // The whole record is written back, including counters changed on a play that did not
            // improve the grade. SaveMapDataCollect itself does not call PlayerPrefs.Save.
            SaveMapDataCollect(temp.key, Dic_MapDataCollect[Sequence][temp.key]);
        }
    }
    /// <summary>
    /// 本地保存收集的的数据
    /// </summary>
    /// <param name="mdc"></param>
    private static MapDataCollect SaveMapDataCollect(string  mapKey,MapDataCollect mdc = null)
    {
        // Without a record, a zeroed one is created and zeros are written under the map key and
        // each prefixed key, which is what unlocks a level. With a record, its fields are written
        // as they are. Either way the stored record is returned.
        if (mdc == null)
        {
            mdc = new MapDataCollect(0, 0, 0, 0 , 0);
            PlayerPrefs.SetInt(mapKey, 0);
            PlayerPrefs.SetInt("PlayCount_" + mapKey, 0);
            PlayerPrefs.SetInt("DrawLength_" + mapKey, 0);
            PlayerPrefs.SetInt("Pass_" + mapKey, 0);
            PlayerPrefs.SetInt("ThreeStarPass_" + mapKey, 0);
            PlayerPrefs.SetInt("PerfectStarPass_" + mapKey, 0);
        }
        else
        {
            // The grade goes under the bare map key, the same key InitGrade reads to decide
            // whether a level is unlocked.
            PlayerPrefs.SetInt(mapKey, mdc.Garde);
            PlayerPrefs.SetInt("PlayCount_" + mapKey, mdc.PlayCount);
            PlayerPrefs.SetFloat("DrawLength_" + mapKey, mdc.DrawLength);
            PlayerPrefs.SetInt("Pass_" + mapKey,mdc.Pass);
            PlayerPrefs.SetInt("ThreeStarPass_" + mapKey,mdc.ThreeStarPass);
        }
        return mdc;
    }
    /// <summary>
    /// 获得游戏的记录
    /// 小于0说明  该关卡没有解锁
    /// 等于 0 标识关卡关卡挑战失败
    /// 大于0说明关卡通关成功 数值即星星数量
    /// </summary>
    /// <param name="maxIndex"></param>
    /// <returns></returns>
    public static int GetGarde(string mapKey, int _sequence)
    {
		if (Dic_MapDataCollect.ContainsKey(_sequence) && Dic_MapDataCollect[_sequence].ContainsKey(mapKey))
		{
			return Dic_MapDataCollect[_sequence][mapKey].Garde;
		}
        // -1 is returned for any level without a record, matching the locked meaning in the
        // summary above.
        return -1;
    }
	/// <summary>
	/// 获取全部星星数量
	/// </summary>
	/// <returns></returns>
	public static int GetAllStarCount()
    {
        int starCount = 0;
        foreach (var item in Dic_MapDataCollect.Values)
        {
            foreach (var collect in item.Values)
            {
                if (collect.Garde > 0)
                {
                    // A grade of 4 adds 3 stars; any other positive grade adds its own value.
                    // Example: grades 3, 4, 1 and 0 give 3 + 3 + 1 = 7.
                    starCount += ((collect.Garde==4)? collect.Garde-1:collect.Garde);
                }
            }
        }
        return starCount;
    }
    #endregion
    /// <summary>
    /// 点击去广告
    /// </summary>
    private void OnClickNoAds()
    {
    }

    /// <summary>
    /// 获得下一关的地图
    /// </summary>
    /// <returns></returns>
    public static MapTemplate GetNextMapTemp(MapTemplate temp)
    {
        // Map keys must parse as integers, and the next level is the one whose key is one higher.
        // The search starts in this template's own sequence and moves up by index to
        // Dic_AllMapTemp.Count - 1, so sequences must be numbered from 0 without gaps. Example:
        // key 1005 in sequence 2 looks for 1006 in sequence 2, then 3, and so on; null comes back
        // when nothing matches.
        int nextIndex = int.Parse(temp.key) + 1;
		MapTemplate returnTemp = null;
		for (int i = temp.Sequence; i < Dic_AllMapTemp.Count; i++)
		{
			returnTemp = Dic_AllMapTemp[i].Find(delegate(MapTemplate render) { return int.Parse(render.key) == nextIndex; });
			if (returnTemp != null)
			{
				break;
			}
		}
        return returnTemp;
    }
    /// <summary>
    /// 获得多有解锁过的关卡中的最大关卡
    /// </summary>
    /// <returns></returns>
    public static string GetMaxLevelKey()
    {
        // Takes the highest sequence that has any record, then the largest numeric map key inside
        // it. Dic_MapDataCollect must not be empty; after Init, InitGrade's seeding guarantees at
        // least one entry.
        int sequenceKey = -1;
        //找到关卡的最大组
        foreach (int key in Dic_MapDataCollect.Keys)
        {
            if (key > sequenceKey)
            {
                sequenceKey = key;
            }
        }
        int index = -1;
        foreach (string key in Dic_MapDataCollect[sequenceKey].Keys)
        {
            int newIndex = int.Parse(key);
            if (newIndex > index)
            {
                index = newIndex;
            }
        }
        return index.ToString();
    }
    /// <summary>
    /// 在选择的组里面 获得全部解锁过的关卡中 最大的关卡
    /// </summary>
    /// <returns></returns>
    public static string GetGroupMaxLevelKey(string[] _sequences)
    {
        // Only listed sequences that have records are considered. Example: for "0" and "2", where
        // only 0 has records, the result is the largest key in sequence 0; if none have records,
        // the result is "-1".
        int maxSequence = -1;
        int maxIndex = -1;
        for (int i = 0; i < _sequences.Length; i++)
        { 
            int _sequence=int.Parse(_sequences[i]);
            if (_sequence > maxSequence && Dic_MapDataCollect.ContainsKey(_sequence))
            {
                maxSequence = _sequence;
            }
        }
        if (Dic_MapDataCollect.ContainsKey(maxSequence))
        {
            foreach (string key in Dic_MapDataCollect[maxSequence].Keys)
            {
                int newIndex = int.Parse(key);
                if (newIndex > maxIndex)
                {
                    maxIndex = newIndex;
                }
            }
        }
        
        return maxIndex.ToString();
    }

	/// <summary>
	/// 获得多有组的 通过最终关卡
	/// </summary>
	/// <returns></returns>
	public static string GetAllGroupMaxPassLevel()
	{
		// Values are joined with ; in dictionary order, with no trailing separator: entries 3 and
		// 7 give "3;7", and an empty dictionary gives an empty string.
		string key = string.Empty;
		int index = 0;
		foreach (var item in Dic_GroupMaxPassLevel.Keys)
		{
			index++;
			if (index == Dic_GroupMaxPassLevel.Count)
			{
				key += Dic_GroupMaxPassLevel[item];
			}
			else
			{
				key += Dic_GroupMaxPassLevel[item];
				key += ";";
			}
		}
		return key;
	}

	/// <summary>
	/// 获得对应的关卡数据
	/// </summary>
	/// <returns></returns>
	public static MapDataCollect GetMapDataCollect(string mapKey,int _sequence)
	{
		if (Dic_MapDataCollect.ContainsKey(_sequence) && Dic_MapDataCollect[_sequence].ContainsKey(mapKey))
		{
			return Dic_MapDataCollect[_sequence][mapKey];
		}
		return null;
    }

    /// <summary>
    /// 获得通关的关卡数量
    /// </summary>
    /// <returns></returns>
    public static int GetPassLevelCount()
    {
        // A level counts as passed when its record holds a positive grade.
        int passLevelCount = 0;
        foreach (var item in Dic_MapDataCollect.Values)
        {
            foreach (var collect in item.Values)
            {
                if (collect.Garde > 0)
                {
                    passLevelCount++;
                }
            }
        }
        return passLevelCount;
    }

    #region boss模式   子弹解锁模式

    /// <summary>
    /// 初始化boss 解锁数据
    /// </summary>
    public static void InitUnLockBoss()
    {
        // The count is rebuilt from the persisted UnLockBoss_ flags, not from a stored total.
        UnLockBossCount = GetUnLockBossCount();
        SelectBossTempKey = PlayerPrefs.GetString("SelectBoss",string.Empty);
    }
    /// <summary>
    /// 获得已解锁boss数量
    /// </summary>
    /// <returns></returns>
    public static int GetUnLockBossCount()
    {
        List<BossTemplate> temps = BossTemplate.Lis();
        int count = 0;
        for (int i = 0; i < temps.Count; i++)
        {
            if (IsUnLockBoss(temps[i].key))
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// 设置已经选择的boss
    /// </summary>
    public static void SetSelectBoss(string bossKey)
    {
        // Keys of bosses that are still locked are ignored without notice.
        if (IsUnLockBoss(bossKey))
        {
            PlayerPrefs.SetString("SelectBoss",bossKey);
            SelectBossTempKey = bossKey;
        }
    }
    /// <summary>
    /// 解锁boss
    /// </summary>
    /// <param name="bossKey"></param>
    public static void UnLockBoss(string bossKey)
    {
        if (IsUnLockBoss(bossKey))
        {
            return;
        }
        // Unknown boss keys are ignored. The flag is written before SetSelectBoss, which checks
        // it, so the boss unlocked while the count is still 0 becomes the selection.
        if (BossTemplate.Lis().Exists(delegate (BossTemplate temp) { return temp.key == bossKey; }))
        {
            PlayerPrefs.SetInt("UnLockBoss_" + bossKey, 1);
            if (UnLockBossCount == 0)
            {
                SetSelectBoss(bossKey);
            }
            // Incremented only after a newly written flag, which keeps the count in step with the
            // flags.
            UnLockBossCount++;
        }
    }
    /// <summary>
    /// 判断boss  是否已解锁
    /// </summary>
    /// <param name="bossKey"></param>
    /// <returns></returns>
    public static bool IsUnLockBoss(string bossKey)
    {
        int isUnLock = PlayerPrefs.GetInt("UnLockBoss_"+bossKey, 0);
        // Only a stored 1 counts as unlocked; a missing key reads as 0.
        return isUnLock == 1 ? true : false;
    }
    #endregion
    public static string GetMapConfigName()
    {
        // Example: ABTYPE "b" gives MapConfig_B/, and any other letter gives MapConfig/.
        string configName = MapConfigPath;
        switch (ABTYPE)
        {
            case "b":
                configName += "_B";
                break;
            default:
                break;
        }
        configName += "/";
        return configName;

    }


    public static void InitABTEST()
    {
        if (ABTYPE == "0")
        {
        }
    }
	#region 数据结构



	/// <summary>
	/// Per-level record. The sign of Pass and ThreeStarPass tells whether that event has happened
	/// yet; SaveGarde maintains both.
	/// </summary>
	public class MapDataCollect
	{
		public int Garde;
		public float DrawLength;
		public int PlayCount;
        /// <summary>
        /// 0 是通过 类型 小于0为未通关
        /// </summary>
        public int Pass;
		/// <summary>
		/// 0 是3星 类型 小于0为非3星
		/// </summary>
		public int ThreeStarPass;
        public MapDataCollect(int garde, float drawlength, int playcount, int pass,int three)
        {
            Garde = garde;
            DrawLength = drawlength;
            PlayCount = playcount;
            Pass = pass;
			ThreeStarPass = three;
        }
        public string GetV6()
        {
            // Negative counters are reported as 0. Example: Pass -2 and ThreeStarPass 4 give
            // "0;4".
            return (Pass <= 0 ? 0 : Pass) + ";" + (ThreeStarPass <= 0 ? 0 : ThreeStarPass);
        }
    }
	#endregion



}
