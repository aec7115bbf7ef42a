// Stand-in for NGUI's UIGrid and UITable: Reposition lays the active children out, in child order, from the top-left.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	private enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public float cellWidth = 200f;
	// NGUI's editor settings, at NGUI's defaults (no script sets them): cells are laid out in rows
	// (Horizontal) or columns (Vertical) of maxPerLine cells, 0 = one line.
	private Arrangement _arrangement = Arrangement.Horizontal;
	private float _cellHeight = 200f;
	private int _maxPerLine;

	// Places each active child in its cell: x grows right by cellWidth, y grows down by cellHeight.
	public void Reposition()
	{
		List<Transform> children = NGUITools.ActiveChildren(transform);
		for (int i = 0; i < children.Count; i++)
		{
			int along = _maxPerLine > 0 ? i % _maxPerLine : i;
			int across = _maxPerLine > 0 ? i / _maxPerLine : 0;
			int column = _arrangement == Arrangement.Horizontal ? along : across;
			int row = _arrangement == Arrangement.Horizontal ? across : along;
			Transform t = children[i];
			t.localPosition = new Vector3(column * cellWidth, -row * _cellHeight, t.localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	// Children per row, 0 = all in one row: NGUI's editor setting at its default (no script sets it).
	private int _columns;

	// Rows go down; each column is as wide as its widest child and each row as tall as its tallest,
	// a child's size being the bounds of the active widgets in it. Each child is placed with its
	// bounds' top-left corner at its cell's top-left corner.
	public void Reposition()
	{
		List<Transform> children = NGUITools.ActiveChildren(transform);
		int count = children.Count;
		if (count == 0)
		{
			return;
		}
		Vector4[] bounds = new Vector4[count];
		int cols = _columns > 0 ? Mathf.Min(_columns, count) : count;
		int rows = (count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < count; i++)
		{
			bounds[i] = WidgetBounds(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].z - bounds[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].w - bounds[i].y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < count; c++)
			{
				int i = r * cols + c;
				Transform t = children[i];
				t.localPosition = new Vector3(x - bounds[i].x, y - bounds[i].w, t.localPosition.z);
				x += colWidth[c];
			}
			y -= rowHeight[r];
		}
	}

	// Bounds (xMin, yMin, xMax, yMax) of the active widgets under child, itself included, in the
	// table's space relative to the child's position.
	private Vector4 WidgetBounds(Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Vector4(0f, 0f, 0f, 0f);
		}
		Vector4 b = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
		Vector3 origin = child.localPosition;
		for (int i = 0; i < widgets.Length; i++)
		{
			Vector3[] corners = widgets[i].worldCorners;
			for (int k = 0; k < corners.Length; k++)
			{
				Vector3 p = transform.InverseTransformPoint(corners[k]) - origin;
				b.x = Mathf.Min(b.x, p.x);
				b.y = Mathf.Min(b.y, p.y);
				b.z = Mathf.Max(b.z, p.x);
				b.w = Mathf.Max(b.w, p.y);
			}
		}
		return b;
	}
}
