/*
 * Base for scene controllers. On start it plays "BGM:bg" and checks every 2 seconds, showing a
 * banner at mAdPos whenever none is visible. On destroy it kills all DOTween tweens and stops
 * sound effects. Escape is forwarded to WJUtils action 16.
 */
using UnityEngine;
using DG.Tweening;
public class PBase : MonoBehaviour
{
    protected Common.AdsPosition mAdPos = Common.AdsPosition.Bottom;
    private void Awake()
    {
        SuperAwake();   
    }
    private void Start()
    {
        SuperStart();
        Common.PlayBackground("BGM:bg");
    }

    private void OnDestroy()
    {
        SuperDestroy();
    }    
    protected virtual void SuperAwake()
    {  
       
    }
    protected virtual void SuperStart()
    {
        // An override of SuperStart that does not call the base drops the banner polling.
        InvokeRepeating("OnBannerShow", 0f, 2f);
    }
    protected virtual void OnFinishLoading()
    {

    }

    protected virtual void SuperDestroy()
    {
        // KillAll affects every tween in the game, not just this scene's, which includes those
        // still running on EffectWidget panels.
        DOTween.KillAll(false);
        WJSound2D.StopAllEffect();
    }
    void LateUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            WJUtils.CallAction_Void(16, string.Empty);
        }
    }
    protected void OnBannerShow()
    {
        if (!WJUtils.IsAdsVisible())
        {
            ShowAds();
        }
    } 
    protected void ShowAds()
    {
        Common.ShowAds(mAdPos);
    }
    protected void HideAds()
    {
        WJUtils.HideAds();
    }
}
