using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 领取奖励时的特效（PromotionManager 为它建对象池）：从池里取出后弹出、上飘并淡出，播完自己回收到池里。
/// </summary>
public class GetAwardEffect : MonoBehaviour
{
	public float popTime = 0.3f;	//弹出时间
	public float showTime = 0.8f;	//上飘淡出时间
	public float riseHeight = 0.5f;	//上飘高度

	void OnEnable()
	{
		StartCoroutine("PlayEffect");
	}

	void OnDisable()
	{
		StopCoroutine("PlayEffect");
		Util_zh.DoTweenKill(gameObject);
	}

	IEnumerator PlayEffect()
	{
		transform.localScale = Vector3.one * 0.2f;
		Util_zh.AlphaTo(gameObject, 0f, 1f, popTime);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, popTime, Vector3.one, gameObject);
		yield return new WaitForSeconds(popTime);

		Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutSine, showTime, Vector3.up * riseHeight, gameObject);
		Util_zh.AlphaTo(gameObject, 1f, 0f, showTime);
		yield return new WaitForSeconds(showTime);

		gameObject.Recycle();
	}
}
