// Replacement for the NGUI widget library: the UI camera and the way touches and typing reach the touched object.
using UnityEngine;

/// <summary>
/// Makes its camera the UI camera and delivers touches as OnPress, OnClick and OnDrag messages.
/// </summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	static bool mDragged;

	void Awake ()
	{
		currentCamera = GetComponent<Camera>();
	}

	void OnEnable ()
	{
		currentCamera = GetComponent<Camera>();
	}

	/// <summary>
	/// A touch goes down on go.
	/// </summary>
	public static void Press (GameObject go)
	{
		mDragged = false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The touch lifts from go; it is a click unless it dragged since the press.
	/// </summary>
	public static void Release (GameObject go)
	{
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (!mDragged) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		mDragged = false;
	}

	public static void Drag (GameObject go, Vector2 delta)
	{
		mDragged = true;
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Types text into the input on go and submits it.
	/// </summary>
	public static void Type (GameObject go, string text)
	{
		go.SendMessage("OnInput", text + "\n", SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Helpers for building UI at run time.
/// </summary>
public static class NGUITools
{
	/// <summary>
	/// A copy of prefab placed under parent with the prefab's own local position, rotation and scale.
	/// </summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		Vector3 pos = t.localPosition, scale = t.localScale;
		Quaternion rot = t.localRotation;
		t.parent = parent.transform;
		t.localPosition = pos;
		t.localRotation = rot;
		t.localScale = scale;
		return go;
	}
}
