/*
 * Copies alpha onto the linked widget every frame, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWidgetAlpha : MonoBehaviour {

	public UIWidget widget;
	public float alpha = 1.0f;

	void OnEnable()
	{
		Update();
	}
	void Update () {
		if (widget != null) {
			widget.alpha = alpha;
		}
	}
}
