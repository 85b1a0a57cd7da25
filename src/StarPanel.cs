/*
 * Displays collected stars against the maximum, refreshing the label every 0.1 s from
 * GameArchives. Start finds the children, starts the polling and computes the maximum as three
 * stars per map entry, excluding one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarPanel : MonoBehaviour
{
    private RectTransform star;
    private Text lb_starcount;
    private int AllStarCount;

    public static StarPanel Create(GameObject parent)
    {
        GameObject obj = Common.InstantiateDump("UI/Prefab/UITool/StarPanel", parent);
        var comp = obj.GetComponent<StarPanel>();
        return comp;
    }

    void Start()
    {
        star = WJUtils.FindComponent<RectTransform>(gameObject, "star");
        lb_starcount = WJUtils.FindComponent<Text>(gameObject, "lb_starcount");

        InvokeRepeating("UpdateStarCount", 0, 0.1f);
        // For example, 21 entries give (21 - 1) × 3 = 60.
        AllStarCount = (MapTemplate.Lis().Count - 1) * 3;
    }

    void UpdateStarCount()
    {
        lb_starcount.text = GameArchives.GetAllStarCount() + "/" + AllStarCount;
    }
}
