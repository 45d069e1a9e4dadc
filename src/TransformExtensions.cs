/*
 * Extension methods that start tweens of a transform's world position, local position or scale.
 * Each shorter overload fills in Tweener.DefaultDuration, then Tweener.DefaultEquation, and hands
 * off to the full overload. The full overload adds a new tweener component, records the current
 * value as the start, sets target, duration and easing, starts playback and returns the component.
 */
using System;
using UnityEngine;

public static class TransformExtensions
{
	public static Tweener MoveTo(this Transform t, Vector3 position)
	{
		return MoveTo(t, position, Tweener.DefaultDuration);
	}

	public static Tweener MoveTo(this Transform t, Vector3 position, float duration)
	{
		return MoveTo(t, position, duration, Tweener.DefaultEquation);
	}

	public static Tweener MoveTo(this Transform t, Vector3 position, float duration, Func<float, float, float, float> equation)
	{
		// A fresh component is added on every call, so repeated calls on one object leave several
		// tweeners attached.
		TransformPositionTweener tweener = t.gameObject.AddComponent<TransformPositionTweener>();
        // The start is read at call time, so a move begun during another starts from the current
        // spot.
        tweener.startValue = t.position;
		tweener.endValue = position;
		tweener.easingControl.duration = duration;
		tweener.easingControl.equation = equation;
		tweener.easingControl.Play();
		return tweener;
	}

	public static Tweener MoveToLocal(this Transform t, Vector3 position)
	{
		return MoveToLocal(t, position, Tweener.DefaultDuration);
	}
	
	public static Tweener MoveToLocal(this Transform t, Vector3 position, float duration)
	{
		return MoveToLocal(t, position, duration, Tweener.DefaultEquation);
	}
	
	public static Tweener MoveToLocal(this Transform t, Vector3 position, float duration, Func<float, float, float, float> equation)
	{
		TransformLocalPositionTweener tweener = t.gameObject.AddComponent<TransformLocalPositionTweener>();
        // Local position is relative to the parent, unlike the world position MoveTo uses.
        tweener.startValue = t.localPosition;
        tweener.endValue = position;
		tweener.easingControl.duration = duration;
	    tweener.easingControl.equation = equation;
		tweener.easingControl.Play();
		return tweener;
	}
	
	public static Tweener ScaleTo(this Transform t, Vector3 scale)
	{
		return ScaleTo(t, scale, Tweener.DefaultDuration);
	}

	public static Tweener ScaleTo(this Transform t, Vector3 scale, float duration)
	{
		return ScaleTo(t, scale, duration, Tweener.DefaultEquation);
	}
	
	public static Tweener ScaleTo(this Transform t, Vector3 scale, float duration, Func<float, float, float, float> equation)
	{
        TransformScaleTweener tweener = t.gameObject.AddComponent<TransformScaleTweener>();
        // Starts from localScale, not the world-space lossyScale.
        tweener.startValue = t.localScale;
        tweener.endValue = scale;
		tweener.easingControl.duration = duration;
	    tweener.easingControl.equation = equation;
		tweener.easingControl.Play();
		return tweener;
	}
}
