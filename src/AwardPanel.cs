/*
 * Spawns a burst of copies of a gold or tips image that fly from StartPos to EndPos, then raises
 * EventEffentEnd and destroys the panel. Awake finds the two template images and Start spawns the
 * copies. Each copy plays its sound at once, waits index × 0.1 s, is shown, moves for 0.4 s and is
 * destroyed on arrival. The copy with the last index ends the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AwardPanel : EffectWidget
{
    public bool IsGold = true;

    public int AddCount;
    public Vector3 StartPos;
    public Vector3 EndPos;
    public ED_Void EventEffentEnd;

    private RectTransform sp_effect;
    private Image gold;
    private Image tips;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();

        gold = WJUtils.FindComponent<Image>(gameObject, "gold");
        tips = WJUtils.FindComponent<Image>(gameObject, "tips");
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        StartEffect();
    }

    private void StartEffect()
    {
        if (IsGold)
        {
            // Gold mode overrides any AddCount set from outside and always spawns 10.
            AddCount = 10;
        }
        // Caps the burst at 16 copies (indices 0 to 15); an AddCount of 0 or less spawns nothing.
        for (int i = 0; i < AddCount && i <= 15; i++)
        {
            CreateStar(i);
        }
    }

    private void CreateStar(int index)
    {
        Image go = null;
        if (IsGold)
        {
            go = Instantiate<Image>(gold, transform);
        }
        else
        {
            go = Instantiate<Image>(tips, transform);
        }
        go.transform.localScale = Vector3.one;
        go.transform.position = StartPos;
        // The integer Random.Range excludes its max, so the offset lies in [-80, 79] × [-40, 39]
        // around StartPos.
        go.rectTransform.anchoredPosition += new Vector2(Random.Range(-80, 80), Random.Range(-40, 40));

        // Staggers launches, e.g. index 5 starts after 0.5 s.
        float delay = index * 0.1f;
        //飞行特效延时播放
        if (IsGold)
        {
            Common.PlaySoundEffect("SFX:coins");
        }
        else
        {
            Common.PlaySoundEffect("SFX:getware"); 
        }
        // A tween of a dummy int serves only as a timer for the delay; the sound above plays for
        // every copy at creation, not at launch.
        DOTween.To(() => { return 0; }, (int a) => { }, 1, delay).OnComplete(() =>
        {
            go.gameObject.SetActive(true);
            go.transform.DOMove(EndPos, 0.4f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                LastEffectFinish(go.transform, index);
            });
        });
    }

    private void LastEffectFinish(Transform tra, int index)
    {
        Destroy(tra.gameObject);
        // The panel ends on the last icon created, index AddCount - 1 or index 15; AddCount must
        // be at least 1 for EventEffentEnd to fire.
        if (index >= AddCount - 1 || index >= 15)
        {
            if (EventEffentEnd != null)
            {
                EventEffentEnd();
            }
            DirectDestroy();
        }
    }
}
