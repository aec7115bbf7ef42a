/*
 * Tracks which cells of a grid inside an NGUI scroll view lie within the parent panel's clip area,
 * widened by view_margin, and reports each cell that switches between visible and hidden through
 * onGridVisibleChange. SetUserDataCount builds one hidden item per data entry.
 * UpdateScrollPosition runs on Start and on every clip move of the panel; it places each index
 * with GetItemRect and tests it against the visible bounds. Items hold only an index, a visible
 * flag and a userObject slot, so the callback is where cells get shown, filled or hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGridVisible : MonoBehaviour
{
    [HideInInspector]
    public Transform local_trans;

    private UIPanel scroll_panel;

    [SerializeField]
    private Rect contentBounds;
    [SerializeField]
    private Rect visibleBounds;

    public Vector2 startPos;
    public Vector2 itemSize;
    public Vector2 itemMargin;

    /// <summary>
    /// Cells per row when scrolling vertically and cells per column otherwise; GetItemRect divides
    /// by it, so it must be at least 1.
    /// </summary>
    public int maxColumn = 1;

    private IList userDataList;

    /// <summary>
    /// Added beyond the clip area along the scroll axis only, so cells just outside the view
    /// already count as visible.
    /// </summary>
    public Vector2 view_margin = new Vector2(150, 150);

    [SerializeField]
    protected List<UIGridVisibleItem> visibleItemList = new List<UIGridVisibleItem>();

    public UIGridVisible.OnGridVisibleChange onGridVisibleChange;

    public UIScrollView scroll_view
    {
        get;
        private set;
    }

    public int ItemCount { get { return visibleItemList.Count; } }
    /// <summary>
    /// For 7 items with maxColumn 3 this is 3 in both directions (ceil(7/3) = 3 when horizontal);
    /// with maxColumn 2 it is 2 vertically and ceil(7/2) = 4 horizontally.
    /// </summary>
    public int maxCol {
        get {
            if (scroll_view.movement == UIScrollView.Movement.Vertical) {
                return ItemCount >= maxColumn ? maxColumn : ItemCount;
            } else {
                return Mathf.CeilToInt(ItemCount / (float)maxColumn);
            }
        }
    }
    public int maxRow {
        get {
            if (scroll_view.movement == UIScrollView.Movement.Vertical) {
                return Mathf.CeilToInt(ItemCount / (float)maxColumn);
            } else {
                return ItemCount >= maxColumn ? maxColumn : ItemCount;
            }
        }
    }

    public IList UserDataList { get { return userDataList; } set { userDataList = value; } }

    void Awake()
    {
        InitValidate();
    }

    void Start()
    {
        UpdateScrollPosition();
    }

    /// <summary>
    /// Stops listening to the panel, then reports every visible item as hidden before the list is
    /// dropped.
    /// </summary>
    public void OnDestroy()
    {
        scroll_panel.onClipMove -= OnClippingMoved;
        ClearDataList();
    }

    void OnClippingMoved(UIPanel panel)
    {
        UpdateScrollPosition();
    }

    void OnGridVisibleChangeEmpty(UIGridVisible grid_visible, Rect rect, UIGridVisibleItem item_index)
    {
    }

    void InitValidate()
    {
        // Can run more than once: after scroll_panel has been found the block is skipped, so
        // OnClippingMoved is added to onClipMove only once.
        if (this.local_trans == null)
        {
            this.local_trans = transform;
        }

        if (this.scroll_panel == null)
        {
            this.scroll_panel = this.local_trans.GetComponentInParent<UIPanel>();
            this.scroll_view = this.local_trans.GetComponentInParent<UIScrollView>();

            if (this.scroll_panel != null)
            {
                this.scroll_panel.onClipMove += this.OnClippingMoved;
            }

            if (this.onGridVisibleChange == null)
            {
                // A no-op default lets the rest of the class invoke the delegate without null
                // checks.
                this.onGridVisibleChange = OnGridVisibleChangeEmpty;
            }
        }
    }

    public void ClearDataList()
    {
        // Hidden items are reported with an empty Rect, since their cell positions are not
        // computed here.
        Rect rect = new Rect();
        for (int i = 0, max = this.visibleItemList.Count; i < max; ++i)
        {
            var item = this.visibleItemList[i];
            var last_visible = item.visible;
            item.visible = false;
            if (last_visible != item.visible)
                onGridVisibleChange(this, rect, item);
        }

        this.visibleItemList.Clear();
    }

    /// <summary>
    /// Replaces all items: visible ones are first reported hidden, then count new hidden items are
    /// added, so the next UpdateScrollPosition reports every cell in view as newly visible.
    /// </summary>
    public void SetUserDataCount(int count, bool update_position = false)
    {
        InitValidate();

        ClearDataList();
        for (var index = 0; index < count; index++)
        {
            UIGridVisibleItem item = new UIGridVisibleItem();
            item.index = index;
            item.visible = false;
            item.userObject = null;
            visibleItemList.Add(item);
        }
        if (update_position)
            UpdateScrollPosition();
    }

    protected bool RectContains(Rect rect1, Rect rect2)
    {
        // Tests overlap rather than containment, with y as the top edge and height reaching
        // downward. Two rects overlap unless one lies wholly to the left of, right of, above or
        // below the other; touching edges count as overlapping.
        if (rect1.xMin > rect2.xMax || rect1.xMax < rect2.xMin ||
            rect1.y - rect1.height > rect2.y || rect1.y < rect2.y - rect2.height)
        {
            return false;
        }
        return true;
    }

    public Rect GetVisibleBounds()
    {
        // finalClipRegion holds the center in x and y and the size in z and w. For center (0,0),
        // size 400x600 and vertical scrolling with a margin of 150, the result is x = -200, y =
        // 450, height 900, reaching from 450 down to -450.
        var rect = this.scroll_panel.finalClipRegion;

        var half_w = rect.z * 0.5f;
        var half_h = rect.w * 0.5f;

        if (scroll_view.movement == UIScrollView.Movement.Vertical)
        {
            rect.x -= half_w;
            rect.y += half_h + view_margin.y;
            rect.w += view_margin.y * 2;
        }
        else
        {
            rect.x -= half_w + view_margin.x;
            rect.y += half_h;
            rect.z += view_margin.x * 2;
        }

        visibleBounds.Set(rect.x, rect.y, rect.z, rect.w);
        return visibleBounds;
    }

    public Rect GetContentBounds()
    {
        // row takes the column count and col the row count. For 3 columns 100 wide with a margin
        // of 10, w = 3*100 + 2*10 = 320.
        var row = maxCol;
        var col = maxRow;

        var x = startPos.x;
        var y = startPos.y;
        var w = row < 1 ? 0 : row * itemSize.x + (row - 1) * itemMargin.x;
        var h = col < 1 ? 0 : col * itemSize.y + (col - 1) * itemMargin.y;

        contentBounds.Set(x, y, w, h);
        return contentBounds;
    }

    public void UpdateScrollPosition()
    {
        Rect rect = GetVisibleBounds();
        Vector3 local_pos = local_trans.localPosition;

        // Subtracting the grid's localPosition puts the bounds in the same space as the cell rects
        // from GetItemRect.
        rect.x -= local_pos.x;
        rect.y -= local_pos.y;

        for (int i = 0, max = visibleItemList.Count; i < max; ++i)
        {
            var item = visibleItemList[i];
            Rect item_rect = GetItemRect(i);
            var test_rect = item_rect;
            var last_visible = item.visible;
            if (RectContains(rect, test_rect))
            {
                item.visible = true;
            }
            else
            {
                item.visible = false;
            }

            // Only changes are reported, so an item that stays in view gets no repeated callback.
            if (last_visible != item.visible)
                onGridVisibleChange(this, item_rect, item);
        }
    }

    public void ReFresh()
    {
        // Re-sends the callback with its cell rect for each item already visible, without changing
        // any visibility.
        for (int i = 0, max = visibleItemList.Count; i < max; ++i)
        {
            var item = visibleItemList[i];
            Rect item_rect = GetItemRect(i);
            if (item.visible)
                onGridVisibleChange(this, item_rect, item);
        }
    }

    public Rect GetItemRect(int index)
    {
        int x, y;

        // Here x holds the row and y the column. With vertical scrolling and maxColumn 3, index 7
        // gives row 2, column 1, so the cell is placed one step right of startPos.x and two steps
        // down from startPos.y. Horizontal scrolling swaps the two, filling each column first.
        if (scroll_view.movement == UIScrollView.Movement.Vertical)
        {
            x = index / maxColumn;
            y = index - (x * maxColumn);
        }
        else
        {
            y = index / maxColumn;
            x = index - (y * maxColumn);
        }

        float pos_x, pos_y;
        pos_x = startPos.x + (itemSize.x + itemMargin.x) * y;
        pos_y = startPos.y - (itemSize.y + itemMargin.y) * x;

        return new Rect(pos_x, pos_y, itemSize.x, itemSize.y);
    }

    [System.Serializable]
    public class UIGridVisibleItem
    {
        /// <summary>
        /// index is the item's position in the grid; this class sets userObject to null and does
        /// not use it otherwise.
        /// </summary>
        public int index;
        public bool visible;
        public object userObject;
    }

    /// <summary>
    /// item_index receives the item itself, not an index.
    /// </summary>
    public delegate void OnGridVisibleChange(UIGridVisible grid_visible, Rect rect, UIGridVisibleItem item_index);
}
