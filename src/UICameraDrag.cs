/*
 * Forwards press, drag and scroll messages from this object to a UICameraDraggable, looked up in
 * the parents at Awake if none is assigned. Each message is dropped while this component is
 * disabled, its object is inactive, or no target exists.
 */
using UnityEngine;

public class UICameraDrag : MonoBehaviour {

	public UICameraDraggable cameraDraggable;

	void Awake () {
		if (cameraDraggable == null) {
			cameraDraggable = NGUITools.FindInParents<UICameraDraggable> (gameObject);
		}
	}

	void OnPress (bool isPressed) {
		if (enabled && NGUITools.GetActive (gameObject) && cameraDraggable != null) {
			cameraDraggable.Press (isPressed);
		}
	}

	void OnDrag (Vector2 delta) {
		if (enabled && NGUITools.GetActive (gameObject) && cameraDraggable != null) {
			cameraDraggable.Drag (delta);
		}
	}

	void OnScroll (float delta) {
		if (enabled && NGUITools.GetActive (gameObject) && cameraDraggable != null) {
			cameraDraggable.Scroll (delta);
		}
	}
}
