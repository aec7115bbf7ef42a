using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list over an NGUI scroll view. It keeps one item made from m_pfItem per data index, under the
/// scroll view's UIGrid if it has one, otherwise under the scroll view itself, and fills each item
/// through OnUpdateItem. OnGetItemCount gives the number of data entries.
/// </summary>
public class CUIListView
{
    public GameObject m_scItemList;
    public GameObject m_pfItem;
    public UIScrollBar m_Scrollbar;

    public Action<int, GameObject> OnUpdateItem;
    public Func<int> OnGetItemCount;

    private LinkedList<CListViewItem> m_ItemList = new LinkedList<CListViewItem>();
    private UIScrollView m_ScrollView;
    private UIGrid m_Grid;

    public void Init()
    {
        m_ScrollView = m_scItemList.GetComponent<UIScrollView>();
        m_Grid = m_scItemList.GetComponentInChildren<UIGrid>(true);
        Refresh();
    }

    /// <summary>
    /// Adds or removes items until there is one per data entry, then fills every item again.
    /// </summary>
    public void Refresh()
    {
        int count = OnGetItemCount != null ? OnGetItemCount() : 0;
        GameObject parent = m_Grid != null ? m_Grid.gameObject : m_scItemList;

        while (m_ItemList.Count < count)
        {
            CListViewItem item = new CListViewItem();
            item.m_Index = m_ItemList.Count;
            item.m_GameObject = NGUITools.AddChild(parent, m_pfItem);
            m_ItemList.AddLast(item);
        }
        while (m_ItemList.Count > count)
        {
            NGUITools.Destroy(m_ItemList.Last.Value.m_GameObject);
            m_ItemList.RemoveLast();
        }

        foreach (CListViewItem item in m_ItemList)
        {
            if (OnUpdateItem != null)
            {
                OnUpdateItem(item.m_Index, item.m_GameObject);
            }
        }

        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }
    }

    /// <summary>
    /// Scrolls at once so the item at index sits in the middle of the view. An index outside the
    /// list does nothing.
    /// </summary>
    public void SetFocus(int index)
    {
        GameObject item = GetItem(index);
        if (item != null && m_ScrollView != null)
        {
            UtilityTools.ScrollOnCenter(m_ScrollView, item.transform);
        }
    }

    /// <summary>
    /// Springs the view to the item at index and hands that item to onFinished when it arrives.
    /// An index outside the list does nothing.
    /// </summary>
    public void SetFocusOnCenter(int index, Action<GameObject> onFinished)
    {
        GameObject item = GetItem(index);
        if (item == null)
        {
            return;
        }

        if (m_ScrollView == null)
        {
            if (onFinished != null)
            {
                onFinished(item);
            }
            return;
        }

        UtilityTools.ScrollOnCenterSpring(m_ScrollView, item.transform);
        SpringPanel spring = m_ScrollView.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.onFinished = () =>
            {
                if (onFinished != null)
                {
                    onFinished(item);
                }
            };
        }
    }

    public GameObject GetItem(int index)
    {
        foreach (CListViewItem item in m_ItemList)
        {
            if (item.m_Index == index)
            {
                return item.m_GameObject;
            }
        }
        return null;
    }

    public LinkedList<CListViewItem> GetList()
    {
        return m_ItemList;
    }
}
