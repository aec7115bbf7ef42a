// Stand-in for NGUI's NGUITools: creating UI roots, adding prefab children, activity checks and destroying.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// The panel on the UI root for this layer: an existing enabled UIRoot on the layer, or a new
	// "UI Root" with a camera child ("Camera": Camera + UICamera seeing only that layer).
	public static UIPanel CreateUI(bool advanced3D, int layer)
	{
		UIRoot root = null;
		for (int i = 0; i < UIRoot.list.Count; i++)
		{
			if (UIRoot.list[i] != null && UIRoot.list[i].gameObject.layer == layer)
			{
				root = UIRoot.list[i];
				break;
			}
		}
		if (root == null)
		{
			GameObject rootGo = new GameObject("UI Root");
			rootGo.layer = layer;
			root = rootGo.AddComponent<UIRoot>();
			GameObject camGo = new GameObject("Camera");
			camGo.layer = layer;
			camGo.transform.parent = rootGo.transform;
			Camera cam = camGo.AddComponent<Camera>();
			cam.cullingMask = 1 << layer;
			camGo.AddComponent<UICamera>();
		}
		UIPanel panel = root.GetComponent<UIPanel>();
		if (panel == null)
		{
			panel = root.gameObject.AddComponent<UIPanel>();
		}
		return panel;
	}

	// Instantiates prefab under parent with a reset local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Detaches a GameObject from its parent at once (so child counts drop now), then destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		Transform t = obj as Transform;
		GameObject go = t != null ? t.gameObject : obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
			Object.Destroy(go);
		}
		else
		{
			Object.Destroy(obj);
		}
	}

	// The first T on go or one of its parents (a lookup: nothing is added on blank art).
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? go.GetComponentInParent<T>() : null;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// Tells the widgets under go that their parent changed, so they find their panel again. The
	// stand-in keeps no panel membership, so there is nothing to refresh.
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	// Active direct children of t, in child order (used by the grid layouts).
	internal static List<Transform> ActiveChildren(Transform t)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		return list;
	}
}
