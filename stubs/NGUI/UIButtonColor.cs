// Replacement for the NGUI widget library: button tint on hover and press, and the color tween it runs.
using UnityEngine;

/// <summary>
/// Tints the widget of tweenTarget while hovered or pressed and brings it back to defaultColor after.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected bool mStarted;
	bool mHighlighted;

	/// <summary>
	/// The target's own color, read by Init.
	/// </summary>
	public Color defaultColor { get; set; }

	void Start ()
	{
		if (!mStarted) { mStarted = true; Init(); }
	}

	/// <summary>
	/// Shown again, the button drops any tint it had.
	/// </summary>
	protected virtual void OnEnable ()
	{
		mHighlighted = false;
		if (mStarted) TweenColor.Begin(tweenTarget, 0f, defaultColor);
	}

	protected void Init ()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponentInChildren<UIWidget>();
		defaultColor = widget != null ? widget.color : Color.white;
	}

	public virtual void OnHover (bool isOver)
	{
		if (!enabled) return;
		if (!mStarted) { mStarted = true; Init(); }
		mHighlighted = isOver;
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : defaultColor);
	}

	public virtual void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (!mStarted) { mStarted = true; Init(); }
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : defaultColor));
	}
}

/// <summary>
/// Moves the color of the widget on its object (or below it) from `from` to `to` over duration.
/// </summary>
public class TweenColor : MonoBehaviour
{
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1f;

	float mTime;
	UIWidget mWidget;

	/// <summary>
	/// The widget's current color.
	/// </summary>
	public Color color
	{
		get { return Widget != null ? mWidget.color : Color.white; }
		set { if (Widget != null) mWidget.color = value; }
	}

	UIWidget Widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
			return mWidget;
		}
	}

	void Update ()
	{
		mTime += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
		color = Color.Lerp(from, to, t);
		if (t >= 1f) enabled = false;
	}

	/// <summary>
	/// Starts moving go's widget from its current color to color, at once when duration is 0.
	/// </summary>
	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor tc = go.GetComponent<TweenColor>();
		if (tc == null) tc = go.AddComponent<TweenColor>();
		tc.from = tc.color;
		tc.to = color;
		tc.duration = duration;
		tc.mTime = 0f;
		tc.enabled = duration > 0f;
		if (duration <= 0f) tc.color = color;
		return tc;
	}
}
