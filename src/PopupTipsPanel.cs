using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short-lived tip shown over the Canvas.
/// </summary>
public class PopupTipsPanel : MonoBehaviour
{
    private const float LIFE_TIME = 2f;

    public static void PopupTips(string text)
    {
        Debug.Log("[tips] " + text);
        GameObject go = WJUtils.InstantiatePrefab("UI/Prefab/PopupTipsPanel", GameObject.Find("Canvas"));
        if (go == null)
        {
            return;
        }
        go.transform.SetAsLastSibling();
        Text tx_tips = WJUtils.FindComponent<Text>(go, "tx_tips");
        if (tx_tips != null)
        {
            tx_tips.text = text;
        }
        Destroy(go, LIFE_TIME);
    }
}
