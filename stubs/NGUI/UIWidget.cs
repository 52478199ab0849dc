// Replacement for the NGUI widget library: widgets (tint, opacity, pivot; a disabled widget is hidden), sprites, labels, atlases, fonts and the UI root.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything drawn: tint, opacity and the point it is anchored on.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;

	/// <summary>
	/// Opacity, kept in the alpha of color.
	/// </summary>
	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

/// <summary>
/// Widget showing the atlas frame named spriteName.
/// </summary>
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

/// <summary>
/// Widget showing a line of text.
/// </summary>
public class UILabel : UIWidget
{
	public string text = string.Empty;
}

/// <summary>
/// Sheet of named frames that sprites draw from.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteList = new List<string>();
}

/// <summary>
/// Font asset, swapped per language by LocalizeManager.
/// </summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>
/// Top of the UI hierarchy; activeHeight is the screen height the layout is made for.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int activeHeight = 800;
}
