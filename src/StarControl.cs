/*
 * Shows a row of stars either through the Animator's integer "star" parameter or, when there is no
 * Animator, by swapping on and off sprites and fading the lit ones in. Awake gathers the child
 * images named star_00, star_01 and so on up to MaxStatCount, then sets the object's visibility
 * from StartShow. ResetStar and PopupStarCount need the Animator. The two sound methods play only
 * when their flags are set.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarControl : MonoBehaviour
{
    public bool NeedPlayTween;

    public bool IsPlaySound_a;
    public bool IsPlaySound_b;

    Animator MainAnimator;

    public int MaxStatCount = 3;

    List<Image> mLis_Star = new List<Image>();

    public bool StartShow = true;

    // Used this for debug
    int starcount;

    void Awake()
    {
        MainAnimator = gameObject.GetComponent<Animator>();

        // MaxStatCount is read here, so it must be set before Awake. A missing child is logged and
        // skipped, which leaves the list shorter.
        for (int i = 0; i < MaxStatCount; i++)
        {
            Image spStar = WJUtils.FindComponent<Image>(gameObject, "star_0" + i);
            if (spStar != null)
            {
                mLis_Star.Add(spStar);
            }
            else
            {
                Debug.LogError("检查星星数量");
            }
        }
        gameObject.SetActive(StartShow);
    }

    public void SetStarCount(int count)
    {
        if (MainAnimator != null)
        {
            MainAnimator.SetInteger("star", count);
            MainAnimator.Play("star_00");
        }
        else
        {
            for (int i = 0; i < mLis_Star.Count; i++)
            {
                mLis_Star[i].sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, i < count ? "sp_star_on" : "sp_star_off");
                // Every star starts invisible. Lit stars then fade in one after another, with
                // delays of 0.5, 0.7 and 0.9 s for indexes 0, 1 and 2, while the rest snap to full
                // alpha with their off sprite.
                mLis_Star[i].canvasRenderer.SetAlpha(0);

                if (NeedPlayTween && i < count)
                {
                    FadeIn(mLis_Star[i], 0, 1, 1f, 0.5f + i * 0.2f);
                }
                else
                {
                    mLis_Star[i].canvasRenderer.SetAlpha(1);
                }
            }
        }
    }

    public void PlaySound_A()
    {
        if (IsPlaySound_a)
        {
            Common.PlaySoundEffect("SFX:star");
        }
    }

    public void PlaySound_B()
    {
        if (IsPlaySound_b)
        {
            Common.PlaySoundEffect("SFX:star2");
        }
    }

    public void ResetStar()
    {
        MainAnimator.SetInteger("star", 0);
        MainAnimator.Play("star_00");
    }

    public void PopupStarCount(int count)
    {
        // Only raises the count: with 2 stars shown, a request for 1 or 2 returns at once. A first
        // star restarts from star_00; higher counts only change the parameter and leave the
        // current state playing.
        if (MainAnimator.GetInteger("star") >= count)
        {
            return;
        }
        if (count == 1)
        {
            MainAnimator.SetInteger("star", count);
            MainAnimator.Play("star_00");
        }
        else if (count > 1)
        {
            MainAnimator.SetInteger("star", count);
        }
    }

    //渐隐
    public void FadeIn(Image img, float from, float to, float duration = 1f, float delay = 0f)
    {
        // Tagging by the image's instance id lets a new fade cancel a running one on the same
        // image.
        DOTween.Kill(img.gameObject.GetInstanceID());

        DOTween.To(() => from, (a) =>
        {
            img.canvasRenderer.SetAlpha(a);
        }, to, duration).SetEase(Ease.Linear).SetId(img.gameObject.GetInstanceID()).SetDelay(delay);
    }

    void Update()
    {
        if (Input.GetKeyDown("p"))
        {
            Common.PlaySoundEffect("SFX:star");
        }

        //测试代码
        if (Input.GetKeyDown("u"))
        {
            starcount++;
            if (starcount == 4)
            {
                MainAnimator.Play("star_04");
                MainAnimator.SetInteger("star", 0);
                starcount = 0;
            }
            else if (starcount == 1)
            {
                MainAnimator.SetInteger("star", starcount);
                MainAnimator.Play("star_00");
            }
            else if (starcount > 1 && starcount < 4)
            {
                MainAnimator.SetInteger("star", starcount);
            }
        }
    }
}
