/*
 * Drives unattended test play, and only while GlobalData.isAutoTest is set. SetScene starts one
 * coroutine per scene index. On the login scene it keeps pressing a login button. On scene 1 it
 * closes the promotion panel, opens the PVP options and enters a random one. A PVP result event
 * waits for the end screen's confirm button and then quits through the camera controller.
 */
using UnityEngine;
using System.Collections;

public class AutoCtrl : MonoSingleton<AutoCtrl> {
	private int curScene;
	void OnEnable () {
		if(GlobalData.isAutoTest){
			StatResultManager.PVPStateResult += GameEnd;
		}
	}
	void OnDisable () {
		if(GlobalData.isAutoTest){
			StatResultManager.PVPStateResult -= GameEnd;
		}
	}
	public void SetScene(int index){
		if(!GlobalData.isAutoTest){
			return;
		}
		curScene = index;
		// Coroutines are started and stopped by name, so a routine left running by an earlier call
		// is ended before the new one begins.
		StopCoroutine("loaginScene");
		StopCoroutine("UIScene");
		StopCoroutine("GameScene");
		switch(index){
		case ConstTools.Scene_Name.LOGIN_SCENE:
			StartCoroutine("loaginScene");
			break;
		case 1:
			StartCoroutine("UIScene");
			break;
		case 2:
			StartCoroutine("GameScene");
			break;
		}
	}

	/// <summary>
	/// Never ends by itself. Every two seconds it presses Btn_other while the login state is
	/// not-logged-in, failed or timed out, until SetScene stops it.
	/// </summary>
	IEnumerator loaginScene(){
		while(true){
			yield return new WaitForSeconds(2);
			if(UILogin.instance.loginState == UILogin.UILoginState.NotLoggedIn || UILogin.instance.loginState == UILogin.UILoginState.LogonFailure || UILogin.instance.loginState == UILogin.UILoginState.LogonOverTime){
				UILogin.instance.OnBtnClick(UILogin.instance.Btn_other);
			}
		}
	}

	IEnumerator UIScene(){
		yield return new WaitForSeconds(1);
		PromotionManager.instance.ClosePanel();
		yield return new WaitForSeconds(1);
		PVPOptionMgr.instance.OpenPanel();
		yield return new WaitForSeconds(1);
		if(PVPOptionMgr.instance.optionList.Count > 0){
			PVPOptionMgr.instance.optionList[Random.Range(0,PVPOptionMgr.instance.optionList.Count)].EnterBtnClick();
		}
	}

	IEnumerator GameScene(){
		yield return new WaitForSeconds(1);
	}

	private void GameEnd(){
		if(!GlobalData.isAutoTest){
			return;
		}
		StartCoroutine("WaitForBackToUI");
	}

	IEnumerator WaitForBackToUI(){
		// Polls every 0.1 s until the confirm button is shown, then waits 3 s more before
		// quitting.
		while(!PVPEndStat.instance.confirmBtn.gameObject.activeSelf){
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(3);
		CameraMove_zh.Instance.Quit();
	}
}
