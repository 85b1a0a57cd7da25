/*
 * Shows the saved gold count, re-reading GameArchives.GoldCount every 0.1 s. Create loads the
 * prefab under a parent and stores the caller's value in From. Awake finds the label and button
 * and wires the button to OpenShop, and Start begins the polling.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldPanel : MonoBehaviour
{
    public int From = -1;
    public bool Interactable
    {
        set
        {
            // Write-only; it hides or shows the button instead of disabling it, and leaves
            // isInteractable untouched.
            Btn_Gold.gameObject.SetActive (value);
        }
    }

    private Text lb_goldcount;
    private Button Btn_Gold;
    private bool isInteractable = true;

    public static GoldPanel Create(GameObject parent, int form)
    {
        GameObject obj = Common.InstantiateDump("UI/Prefab/UITool/GoldPanel", parent);
        var comp = obj.GetComponent<GoldPanel>();
        comp.From = form;
        return comp;
    }

    private void Awake()
    {
        lb_goldcount = WJUtils.FindComponent<Text>(gameObject, "lb_goldcount");
        Btn_Gold = WJUtils.FindComponent<Button>(gameObject, "btn_gold");
        Btn_Gold.onClick.AddListener(OpenShop);
    }

    void Start()
    {
        // Polls rather than reacting to changes; the first update has no delay.
        InvokeRepeating("UpdateStarCount", 0, 0.1f);
    }

    void UpdateStarCount()
    {
        lb_goldcount.text = GameArchives.GoldCount + string.Empty;
    }

    void OpenShop()
    {
        if (isInteractable)
        {
        }
    }
}
