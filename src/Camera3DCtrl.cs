using UnityEngine;
using DG.Tweening;

/// <summary>
/// 匹配房间的3D相机：进入房间时打开（代替2D背景），离开时关闭；房间状态变化时相机移到该状态的机位。
/// statePoints is indexed by ROOMSTATE (empty, readyMatch, isMatching, completeMatch, countDown,
/// loading); a state without a point keeps the current view. While the camera is off it jumps to the
/// point at once, while it is on it eases there.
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
		if (camera3D == null)
		{
			camera3D = GetComponent<Camera>();
		}
		// 初始在主界面，3D相机关闭
		Camera3DEnable(false);
	}

	/// <summary>
	/// 打开或关闭3D相机
	/// </summary>
	public void Camera3DEnable(bool enable)
	{
		isEnable = enable;
		if (camera3D != null)
		{
			camera3D.enabled = enable;
		}
		if (roomScene != null)
		{
			roomScene.SetActive(enable);
		}
		if (enable)
		{
			MoveToState(curState, false);
		}
	}

	/// <summary>
	/// 房间状态变化
	/// </summary>
	public void ChangeState(ROOMSTATE state)
	{
		curState = state;
		MoveToState(state, isEnable);
	}

	void MoveToState(ROOMSTATE state, bool tween)
	{
		if (camera3D == null || statePoints == null)
		{
			return;
		}
		int index = (int)state;
		if (index < 0 || index >= statePoints.Length || statePoints[index] == null)
		{
			return;
		}
		Transform point = statePoints[index];
		GameObject cameraObj = camera3D.gameObject;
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
