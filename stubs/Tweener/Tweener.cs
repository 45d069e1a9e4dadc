// Stand-in for the tweening scripts of theLiquidFire's "Tactics RPG" tutorial that src/TransformExtensions.cs
// drives (global namespace; not DOTween's DG.Tweening.Tweener): EasingControl runs a 0..1 progress over its
// duration through an easing equation (start, end, value) -> eased value, and the Tweener components on the
// same object turn that into a Vector3 between startValue and endValue, which the Transform tweeners apply
// to the position, local position or scale. When the control ends, the tweener and its control remove
// themselves from the object.
using System;
using UnityEngine;

/// <summary>Easing equations in the (start, end, value) form, value the 0..1 progress.</summary>
public static class EasingEquations
{
	public static float Linear(float start, float end, float value)
	{
		return start + (end - start) * value;
	}

	public static float EaseInOutQuad(float start, float end, float value)
	{
		float k = value < 0.5f ? 2f * value * value : -1f + (4f - 2f * value) * value;
		return start + (end - start) * k;
	}
}

/// <summary>Runs a progress from 0 to 1 over duration seconds of game time, eased by equation.</summary>
public class EasingControl : MonoBehaviour
{
	public float duration = 1f;
	public Func<float, float, float, float> equation = EasingEquations.Linear;

	/// <summary>Raised each frame the control runs, after currentValue changed.</summary>
	public event EventHandler updateEvent;

	/// <summary>Raised once when the control reaches its end.</summary>
	public event EventHandler completedEvent;

	public float currentTime { get; private set; }

	/// <summary>The eased progress: 0 at the start, 1 at the end.</summary>
	public float currentValue { get; private set; }

	public bool IsPlaying { get; private set; }

	public void Play()
	{
		currentTime = 0f;
		currentValue = equation(0f, 1f, 0f);
		IsPlaying = true;
	}

	public void Stop()
	{
		IsPlaying = false;
	}

	void Update()
	{
		if (!IsPlaying) return;
		currentTime = Mathf.Min(currentTime + Time.deltaTime, duration);
		bool end = currentTime >= duration;
		currentValue = end ? 1f : equation(0f, 1f, currentTime / duration);
		EventHandler update = updateEvent;
		if (update != null) update(this, EventArgs.Empty);
		if (!end || !IsPlaying) return;
		IsPlaying = false;
		EventHandler completed = completedEvent;
		if (completed != null) completed(this, EventArgs.Empty);
	}
}

public abstract class Tweener : MonoBehaviour
{
	public static float DefaultDuration = 1f;
	public static Func<float, float, float, float> DefaultEquation = EasingEquations.EaseInOutQuad;

	EasingControl m_Control;

	/// <summary>The control that times this tween, added to the same object the first time it is asked for.</summary>
	public EasingControl easingControl
	{
		get
		{
			if (m_Control == null)
			{
				m_Control = gameObject.AddComponent<EasingControl>();
				m_Control.duration = DefaultDuration;
				m_Control.equation = DefaultEquation;
				m_Control.updateEvent += (sender, e) => OnUpdate(m_Control.currentValue);
				m_Control.completedEvent += (sender, e) => OnComplete();
			}
			return m_Control;
		}
	}

	/// <summary>Applies the eased progress.</summary>
	protected abstract void OnUpdate(float progress);

	protected virtual void OnComplete()
	{
		Destroy(m_Control);
		Destroy(this);
	}
}

public abstract class Vector3Tweener : Tweener
{
	public Vector3 startValue;
	public Vector3 endValue;
	public Vector3 currentValue { get; private set; }

	protected override void OnUpdate(float progress)
	{
		currentValue = startValue + (endValue - startValue) * progress;
		Apply(currentValue);
	}

	protected abstract void Apply(Vector3 value);
}

public class TransformPositionTweener : Vector3Tweener
{
	protected override void Apply(Vector3 value) { transform.position = value; }
}

public class TransformLocalPositionTweener : Vector3Tweener
{
	protected override void Apply(Vector3 value) { transform.localPosition = value; }
}

public class TransformScaleTweener : Vector3Tweener
{
	protected override void Apply(Vector3 value) { transform.localScale = value; }
}
