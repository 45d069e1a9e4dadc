/*
 * Briefly shows a minimap camera view of a distant target as a texture in the upper right of the
 * screen. ShowMinCamera starts the display only when the target is more than 3 units from the main
 * camera on x. The coroutine turns on the camera and its frame, holds for the given time, then
 * lets OnGUI slide the view off the right edge for 2 seconds before turning everything off. While
 * the view is shown, Update keeps the camera at the target's position plus offsetPos.
 */
using UnityEngine;
using System.Collections;


public class MinCamera_zh : MonoBehaviour {
	
	Vector3 offsetPos = new Vector3(0 , 0f , -8.7f);

	
	public RenderTexture minmap_texture;
	public Material minmap_material;
	
	
	private Camera MinMapCamera;
	private float DrawArea;
	private Rect DrawFrame;
	private int DrawFrameX;
	
	
	public float CameraSize ;
	
	
	public float offset = 10;
	
	private bool isShowMinCamera;
	public Transform target;
	
	
	bool isMoveOut;
	
	private int CamearMoveSpeed = 15;

	
	private Transform LastTarget;
	private Transform ThisTarget;
	
	private Camera MainCamera;
	private Transform CameraBG;
	private Transform CameraFrame;
	
	public static MinCamera_zh Instance;
	
	void Awake() {
		Instance = this;
		MainCamera = Camera.main;
		CameraBG = transform.FindChild("CameraBG");
		CameraFrame = transform.FindChild("CameraFrame");
	}
	
	void Start () {
		// The drawn square is 18% of the screen width. At a width of 1000 px it is 180 px, placed
		// offset pixels in from the right and top edges.
		DrawArea = Screen.width * 0.18f; 
		MinMapCamera = GetComponent<Camera>();
		MinMapCamera.orthographicSize = 2;
		DrawFrame = new Rect(Screen.width-DrawArea - offset,offset,DrawArea,DrawArea);
		DrawFrameX = 0;
	}
	
	private void InitCamera() {
		DrawFrameX = 0;
	}
	
	public void ShowMinCamera(Transform TargetTrans) {
		
		if (Mathf.Abs(TargetTrans.position.x - MainCamera.transform.position.x) > 3) {
			StartCoroutine(showMinCamera(TargetTrans,2));
		}
	}
	
	private IEnumerator showMinCamera(Transform TargetTrans, float time) {
		// A call made while the view is showing does nothing, so the first target stays until the
		// cycle ends.
		if (!isShowMinCamera) {
			MinMapCamera.enabled = true;
			CameraBG.renderer.enabled = true;
			CameraFrame.renderer.enabled = true;
			target = TargetTrans;
			isShowMinCamera = true;
			isMoveOut = true;
			yield return new WaitForSeconds(time);
			isMoveOut = false;
			yield return new WaitForSeconds(2f);
			isShowMinCamera = false;
			CameraBG.renderer.enabled = false;
			CameraFrame.renderer.enabled = false;
			MinMapCamera.enabled = false;
		}
	}
	
	void Update () {
		if (isShowMinCamera) {
			transform.position = target.position + offsetPos;
		}
	}
	
	void OnGUI () { 
		
		if (isShowMinCamera) {
			
			if (isMoveOut) {
				// While moving out, the frame jumps straight to fully on screen, with x at
				// Screen.width minus offset minus DrawArea.
				if (DrawFrameX < DrawArea) {
					DrawFrameX = (int)DrawArea;
					DrawFrame.x = Screen.width - offset - DrawFrameX;
				}
				
				Graphics.DrawTexture(DrawFrame,minmap_texture,minmap_material);
			} else {
				if (DrawFrameX > -CamearMoveSpeed) {
					// Each OnGUI call shifts the frame 15 px to the right, and drawing stops once
					// DrawFrameX is at or below -15. With a 180 px area the steps are 165, 150 and
					// so on down to -15. OnGUI can run several times per frame, so the speed is
					// per call.
					DrawFrameX -= CamearMoveSpeed;
					DrawFrame.x = Screen.width - offset - DrawFrameX;
					Graphics.DrawTexture(DrawFrame,minmap_texture,minmap_material);
				}
			}
		}
		
	}
	
	
}
