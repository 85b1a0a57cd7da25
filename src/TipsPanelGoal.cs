/*
 * Queues goal notifications and shows them one at a time. Each tip slides from the Left marker to
 * Center, holds there, then slides out to Right. AddText appends to the queue and calls Show,
 * which starts only when nothing is in flight. The slide-out's completion removes the shown entry
 * and either starts the next one or hides the tip, so the entry being shown stays at index 0 until
 * it has left. Create stores the newest instance in a static field for global access.
 */
using ED_Utils;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//全局飞行反馈：Goal1 区域的 UI 的目标提示ui的逻辑，打算当成数据传过来
public class TipsPanelGoal : MonoBehaviour
{
    private RectTransform Pos_Center;
    private RectTransform Pos_Left;
    private RectTransform Pos_Right;

    private RectTransform MoveTips;

    private Text Text_TipsName;
    private Text Text_TipsCount;

    private Image Sp_TipsName;
    private Image Sp_TipsType01;
    private Image Sp_TipsType02;

    private ScoreUI mScoreUI01;
    private ScoreUI mScoreUI02;

    /// <summary>
    /// True from the moment a tip starts sliding in until its slide-out finishes, which keeps Show
    /// from overlapping two tips.
    /// </summary>
    private bool mPlaying = false;

    private List<NotifyInfo> mContens = new List<NotifyInfo>();
    public static TipsPanelGoal sTipsPanelGoal;

    public static TipsPanelGoal Create()
    {
        // If the instance is active, AddComponent runs Awake at once, so the UI references are
        // wired before this returns.
        sTipsPanelGoal = Common.InstantiateDump("UI/Prefab/TipsPanelGoal", GameObject.Find("Canvas")).AddComponent<TipsPanelGoal>();
        return sTipsPanelGoal;
    }


    void Awake()
    {
        InitUI();
    }

    void InitUI()
    {
        Pos_Center = WJUtils.FindComponent<RectTransform>(gameObject, "Center");
        Pos_Left = WJUtils.FindComponent<RectTransform>(gameObject, "Left");
        Pos_Right = WJUtils.FindComponent<RectTransform>(gameObject, "Right");

        MoveTips = WJUtils.FindComponent<RectTransform>(gameObject, "MoveTips");

        Text_TipsName = WJUtils.FindComponent<Text>(gameObject, "TipsName");
        Text_TipsCount = WJUtils.FindComponent<Text>(gameObject, "TipsCount");

        Sp_TipsName = WJUtils.FindComponent<Image>(gameObject, "SpTipsName");
        Sp_TipsType01 = WJUtils.FindComponent<Image>(gameObject, "SpTipsType01");
        Sp_TipsType02 = WJUtils.FindComponent<Image>(gameObject, "SpTipsType02");

        mScoreUI01 = WJUtils.FindComponent<ScoreUI>(gameObject, "TipsScore01");
        mScoreUI02 = WJUtils.FindComponent<ScoreUI>(gameObject, "TipsScore02");

        MoveTips.gameObject.SetActive(false);
    }

    void Show()
    {
        if (mContens.Count > 0 && mPlaying == false && !IsInvoking("InvokTipsOut"))
        {
            mPlaying = true;

            Sp_TipsName.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, mContens[0].name);

            // A count below 2 shows only the name sprite; exactly 2 uses the first type badge and
            // above 2 the second, each with its score set to the count.
            if (mContens[0].count < 2)
            {
                Sp_TipsType01.gameObject.SetActive(false);
                Sp_TipsType02.gameObject.SetActive(false);
            }
            else if (mContens[0].count == 2)
            {
                Sp_TipsType01.gameObject.SetActive(true);
                Sp_TipsType02.gameObject.SetActive(false);
                mScoreUI01.SetNum(mContens[0].count);

                Debug.Log("-------1-----------" + mContens[0].count);

            }
            else if (mContens[0].count > 2)
            {
                Sp_TipsType01.gameObject.SetActive(false);
                Sp_TipsType02.gameObject.SetActive(true);
                mScoreUI02.SetNum(mContens[0].count);
                Debug.Log("-------2-----------" + mContens[0].count);
            }


            MoveTips.gameObject.SetActive(true);
            // Each tip restarts from the left marker and takes 0.3 s to reach the centre.
            MoveTips.transform.localPosition = Pos_Left.transform.localPosition;

            MoveTips.transform.DOLocalMoveX(Pos_Center.transform.localPosition.x, 0.3f);

            // Timeline per tip: it slides in from 0 to 0.3 s, starts leaving at 1 s and is gone at
            // 1.3 s, when the next queued tip begins.
            Invoke("InvokTipsOut", 1f);
        }
    }

    void InvokTipsOut()
    {
        MoveTips.transform.DOLocalMoveX(Pos_Right.transform.localPosition.x, 0.3f).OnComplete(() =>
        {
            // Cleared before the removal and the next Show call, since Show refuses to start while
            // it is true.
            mPlaying = false;
            Debug.Log("mPlaying= " + mPlaying);
            mContens.RemoveAt(0);
            if (mContens.Count > 0)
            {
                Show();
            }
            else
            {
                MoveTips.gameObject.SetActive(false);
            }
        });
    }

    public void AddText(string name, string type, int count)
    {
        mContens.Add(new NotifyInfo(name, type, count));
        Show();
    }


    class NotifyInfo
    {
        public string name = string.Empty;
        public string type = string.Empty;
        public int count = 0;

        public NotifyInfo(string _name, string _type, int _count)
        {
            name = _name;
            type = _type;
            count = _count;
        }
    }

}
