/*
 * Result screen shown after a map, with the level number, the boss icon for boss maps, the star
 * grade and buttons to continue, restart or return to the map list. SuperOnAwake wires the buttons
 * and registers PlayStarTween with the panel's animation events, so stars appear when the
 * mapresult animation reaches that event. SuperOnStart asks GameArchives for the following map to
 * choose between the next and finish buttons. The next and restart paths block input and go
 * through AdsManager.GameOverManage, whose callback performs the transition. Each transition
 * either rebuilds MapBuilder or opens MapListPanel, handing it sMapBuilder.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MapResult : EffectWidget
{
	public MapTemplate mMapTemplate;
	public MapTemplate nextMapTemp;
	public ED_Void Event_DialNext;
	public MapBuilder sMapBuilder;
	private StarControl sStarControl;
	private CanvasGroup mPanelCanvasGroup;
	private Animator mAn_Panel;
	private ParticleSystem confettiTop;
	private ParticleSystem confettiLeft;
	private ParticleSystem confettiRight;
	private Button mBtn_next;
	private Button mBtn_finish;
	private Button mBtn_Dial;
	private Button mBtn_Dial_Guid;
	private DialPanel sDialPanel;
    /// <summary>
    /// Star grade shown by PlayStarTween; set by the opener and left at -1 otherwise.
    /// </summary>
    public int mGarde = -1;

	protected override void SuperOnAwake()
	{
		base.SuperOnAwake();
		this.sStarControl = WJUtils.FindComponent<StarControl>(base.gameObject, "StarControl");
		mBtn_Dial = WJUtils.FindComponent<Button>(this.gameObject, "btn_dial");
		mBtn_Dial.onClick.AddListener(this.OnClickDial);
		mBtn_Dial_Guid = WJUtils.FindComponent<Button>(this.gameObject, "btn_dial_guid");
		mBtn_Dial_Guid.onClick.AddListener(this.OnClickDial);
		mBtn_next = WJUtils.FindComponent<Button>(this.gameObject, "btn_next");
		mBtn_finish = WJUtils.FindComponent<Button>(this.gameObject, "btn_finish");
		mBtn_next.onClick.AddListener(this.OnClickNext);
		mBtn_finish.onClick.AddListener(this.OnClickBack);
		WJUtils.FindComponent<Button>(this.gameObject, "btn_restart").onClick.AddListener(this.OnClickRestart);
		WJUtils.FindComponent<Button>(this.gameObject, "btn_back").onClick.AddListener(this.OnClickBack);
		RectTransform rectTransform = WJUtils.FindComponent<RectTransform>(this.gameObject, "sp_top");
		StarPanel.Create(rectTransform.gameObject);
		this.mPanelCanvasGroup = WJUtils.FindComponent<CanvasGroup>(this.gameObject, "Panel");
		UGUIAnimationEvent uguianimationEvent = WJUtils.FindComponent<UGUIAnimationEvent>(this.gameObject, "Panel");
		uguianimationEvent.SetCallBackEvent("PlayStarTween", this.PlayStarTween);
		uguianimationEvent.SetCallBackEvent("PlayEffectThreeStar", this.PlayEffectThreeStar);
		this.confettiTop = WJUtils.FindComponent<ParticleSystem>(this.gameObject, "confettiTop");
		this.confettiLeft = WJUtils.FindComponent<ParticleSystem>(this.gameObject, "confettiLeft");
		this.confettiRight = WJUtils.FindComponent<ParticleSystem>(this.gameObject, "confettiRight");
	}

	protected override void SuperOnStart()
	{
		base.SuperOnStart();
		Text level = WJUtils.FindComponent<Text>(this.gameObject, "tx_level");
		Image bossIcon = WJUtils.FindComponent<Image>(this.gameObject, "bossIcon");
		if (this.mMapTemplate.IsBossMap)
		{
			BossTemplate bosstemplate = BossTemplate.Tem(this.mMapTemplate.UnLockBossID);
			bossIcon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, bosstemplate.IconName);
		}
		level.text = Common.GetString("@1009") + " " + this.mMapTemplate.MapIndex;
		WJUtils.FindComponent<RectTransform>(this.gameObject, "showboss").gameObject.SetActive(this.mMapTemplate.IsBossMap);
		this.nextMapTemp = GameArchives.GetNextMapTemp(this.mMapTemplate);
		// A null next template still shows the next button, and OnClickNext then falls back to the
		// map list.
		if (this.nextMapTemp != null)
		{
			this.mBtn_next.gameObject.SetActive(!this.nextMapTemp.IsNull);
			this.mBtn_finish.gameObject.SetActive(this.nextMapTemp.IsNull);
		}
		else
		{
			this.mBtn_next.gameObject.SetActive(true);
			this.mBtn_finish.gameObject.SetActive(false);
		}
		this.mAn_Panel = WJUtils.FindComponent<Animator>(this.gameObject, "Panel");
		this.mAn_Panel.Play("mapresult");
    }

	private void PlayStarTween()
	{
		this.sStarControl.SetStarCount(this.mGarde);
	}

	private void PlayEffectThreeStar()
	{
	}

	private void OnClickDial()
	{
	}

	private void DialClickClose()
	{
		this.mAn_Panel.Play("mapresult_guid_idle");
		this.SetBlocksRaycasts(true);
		this.sDialPanel.DirectDestroy();
		this.mPanelCanvasGroup.alpha = 1f;
	}

	private void DialClickNextLevel()
	{
		if (this.Event_DialNext != null)
		{
			this.Event_DialNext();
		}
	}

	private void OnClickNext()
	{
		// Raycasts are blocked first so further taps cannot start a second transition while
		// GameOverManage is pending.
		this.SetBlocksRaycasts(false);
		AdsManager.GameOverManage(this.mMapTemplate, 3, delegate()
		{
			if (this.nextMapTemp != null && !this.nextMapTemp.IsNull)
			{
				this.BlankCutScreenDestroy(delegate()
				{
					// The background index cycles 0 to 5: a stored 4 becomes 5, and a stored 5
					// becomes 6, which wraps to 0. The index is saved before the live background
					// sprite is swapped.
					int backgroundNum = PlayerPrefs.GetInt("GameBackGroudNum", 0) + 1;
					if(backgroundNum>5)
					{
						backgroundNum = 0;
					}
					PlayerPrefs.SetInt("GameBackGroudNum", backgroundNum);
					if (GameArchives.sSpriteRenderer != null)
					{
						GameArchives.sSpriteRenderer.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "bg_game_" + backgroundNum);
					}
					// The current MapBuilder is destroyed before a new one is created with the
					// next template.
					this.sMapBuilder.DirectDestroy();
					PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"), delegate(MapBuilder render)
					{
						render.StartGameType = 5;
						render.mMapTemplate = this.nextMapTemp;
                    }, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine, null, 0f);
				}, 0.9f, Ease.Linear, 0f);
			}
			else
			{
				this.BlankCutScreenDestroy(delegate()
				{
					PanelManager.Create<MapListPanel>("UI/Prefab/MapListPanel", GameObject.Find("Canvas"), delegate(MapListPanel render)
					{
						// The map list receives the same MapBuilder, which it destroys when the
						// player leaves the list.
						render.sMapBuilder = this.sMapBuilder;
					}, PanelManager.CloseType.MoveInForDown, 0.9f, Ease.InOutSine, null, 0f);
				}, 0.9f, Ease.Linear, 0f);
			}
		});
	}

	private void OnClickRestart()
	{
		this.SetBlocksRaycasts(false);
		AdsManager.GameOverManage(this.mMapTemplate, 2, delegate()
		{
			this.BlankCutScreenDestroy(delegate()
			{
				this.sMapBuilder.DirectDestroy();
				PanelManager.Create<MapBuilder>("UI/Prefab/MapBuilder", GameObject.Find("Canvas"), delegate(MapBuilder render)
				{
					render.StartGameType = 6;
					// Restart builds a fresh MapBuilder on the same template.
					render.mMapTemplate = this.mMapTemplate;
				}, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine, null, 0f);
			}, 0.9f, Ease.Linear, 0f);
		});
	}

	private void OnClickBack()
	{
		// Unlike next and restart, going back skips GameOverManage and does not block raycasts;
		// the MapBuilder is handed to the map list instead of being destroyed here.
		this.BlankCutScreenDestroy(delegate()
		{
			PanelManager.Create<MapListPanel>("UI/Prefab/MapListPanel", GameObject.Find("Canvas"), delegate(MapListPanel render)
			{
				render.sMapBuilder = this.sMapBuilder;
			}, PanelManager.CloseType.CutScreen, 0.9f, Ease.InOutSine, null, 0f);
		}, 0.9f, Ease.Linear, 0f);
	}
}
