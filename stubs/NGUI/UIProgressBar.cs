// Stand-in for NGUI's UIProgressBar, UISlider, UIScrollBar and UIInput: values kept as plain state, change callbacks run on change.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	private float _value = 1f;

	// A 0..1 fraction; a change runs onChange.
	public float value
	{
		get { return _value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == _value)
			{
				return;
			}
			_value = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	private string _value = "";

	public string value
	{
		get { return _value; }
		set { _value = value ?? ""; }
	}
}
