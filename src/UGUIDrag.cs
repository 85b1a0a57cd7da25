/*
 * Makes a UI element follow the pointer while dragged, and reports drag phases and unmoved clicks
 * through its events. From Start it listens to the UGUIEvent on the same object. It converts
 * pointer positions into the parent's local space and moves the element by how far the pointer
 * moved since the last drag step.
 */
using ED_Utils;
using UnityEngine;
using UnityEngine.EventSystems;

//这个物体 拖拽 的逻辑是位置适中平面的拖拽
public class UGUIDrag : MonoBehaviour
{
    RectTransform RectSelf;
    UGUIEvent UIDrag;

    public ED_2Param<RectTransform, Vector2> Event_BeginDraging;
    public ED_2Param<RectTransform, Vector2> Event_Draging;
    public ED_2Param<RectTransform, Vector2> Event_DragEnd;
    public ED_1Param<RectTransform> Event_Click;

    Vector2 StartPos;
    Vector2 DownPos = new Vector2();

    void Start()
    {
        RectSelf = gameObject.GetComponent<RectTransform>();
        UIDrag = gameObject.GetComponent<UGUIEvent>();

        //必须有UGUIEvent组件
        UIDrag.onBeginDrag += BeginDragUI;
        UIDrag.onDrag += DragUI;
        UIDrag.onEndDrag += EndDragUI;

        UIDrag.onPointerDown += PointerDown;
        UIDrag.onPointerClick += PointerClick;
    }

    void PointerDown(PointerEventData t)
    {
        DownPos = t.position;
    }

    void PointerClick(PointerEventData t)
    {
        // A click is reported only when release and press land on the exact same screen position,
        // so any movement suppresses it.
        if (t.position == DownPos && Event_Click != null)
        {
            Event_Click(RectSelf);
        }
    }

    void BeginDragUI(PointerEventData t)
    {
        StartPos = PositionConvert(transform, t.position);

        if (Event_BeginDraging != null)
        {
            Event_BeginDraging(RectSelf, PositionConvert(transform, t.position));
        }
    }

    void DragUI(PointerEventData t)
    {
        // Moving by the step delta keeps the grab offset: a pointer at (10,5) and then at (14,2)
        // adds (4,-3) rather than snapping the pivot to the pointer.
        Vector2 currPos = PositionConvert(transform, t.position) - StartPos;
        StartPos = PositionConvert(transform, t.position);
        RectSelf.anchoredPosition += currPos;

        if (Event_Draging != null)
        {
            Event_Draging(RectSelf, PositionConvert(transform, t.position));
        }
    }

    void EndDragUI(PointerEventData t)
    {
        if (Event_DragEnd != null)
        {
            Event_DragEnd(RectSelf, PositionConvert(transform, t.position));
        }
    }

    public static Vector2 PositionConvert(Transform tran, Vector2 pos)
    {
        // Needs Camera.main and a parent. The result is in the parent's local space, so deltas
        // match anchoredPosition units.
        Vector3 temp = Camera.main.ScreenToWorldPoint(pos);
        Vector2 vec = tran.parent.InverseTransformPoint(temp);
        return vec;
    }
}
