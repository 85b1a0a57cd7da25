/*
 * Runs the home screen. On awake it builds the star bar, registers two animation-event keys and
 * wires the buttons. On start it spawns a MapBuilder for the stored or highest map and lifts
 * itself above it. The buttons only play Animator states. When the HomeMoveOut key is dispatched,
 * the builder takes over and the panel is destroyed; HomeMoveOutB instead slides the panel up and
 * opens the map list with the same builder. Opening settings hides the home UI and blocks the
 * builder's input until the settings panel reports that it closed.
 */
using DG.Tweening;
using ED_Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主页面板
/// </summary>
public class HomePanel : EffectWidget
{
    MapTemplate mMapTemplate = null;
    Button mBtn_MapList;
    /// <summary>
    /// Set in SuperOnStart and used by the handlers below, so those handlers assume Start has
    /// already run.
    /// </summary>
    MapBuilder sMapBuilder;

    Animator An_Home;
    public HomePanel()
    {

    }

    /// <summary>
    /// 重写父类方法
    /// </summary>
    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        RectTransform rect = WJUtils.FindComponent<RectTransform>(gameObject, "sp_top");
        StarPanel.Create(rect.gameObject);

        UGUIAnimationEvent sUGUIAnimationEvent = gameObject.AddComponent<UGUIAnimationEvent>();
        sUGUIAnimationEvent.SetCallBackEvent("HomeMoveOut", HomeMoveOut);
        sUGUIAnimationEvent.SetCallBackEvent("HomeMoveOutB", HomeMoveOutB);

        mBtn_MapList = WJUtils.FindComponent<Button>(gameObject, "btn_maplist");
        mBtn_MapList.onClick.AddListener(OnClickMapList);

        An_Home = gameObject.GetComponent<Animator>();

        Button _Btn_Setting = WJUtils.FindComponent<Button>(gameObject, "btn_setting");
        _Btn_Setting.onClick.AddListener(OnClickSetting);
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        string mapkey = GameArchives.HomeMapTemplate != null ? GameArchives.HomeMapTemplate.key : GameArchives.GetMaxLevelKey();

        mMapTemplate = MapTemplate.Tem(mapkey);

        sMapBuilder = PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"), delegate (MapBuilder render)
         {
             // Lets the builder trigger this panel's close animation through OnClickStartGame.
             render.ED_CloseHomePanel = OnClickStartGame;
             render.StartGameType = 1;
             render.mMapTemplate = mMapTemplate;
             render.OnHomePanelInit(false);
         }, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine, null, 0f);

        // Later siblings draw on top, so this keeps the home panel above the builder when both
        // share the Canvas.
        gameObject.GetComponent<RectTransform>().SetAsLastSibling();
    }

    void HomeMoveOut()
    {
        sMapBuilder.OnHomePanelInit(true);
        DirectDestroy();
    }

    void HomeMoveOutB()
    {
        MoveOutToUpAndDestroy(() =>
        {
            PanelManager.Create<MapListPanel>("UI/Prefab/MapListPanel", GameObject.Find("Canvas"), delegate (MapListPanel render)
            {
                render.sMapBuilder = sMapBuilder;
            }, PanelManager.CloseType.MoveInForDown, 0.9f, Ease.InOutSine, null, 0f);
        }, 0.9f, Ease.InOutSine, 0f);
    }

    void OnClickSetting()
    {
        sMapBuilder.SetBlocksRaycasts(false);
        An_Home.Play("home_hide");
        PanelManager.Create<HomeSettingPanel>("UI/Prefab/HomeSettingPanel", GameObject.Find("Canvas"), delegate (HomeSettingPanel render)
        {
            render.ED_OnClosePanel += OnClickCloseSettingPanel;
         }, PanelManager.CloseType.FadeIn, 0.9f, Ease.InOutSine, null, 0f);
    }

    void OnClickCloseSettingPanel()
    {
        An_Home.Play("home_add");
        sMapBuilder.SetBlocksRaycasts(true);
    }

    void OnClickStartGame(){
        // Blocking raycasts first stops further home clicks while the close animation plays.
        SetBlocksRaycasts(false);
        An_Home.Play("home_close");
    }

    //进入选择关卡界面
    void OnClickMapList()
    {
        An_Home.Play("home_out");
    }
}
