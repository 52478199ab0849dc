using UnityEngine;

/// <summary>
/// Simple NGUI version of the UIButton script.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	/// <summary>
	/// Optional color to apply when the button is disabled (grayed out).
	/// </summary>

	public Color disabledColor = Color.grey;

	/// <summary>
	/// A disabled button only gets the disabled color set at once, skipping the base enable logic.
	/// </summary>
	protected override void OnEnable ()
	{
		if (isEnabled) base.OnEnable();
		else UpdateColor(false, true);
	}

	public override void OnHover (bool isOver)
	{
		if (isEnabled) base.OnHover(isOver);
	}

	public override void OnPress (bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	/// <summary>
	/// Whether the collider is enabled and the widget can be interacted with.
	/// </summary>

	public bool isEnabled
	{
		// No collider counts as disabled.
		get
		{
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			// Color changes only on a real state change, tweened rather than immediate.
			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	/// <summary>
	/// Update the button's color and state based on whether it's enabled or not.
	/// </summary>

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			// Init must run before defaultColor is used, since it may not be set up before Start.
			if (!mStarted) { mStarted = true; Init(); }

			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode sets the final color and stops the tween so no fade shows.
			if (immediate) { tc.color = c; tc.enabled = false; }
		}
	}
}
