/*
 * Shows a text tip: it logs the text, clones the tip prefab under the Canvas on top of its
 * siblings, sets its tx_tips text, and destroys it after two seconds.
 */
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
        go.transform.SetAsLastSibling();
        WJUtils.FindComponent<Text>(go, "tx_tips").text = text;
        Destroy(go, LIFE_TIME);
    }
}
