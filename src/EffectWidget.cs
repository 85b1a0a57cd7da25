/*
 * Base for UI panels that animate in and out with DOTween. Awake finds the scene object named
 * "Canvas" and the CutScreen CanvasGroup under it, makes sure this object has a CanvasGroup, and
 * centres the panel. The slide and fade methods disable raycasts while moving; entry methods
 * re-enable them and pass this, cast to the subclass type, to the callback, while exit methods
 * destroy the object. Slide and fade tweens use the CanvasGroup as their id, so each new one kills
 * the previous through DOKill. Cut-screen tweens use the GameObject as their id instead.
 * Subclasses extend setup through SuperOnAwake and SuperOnStart.
 */
using UnityEngine;
using DG.Tweening;

public class EffectWidget : MonoBehaviour
{
    RectTransform mCanvasScaler;
    CanvasGroup mCanvasGroup;
    CanvasGroup mCutScreen;

    private void Awake()
    {
        SuperOnAwake();
    }   
    
    void Start()
    {
        SuperOnStart();
    }

    protected virtual void SuperOnAwake()
    {
        // Requires an active object named exactly "Canvas" with a RectTransform; its sizeDelta.y
        // is the distance used by every slide.
        mCanvasScaler = GameObject.Find("Canvas").GetComponent<RectTransform>();
        mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        mCutScreen = WJUtils.FindComponent<CanvasGroup>(mCanvasScaler.gameObject,"CutScreen");
        

        if (mCanvasGroup == null)
        {
            mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        // Centres the panel at creation, so entry animations start from here unless PlaceToSide
        // moves it first.
        gameObject.transform.localPosition = new Vector2(0, 0);

      
    }
    protected virtual void SuperOnStart()
    {
      
    }
    /// <summary>
    /// 顶部放置
    /// StartPos =1 底部放置
    /// StartPos = -1
    /// </summary>
    public void PlaceToSide(int StartPos = 0)
    {
        // The offset is StartPos times the canvas height; with a height of 1920, 1 gives y = 1920,
        // -1 gives y = -1920, and 0 gives the centre.
        gameObject.transform.localPosition = new Vector2(0, StartPos * mCanvasScaler.sizeDelta.y);
    }

    public void SetBlocksRaycasts(bool isOpen)
    {
        mCanvasGroup.blocksRaycasts = isOpen;
    }
    /// <summary>
    /// 从底部向上滚入
    /// </summary>
    public void MoveInForUp<T>( float duration = 0.9f, Ease ease = Ease.InOutSine,ED_1Param<T> callback = null,float delay = 0f) where T:EffectWidget
    {
        PlaceToSide(1);
        SetBlocksRaycasts(false);
        // Kills tweens tied to mCanvasGroup, which covers any earlier slide or fade, because they
        // all use it as their id.
        mCanvasGroup.DOKill();
        gameObject.transform.DOLocalMove(new Vector2(0, 0), duration)
            .SetEase(ease)
            .OnComplete(() =>
            {                
                SetBlocksRaycasts(true);
                // If this is not a T, the callback receives null.
                callback?.Invoke(this as T);
            }).SetId(mCanvasGroup).SetDelay(delay);
    }

    public void FadeIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null,float delay = 0f) where T : EffectWidget
    {
        SetBlocksRaycasts(false);
        mCanvasGroup.alpha = 0f;
        mCanvasGroup.DOKill();

        // SetUpdate(true) makes this fade ignore Time.timeScale, so it still runs while the game
        // is paused; the slide tweens do not set this.
        DOTween.To(() => mCanvasGroup.alpha  , (a) => mCanvasGroup.alpha = a , 1, duration)    
                .SetId(mCanvasGroup)
                .SetEase(ease).SetUpdate(true)
                .OnComplete(() =>
                {
                    SetBlocksRaycasts(true);
                    callback?.Invoke(this as T);
                }).SetDelay(delay);
    }

    /// <summary>
    /// 从顶部向下滚入
    /// </summary>
    public void MoveInForDown<T>( float duration = 0.9f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null,float delay = 0f) where T : EffectWidget
    {
        PlaceToSide(-1);
        SetBlocksRaycasts(false);
        mCanvasGroup.DOKill();
        gameObject.transform.DOLocalMove(new Vector2(0, 0), duration)
            .SetEase(ease)
            .SetId(mCanvasGroup)
            .OnComplete(() =>
            {                
                SetBlocksRaycasts(true);
                callback?.Invoke(this as T);
            }).SetDelay(delay);
    }

    /// <summary>
    /// 往上滚出去销毁
    /// </summary>
    public void MoveOutToUpAndDestroy(ED_Void callback = null, float duration = 0.9f, Ease ease = Ease.InOutSine,float delay = 0f)
    {
        SetBlocksRaycasts(false);
        mCanvasGroup.DOKill();
        // Keeps the current x and moves y to the canvas height, the same spot PlaceToSide(1) uses.
        gameObject.transform.DOLocalMove(new Vector2(gameObject.transform.localPosition.x, mCanvasScaler.sizeDelta.y), duration)
            .SetEase(ease).SetId(mCanvasGroup)
            .OnComplete(() =>
            {
                callback?.Invoke();
                Destroy(gameObject);
            }).SetDelay(delay);
    }
    /// <summary>
    /// 往下方滚出去销毁
    /// </summary>
    public void MoveOutToDownAndDestroy(ED_Void callback = null, float duration = 0.9f, Ease ease = Ease.InOutSine, float delay = 0f)
    {
        SetBlocksRaycasts(false);
        mCanvasGroup.DOKill();
        // Moves y to minus the canvas height, the spot PlaceToSide(-1) uses.
        gameObject.transform.DOLocalMove(new Vector2(gameObject.transform.localPosition.x, -mCanvasScaler.sizeDelta.y), duration)
            .SetEase(ease)
            .OnComplete(() =>
            {
                callback?.Invoke();
                Destroy(gameObject);
            }).SetId(mCanvasGroup).SetDelay(delay);
    }

    public void DirectDestroy()
    {
        // This relies on Unity's overloaded null check, which is true once the object has been
        // destroyed.
        if(gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public void FadeOutAndDestroy(ED_Void callback = null, float duration = 0.9f, Ease ease = Ease.Linear)
    {
        SetBlocksRaycasts(false);
        mCanvasGroup.alpha = 1f;
        mCanvasGroup.DOKill();

        DOTween.To(() => mCanvasGroup.alpha, (a) => mCanvasGroup.alpha = a, 0, duration)
               .SetId(mCanvasGroup)
               .SetEase(ease)
               .OnComplete(() =>
               {
                   callback?.Invoke();
                   if (gameObject != null)
                       Destroy(gameObject);
                   mCanvasGroup.gameObject.SetActive(true);
               });
    }

    /// <summary>
    /// 使用带封面的动画带到销毁
    /// </summary>
    public void BlankCutScreenDestroy(ED_Void callback = null, float duration = 0.9f, Ease ease = Ease.Linear,float delay = 0)
    {
        SetBlocksRaycasts(false);
        // The cover starts transparent and fades to opaque, so the panel is hidden before it is
        // destroyed.
        mCutScreen.alpha = 0f;
        mCutScreen.gameObject.SetActive(true);
        // Kills only tweens whose id is the GameObject, which means the cut-screen ones; slides
        // and fades keyed on mCanvasGroup keep running.
        DOTween.Kill(gameObject);

        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 1, duration)
               .SetId(gameObject)
               .SetEase(ease).SetDelay(delay)
               .OnComplete(() =>
               {
                   callback?.Invoke();
                   if (gameObject != null)
                       Destroy(gameObject);
               });
    }
    /// <summary>
    /// 带封面进入
    /// </summary>
    public void BlankCutScreenIn<T>(float duration = 0.9f, Ease ease = Ease.InOutSine,ED_1Param<T> callback = null,float delay = 0f) where T:EffectWidget
    {
        SetBlocksRaycasts(false);
        // This is the reverse of BlankCutScreenDestroy: the cover starts opaque, fades out, and is
        // then deactivated before input is re-enabled.
        mCutScreen.alpha = 1f;        
        DOTween.Kill(gameObject);

        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 0, duration)
               .SetId(gameObject)
               .SetEase(ease).SetDelay(delay).OnComplete(() =>
               {
                   mCutScreen.gameObject.SetActive(false);
                   SetBlocksRaycasts(true);
                   callback?.Invoke(this as T);
               });
    }
}
