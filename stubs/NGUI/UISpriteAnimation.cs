// Replacement for the NGUI widget library: frame animation stepping the sprite beside it through the atlas frames named with a prefix.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the atlas frames whose names start with namePrefix, in name order, at framesPerSecond;
/// stops on the last frame unless loop.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = string.Empty;
	public bool loop = true;

	UISprite mSprite;
	List<string> mFrames;
	string mFramesPrefix;
	float mDelta;
	int mIndex;
	bool mActive = true;
	bool mPaused;

	void Start ()
	{
		Reset();
	}

	void Update ()
	{
		if (mFrames == null || mFramesPrefix != namePrefix) RebuildFrames();
		if (!mActive || mPaused || framesPerSecond <= 0 || mFrames.Count == 0) return;

		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;

		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (mIndex + 1 < mFrames.Count) ++mIndex;
			else if (loop) mIndex = 0;
			else { mActive = false; break; }
		}
		mSprite.spriteName = mFrames[mIndex];
	}

	/// <summary>
	/// Plays again from the first frame.
	/// </summary>
	public void Reset ()
	{
		RebuildFrames();
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mFrames.Count > 0) mSprite.spriteName = mFrames[0];
	}

	public void Pause (bool pause)
	{
		mPaused = pause;
	}

	void RebuildFrames ()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mFrames = new List<string>();
		mFramesPrefix = namePrefix;

		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (string frame in mSprite.atlas.spriteList)
				if (frame.StartsWith(namePrefix ?? string.Empty)) mFrames.Add(frame);
		}
		mFrames.Sort(string.CompareOrdinal);
	}
}
