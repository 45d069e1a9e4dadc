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

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
		}
	}
}
