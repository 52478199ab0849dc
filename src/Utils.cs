/*
 * Static helpers for scene lookups, child cleanup, time conversion, touch and mouse raycasts, and
 * UI coordinate scaling. Name lookups log an error and hand back the caller's default when nothing
 * matches. Child searches go depth-first through the hierarchy via two private recursive finders.
 * The coordinate helpers convert between screen fractions, pixels and UI-camera units using the
 * UIRoot and its camera's orthographic size.
 */
using UnityEngine;
using System;

public class Utils
{
	
	public static GameObject GetObjectByName(string name, GameObject defaultObject = null){
		// GameObject.Find only sees active objects, so an inactive target counts as missing.
		GameObject target = GameObject.Find(name);
		if ( target == null ) {
			Debug.LogError(String.Format("Can`t find GameObject by name {0}. Check name in your code or editor.", name));
			return defaultObject;
		}
		
		return target;
	}

	public static T GetObjectByName<T>(string name, T defaultObject = default(T)) where T : Component
	{
		GameObject target = GameObject.Find(name);
		if ( target == null ) {
			Debug.LogError(String.Format("Can`t find GameObject by name {0}. Check name in your code or editor and rename the object.", name));
			return defaultObject;
		}
		
		// If the object exists but lacks T, this returns null rather than the default.
		return target.GetComponent<T>();
	}

	public static T GetChildObjectByName<T>(Transform transform, string name, T defaultObject = default(T)) where T : Component
	{
		Transform target = null;
		FindChildRecursively(transform, name, ref target);
		
		if ( target == null ) {
			Debug.LogError(String.Format("Can`t find transform by name {0}. Check name in your code or editor and rename the object.", name));
			return defaultObject;
		}
		
		// As above, a found transform without T yields null, not the default.
		return target.GetComponent<T>();
	}

	public static T GetComponentInChilds<T>(Transform transform) where T : Component
	{
		Transform target = null;
		FindChildRecursively<T>(transform, ref target);
		
		if (target == null)
		{
			// Unlike the name lookups, a miss here returns null without logging.
			return default(T);
		}
		
		return target.GetComponent<T>();
	}
	
	public static GameObject GetChildObjectByName(Transform transform, string name, GameObject defaultObject = null){
		Transform target = null;
		FindChildRecursively(transform, name, ref target);
		
		if ( target == null )
		{
			Debug.LogError(String.Format("Can`t find transform by name {0}. Check name in your code or editor and rename the object.", name));
			return defaultObject;
		}
		
		return target.gameObject;
	}
	
	static void FindChildRecursively(Transform parent, string name, ref Transform foundChild){
		
		// Only direct children are checked here; deeper levels are reached by the recursion below.
		if (parent.FindChild( name ) != null)
		{
			foundChild = parent.FindChild( name );
			return;
		}
		
		// The loop does not stop after a match, so a match under a later sibling replaces one
		// found under an earlier sibling.
		foreach(Transform child in parent)
		{	
			FindChildRecursively(child, name, ref foundChild);
		}
	}
	
	static void FindChildRecursively<T>(Transform parent, ref Transform foundChild) where T : Component
	{
		// GetComponentInChildren also checks parent itself and its active descendants, so the
		// found transform may be parent.
		if (parent.GetComponentInChildren<T>() != null)
		{
			foundChild = parent.GetComponentInChildren<T>().transform;
			return;
		}
		
		foreach(Transform child in parent)
		{	
			FindChildRecursively<T>(child, ref foundChild);
		}
	}
	
	public static void RemoveAllChildrens(GameObject gmo){
		
		// Children are collected first because detaching them while enumerating the transform
		// would change the enumeration.
		System.Collections.Generic.List<GameObject> objetsToremove = new System.Collections.Generic.List<GameObject>();
		foreach( Transform tr in gmo.transform ){
			objetsToremove.Add( tr.gameObject );
		}
		
		foreach( GameObject g in objetsToremove ) {
			// Destroy is deferred to the end of the frame, so detaching empties the parent at
			// once.
			g.transform.parent = null;
			GameObject.Destroy( g );
		}
	}
	
	public static void RemoveAllChildrensExcept(GameObject gmo, string name){
		System.Collections.Generic.List<GameObject> objetsToremove = new System.Collections.Generic.List<GameObject>();
		foreach( Transform tr in gmo.transform ){
			// Children whose name exactly matches are kept; the match is case-sensitive.
			if ( !tr.name.Equals(name) ) {
				objetsToremove.Add( tr.gameObject );
			}
		}
		
		foreach( GameObject g in objetsToremove ) {
			g.transform.parent = null;
			GameObject.Destroy( g );
		}
	}
	
	public static void RemoveAllChildrensExcept(GameObject gmo, string[] names){
		System.Collections.Generic.List<GameObject> objetsToremove = new System.Collections.Generic.List<GameObject>();
		foreach( Transform tr in gmo.transform ){
			bool isIgnored = false;
			for( int i = 0; i < names.Length; i++ ) {
				// A child is kept if its name matches any entry in names.
				if ( names[i].Equals( tr.name ) ) {
					isIgnored = true;
					break;
				}
			}
			
			if ( !isIgnored ) {
				objetsToremove.Add( tr.gameObject );
			}
		}
		
		foreach( GameObject g in objetsToremove ) {
			g.transform.parent = null;
			GameObject.Destroy( g );
		}
	}

	public static long DateTimeToUnixTimestamp(DateTime date)
	{
		var start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// Whole seconds since 1970-01-01, rounded down, so 00:01:30.9 on that day gives 90. The
		// date's Kind is not converted, so a local time counts from the local epoch.
		return (long)Math.Floor((date - start).TotalSeconds);
	}
	
    public static GameObject CurrentObjectUnderMouse
    {
        get
        {
			RaycastHit hit;
			GameObject target = null;

			// Only touches are read; with no touches the result is null, and with several, the
			// last touch that hits a collider wins.
			for( int i = 0; i < Input.touchCount; ++i ) {
				Vector3 touchPos = Input.touches[i].position;
				Ray ray = UICamera.currentCamera.ScreenPointToRay(touchPos);

				if ( Physics.Raycast( ray, out hit ) ) {
					target = hit.collider.gameObject;
				}
			}

            return target;
        }
    }

	/// <summary>
	/// True when a ray from the UI camera through the mouse hits any collider; false when there is
	/// no current UI camera.
	/// </summary>
	public static bool MouseOnUI()
	{
		if (UICamera.currentCamera == null)
			return false;
		
		RaycastHit hit;
		GameObject target = null;
		
		Vector3 touchPos = Input.mousePosition;
		Ray ray = UICamera.currentCamera.ScreenPointToRay(touchPos);
		
		if ( Physics.Raycast( ray, out hit ) ) {
			target = hit.collider.gameObject;
		}
		return target != null;
	}

    public static UIRoot GetUIRoot(Transform t)
    {
        // Walks up from t until a UIRoot is found, returning null past the top.
        while (t != null && t.GetComponent<UIRoot>() == null)
        {
            t = t.parent;
        }
        if (t != null)
        {
            return t.GetComponent<UIRoot>();
        }
        return null;
    }

    public static UIRoot GetUIRoot()
    {
        return (UIRoot)UnityEngine.Object.FindObjectOfType(typeof(UIRoot));
    }

	/// <summary>
	/// Without a root the factor is 1 and the camera size is not applied. On screens wider than
	/// 2000 px the factor is forced to 0.75, discarding the camera size.
	/// </summary>
	public static Vector2 GetPosFromPercent(Vector2 pos, UIRoot root = null)
	{
		float coef = (root == null || !root.automatic) ? 1f : (float)root.activeHeight / Screen.height;
		if (root != null)
			coef *= root.GetComponentInChildren<UICamera>().GetComponent<Camera>().orthographicSize;
		if (Screen.width > 2000)
			coef = 0.75f;
		// Fractions become pixels scaled by coef; with no root on a 1024x768 screen, (0.5, 0.5)
		// gives (512, 384).
		return new Vector2(Screen.width * pos.x * coef, Screen.height * pos.y * coef);
	}

	public static Vector2 GetScreenPointFromLocal(Vector2 pos)
	{
		// A UIRoot must exist in the scene, or the camera lookup below fails.
		UIRoot root = GetUIRoot();
		float coef = 1f;
		if (Screen.width > 2000)
			coef = 0.75f;
		coef *= root.GetComponentInChildren<UICamera>().GetComponent<Camera>().orthographicSize;

		// Divides by 0.75 on wide screens times the UI camera's orthographic size; activeHeight
		// plays no part.
		return new Vector2(pos.x / coef, pos.y / coef);
	}

	public static Color GetRandomColor()
	{
		// Random.value may be exactly 1, giving 5, which also falls to blue, so blue is slightly
		// more likely than the other colors.
		int random = (int)(UnityEngine.Random.value * 5f);
		switch(random)
		{
			case 0:
				return Color.green;
			case 1:
				return Color.yellow;
			case 2:
				return Color.red;
			case 3:
				return Color.magenta;
			default:
				return Color.blue;
		}
	}

	public static Vector2 ConvertToPercents(Vector2 pos)
	{
		// Pixels become screen fractions; x 512 on a 1024-wide screen gives 0.5.
		return new Vector2(pos.x / Screen.width, pos.y / Screen.height);
	}

	public static RaycastHit[] GetRayHits(Vector3 point, Camera camera)
	{
		Ray ray = camera.ScreenPointToRay(point);
		Vector3 screenToWorldPointPosition = camera.ScreenToWorldPoint(point);
		float distance = 1000;
		Vector3 direction = new Vector3(ray.direction.x * distance, ray.direction.y * distance, ray.direction.z * distance);
		 
		// Only draws the ray in the Scene view for 10 seconds and does not affect the result.
		Debug.DrawRay(screenToWorldPointPosition, direction , Color.green, 10);

		// Returns every collider within 1000 units along the ray; RaycastAll gives no order.
		return Physics.RaycastAll( ray, distance);
	}
}
