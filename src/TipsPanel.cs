/*
 * Hint button that shows the saved hint count and sends clicks to one of two events, chosen by
 * whether any hints remain. Every 0.1 s it re-reads GameArchives.TipsCount and the free-hint flag
 * to choose which child indicators are visible. Interactable shows a mask over the button and
 * blocks clicks while false. IsGratisTips changes only the indicators, not where clicks go.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoBehaviour
{
    public ED_Void EventHaveTipsTimes;
    public ED_Void EventNoTipsTimes;
    public bool Interactable
    {
        set
        {
            IsInteractable = value;
            // The mask is visible exactly when clicks are blocked.
            sp_mask.gameObject.SetActive(!value);
        }
    }
    public bool IsGratisTips
    {
        set
        {
            mIsGratisTips = value;
        }
    }

    private Text lb_tipscount;
    private RectTransform haveTimes;
    private RectTransform tips_data;
    private RectTransform noTimes;
    private RectTransform freeTimes;
    private Button Btn_Tips;
    private Image sp_mask;
    private bool mIsGratisTips;
    private bool IsInteractable = true;

    public static TipsPanel Create(GameObject parent)
    {
        GameObject obj = Common.InstantiateDump("UI/Prefab/UITool/TipsPanel", parent);

        var comp = obj.GetComponent<TipsPanel>();
        return comp;
    }

    private void Awake()
    {
        sp_mask = WJUtils.FindComponent<Image>(gameObject, "sp_mask");
        lb_tipscount = WJUtils.FindComponent<Text>(gameObject, "lb_tipscount");
        haveTimes = WJUtils.FindComponent<RectTransform>(gameObject, "haveTimes");
        tips_data= WJUtils.FindComponent<RectTransform>(gameObject, "tips_data");
        noTimes = WJUtils.FindComponent<RectTransform>(gameObject, "noTimes");
        freeTimes = WJUtils.FindComponent<RectTransform>(gameObject, "freeTimes");

        // The clickable Button lives on the "sp_bg" child.
        Btn_Tips = WJUtils.FindComponent<Button>(gameObject, "sp_bg");
        Btn_Tips.onClick.AddListener(OnClickTips);
    }

    void Start()
    {
        InvokeRepeating("UpdateStarCount", 0, 0.1f);
    }

    void UpdateStarCount()
    {
        // The free flag hides both count-based badges and shows freeTimes, while tips_data follows
        // the count alone; e.g. a count of 0 with the flag set shows only freeTimes.
        haveTimes.gameObject.SetActive(GameArchives.TipsCount > 0 && !mIsGratisTips);
        tips_data.gameObject.SetActive(GameArchives.TipsCount > 0);
        noTimes.gameObject.SetActive(GameArchives.TipsCount <= 0 && !mIsGratisTips);

        freeTimes.gameObject.SetActive(mIsGratisTips);

        lb_tipscount.text = GameArchives.TipsCount + string.Empty;
    }

    void OnClickTips()
    {
        // Clicks are ignored while masked.
        if(!IsInteractable)
        {
            return;
        }

        // Routing depends only on the count, so with the free flag set and 0 hints a click still
        // raises EventNoTipsTimes.
        if (GameArchives.TipsCount > 0)
        {
            if (EventHaveTipsTimes != null)
            {
                EventHaveTipsTimes();
            }
        }
        else
        {
            if (EventNoTipsTimes != null)
            {
                EventNoTipsTimes();
            }
        }
    }
}
