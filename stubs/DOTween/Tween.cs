// Stand-in for DOTween's tweens (namespace DG.Tweening): Tween, Tweener, the delegates and the settings
// chained on a tween (SetEase, SetDelay, SetTarget, OnComplete). A tween waits out its delay, takes its start
// value from the getter, then sets the value each frame from the eased progress, and calls OnComplete once it
// ends. DOTween's runner object moves them.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public abstract class Tween
	{
		internal object m_Target;
		internal float m_Duration;
		internal float m_Delay;
		internal Ease m_Ease = Ease.OutQuad;
		internal TweenCallback m_OnComplete;
		internal bool m_Active = true;
		bool m_Started;
		float m_Waited;
		float m_Elapsed;

		/// <summary>What DOTween.Kill(target) finds the tween by: the transform of a shortcut, or what SetTarget gave.</summary>
		public object target { get { return m_Target; } }

		internal bool TargetDestroyed
		{
			get
			{
				Component c = m_Target as Component;
				if ((object)c != null) return c == null || c.gameObject == null;
				Object o = m_Target as Object;
				return (object)o != null && o == null;
			}
		}

		/// <summary>Reads the start value; called when the delay is over.</summary>
		internal abstract void Begin();

		/// <summary>Sets the value for an eased progress (0 start, 1 end).</summary>
		internal abstract void Apply(float eased);

		/// <summary>Moves the tween on by dt seconds; false once it has ended.</summary>
		internal bool Advance(float dt)
		{
			if (!m_Active) return false;
			if (!m_Started)
			{
				m_Waited += dt;
				if (m_Waited < m_Delay) return true;
				dt = m_Waited - m_Delay;
				m_Started = true;
				Begin();
			}
			m_Elapsed += dt;
			if (m_Elapsed >= m_Duration)
			{
				Finish();
				return false;
			}
			Apply(EaseCurve.Evaluate(m_Ease, m_Elapsed / m_Duration));
			return true;
		}

		void Finish()
		{
			if (!m_Started)
			{
				m_Started = true;
				Begin();
			}
			Apply(1f);
			m_Active = false;
			TweenCallback done = m_OnComplete;
			if (done != null) done();
		}

		/// <summary>Ends the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
		internal void KillTween(bool complete)
		{
			if (!m_Active) return;
			if (complete) Finish();
			m_Active = false;
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>A tween of one value of type T through a getter and a setter.</summary>
	sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> m_Getter;
		readonly DOSetter<T> m_Setter;
		readonly Func<T, T, float, T> m_Lerp;
		T m_Start;
		T m_End;

		public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			m_Getter = getter;
			m_Setter = setter;
			m_End = endValue;
			m_Duration = duration;
			m_Lerp = lerp;
		}

		internal override void Begin() { m_Start = m_Getter(); }

		internal override void Apply(float eased) { m_Setter(m_Lerp(m_Start, m_End, eased)); }
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>The ease of the tween (DOTween's default is OutQuad).</summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.m_Ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.m_Delay = delay;
			return t;
		}

		/// <summary>What DOTween.Kill(target) finds the tween by; a destroyed Unity object target also ends it.</summary>
		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.m_Target = target;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnComplete = action;
			return t;
		}
	}
}
