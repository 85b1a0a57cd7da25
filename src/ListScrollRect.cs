using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List view on a scroll content: one item per data index, laid out in a grid that fits the
/// content's width, rows from the top down. Groups are not supported.
/// The content works as a Unity scroll content pinned to the top of its viewport: at an
/// anchoredPosition.y of 0 its first row sits at the viewport's top edge, and a larger y scrolls
/// the rows up by that much.
/// </summary>
public class ListScrollRect : MonoBehaviour
{
    public delegate void EventUpdateItem(int modelIndex, int dataIndex);
    public event EventUpdateItem ED_UpdateItem;

    private List<Transform> mItems = new List<Transform>();
    private Vector2 mItemSize = Vector2.zero;
    private int mColumns = 1;

    public void ListViewTranCount(int count, Func<int, int, Transform> makeItem, int groupItemCount, Func<int, Transform> makeGroup)
    {
        for (int i = 0; i < count; i++)
        {
            Transform item = makeItem(i, i);
            if (item.parent != transform)
            {
                item.SetParent(transform, false);
            }
            mItems.Add(item);
        }
        if (mItems.Count > 0)
        {
            RectTransform first = mItems[0] as RectTransform;
            mItemSize = first != null ? first.sizeDelta : Vector2.zero;
        }
        Layout();
        UpdateShow();
    }

    /// <summary>
    /// The item's anchored position as a Unity list item whose pivot is its top edge: measured from
    /// the content's top edge, y negative downwards (row 0 gives 0, row 2 gives -2 item heights).
    /// </summary>
    public Vector2 GetAnchoredPositionByDataIndex(int dataIndex)
    {
        int row = dataIndex / mColumns;
        int col = dataIndex % mColumns;
        return new Vector2(ColumnX(col), -row * mItemSize.y);
    }

    public void UpdateShow()
    {
        for (int i = 0; i < mItems.Count; i++)
        {
            ED_UpdateItem?.Invoke(i, i);
        }
    }

    private void Layout()
    {
        RectTransform content = GetComponent<RectTransform>();
        mColumns = mItemSize.x > 0f ? Mathf.Max(1, Mathf.FloorToInt(content.rect.width / mItemSize.x)) : 1;
        int rows = (mItems.Count + mColumns - 1) / mColumns;
        float height = Mathf.Max(content.sizeDelta.y, rows * mItemSize.y);
        content.sizeDelta = new Vector2(content.sizeDelta.x, height);
        // The stand-in's pivots are centres, so the rows are placed from the viewport's top edge
        // (where a top-pivoted content's origin lies), not from the content's own centre.
        RectTransform viewport = content.parent as RectTransform;
        float top = (viewport != null ? viewport.sizeDelta.y : height) / 2f;
        for (int i = 0; i < mItems.Count; i++)
        {
            Vector2 pos = GetAnchoredPositionByDataIndex(i);
            mItems[i].localPosition = new Vector3(pos.x, top + pos.y - mItemSize.y / 2f, 0f);
        }
    }

    /// <summary>
    /// Columns are centred on the content.
    /// </summary>
    private float ColumnX(int col)
    {
        return (col - (mColumns - 1) / 2f) * mItemSize.x;
    }
}
