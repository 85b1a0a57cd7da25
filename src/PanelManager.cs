using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Creates panels from prefabs and plays their entrance.
/// </summary>
public class PanelManager
{
    public enum CloseType
    {
        CutScreen,
        FadeIn,
        MoveInForDown,
        MoveInForUp,
    }

    /// <summary>
    /// Instantiates the prefab at path under parent, runs init on its T component (after Awake,
    /// before Start), then plays the entrance that type names. Returns null when the prefab is
    /// missing.
    /// </summary>
    public static T Create<T>(string path, GameObject parent, ED_1Param<T> init = null, CloseType type = CloseType.CutScreen, float duration = 0.9f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        GameObject go = WJUtils.InstantiatePrefab(path, parent);
        if (go == null)
        {
            return null;
        }
        T widget = go.GetComponent<T>();
        init?.Invoke(widget);
        switch (type)
        {
            case CloseType.CutScreen:
                widget.BlankCutScreenIn<T>(duration, ease, callback, delay);
                break;
            case CloseType.FadeIn:
                widget.FadeIn<T>(duration, ease, callback, delay);
                break;
            case CloseType.MoveInForDown:
                widget.MoveInForDown<T>(duration, ease, callback, delay);
                break;
            case CloseType.MoveInForUp:
                widget.MoveInForUp<T>(duration, ease, callback, delay);
                break;
        }
        return widget;
    }

    public static void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }
}
