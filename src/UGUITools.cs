/*
 * Projects a world object through the main camera to screen space, then into a UI rect's local
 * space using the canvas camera.
 */
using UnityEngine;

public class UGUITools
{

    public static Vector2 GetScreenPos(Transform worldObj, RectTransform uiObj, Canvas theCanvas)
    {
        Vector2 V_ScreenPos = Camera.main.WorldToScreenPoint(worldObj.position);
        Vector2 vecpos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiObj, V_ScreenPos, theCanvas.worldCamera, out vecpos);
        return vecpos;
    }

}
