// Stand-in for DOTween's static entry (DG.Tweening.DOTween): To() for float and Vector3 and Kill(target).
// Tweens are moved by a hidden runner object named "[DOTween]" (DontDestroyOnLoad, as DOTween's own), whose
// Update advances each by Time.deltaTime. The runner is made
// again when it is gone (the engine stand-in's Reset destroys every object); the tweens of the old one are
// dropped with it. A tween whose target object is destroyed ends without OnComplete; one whose setter
// throws is logged and ended, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();
		static DOTweenRunner s_Runner;

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k));
		}

		/// <summary>Ends every tween whose target is this object; with complete, each first jumps to its end and
		/// calls OnComplete. Returns how many were ended.</summary>
		public static int Kill(object target, bool complete = false)
		{
			int killed = 0;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.m_Active || !ReferenceEquals(t.m_Target, target)) continue;
				t.KillTween(complete);
				killed++;
			}
			s_Tweens.RemoveAll(t => !t.m_Active);
			return killed;
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			if (s_Runner == null || s_Runner.gameObject == null)
			{
				s_Tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<DOTweenRunner>();
			}
			s_Tweens.Add(tween);
			return tween;
		}

		internal static void Update()
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.m_Active) continue;
				if (t.TargetDestroyed)
				{
					t.m_Active = false;
					continue;
				}
				try
				{
					t.Advance(Time.deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: a tween was ended because its update threw " + e.GetType().Name + ": " + e.Message);
					t.m_Active = false;
				}
			}
			s_Tweens.RemoveAll(t => !t.m_Active);
		}
	}

	/// <summary>The hidden runner object's component.</summary>
	sealed class DOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}
}
