/*
 * Holds a list position index paired with the GameObject shown there.
 */
using UnityEngine;

public class CListViewItem
{
    public int m_Index = 0;
    public GameObject m_GameObject = null;
}
