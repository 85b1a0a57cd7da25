/*
 * Forwards the six pointer and drag callbacks, which Unity's event system calls on this component,
 * to the matching public delegate fields. A field left null makes its event do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the pointer events of its UI object on to the delegates set by scripts.
/// </summary>
public class UGUIEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Each field holds a multicast delegate: += adds a handler, and = replaces every handler set
    /// before.
    /// </summary>
    public ED_1Param<PointerEventData> onPointerDown;
    public ED_1Param<PointerEventData> onPointerUp;
    public ED_1Param<PointerEventData> onPointerClick;
    public ED_1Param<PointerEventData> onBeginDrag;
    public ED_1Param<PointerEventData> onDrag;
    public ED_1Param<PointerEventData> onEndDrag;

    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown?.Invoke(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onPointerUp?.Invoke(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onPointerClick?.Invoke(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onBeginDrag?.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag?.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag?.Invoke(eventData);
    }
}
