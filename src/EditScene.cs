/*
 * Builds a button for each map from MapTemplate.Lis. A click opens the map editor panel for that
 * map and hides this screen until the editor reports it is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditScene : MonoBehaviour
{
    public Button Model_Button;

    private void Start()
    {
        // The preview's MapBuilder reads the saved boss choice, as in GameScene.
        GameArchives.Init();
        List<MapTemplate> listmap = MapTemplate.Lis();
        RectTransform left = WJUtils.FindComponent<RectTransform>(gameObject, "Content");
        for (int i = 0; i < listmap.Count; i++)
        {
            Button btn = Object.Instantiate(Model_Button, left.transform);
            btn.gameObject.SetActive(true);
            WJUtils.FindComponent<Text>(btn.gameObject, "name").text = listmap[i].key;
            // The click handler reads the map key back from the button object's name.
            btn.gameObject.name = listmap[i].key;
            btn.onClick.AddListener(() => { OnSelectMap(btn.gameObject.name); });
        }
    }

    void OnSelectMap(string mapkey)
    {
        MapTemplate temp = MapTemplate.Tem(mapkey);
        if (temp == null)
        {
            // Unknown keys are ignored, and the list stays visible.
            return;
        }
        // The callback hands the template to the new panel and subscribes OnOverEditMap, which
        // reactivates this list when editing ends.
        PanelManager.Create<EditMapEditor>("UI/Prefab/Edit/Edit_MapEditor", GameObject.Find("Canvas"), (panel) =>
        {
            panel.mMapTemplate = temp;
            panel.ED_OverEditMap += OnOverEditMap;
        });
        gameObject.SetActive(false);
    }

    private void OnOverEditMap()
    {
        gameObject.SetActive(true);
    }
}
