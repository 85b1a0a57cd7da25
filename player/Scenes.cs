// The host's part of the two scenes: builds the root objects that the scene files hold in the engine (camera over the
// desk with its background sprite, Canvas with its inactive CutScreen cover, Art, EventSystem, and the object holding
// the scene's start component) and hands scene loads back here.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    // Resets the engine to a new scene from the project in root and builds the named scene.
    public static void Start(string root, string scene)
    {
        Engine.ProjectRoot = root;
        Engine.Reset();
        Engine.SceneBuilder = Build;
        Build(scene);
        Engine.Frame(1f / 60);
    }

    public static void Build(string scene)
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographicSize = 12.8f;
        camera.transform.position = new Vector3(0, 20, 7.6f);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        GameObject bg = new GameObject("sp_bg");
        bg.transform.SetParent(camera.transform, false);
        bg.transform.localPosition = new Vector3(0, 0, 30);
        bg.AddComponent<SpriteRenderer>();

        GameObject canvas = UI("Canvas", null, 1080, 1920);
        canvas.transform.position = new Vector3(540, 960, 0);
        canvas.AddComponent<Canvas>();
        GameObject cut = UI("CutScreen", canvas, 1080, 1920);
        cut.AddComponent<CanvasGroup>();
        cut.AddComponent<Image>().color = Color.black;
        cut.GetComponent<Image>().raycastTarget = false;
        cut.SetActive(false);

        new GameObject("Art");
        new GameObject("EventSystem").AddComponent<EventSystem>();

        if (scene == "EditScene")
        {
            GameObject edit = UI("EditScene", canvas, 1080, 1920);
            GameObject content = UI("Content", edit, 1040, 1860);
            GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(160, 100);
            grid.spacing = new Vector2(16, 16);
            GameObject model = UI("Model_Button", edit, 160, 100);
            model.AddComponent<Image>();
            Button button = model.AddComponent<Button>();
            Text label = UI("name", model, 160, 100).AddComponent<Text>();
            label.raycastTarget = false;
            model.SetActive(false);
            edit.AddComponent<EditScene>().Model_Button = button;
        }
        else
        {
            new GameObject("GameScene").AddComponent<GameScene>();
        }
    }

    static GameObject UI(string name, GameObject parent, float w, float h)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }
}
