// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimationClip and the clip
// library tk2dSpriteAnimation), written from the game's calls. There is no art and so no clip library from
// the project: a clip asked for by name is made on the spot, and every clip plays once for a plain default
// length of tk2dSpriteAnimationClip.DefaultLength seconds of game time (a builder or test may change a
// clip's length or wrap mode through Library). When a clip that does not loop has played for its length,
// the animator stops and calls AnimationCompleted.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once,
	}

	/// <summary>The length every clip gets, without art to take it from.</summary>
	public const float DefaultLength = 1f;

	public string name;
	public float length = DefaultLength;
	public WrapMode wrapMode = WrapMode.Once;
}

/// <summary>The clip library (in 2D Toolkit a component on a prefab; here a plain asset object).</summary>
public class tk2dSpriteAnimation : Object
{
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

	/// <summary>The clip of that name; an unknown name gets a new clip of the default length.</summary>
	public tk2dSpriteAnimationClip GetClipByName(string clipName)
	{
		foreach (tk2dSpriteAnimationClip c in clips)
			if (c.name == clipName) return c;
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = clipName };
		clips.Add(clip);
		return clip;
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation m_Library;
	tk2dSpriteAnimationClip m_Current;
	float m_ClipTime;
	bool m_Playing;

	/// <summary>Called when a clip that does not loop has played to its end.</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	public tk2dSpriteAnimation Library
	{
		get { return m_Library ?? (m_Library = new tk2dSpriteAnimation { name = "StandInAnimation" }); }
		set { m_Library = value; }
	}

	public bool IsPlaying(string name)
	{
		return m_Playing && m_Current != null && m_Current.name == name;
	}

	/// <summary>Plays the current clip again, or else the library's first clip, or else one named "default".</summary>
	public void Play()
	{
		if (m_Current == null) m_Current = Library.clips.Count > 0 ? Library.clips[0] : Library.GetClipByName("default");
		Play(m_Current);
	}

	public void Play(string name)
	{
		Play(Library.GetClipByName(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		m_Current = clip;
		m_ClipTime = 0f;
		m_Playing = clip != null;
	}

	public void Stop()
	{
		m_Playing = false;
	}

	void Update()
	{
		if (!m_Playing || m_Current == null) return;
		m_ClipTime += Time.deltaTime;
		if (m_Current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop || m_ClipTime < m_Current.length) return;
		m_Playing = false;
		Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> completed = AnimationCompleted;
		if (completed != null) completed(this, m_Current);
	}
}
