// Stand-in for DOTween's Ease enum (namespace DG.Tweening): the eases the game names plus the common ones,
// each computed with its usual formula on the tween's 0..1 progress.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InExpo,
		OutExpo,
		InCirc,
		OutCirc,
		InBack,
		OutBack,
		OutBounce,
	}

	static class EaseCurve
	{
		const float BackOvershoot = 1.70158f;

		/// <summary>The eased progress for a linear progress t in 0..1 (Back eases overshoot that range).</summary>
		public static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - u * u)); }
				case Ease.InBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
				case Ease.OutBack: { float u = t - 1f; return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f; }
				case Ease.OutBounce: return Bounce(t);
				default: return t;
			}
		}

		static float Bounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}
	}
}
