/*
 * Starts the game scene: Awake loads the archive and ads and hands the background renderer to
 * GameArchives, Start opens the home panel under Canvas, and pressing E loads EditScene.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// 游戏场景
/// </summary>
public class GameScene : PBase
{
    int mMapIndex;

    protected override void SuperAwake()
    {
        base.SuperAwake();
        GameArchives.Init();
        AdsManager.InitAdsManager();
        GameArchives.sSpriteRenderer = WJUtils.FindComponent<SpriteRenderer>(Camera.main.gameObject, "sp_bg");
    }

    protected override void SuperStart()
    {
        base.SuperStart();
        PanelManager.Create<HomePanel>("UI/Prefab/HomePanel", GameObject.Find("Canvas"));
    }
    private void Update()
    {
        if (Input.GetKeyDown("e"))
        {
            PanelManager.LoadScene("EditScene");
        }
    }
}
