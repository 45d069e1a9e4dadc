/*
 * Animates panels in and out by scale and can fade a mask behind them. OpenPanel starts the panel
 * at 0.2 scale and tweens it up with DOTween. ClosePanel tweens it back down with iTween over 0.2
 * seconds and, when given backTrans, moves that transform to backPos after the passed time.
 */
using UnityEngine;
using System.Collections;

public class PanelMoveCtrl : MonoBehaviour {
	
	private float time;
	
	Vector3 InitScale = new Vector3(0.2f ,0.2f,1);
	Vector3 endScale = Vector3.one;
	Vector3 backPos = new Vector3(20,0,1);
	
	public static PanelMoveCtrl instance;
	
	void Awake() {
		instance = this;
	}
	
	public void OpenPanel(GameObject obj, float time,GameObject MaskBG = null ) {
		obj.transform.localScale = InitScale;
		
		if (MaskBG != null) {
			Util_zh.AlphaTo(MaskBG, 0, 0.5f, time);
		}
		
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,DG.Tweening.Ease.OutBack,time,endScale,obj);
	}
	
	public void ClosePanel(GameObject obj,float time,GameObject MaskBG = null, Transform backTrans = null) {
		this.time = time;
		
		if (MaskBG != null) {
			Util_zh.AlphaTo(MaskBG.gameObject, 0.5f, 0, time);
		}
		
		Hashtable _h=new Hashtable();
		_h.Add("easeType",iTween.EaseType.easeInBack);
		_h.Add("time",0.2f);
		_h.Add("scale",InitScale);
		
		iTween.ScaleTo(obj,_h);
		
		if (backTrans != null) {
			// Stopping a pending closePanel means only the latest close moves its transform. An
			// earlier transform is never moved back, and the shared time field holds the last
			// call's value.
			StopCoroutine("closePanel");
			StartCoroutine("closePanel",backTrans);
		}
	}
	
	IEnumerator closePanel(Transform trans) {
		yield return new WaitForSeconds(time);
		trans.localPosition = backPos;
	}
}
