/*
 * Settings panel that toggles shock, sound-effect and background-music flags, opens the platform
 * leaderboard, shares a screenshot and shows a rating prompt. SuperOnAwake wires the button
 * listeners and hides the test and restore buttons. It then calls InitSetting, which caches the
 * three toggle images and sets each sprite from the current global flag. Each toggle handler flips
 * its flag in Common or WJSound2D and reapplies the sprite with the same expression. Closing
 * raises ED_OnClosePanel, then fades the panel out over 0.9 seconds and destroys it.
 */
using DG.Tweening;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class HomeSettingPanel : EffectWidget
{
	/// <summary>
	/// Optional listener raised by OnClickClose; when it is null the close simply proceeds to the
	/// fade.
	/// </summary>
	public ED_Void ED_OnClosePanel;
	private Image mSp_music;
	private Image mSp_sound;
	private Image mSp_shock;

	protected override void SuperOnAwake()
	{
		base.SuperOnAwake();
		WJUtils.FindComponent<Button>(base.gameObject, "btn_comment").onClick.AddListener(this.OnClickComment);
		WJUtils.FindComponent<Button>(base.gameObject, "btn_ranking").onClick.AddListener(this.OnClickRank);
		WJUtils.FindComponent<Button>(base.gameObject, "btn_share").onClick.AddListener(this.OnClickShare);
		WJUtils.FindComponent<Button>(base.gameObject, "btn_close").onClick.AddListener(this.OnClickClose);
		Button button = WJUtils.FindComponent<Button>(base.gameObject, "test");
		button.gameObject.SetActive(false);
		this.InitRestore();
		this.InitSetting();
	}

	private void InitRestore()
	{
		Button button = WJUtils.FindComponent<Button>(base.gameObject, "btn_restore");
		button.gameObject.SetActive(false);
	}

	private void InitSetting()
	{
		mSp_music = WJUtils.FindComponent<Image>(base.gameObject, "btn_music");
		mSp_sound = WJUtils.FindComponent<Image>(base.gameObject, "btn_sound");
		mSp_shock = WJUtils.FindComponent<Image>(base.gameObject, "btn_shock");
		mSp_shock = WJUtils.FindComponent<Image>(base.gameObject, "btn_shock");
		mSp_shock.GetComponent<Button>().onClick.AddListener(this.OnClickShock);
		// The sprite name is picked from the flag's current value, and OnClickShock repeats the
		// same choice after flipping, so the icon follows the setting after each toggle.
		mSp_shock.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, (!Common.IsHaveShockEffect) ? "btn_shock_on_02" : "btn_shock_off_02");
		mSp_sound = WJUtils.FindComponent<Image>(base.gameObject, "btn_sound");
		mSp_sound.GetComponent<Button>().onClick.AddListener(this.OnClickSound);
		mSp_sound.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, (!Common.IsHaveSoundEffect) ? "btn_sound_on_02" : "btn_sound_off_02");
		mSp_music = WJUtils.FindComponent<Image>(base.gameObject, "btn_music");
		mSp_music.GetComponent<Button>().onClick.AddListener(this.OnClickMusic);
		mSp_music.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, (!WJSound2D.MuteBackground) ? "btn_music_on_02" : "btn_music_off_02");
	}

	private void OnClickClose()
	{
		if (this.ED_OnClosePanel != null)
		{
			this.ED_OnClosePanel();
		}
		// The listener runs before the fade begins, so it is notified while the panel still
		// exists.
		base.FadeOutAndDestroy(null, 0.9f, Ease.Linear);
	}

	private void OnClickShock()
	{
		Common.IsHaveShockEffect = !Common.IsHaveShockEffect;
		mSp_shock.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, (!Common.IsHaveShockEffect) ? "btn_shock_on_02" : "btn_shock_off_02");
	}

	private void OnClickSound()
	{
		Common.IsHaveSoundEffect = !Common.IsHaveSoundEffect;
		mSp_sound.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, (!Common.IsHaveSoundEffect) ? "btn_sound_on_02" : "btn_sound_off_02");
	}

	private void OnClickMusic()
	{
		WJSound2D.MuteBackground = !WJSound2D.MuteBackground;
		mSp_music.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, (!WJSound2D.MuteBackground) ? "btn_music_on_02" : "btn_music_off_02");
	}

	private void OnClickRestore()
	{
	}

	private void OnClickTest()
	{
	}

	private void OnClickRank()
	{
		Social.ShowLeaderboardUI();
	}

	private void OnClickShare()
	{
		// The panel is made invisible through its CanvasGroup so it does not appear in the
		// snapshot; alpha goes back to 1 once the share call has been made.
		CanvasGroup canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		RectTransform canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
		string path = Application.persistentDataPath + "/_lastSnapShoot.png";
		// Any earlier snapshot at the same path is deleted before the new PNG is written.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		// The capture size is the Canvas RectTransform's sizeDelta truncated to whole pixels, e.g.
		// 1080.6 by 1920 becomes 1080 by 1920.
		Texture2D texture2D = Common.Snapshoot(Camera.main, (int)canvasRect.sizeDelta.x, (int)canvasRect.sizeDelta.y);
		File.WriteAllBytes(path, texture2D.EncodeToPNG());
		// The texture is destroyed once encoded, since only the PNG file path is passed on to the
		// share call.
		UnityEngine.Object.Destroy(texture2D);
		NCUtils.ShareMore(StringsTemplate.Tem("@1008").text, "market://details?id=com.lanvirex.shotit", path);
		canvasGroup.alpha = 1f;
	}

	private void OnClickComment()
	{
		WJUtils.FirstTimeRating(string.Empty, "If you like this game please rate it to keep free updates coming. Thanks!", "https://play.google.com/store/apps/details?id=com.lanvirex.shotit");
	}
}
