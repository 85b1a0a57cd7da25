/*
 * Each frame, resizes FillRect to a share of BackGroud's width while keeping its height.
 */
using UnityEngine;

public class UGUISlider : MonoBehaviour
{
    public RectTransform FillRect;

    public RectTransform BackGroud;

    public float Value = 1f;

    public float MaxValue = 1f;

    void Update()
    {
        float finishZoom = 0f;

        if (Value > MaxValue)
        {
            finishZoom = MaxValue;
        }
        else
        {
            finishZoom = Value;
        }

        // Value is capped at MaxValue. When MaxValue is above 1 the value is divided by it (max 4,
        // value 2, width 200 gives 100); otherwise the value is used as the fraction directly.
        if (MaxValue > 1f)
        {
            FillRect.sizeDelta = new Vector2((finishZoom / MaxValue) * BackGroud.sizeDelta.x, BackGroud.sizeDelta.y);
        }
        else
        {
            FillRect.sizeDelta = new Vector2((finishZoom) * BackGroud.sizeDelta.x, BackGroud.sizeDelta.y);
        }
    }
}
