// Stand-in for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions): each makes a tween of the
// transform's value whose target is the transform, so DOTween.Kill(transform) ends it.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.position, v => target.position = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration).SetTarget(target);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>Turns the local Euler angles to endValue, each angle the short way round.</summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() =>
			{
				Vector3 a = target.localEulerAngles;
				return new Vector3(endValue.x - ShortTurn(a.x, endValue.x), endValue.y - ShortTurn(a.y, endValue.y), endValue.z - ShortTurn(a.z, endValue.z));
			}, v => target.localEulerAngles = v, endValue, duration).SetTarget(target);
		}

		/// <summary>The signed turn from one angle to another, in -180..180 degrees.</summary>
		static float ShortTurn(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			return d;
		}
	}
}
