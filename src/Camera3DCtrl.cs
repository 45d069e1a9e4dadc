/*
 * Keeps the room camera on the point for the latest room state. ChangeState always records the
 * state, then jumps the camera there while disabled and tweens position and rotation over moveTime
 * while enabled; enabling jumps to the recorded state's point.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 匹配房间的3D相机：进入房间时打开（代替2D背景），离开时关闭；房间状态变化时相机移到该状态的机位
/// （statePoints 按 ROOMSTATE 编号）。相机关闭时直接跳到机位，打开时缓动过去。
/// </summary>
public class Camera3DCtrl : MonoBehaviour
{
	public Camera camera3D;
	public GameObject roomScene;
	public Transform[] statePoints;
	public float moveTime = 0.8f;

	private ROOMSTATE curState = ROOMSTATE.empty;
	private bool isEnable;

	public static Camera3DCtrl instance;

	void Awake()
	{
		instance = this;
		// 初始在主界面，3D相机关闭
		Camera3DEnable(false);
	}

	public void Camera3DEnable(bool enable)
	{
		isEnable = enable;
		camera3D.enabled = enable;
		roomScene.SetActive(enable);
		if (enable)
		{
			MoveToState(curState, false);
		}
	}

	public void ChangeState(ROOMSTATE state)
	{
		curState = state;
		MoveToState(state, isEnable);
	}

	void MoveToState(ROOMSTATE state, bool tween)
	{
		// statePoints is indexed by the ROOMSTATE value, so it needs an entry for every state
		// passed in, starting from empty.
		Transform point = statePoints[(int)state];
		GameObject cameraObj = camera3D.gameObject;
		// Running tweens are killed first so an earlier move cannot keep pulling the camera.
		Util_zh.DoTweenKill(cameraObj);
		if (tween && moveTime > 0f)
		{
			Util_zh.DoTweenHandle(mITweenType.MoveTo, Ease.InOutQuad, moveTime, point.position, cameraObj, false);
			Util_zh.DoTweenHandle(mITweenType.RotateTo, Ease.InOutQuad, moveTime, point.eulerAngles, cameraObj, false);
		}
		else
		{
			cameraObj.transform.position = point.position;
			cameraObj.transform.rotation = point.rotation;
		}
	}
}
