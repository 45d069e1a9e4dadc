/*
 * Starts riding a mount: finds its LWF script once, plays run, and after mountData.lastTime
 * seconds plays the landing animation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 坐骑物体（Resources "Mount/坐骑名" 预制）上的坐骑数据和启动：mountData 是坐骑当前等级的配表数据，
/// Initial 让坐骑开始跑（LWF动画在它或它的子物体上），技能时间（mountData.lastTime）到了播放落地动作。
/// </summary>
public class MountTools : MonoBehaviour {

	public MountBean mountData;

	private MountScriptLWF mountScript;

	/// <summary>
	/// 开始骑乘：播放跑的动作，重新计算技能时间
	/// </summary>
	public void Initial () {
		if(mountScript == null){
			mountScript = GetComponentInChildren<MountScriptLWF>();
		}
		mountScript.PlayRun();
		// The timer is started by name, so this stop-by-name cancels a previous ride's timer;
		// StartCoroutine needs an active object.
		StopCoroutine("RideTime");
		if(gameObject.activeInHierarchy){
			StartCoroutine("RideTime", mountData.lastTime);
		}
	}

	private IEnumerator RideTime (float time) {
		yield return new WaitForSeconds(time);
		mountScript.PlayEndJump();
	}

}
