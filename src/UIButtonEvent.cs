/*
 * Relays pointer messages from a GameObject that must carry a BoxCollider2D to handlers set in
 * code. Get returns the existing component or adds one, so wiring never stacks duplicates. A click
 * runs the single onClick action first, then every EventDelegate in onClickEvent; press and drag
 * forward their argument only when a handler is set.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (BoxCollider2D))]
public class UIButtonEvent : MonoBehaviour {

	public List<EventDelegate> onClickEvent = new List<EventDelegate>();

	public System.Action onClick;
	public System.Action<bool> onPress;
	public System.Action<Vector2> onDrag;

	public static UIButtonEvent Get (GameObject go) {
		UIButtonEvent listener = go.GetComponent<UIButtonEvent>();
		if (listener == null) {
			listener = go.AddComponent<UIButtonEvent>();
		}

		return listener;
	}

	public void AddClickEvent (EventDelegate.Callback callback) {
		EventDelegate.Add(onClickEvent, callback);
	}

	public void OnClick () {
		if ( onClick != null ){
			onClick();
		}

		EventDelegate.Execute(onClickEvent);
	}

	public void OnPress (bool pressed){
		if ( onPress != null ){
			onPress(pressed);
		}
	}

	public void OnDrag (Vector2 delta){
		if ( onDrag != null ){
			onDrag(delta);
		}
	}

	public void OnClickBtnSound() {
	}

	public void PlaySoundClick () {
		UnitySingleton<SoundManager>.Instance.PlayButtonClick ();
	}
}
