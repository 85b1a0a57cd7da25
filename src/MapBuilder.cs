/*
 * Runs one level of a brick-breaker style shooting game: it loads a level from JSON into row
 * objects, lets the player aim by dragging over a panel, fires a volley of bullets, and scores
 * each cube the volley destroys. Each volley follows a fixed cycle: aim (OnMoustDown/OnMoustMove,
 * which draw the aim guide), release (OnMoustUp → OnFier), timed firing in Update, then per-bullet
 * landing in OnRecycle or a manual recall through OnClickRecycle, and finally InitBullet, which
 * resets the bullets and shifts every row down one step. The state shared across this cycle is
 * isFier, fierCount, mRecycleBulletCount and IsAllBulletRecycle. Clearing every row leads to
 * GameWin, and a row reaching the die trigger leads to GameOver. Every end path sends the levelEnd
 * tracking event through InitSendMT before leaving or rebuilding the level.
 */
using DG.Tweening;
using Facebook.Unity;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Level controller widget: SuperOnAwake builds the UI and 3D scene references, SuperOnStart loads
/// the level data, and from then on pointer events and the Update firing loop drive play until an
/// end path runs.
/// </summary>
public class MapBuilder : EffectWidget
{
    /// <summary>
    /// OnClickReset creates the next MapBuilder with 4 and OnGameOverReset creates it with 3;
    /// InitMT passes the value on to the levelStart event.
    /// </summary>
    public int StartGameType;//1启动，2跳关，3死亡重开,4重置
    public MapTemplate mMapTemplate;
    public string mEditJson;
    /// <summary>
    /// Only used when IsEdit is true: the stop button calls it instead of opening the pause
    /// settings.
    /// </summary>
    public ED_Void ED_Closepreview;
    public bool IsEdit;
    /// <summary>
    /// When set, SuperOnStart skips the levelStart event; the first valid aim then calls this
    /// delegate, sends levelStart and clears the field, so the event is sent once.
    /// </summary>
    public ED_Void ED_CloseHomePanel;

    

    #region 参数

    /// <summary>
    /// Mask for the aiming raycasts, which must hit the object named "Physics" on this layer.
    /// </summary>
    private LayerMask sLayerMask;
    /// <summary>
    /// Mask for the border raycast that decides where the aim guide bounces.
    /// </summary>
    private LayerMask sBorderMask;

    private Camera Camera_GameCamera;
    private Canvas TheCanvas;

    private GameObject Obj_SceneArt;//资源父物体
    private GameObject Obj_DeskTopModel;//桌面模型
    private GameObject Obj_CubeParent;//方块集合的父物体
    private GameObject Obj_ModelRow;
    private GameObject Obj_Ball;//炮台
    private GameObject Obj_Gunsight;//炮口
    private GameObject Obj_Cube;//辅助线射线射出时模拟的方块，用于检测碰撞
    private GameObject Obj_Cube2;//出现左右侧碰撞后生成的方块
    private GameObject Obj_Jinggao;
    private GameObject Obj_LineParent;
    private Animator An_BossModel;

    private GameObject Obj_Bullet;//子弹设计物体
    private GameObject Obj_Physics;
    private GameObject Obj_FierLine;

    private RectTransform mSp_Top;
    private RectTransform mSp_Btn;
    private Text mTx_Level;
    private Button mBtn_Recycle;
    private Text mTxScores;
    private StarSliderControl sStarSliderControl;
    private UGUISlider sUGUISlider;
    private RectTransform mHealthPanel;
    private RectTransform mRectBulletCount;
    private List<Bullet> lis_Bullet = new List<Bullet>();//所有子弹集合
    private List<GameObject> lis_LinePoint = new List<GameObject>();//辅助线所有点集合
    private Text mTxBulletCount;
    private UGUIEvent sUGUIEvent;
    /// <summary>
    /// Keys are the rows' current RowNum values. NextStep rebuilds the dictionary after every
    /// volley, and OnDestroyRow removes entries; when it becomes empty the level is won.
    /// </summary>
    private Dictionary<int, RowControl> mDic_RowControl = new Dictionary<int, RowControl>();//line,list
    /// <summary>
    /// Number of bullets in a volley. It only changes through the BulletCount property, which also
    /// creates the bullet objects.
    /// </summary>
    private int mBulletCount;
    /// <summary>
    /// Score thresholds for stars one to three and the score at which the progress slider is full.
    /// LoadJson overwrites them from the level file.
    /// </summary>
    public float mStar_One = 99;
    public float mStar_Two = 99;
    public float mStar_Three = 99;
    public float mStar_Max = 99;
    /// <summary>
    /// Written only through IsEndGame, and read by GameWin and GameOver so that only the first end
    /// path runs.
    /// </summary>
    private bool isEndGame = false;
    /// <summary>
    /// Bullets still at the gun. The Update loop decreases it, OnRecycle and BulletToStartPos
    /// increase it, and the property setter mirrors it into the label.
    /// </summary>
    private int mNotLaunchBulletCount = 0;
    private SettingPanel sSettingPanel;
    /// <summary>
    /// Stars earned so far (0 to 3). It only ever goes up inside EventDrawIn and is saved by
    /// InitSendMT.
    /// </summary>
    private int mGarde = 0;
    private int mGameScores = 0;//游戏积分
    /// <summary>
    /// Count of regular cubes destroyed during the current volley. InitBullet resets it, so each
    /// cube scores more than the one before within the same volley.
    /// </summary>
    private int OneBoutDestroy;
    private double mPlayGameTimeS;//此次游戏拥有的时间
    private int GameEndType = -1;//游戏结束类型

    /// <summary>
    /// While true, Update fires one bullet every 0.2 s. OnFier sets it, and the end, recall and
    /// reset paths clear it.
    /// </summary>
    private bool isFier;
    private float fierTime = 0;
    private int fierCount = 0;//标识遍历到list(pos集合)的位置
    #endregion
    #region 属性
    /// <summary>
    /// Starts true, so the player can aim before the first volley.
    /// </summary>
    private bool isAllBulletRecycle = true;


    /// <summary>
    /// Write-only. Setting it to true stops every bullet, disables its collider and hides the input
    /// panel so no further aiming is possible. Setting it to false only stores the flag.
    /// </summary>
    public bool IsEndGame
    {
        set
        {
            this.isEndGame = value;
            if (isEndGame)
            {
                for (int i = 0; i < lis_Bullet.Count; i++)
                {
                    lis_Bullet[i].sRigidbody.velocity = Vector3.zero;
                    lis_Bullet[i].sSphereCollider.enabled = false;
                }
                sUGUIEvent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Increasing the value creates the missing bullet objects, for example going from 0 to 5
    /// creates 5. Lowering it creates none and destroys none; it only stores the new number.
    /// </summary>
    public int BulletCount
    {
        get { return this.mBulletCount; }
        set
        {
            int length = value - mBulletCount;
            for (int j = 0; j < length; j++)//复制所当前增加炮弹的数量
            {
                InstantiateBullet();
            }
            this.mBulletCount = value;
        }
    }

    /// <summary>
    /// The setter keeps the on-screen count ("X" plus the number) in step with the field.
    /// </summary>
    private int NotLaunchBulletCount
    {
        get { return mNotLaunchBulletCount; }
        set
        {
            this.mNotLaunchBulletCount = value;
            mTxBulletCount.text = "X" + mNotLaunchBulletCount;
        }
    }

    /// <summary>
    /// The start time is recorded here; InitSendMT later measures play time from it.
    /// </summary>
    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        GameArchives.s_start_game_time = DateTime.Now;
        InitUI();
        InitModel();
    }

    /// <summary>
    /// InitPos runs after the scene is built so the bullet-count label can be placed over the gun's
    /// screen position.
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitJson();
        InitPos();
        if (ED_CloseHomePanel == null)
        {
            InitMT();
        }
    }


    /// <summary>
    /// The desk-top model was instantiated under the scene's "Art" object, not under this widget,
    /// so it has to be destroyed here together with the widget.
    /// </summary>
    private void OnDestroy()
    {
        UnityEngine.Object.Destroy(Obj_DeskTopModel.gameObject);
    }

    #endregion 重写

    #region 方法

    /// <summary>
    /// Finds the HUD parts by name, wires the buttons and pointer events, and tweens the progress
    /// slider down to 0.
    /// </summary>
    private void InitUI()
    {
        mSp_Btn = WJUtils.FindComponent<RectTransform>(gameObject, "Btn");
        mSp_Top = WJUtils.FindComponent<RectTransform>(gameObject, "sp_top");

        // Each mask is a single bit taken from the layer's index.
        this.sLayerMask = 1 << LayerMask.NameToLayer("gunsight");
        this.sBorderMask = 1 << LayerMask.NameToLayer("border");

        mBtn_Recycle = WJUtils.FindComponent<Button>(gameObject, "btn_recycle");
        mBtn_Recycle.onClick.AddListener(OnClickRecycle);
        Button btn_reset = WJUtils.FindComponent<Button>(gameObject, "btn_reset");
        btn_reset.onClick.AddListener(OnClickReset);
        Button btn_back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        btn_back.onClick.AddListener(OnClickStop);
        sStarSliderControl = WJUtils.FindComponent<StarSliderControl>(gameObject, "StarControl");
        sUGUISlider = WJUtils.FindComponent<UGUISlider>(gameObject, "S_Lenght");
        mHealthPanel = WJUtils.FindComponent<RectTransform>(gameObject, "HealthPanel");
        mTxScores = WJUtils.FindComponent<Text>(gameObject, "tx_scores");
        mRectBulletCount = WJUtils.FindComponent<RectTransform>(gameObject, "BulletCount");
        mTxBulletCount = WJUtils.FindComponent<Text>(mRectBulletCount.gameObject, "tx_count");
        mTx_Level = WJUtils.FindComponent<Text>(gameObject, "tx_level");
        sUGUIEvent = WJUtils.FindComponent<UGUIEvent>(gameObject, "Panel");

        #region 玩家操作事件
        sUGUIEvent.onPointerDown += OnMoustDown;
        sUGUIEvent.onPointerUp += OnMoustUp;
        sUGUIEvent.onDrag += OnMoustMove;
        #endregion

        // Killing tweens by the slider id before starting a new one stops two slider animations
        // from fighting over the value; EventDrawIn uses the same pattern.
        DG.Tweening.DOTween.Kill(sUGUISlider, false);
        DG.Tweening.DOTween.To(() => (sUGUISlider.Value), a => { sUGUISlider.Value = a; }, 0f, 0.1f).SetId(sUGUISlider);
    }

    /// <summary>
    /// Instantiates the desk-top model and caches its parts. It also builds the aim guide, hooks
    /// the die trigger to GameOver and spawns the boss model.
    /// </summary>
    private void InitModel()
    {
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        this.Obj_SceneArt = GameObject.Find("Art");
        this.Obj_DeskTopModel = WJUtils.InstantiatePrefab("UI/Prefab/DeskTopModel", Obj_SceneArt);
        this.Obj_CubeParent = WJUtils.FindGameObjectByName(Obj_DeskTopModel, "CubeParent");
        this.Obj_Jinggao = WJUtils.FindGameObjectByName(Obj_DeskTopModel, "jinggao");
        this.Obj_ModelRow = WJUtils.FindGameObjectByName(Obj_CubeParent, "ModelRow");

        this.Obj_Physics = WJUtils.FindGameObjectByNameInAllChildren(Obj_DeskTopModel, "Physics");
        this.Obj_FierLine = WJUtils.FindGameObjectByNameInAllChildren(Obj_DeskTopModel, "terrace_b");

        this.Obj_Ball = WJUtils.FindGameObjectByName(Obj_DeskTopModel, "ball");
        this.Obj_Gunsight = WJUtils.FindGameObjectByNameInAllChildren(Obj_Ball, "gunsight");
        this.Obj_Cube = WJUtils.FindGameObjectByName(Obj_Gunsight, "Cube");
        this.Obj_Cube2 = WJUtils.FindGameObjectByName(Obj_Ball, "Cube2");
        this.Obj_Bullet = WJUtils.FindGameObjectByNameInAllChildren(Obj_Ball, "bullet");

        GameObject obj_Die = WJUtils.FindGameObjectByNameInAllChildren(Obj_DeskTopModel, "die");
        this.Obj_LineParent = WJUtils.FindGameObjectByName(Obj_Ball, "gunsightLine");

        // The guide uses the template point plus 19 clones, 20 points in total, which
        // ArrangeLinePoint places one unit apart.
        GameObject prefab = WJUtils.FindGameObjectByName(Obj_LineParent, "line_00");
        lis_LinePoint.Add(prefab);
        for (int i = 0; i < 19; i++)
        {
            GameObject go = MonoBehaviour.Instantiate(prefab, Obj_LineParent.transform);
            lis_LinePoint.Add(go);
        }
        // The die trigger only reports through this event; GameOver handles the outcome.
        DieDetection die = obj_Die.AddComponent<DieDetection>();
        die.ED_OnGameOver += GameOver;

        Camera_GameCamera = Camera.main;
        InstantiateBoss();
    }

    /// <summary>
    /// The editor preview loads the JSON it was given. A normal level loads its text asset from
    /// Resources, combining the archive's config prefix with the template's config name, and also
    /// sets the level label.
    /// </summary>
    private void InitJson()
    {
        if (IsEdit)
        {
            LoadJson(mEditJson);
        }
        else
        {
            TextAsset textAsset = Resources.Load(GameArchives.GetMapConfigName() + mMapTemplate.MapConfigName, typeof(TextAsset)) as TextAsset;
            LoadJson(textAsset.text);
            InitText();
        }
    }

    /// <summary>
    /// Also records this template as the current and home map in GameArchives. Boss maps other than
    /// key "1001" show the boss label and play the jump animation on it.
    /// </summary>
    private void InitText()
    {
        GameArchives.NowMapTemplate = mMapTemplate;
        GameArchives.HomeMapTemplate = mMapTemplate;
        if (mMapTemplate.IsBossMap && (mMapTemplate.key != "1001"))
        {
            mTx_Level.text = Common.GetString("@1012");
        }
        else
        {
            mTx_Level.text = Common.GetString("@1009") + " " + mMapTemplate.MapIndex;
        }
        if(mMapTemplate.key != "1001" && mMapTemplate.IsBossMap)
        {
            mTx_Level.GetComponent<Animator>().Play("an_tx_level_jump");
        }
    }

    /// <summary>
    /// Converts the gun's world position into a position in the health panel so the bullet counter
    /// sits over the gun; OnRecycle repeats this after the gun moves.
    /// </summary>
    private void InitPos()
    {
        mRectBulletCount.anchoredPosition = UGUITools.GetScreenPos(Obj_Gunsight.transform, mHealthPanel, TheCanvas);
    }

    private void InitMT()
    {
        //levelStart
        //参数1： int类型，1-进修炮场景初始发射方向, 2-跳关, 3-死亡重开
        MT.Track("levelStart", StartGameType);
    }

    /// <summary>
    /// Saves the star grade, then works out play time as wall-clock time since the start minus
    /// background time, and sends levelEnd with the end type, stars, score and play count.
    /// </summary>
    private void InitSendMT()
    {
        GameArchives.SaveGarde(mMapTemplate, mGarde, string.Empty);

        GameArchives.MapDataCollect mapDateCollect = GameArchives.GetMapDataCollect(mMapTemplate.key, mMapTemplate.Sequence);

        // The background time list is read in pairs from index 1: (leave, return). A pair only
        // counts when it falls entirely within this session.
        double count = 0;
        if(GameArchives.BackstageOperationTimes.Count > 1)
        {
            // With 5 entries the loop reads [1],[2] and then [3],[4]. With 4 entries it reads only
            // [1],[2], and the unpaired [3] is ignored.
            for(int i = 1;i < GameArchives.BackstageOperationTimes.Count - 1;)//时长忽略，，，游戏过程中，用户离开游戏时的过程
            {
                DateTime ressTime = GameArchives.BackstageOperationTimes[i++];
                DateTime goInTime = GameArchives.BackstageOperationTimes[i++];

                if(ressTime >= GameArchives.s_start_game_time && goInTime <= DateTime.Now)
                {
                    count += (goInTime - ressTime).TotalSeconds;
                }
            }
        }
        UnityEngine.Debug.LogError(count);
        // Example: 120 s since the start with 30 s spent in the background gives 90 s. Negative
        // results are clamped to 0.
        mPlayGameTimeS = (DateTime.Now - GameArchives.s_start_game_time).TotalSeconds - count;
        if(mPlayGameTimeS < 0)
        {
            mPlayGameTimeS = 0;
        }
            

        //levelEnd
        //参数1： long型，播放时长 秒
        //参数2： int型，结束类型，0 游戏失败，1 通关，2 暂停菜单-回到主菜单，3 暂停菜单-回到关卡列表， 4 暂停菜单-点击重置按钮 
        //参数3： int型，游戏星级
        //参数4： int型，游戏积分
        //参数5： int型，游戏失败后广告播放次数

        MT.Track("levelEnd", mPlayGameTimeS, GameEndType, mGarde, mGameScores, mapDateCollect.PlayCount);
    }

    /// <summary>
    /// 加载基础地图
    /// </summary>
    /// <param name="json"></param>
    public void LoadJson(string json)
    {
        // Each entry of "root" builds one RowControl keyed by its "row" number. A duplicate row
        // number makes Dictionary.Add throw.
        if (json != string.Empty && json != null)
        {
            JsonData jsonRoot = JsonMapper.ToObject(json)["root"];
            foreach (JsonData row in jsonRoot)
            {
                int rowNum = int.Parse(row["row"].ToString());
                RowControl control = RowControl.Create(Obj_ModelRow, Obj_CubeParent, mHealthPanel);
                control.ED_OnDestroyCube += OnDestroyCube;
                control.ED_OnDestroyRow += OnDestroyRow;
                control.LoadJson(row);
                mDic_RowControl.Add(rowNum, control);
            }
            JsonData jsonData = JsonMapper.ToObject(json);

            // Setting BulletCount here creates that many bullets, because the count starts at 0.
            // The same value also fills the unlaunched counter.
            this.BulletCount = int.Parse(Common.TryGetData(jsonData, "bullet", string.Empty));
            this.NotLaunchBulletCount = int.Parse(Common.TryGetData(jsonData, "bullet", string.Empty));
            this.mStar_One = float.Parse(Common.TryGetData(jsonData, "star_one", string.Empty));
            this.mStar_Two = float.Parse(Common.TryGetData(jsonData, "star_two", string.Empty));
            this.mStar_Three = float.Parse(Common.TryGetData(jsonData, "star_three", string.Empty));
            this.mStar_Max = float.Parse(Common.TryGetData(jsonData, "star_max", string.Empty));
            // Star marks are placed as fractions of star_max, for example star_one 100 with
            // star_max 400 gives 0.25. A star_max of 0 puts all three marks at 0 instead of
            // dividing.
            if (this.mStar_Max == 0)
            {
                sStarSliderControl.InitStarPos(0, 0, 0);
            }
            else
            {
                sStarSliderControl.InitStarPos(mStar_One/ mStar_Max, mStar_Two/ mStar_Max, mStar_Three/ mStar_Max);
            }
        }
    }

   /// <summary>
   /// 实例化Boss
   /// </summary>
    private void InstantiateBoss()
    {
       // The boss model is a visual on the gun only: its hit child is removed, its collider is
       // disabled, and it is scaled 4x just below the gunsight.
       BossTemplate bosstemp = BossTemplate.Tem(GameArchives.SelectBossTempKey);
        if (bosstemp != null)
        {
            GameObject go = WJUtils.InstantiatePrefab("Entities/Boss/Prefab/" + bosstemp.PrefabName, Obj_Gunsight);
            GameObject hit = WJUtils.FindGameObjectByName(go, bosstemp.PrefabName + "_Hit");
            if (hit != null)
            {
                GameObject.Destroy(hit);
            }
            An_BossModel = go.GetComponent<Animator>();
            go.GetComponent<BoxCollider>().enabled = false;
            go.transform.localPosition = new Vector3(0,-0.5f,0);
            go.transform.localScale = Vector3.one * 4;
        }
    }

    /// <summary>
    /// 实例化子弹
    /// </summary>
    private void InstantiateBullet()
    {
        // Clones the hidden bullet template under the ball, adds the Bullet component and hooks
        // its recycle event. Every bullet object is kept in lis_Bullet.
        GameObject go = GameObject.Instantiate(Obj_Bullet, Obj_Ball.transform);
        Bullet Bullet = go.AddComponent<Bullet>();
        Bullet.gameObject.SetActive(true);
        Bullet.sRigidbody.velocity = Vector3.zero;
        Bullet.isLaunch = false;

        Bullet.ED_OnRecycle += OnRecycle;
        lis_Bullet.Add(Bullet);
    }

    /// <summary>
    /// 关闭游戏
    /// </summary>
    private void OnClickStop()
    {
        // The editor preview hands control back to its owner. A real level pauses time by setting
        // timeScale to 0 and opens the settings panel with its home and list handlers.
        if (IsEdit)
        {
            if (ED_Closepreview != null)
            {
                ED_Closepreview();
            }
        }
        else
        {
            Time.timeScale = 0;
            sSettingPanel = PanelManager.Create<SettingPanel>("UI/Prefab/SettingPanel", GameObject.Find("Canvas"), delegate (SettingPanel render)
            {
                render.EventGoHome += EventSettingGoHome;
                render.EventGoList += EventSettingGoList;
            }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
        }
    }


    /// <summary>
    /// Cancelling a pending OnGameOverReset stops a loss restart from firing after the player has
    /// already chosen to leave.
    /// </summary>
    private void EventSettingGoHome()
    {
        CancelInvoke("OnGameOverReset");
        this.IsEndGame = true;
        GameEndType = 2;
        InitSendMT();
        GameOverManage(false,SettingGoHomeCallback);
    }

    /// <summary>
    /// Sets timeScale to 3, clearing the 0 set by OnClickStop, before the transition plays. The
    /// transition then drops the current map, closes the settings panel if one exists and opens the
    /// home panel.
    /// </summary>
    private void SettingGoHomeCallback()
    {
        Time.timeScale = 3.0f;
        BlankCutScreenDestroy(delegate
        {
            GameArchives.NowMapTemplate = null;
            if (sSettingPanel != null)
            {
                sSettingPanel.DirectDestroy();
            }
            PanelManager.Create<HomePanel>("UI/Prefab/HomePanel", GameObject.Find("Canvas"), null, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine);
        }, 0.9f, Ease.Linear);
    }

    /// <summary>
    /// Same ending sequence as going home, with end type 3 and the level list as the destination.
    /// </summary>
    private void EventSettingGoList()
    {
        CancelInvoke("OnGameOverReset");
        this.IsEndGame = true;
        GameEndType = 3;
        InitSendMT();
        GameOverManage(false,SettingGoListCallback);
    }

    /// <summary>
    /// Hides the HUD and opens the map list. The list gets a reference to this builder, which stays
    /// alive while the list is shown.
    /// </summary>
    private void SettingGoListCallback()
    {
        Time.timeScale = 3.0f;
        isFier = false;
        sSettingPanel.BlankCutScreenDestroy(delegate
        {
            OnHomePanelInit(false);
            PanelManager.Create<MapListPanel>("UI/Prefab/MapListPanel", GameObject.Find("Canvas"), delegate(MapListPanel render)
            {
                render.sMapBuilder = this;
            }, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine);
        }, 0.9f, Ease.Linear);
    }

    /// <summary>
    /// 重置
    /// </summary>
    private void OnClickReset()
    {
        // Ends the level with type 4, lets the ads manager run its step, then replaces this widget
        // with a fresh MapBuilder for the same template.
        CancelInvoke("OnGameOverReset");
        this.IsEndGame = true;
        isFier = false;
        GameEndType = 4;
        InitSendMT();
        AdsManager.GameOverManage(mMapTemplate, 1, delegate
        {
            BlankCutScreenDestroy(delegate
            {
                PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"), delegate (MapBuilder render)
                {
                    render.StartGameType = 4;
                    render.mMapTemplate = this.mMapTemplate;
                }, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine);
            }, 0.9f, Ease.Linear);
        });
    }

    /// <summary>
    /// 回收子弹。播放子弹回收动画
    /// </summary>
    private void OnClickRecycle()
    {
        // Disabling the button first stops a second click from starting a second recall.
        mBtn_Recycle.interactable = false;
        isFier = false;

        for (int i = 0; i < lis_Bullet.Count; i++)
        {
            lis_Bullet[i].sRigidbody.velocity = Vector3.zero;
            lis_Bullet[i].sSphereCollider.enabled = false;
        }
        // Clearing isFier stops any bullets not yet fired. After a 1 s pause the bullets fly back
        // (BulletToStartPos), and 1 s after that InitBullet resets them.
        Invoke("BulletToStartPos", 1f);
    }

    /// <summary>
    /// 点击回收后，所有的子弹移动动画。
    /// 此动画完成后，调用InitBullet()，子弹状态重置
    /// </summary>
    private void BulletToStartPos()
    {
        // Bullets are tweened back over 1 s, which matches the 1 s delay before InitBullet.
        for (int i = 0; i < lis_Bullet.Count; i++)
        {
            lis_Bullet[i].transform.DOMove(Obj_Gunsight.transform.position, 1f);
        }
        // Every bullet counts as back at the gun again, including any that were never fired.
        NotLaunchBulletCount = mBulletCount;//初始化子弹数量
        Invoke("InitBullet", 1f);
    }

    /// <summary>
    /// 点击铺满屏幕后调用
    /// </summary>
    public void OnHomePanelInit(bool isShow)
    {
        // true shows the in-game HUD and false hides it. The fire line is only toggled while the
        // home panel delegate is still set.
        if (ED_CloseHomePanel != null)
        {
            Obj_FierLine.gameObject.SetActive(!isShow);
        }
        sStarSliderControl.gameObject.SetActive(isShow);
        mSp_Top.gameObject.SetActive(isShow);
        mTxScores.gameObject.SetActive(isShow);
        mSp_Btn.gameObject.SetActive(isShow);
        mHealthPanel.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 销毁一行
    /// </summary>
    private void OnDestroyRow(int rowNum)
    {
        // The row's object is destroyed and its entry removed. The win check runs even when the
        // row number is unknown.
        if (mDic_RowControl.ContainsKey(rowNum))
        {
            UnityEngine.Object.Destroy(mDic_RowControl[rowNum].gameObject);
            mDic_RowControl.Remove(rowNum);
        }
        if (mDic_RowControl.Count == 0)
        {
            GameWin();
        }
    }
    /// <summary>
    /// 销毁一个方块
    /// </summary>
    private void OnDestroyCube(EditMapEditor.CubeType type)
    {
        // Square and triangle cubes score 10 times their order in this volley: 3 cubes in one
        // volley give 10+20+30 = 60. A boss cube always gives a flat 500, and any other type gives
        // nothing.
        if (type == EditMapEditor.CubeType.Square
            || type == EditMapEditor.CubeType.Triangle_Upper_Left
            || type == EditMapEditor.CubeType.Triangle_Upper_Right
            || type == EditMapEditor.CubeType.Triangle_Lower_Left
            || type == EditMapEditor.CubeType.Triangle_Lower_Right)
        {
            OneBoutDestroy++;
            EventDrawIn(OneBoutDestroy * 10);
        }
        else if (type == EditMapEditor.CubeType.Boss)
        {
            EventDrawIn(500);
        }
    }

    /// <summary>
    /// Adds points, updates the score text and star grade, and tweens the slider to score /
    /// star_max.
    /// </summary>
    private void EventDrawIn(int addLength)
    {
        mGameScores += addLength;
        mTxScores.text = mGameScores + string.Empty;
        // Thresholds are strict, so a score equal to a threshold earns nothing. Several stars can
        // pop in one call, for example a jump past both one and two.
        if (mGameScores > mStar_One && mGarde < 1)
        {
            mGarde = 1;
            sStarSliderControl.PopupStarCount(mGarde);
        }
        if (mGameScores > mStar_Two && mGarde < 2)
        {
            mGarde = 2;
            sStarSliderControl.PopupStarCount(mGarde);
        }
        if (mGameScores > mStar_Three && mGarde < 3)
        {
            mGarde = 3;
            sStarSliderControl.PopupStarCount(mGarde);
        }
        // The slider is capped at 1, so a score of 500 with star_max 400 still shows a full bar.
        float number = mGameScores / this.mStar_Max;
        if (number >= 1F)
        {
            number = 1F;
        }
        DG.Tweening.DOTween.Kill(sUGUISlider, false);
        DG.Tweening.DOTween.To(() => (sUGUISlider.Value), a => { sUGUISlider.Value = a; }, number, 0.1f).SetId(sUGUISlider);
    }

    /// <summary>
    /// 游戏胜利
    /// </summary>
    private void GameWin()
    {
        // The isEndGame guard makes the first end path the only one that runs, for example when
        // the last row clears just after a loss.
        if (this.isEndGame)
        {
            return;
        }
        this.IsEndGame = true;
        Common.PlaySoundEffect("SFX:ribbon");
        WJUtils.FindGameObjectByName(Obj_DeskTopModel, "effectWin").gameObject.SetActive(true);//播放彩带
        GameEndType = 1;
        isFier = false;
        // The boss, if one exists, plays its jump animation at 30% of its current speed.
        if (An_BossModel)
        {
            An_BossModel.speed = An_BossModel.speed * 0.3f;
            An_BossModel.Play("JumpingState");
        }
        this.OnHomePanelInit(false);
        // The 3 s delay lets the ribbon effect play before the results panel opens.
        this.Invoke("OnGameOverWin", 3f);
    }

    /// <summary>
    /// 游戏失败
    /// </summary>
    private void GameOver()
    {
        // Loss follows the same guard. After a 4 s tip, OnGameOverReset rebuilds the level.
        if (this.isEndGame)
        {
            return;
        }
        this.IsEndGame = true;
        GameEndType = 0;
        if (IsEdit)
        {
            PopupTipsPanel.PopupTips(Common.GetString("@1013"));
            this.Invoke("OnGameOverReset", 4f);
        }
        else
        {
            PopupTipsPanel.PopupTips(Common.GetString("@1013"));
            this.Invoke("OnGameOverReset", 4f);
        }
    }

    /// <summary>
    /// Sends levelEnd, then opens the results panel with this builder, the stars earned and the
    /// template.
    /// </summary>
    private void OnGameOverWin()
    {
        InitSendMT();
        PanelManager.Create<MapResult>("UI/Prefab/MapResult", GameObject.Find("Canvas"), delegate (MapResult render)
        {
            render.sMapBuilder = this;
            render.mGarde = this.mGarde;
            render.mMapTemplate = this.mMapTemplate;
        }, PanelManager.CloseType.FadeIn, 0.9f, Ease.InOutSine);
    }

    /// <summary>
    /// Sends levelEnd, lets the ads manager run its step with value 4, then replaces this widget
    /// with a fresh MapBuilder marked as a restart after death (3).
    /// </summary>
    private void OnGameOverReset()
    {
        InitSendMT();
        AdsManager.GameOverManage(mMapTemplate, 4, delegate
        {
            BlankCutScreenDestroy(delegate
            {
                PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"), delegate (MapBuilder render)
                {
                    render.StartGameType = 3;
                    render.mMapTemplate = this.mMapTemplate;
                }, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine);
            }, 0.9f, Ease.Linear);
        });
    }

    /// <summary>
    /// Splits the template's comma-separated setting and then runs the callback directly; isVictory
    /// and isRestart are not read.
    /// </summary>
    private void GameOverManage(bool isVictory, ED_Void callback, bool isRestart = false)
    {
        string[] temps = mMapTemplate.GameOverManage.Split(new char[] { ',' });
        foreach (var temp in temps)
        {
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 子弹回收集射发射完成后调用（调用前此属性状态属于已回收状态，所以在此状态下调用）
    /// </summary>
    private bool IsAllBulletRecycle
    {
        get { return this.isAllBulletRecycle; }
        set
        {

            // The recall button is shown and clickable only while a volley is out.
            this.isAllBulletRecycle = value;

           mBtn_Recycle.interactable = !isAllBulletRecycle;//处理回收按钮状态
            mBtn_Recycle.gameObject.SetActive(!isAllBulletRecycle);//处理回收按钮状态
        }
    }

    /// <summary>
    /// 处理鼠标点击操作
    /// </summary>
    private void OnMoustDown(PointerEventData t)
    {
        // A press acts as a first drag, so the guide appears right away.
        if (IsAllBulletRecycle)
        {
            OnMoustMove(t);
        }
    }
    /// <summary>
    /// 整理辅助线上的点
    /// </summary>
    private void ArrangeLinePoint()
    {
        // A ray from the guide cube along the aim finds the first border. If it hits, Cube2 is
        // placed at the hit point, facing the bounce direction.
        Ray ray = new Ray(Obj_Cube.transform.position, Obj_Cube.transform.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100, sBorderMask))
        {
            //返回方向
            Obj_Cube2.gameObject.SetActive(true);
            Vector3 v = Vector3.zero;
            Vector3 vv = Obj_Cube.transform.TransformDirection(Vector3.forward);//射线方向向量

            // Reflecting about the forward axis flips the z component. Turning -forward onto that
            // vector and keeping only the yaw leaves Cube2 facing the incoming direction with x
            // flipped, for example (a,0,b) becomes (-a,0,b), like a bounce off a side wall.
            v = Vector3.Reflect(vv, Vector3.forward);
            Quaternion q = Quaternion.FromToRotation(-Vector3.forward, v);
            Obj_Cube2.transform.rotation = Quaternion.Euler(new Vector3(0.0f, q.eulerAngles.y, 0.0f));
            Obj_Cube2.transform.position = hit.point;
        }
        else
        {
            Obj_Cube2.gameObject.SetActive(false);
        }
        // num holds the index of the last point before the bounce; -1 means no point has passed
        // the bounce yet.
        int num = -1;
        for (int i = 0; i < lis_LinePoint.Count; i++)//  每次更新所有点的位置
        {
            // Points sit 1 unit apart starting 2 units ahead, for example i=3 is 5 units out.
            Vector3 vc = Obj_Cube.transform.position + Obj_Cube.transform.forward * i + Obj_Cube.transform.forward * 2.0f;
            // With a border 5.5 units away: i=3 stays at 5, and i=4 (6 units) is past it, so num=3
            // and that point moves to 1 unit along Cube2. Each later point goes one more unit
            // along Cube2.
            if (Obj_Cube2.gameObject.activeSelf && Vector3.Distance(Obj_Cube2.transform.position, Obj_Cube.transform.position) < Vector3.Distance(vc, Obj_Cube.transform.position))//反射射线需要的点小于第二方块的距离
            {
                if (num == -1)
                {
                    num = i - 1;
                }
                vc = Obj_Cube2.transform.position + Obj_Cube2.transform.forward * (i - num);//反射射线往返
            }
            lis_LinePoint[i].transform.position = vc;
        }
    }

    /// <summary>
    /// Aims only when all bullets are back and the only UI under the pointer is the input panel.
    /// Any other case hides the guide.
    /// </summary>
    private void OnMoustMove(PointerEventData t)
    {
        if (IsAllBulletRecycle)
        {
            List<RaycastResult> uis = new List<RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(t, uis);//拖动事件会传多次。先不传递给子物体。因为射线不穿透UI，所以不会传递到炮台。
            if (uis.Count == 1)
            {
                if (uis[0].gameObject.name == "Panel")
                {
                    Ray ray = Camera_GameCamera.ScreenPointToRay(Input.mousePosition);
                    // Several colliders may sit on this layer, so only a hit on the object named
                    // "Physics" counts as an aim target.
                    RaycastHit[] m_RaycastHit = Physics.RaycastAll(ray, 100, sLayerMask);//场景有多个碰撞体，所有必须点击正确的碰撞体，才能触发下面的操作
                    if (m_RaycastHit.Length > 0)
                    {
                        for (int i = 0; i < m_RaycastHit.Length; i++)
                        {
                            if (m_RaycastHit[i].transform.name == "Physics")
                            {
                                // On the first valid aim the level label hides, and a pending
                                // home-panel handoff is completed once.
                                if (!IsHidText)
                                {
                                    this.mTx_Level.GetComponent<Animator>().Play("an_tx_level_hide");
                                    IsHidText = true;
                                }
                                if (ED_CloseHomePanel != null)
                                {
                                    ED_CloseHomePanel();
                                    InitMT();
                                    ED_CloseHomePanel = null;
                                    Obj_FierLine.gameObject.SetActive(false);
                                }
                                // The gun faces the hit point, then the guide is shown and laid
                                // out for that direction.
                                Obj_Gunsight.transform.LookAt(m_RaycastHit[i].point);
                                Obj_LineParent.gameObject.SetActive(true);
                                ArrangeLinePoint();
                                return;
                            }
                        }
                    }
                }
            }
        }
        Obj_LineParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set once on the first aim so the hide animation of the level label plays only once.
    /// </summary>
    private bool IsHidText = false;

    private void OnMoustUp(PointerEventData t)
    {//左键抬起事件

        // The guide hides on every release, whether or not a shot follows.
        Obj_LineParent.gameObject.SetActive(false);
        if (IsAllBulletRecycle)
        {
            List<RaycastResult> uis = new List<RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(t, uis);//抬起时也会触发拖动事件
            if (uis.Count == 1)
            {
                // Firing also needs the left button to have been released this frame and a valid
                // hit on "Physics", which also points the gun.
                if (uis[0].gameObject.name == "Panel" && Input.GetMouseButtonUp(0))
                {
                    if (PhysicsFierDirection())
                    {
                        OnFier();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compared with lis_Bullet.Count in OnRecycle; OnFier resets it for each volley.
    /// </summary>
    private int mRecycleBulletCount = 0;//记录自动子弹数量，所有子弹回收后（上面两个方法中）调用InitBullet()，子弹状态重置

    private void Update()
    {
        // fierCount indexes lis_Bullet. Bullets leave in list order, one per 0.2 s, so 5 bullets
        // finish leaving 1.0 s after firing starts.
        if (isFier)
        {
            fierTime += Time.deltaTime;//时间叠加
            if (fierTime >= 0.2f)//叠加时间大于0.2后，发射子弹
            {
                fierTime = 0;
                // Each bullet goes straight along the gun's current forward at the shared archive
                // speed.
                lis_Bullet[fierCount].GetComponent<Rigidbody>().velocity = Obj_Gunsight.transform.forward * GameArchives.s_bullet_speed;
                lis_Bullet[fierCount].LaunchTimes++;
                NotLaunchBulletCount--;
                fierCount++;
                // After the last bullet the loop stops and the index goes back to 0 for the next
                // volley.
                if (fierCount == lis_Bullet.Count)//已发射炮弹数量 == 所有子弹数量，停止此循环
                {
                    isFier = false;
                    fierCount = 0;
                }
            }
        }
    }

    /// <summary>
    /// 子弹触地后调用
    /// </summary>
    /// <param name="bullet"></param>
    /// <param name="pos"></param>
    private void OnRecycle(Bullet bullet, Vector3 pos)
    {
        // Runs when a bullet lands. The first bullet to land sets the gun's x position for the
        // next volley, and every bullet then tweens to the gun.
        mRecycleBulletCount++;
        NotLaunchBulletCount++;
        if (mRecycleBulletCount == 1)//第一个子弹触地后的位置就是第二个子弹的位置
        {
            Obj_Gunsight.transform.position = new Vector3(pos.x, Obj_Gunsight.transform.position.y, Obj_Gunsight.transform.position.z);
            mRectBulletCount.anchoredPosition = UGUITools.GetScreenPos(Obj_Gunsight.transform, mHealthPanel, TheCanvas);
        }
        bullet.transform.DOMove(Obj_Gunsight.transform.position, 0.5f);//子弹触地移动

        // The volley ends only when every bullet has landed; then InitBullet resets the bullets
        // and advances the rows.
        if (mRecycleBulletCount == this.lis_Bullet.Count)
        {
            this.InitBullet();
        }
    }

    /// <summary>
    /// 进行射线碰撞检测。如果攙上ui则false
    /// </summary>
    private bool PhysicsFierDirection()
    {
        // Same aim test as OnMoustMove, but without drawing the guide. It returns true only after
        // the gun has been turned toward a "Physics" hit.
        Ray ray = Camera_GameCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] m_RaycastHit = Physics.RaycastAll(ray, 100, sLayerMask);//射线碰撞的物体，是要求和规定好的，它只和目标物体碰撞，所以飞边射线不通过以免ui碰撞
        if (m_RaycastHit.Length > 0)
        {
            for (int i = 0; i < m_RaycastHit.Length; i++)
            {
                if (m_RaycastHit[i].transform.name == "Physics")
                {
                    Obj_Gunsight.transform.LookAt(m_RaycastHit[i].point);
                    //方向正确返回
                    return true;
                }
            }
        }
        return false;
    }

    private void OnFier()
    {
        // Reset before the volley so OnRecycle counts from zero. Clearing IsAllBulletRecycle
        // blocks aiming and shows the recall button.
        mRecycleBulletCount = 0;//所有子弹回收标识重置
        IsAllBulletRecycle = false;

       isFier = true;
    }

    /// <summary>
    /// 所有子弹回收后，子弹状态重置
    /// </summary>
    private void InitBullet()
    {
        // All bullets go back to the gun, active and at rest, with colliders enabled again after a
        // recall.
        for (int i = 0; i < lis_Bullet.Count; i++)
        {
            lis_Bullet[i].transform.position = this.Obj_Gunsight.transform.position;
            lis_Bullet[i].sSphereCollider.enabled = true;
            lis_Bullet[i].gameObject.SetActive(true);
            lis_Bullet[i].sRigidbody.velocity = Vector3.zero;
            lis_Bullet[i].isLaunch = false;
        }
        // The per-volley combo counter and the firing state are cleared before rows move.
        OneBoutDestroy = 0;
        isFier = false;
        fierTime = 0;
        fierCount = 0;
        NextStep();
        // Aiming is allowed again only after a 0.1 s delay, through SetAllBulletRecycle.
        Invoke("SetAllBulletRecycle", 0.1f);
    }

    private void NextStep()
    {
        // Every row moves one step closer, and the dictionary is re-keyed with the new numbers so
        // lookups by row keep working.
        List<RowControl> sortList = new List<RowControl>();
        foreach (RowControl control in mDic_RowControl.Values)
        {
            control.RowNum--;
            sortList.Add(control);
        }
        mDic_RowControl.Clear();
        for (int i = 0; i < sortList.Count; i++)
        {
            mDic_RowControl.Add(sortList[i].RowNum, sortList[i]);
        }
        // The warning shows when a row has reached position 0, or when the row at position 1 holds
        // a boss.
        Obj_Jinggao.gameObject.SetActive(mDic_RowControl.ContainsKey(0) || (mDic_RowControl.ContainsKey(1) && mDic_RowControl[1].IsHaveBoss));
    }

    /// <summary>
    /// 设置所有子弹为回收状态
    /// </summary>
    private void SetAllBulletRecycle()
    {
        // Called through Invoke from InitBullet. This shows the player can aim again and hides the
        // recall button.
        IsAllBulletRecycle = true;//所有子弹回收后调用（状态为已回收，或者初始状态）
    }

    #endregion
}
