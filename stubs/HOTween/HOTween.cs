// Replacement for the HOTween tweening library: moves a named float property or field of an object to an end value over a duration.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// What a tween changes: each property or field name with its end value.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, float>> props = new List<KeyValuePair<string, float>>();

		public TweenParms Prop (string propName, float endValue)
		{
			props.Add(new KeyValuePair<string, float>(propName, endValue));
			return this;
		}
	}

	/// <summary>
	/// Starts tweens, stepped once a frame by a kept runner object made on first use.
	/// </summary>
	public static class HOTween
	{
		static TweenRunner mRunner;

		/// <summary>
		/// Moves each named member of target from its current value to its end value over duration seconds.
		/// </summary>
		public static void To (object target, float duration, TweenParms parms)
		{
			if (mRunner == null)
			{
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				mRunner = go.AddComponent<TweenRunner>();
			}
			foreach (KeyValuePair<string, float> p in parms.props)
				mRunner.tweens.Add(new FloatTween(target, p.Key, p.Value, duration));
		}
	}

	class TweenRunner : MonoBehaviour
	{
		internal readonly List<FloatTween> tweens = new List<FloatTween>();

		void Update ()
		{
			for (int i = tweens.Count - 1; i >= 0; i--)
				if (!tweens[i].Step(Time.deltaTime)) tweens.RemoveAt(i);
		}
	}

	class FloatTween
	{
		readonly object target;
		readonly PropertyInfo prop;
		readonly FieldInfo field;
		readonly float from, to, duration;
		float time;

		public FloatTween (object target, string name, float to, float duration)
		{
			this.target = target;
			this.to = to;
			this.duration = duration;
			prop = target.GetType().GetProperty(name);
			if (prop == null) field = target.GetType().GetField(name);
			if (prop == null && field == null) throw new MissingMemberException(target.GetType().Name, name);
			from = (float)(prop != null ? prop.GetValue(target) : field.GetValue(target));
		}

		/// <summary>
		/// Advances by dt; false once finished or once the target is destroyed.
		/// </summary>
		public bool Step (float dt)
		{
			if (target is UnityEngine.Object && !(UnityEngine.Object)target) return false;

			time += dt;
			float k = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
			object value = from + (to - from) * k;
			if (prop != null) prop.SetValue(target, value);
			else field.SetValue(target, value);
			return k < 1f;
		}
	}
}
