/*
 * Places three star markers along a bar at fractions of its width and plays star_on on the first
 * count markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarSliderControl : MonoBehaviour
{

    List<Animator> mLis_An_Star = new List<Animator>();

    void Awake()
    {
        for (int i = 0; i < 3; i++)
        {
            Animator an_Star = WJUtils.FindComponent<Animator>(gameObject, "node_0" + i);

            mLis_An_Star.Add(an_Star);
        }
    }

    public void InitStarPos(float oneStar, float twoStar, float threeStar)
    {
        RectTransform self = gameObject.GetComponent<RectTransform>();

        // Fractions are of the bar width, measured from the anchor: with a width of 400, 0.3 gives
        // x = 120 and 1 gives x = 400.
        mLis_An_Star[0].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(self.sizeDelta.x * oneStar, 0);
        mLis_An_Star[1].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(self.sizeDelta.x * twoStar, 0);
        mLis_An_Star[2].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(self.sizeDelta.x * threeStar, 0);
    }

    public void PopupStarCount(int count)
    {
        for (int i = 0; i < mLis_An_Star.Count; i++)
        {
            // Nodes at or past count are left as they are, not switched off.
            if (i < count)
            {
                mLis_An_Star[i].Play("star_on");
            }
        }
    }
}
