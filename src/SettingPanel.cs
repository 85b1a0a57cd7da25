/*
 * Settings dialog that toggles vibration, sound effects and background music, each held in a
 * global flag, and forwards home and list clicks to subscribers. Awake binds every button and sets
 * each toggle's sprite from its current flag. Each toggle handler flips its flag and then swaps
 * the sprite using the same mapping. Close and both play buttons set Time.timeScale to 3 and fade
 * the panel out over 0.9 s before destroying it.
 */
using DG.Tweening;
using TORVILOR;
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : EffectWidget
{
    public ED_Void ED_OnClosePanel;
    public ED_Void EventGoHome;
    public ED_Void EventGoList;

    private Image mSp_music;
    private Image mSp_sound;
    private Image mSp_shock;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        WJUtils.FindComponent<Button>(gameObject, "btn_close").onClick.AddListener(OnClickClose);

        // Each toggle's Image sits on the same object as its Button, so both are looked up by the
        // same name.
        mSp_music = WJUtils.FindComponent<Image>(gameObject, "btn_music");
        mSp_sound = WJUtils.FindComponent<Image>(gameObject, "btn_sound");
        mSp_shock = WJUtils.FindComponent<Image>(gameObject, "btn_shock");
        WJUtils.FindComponent<Button>(gameObject, "btn_music").onClick.AddListener(OnClickMusic);
        WJUtils.FindComponent<Button>(gameObject, "btn_sound").onClick.AddListener(OnClickSound);
        WJUtils.FindComponent<Button>(gameObject, "btn_shock").onClick.AddListener(OnClickShock);

        WJUtils.FindComponent<Button>(gameObject, "btn_home").onClick.AddListener(OnClickHome);
        WJUtils.FindComponent<Button>(gameObject, "btn_list").onClick.AddListener(OnClickList);
        WJUtils.FindComponent<Button>(gameObject, "btn_play").onClick.AddListener(OnClickStartGame);
        WJUtils.FindComponent<Button>(gameObject, "btn_play_02").onClick.AddListener(OnClickStartGame);

        // A true flag shows the "off" sprite and a false one the "on" sprite; the click handlers
        // repeat this mapping, so a change to it must be made in both places.
        mSp_shock.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveShockEffect ? "btn_shock_off_02" : "btn_shock_on_02");
        mSp_sound.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "btn_sound_off_02" : "btn_sound_on_02");
        mSp_music.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "btn_music_off_02" : "btn_music_on_02");
    }

    private void ClosePanel()
    {
        if (ED_OnClosePanel != null)
        {
            ED_OnClosePanel();
        }
        DirectDestroy();
    }

    private void OnClickClose()
    {
        // Time.timeScale is global in Unity, and this code does not restore it after the panel is
        // gone.
        Time.timeScale = 3;
        // No callback runs after the 0.9 s linear fade.
        this.FadeOutAndDestroy(null, 0.9f, Ease.Linear);
    }

    private void OnClickShock()
    {
        Common.IsHaveShockEffect = !Common.IsHaveShockEffect;
        mSp_shock.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveShockEffect ? "btn_shock_off_02" : "btn_shock_on_02");
    }

    private void OnClickSound()
    {
        Common.IsHaveSoundEffect = !Common.IsHaveSoundEffect;
        mSp_sound.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.IsHaveSoundEffect ? "btn_sound_off_02" : "btn_sound_on_02");
    }

    private void OnClickMusic()
    {
        WJSound2D.MuteBackground = !WJSound2D.MuteBackground;
        mSp_music.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, WJSound2D.MuteBackground ? "btn_music_off_02" : "btn_music_on_02");
    }

    private void OnClickHome()
    {
        if (EventGoHome != null)
        {
            EventGoHome();
        }
    }

    private void OnClickList()
    {
        if (EventGoList != null)
        {
            EventGoList();
        }
    }

    private void OnClickStartGame()
    {
        // Both play buttons behave exactly like the close button.
        OnClickClose();
    }
}
