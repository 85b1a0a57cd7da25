/*
 * Spawns a boss from a BossTemplate and shows its health in an on-screen bar that follows the
 * boss. As health falls, the boss shrinks in steps, and at zero it is torn down. Create
 * instantiates and places the object, adds the component and assigns mBossTemplate right after
 * AddComponent. SuperOnStart reads mBossTemplate.PrefabName, so the template must be set by then;
 * it also builds the bar and seeds it from mHealth. SetNewHealth then drives the bar, the scale
 * steps, the hit animation and the destruction path.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BossControl : TagerManager
{
    public BossTemplate mBossTemplate;
    private Canvas TheCanvas;
    private RectTransform RectBossHealth;
    private UGUISlider sBossHealth;
    private Animator An_Hit;
    private UnityEngine.UI.Text sText;
    /// <summary>
    /// Counts the scale steps already applied, from 0 to 3; each step fires only when this matches
    /// its position, so steps run in order and at most once.
    /// </summary>
    private int ScaleTimes = 0;

    public static BossControl Create(BossTemplate temp, GameObject posmodel, GameObject parent)
    {
        GameObject item = WJUtils.InstantiatePrefab("Entities/Boss/Prefab/"+temp.PrefabName, posmodel);
        item.transform.localPosition = new Vector3(temp.PositionX, temp.PositionY, temp.PositionZ);
        item.transform.localScale = new Vector3(temp.ScaleX, temp.ScaleY, temp.ScaleZ);
        // Assigning transform.parent afterwards keeps the world pose these values produced.
        item.transform.rotation = Quaternion.Euler(new Vector3(temp.RotateX, temp.RotateY, temp.RotateZ));
        item.transform.parent = parent.transform;
        item.gameObject.SetActive(true);
        BossControl bc = item.AddComponent<BossControl>();
        bc.mBossTemplate = temp;
        return bc;
    }

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        An_Hit = WJUtils.FindComponent<Animator>(gameObject, mBossTemplate.PrefabName+ "_Hit");
        // The bar is a separate UI object under mHealthPanel, not a child of the boss, so it has
        // to be moved to follow it.
        RectBossHealth = WJUtils.InstantiatePrefab("UI/Prefab/BossHealth", mHealthPanel.gameObject).GetComponent<RectTransform>();
        sText = WJUtils.FindComponent<UnityEngine.UI.Text>(RectBossHealth.gameObject, "Text");
        sBossHealth = WJUtils.FindComponent<UGUISlider>(RectBossHealth.gameObject, "slider");
        sBossHealth.Value = this.mHealth;
        // Both take the starting health, so the bar starts full and every later threshold is a
        // fraction of this figure.
        sBossHealth.MaxValue = this.mHealth;
        sText.text = mHealth + "";
        // Calls UpdateHealthPos by name at once and then every 0.1 s.
        InvokeRepeating("UpdateHealthPos", 0, 0.1f);
    }
    public void UpdateHealthPos()
    {
        if (RectBossHealth != null)
        {
            // Each call starts a 0.5 s tween towards the boss's screen position, so with calls
            // every 0.1 s the tweens overlap and the bar eases after the boss.
            RectBossHealth.transform.DOLocalMove(UGUITools.GetScreenPos(transform, mHealthPanel,TheCanvas), 0.5f, false);
        }
    }
    protected override void SetNewHealth(int health)
    {
        base.SetNewHealth(health);
        // Nothing below runs until SuperOnStart has built the bar.
        if (sBossHealth != null)
        {
            sBossHealth.Value = health;
            sText.text = health + "";
            // With a max of 100, health 70 lies in (50,75] with ScaleTimes 0, so the boss tweens
            // to 0.9 of its template scale; a later 40 lies in (25,50] with ScaleTimes 1 and goes
            // to 0.7. A drop straight from 100 to 40 matches no branch, since ScaleTimes is still
            // 0, and plays the hit animation instead.
            if (health > sBossHealth.MaxValue * 0.5f && health <= sBossHealth.MaxValue * 0.75f && ScaleTimes == 0)
            {
                transform.DOScale(new Vector3(mBossTemplate.ScaleX, mBossTemplate.ScaleY, mBossTemplate.ScaleZ)*0.9f, 0.5f);
                ScaleTimes++;
            }
            else if (health > sBossHealth.MaxValue * 0.25f && health <= sBossHealth.MaxValue * 0.5f && ScaleTimes == 1)
            {
                transform.DOScale(new Vector3(mBossTemplate.ScaleX, mBossTemplate.ScaleY, mBossTemplate.ScaleZ) * 0.7f, 0.5f);
                ScaleTimes++;
            }
            else if (health > 0 && health <= sBossHealth.MaxValue * 0.25f && ScaleTimes == 2)
            {
                transform.DOScale(new Vector3(mBossTemplate.ScaleX, mBossTemplate.ScaleY, mBossTemplate.ScaleZ) * 0.5f, 0.5f);
                ScaleTimes++;
            }
            else
            {
                // The hit animation is restarted only when layer 0 is not already in the hit
                // state, and never on a hit that triggers a scale step.
                if (!An_Hit.GetCurrentAnimatorStateInfo(0).IsName("hit"))
                {
                    An_Hit.Play("hit");
                }
            }
            if (health <= 0)
            {
                if (ED_OnDestroyCube != null)
                {
                    ED_OnDestroyCube(mEndlongIndex);
                }
                GameObject ani = WJUtils.InstantiatePrefab("Particles/bossPosui/BZ_" + mBossTemplate.PrefabName);
                ani.transform.position = transform.position;
                // Only the slider is hidden; RectBossHealth is not destroyed here.
                sBossHealth.gameObject.SetActive(false);
                // The crash sound plays when 0.1 s have passed since the last destruction, tracked
                // in s_last_destroy_time and also written by CubeControl, or when it is not
                // already playing; this keeps bursts of destructions from stacking it.
                if ((DateTime.Now - s_last_destroy_time).TotalSeconds >= 0.1f || !Common.IsPlaySoundEffect("SFX:crash"))
                {
                    Common.PlaySoundEffect("SFX:crash");
                    s_last_destroy_time = DateTime.Now;
                }
                Destroy(gameObject);
            }
        }
    }
}
