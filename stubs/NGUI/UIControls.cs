// Replacement for the NGUI widget library: slider, scroll bar, text input and popup list.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Value in [0, 1]; a drag across it moves the value and sends functionName(value) to eventReceiver.
/// </summary>
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	/// <summary>
	/// Size of the slider's track: a drag of fullSize.x covers the whole range.
	/// </summary>
	public Vector2 fullSize = new Vector2(100f, 20f);

	[SerializeField] float mValue = 1f;

	/// <summary>
	/// Setting it from code sends nothing.
	/// </summary>
	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	void OnDrag (Vector2 delta)
	{
		if (fullSize.x <= 0f) return;
		sliderValue += delta.x / fullSize.x;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Scroll position held in [0, 1].
/// </summary>
public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mScroll;

	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// Text box: takes typed characters while enabled; a new line submits the text to onSubmit.
/// </summary>
public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
	public Action<string> onSubmit;

	void OnInput (string input)
	{
		if (!enabled) return;

		foreach (char c in input)
		{
			if (c == '\n')
			{
				if (onSubmit != null) onSubmit(text);
			}
			else text += c;
		}
	}
}

/// <summary>
/// List of items; a new selection is sent as functionName(selection) to eventReceiver.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[SerializeField] string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
