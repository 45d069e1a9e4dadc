/*
 * Animates one pooled floating text hint that drifts up, fades and then returns itself to the
 * pool. Awake caches the TextMesh and its starting color, so hintStr can only be set after Awake
 * has run.
 */
using UnityEngine;
using System.Collections;

public class UIHint : MonoBehaviour {

	
	public float time = 1f;

	private string _hintStr;
	public string hintStr
	{
		set
		{
			_hintStr = value;
			hintText.text = _hintStr;
		}
		get
		{
			return _hintStr;
		}
	}
	TextMesh hintText;

	Vector4 textColor;

	void Awake()
	{
		hintText = GetComponent<TextMesh>();
		textColor = hintText.color;
	}

	void OnEnable()
	{
		StopCoroutine("Move");
		StartCoroutine("Move");
	}

	public void SetPos(Vector3 pos, Space space)
	{
		switch(space)
		{
			case Space.World:
				transform.position = pos;
				break;
			case Space.Self:
				transform.localPosition = pos;
				break;
		}

		StopCoroutine("Move");
		StartCoroutine("Move");
	}


	public void StrHanle(int lineWidth)
	{
		hintStr = Util_zh.TextOfNewline(hintText, hintStr, lineWidth);
		hintText.text = hintStr;
	}

	/// <summary>
	/// The color is reset first because the previous fade left alpha at 0. It then waits 0.7 s,
	/// rises 4 units while fading over time seconds, kills its tweens and recycles itself.
	/// </summary>
	IEnumerator Move()
	{
		iTween.Stop(this.gameObject);
		hintText.color = textColor;

		yield return new WaitForSeconds(.7f);

		Util_zh.DoTweenHandle(mITweenType.MoveAdd,
			DG.Tweening.Ease.Linear,
			time,
			Vector3.up * 4f,
			gameObject);
		Util_zh.AlphaTo(gameObject, textColor.w, 0f, time);
		yield return new WaitForSeconds(time);

		DG.Tweening.DOTween.Kill(gameObject);


		this.Recycle();
	}
}
