/*
 * Drives the side-scrolling race camera for the main player and the in-race buttons around it.
 * Awake picks the map background and scales the zoom limits to the screen, and Start takes the
 * player transform and subscribes to the game manager's ready, start and end events. ReadyRun
 * drifts the camera right, and StartRun switches Update to following the player. The follow uses a
 * vertical dead zone and a zoom that changes with horizontal movement, all driven by trigger tags
 * the camera collider passes through. A shake offset is applied on top of that motion.
 */
using UnityEngine;
using KBEngine;

public class CameraMove_zh : MonoBehaviour
{
	/// <summary>
	/// Half-height of the vertical dead zone around CenterOffset; the player must leave it before
	/// the camera tracks the player's height.
	/// </summary>
	public Vector3 UpDownloadOffset = new Vector3(0f, 1.5f, 0f);
	public Vector3 CameraOffset = new Vector3(3.5f,0f,-10f);
	public Vector3 CenterOffset = new Vector3(0f,0f,0f);
	
	
	private Vector3 cameraVelocity= Vector3.zero;
	private float CameraSpeed_X = 0.15f;
	private float CameraSpeed_Y = 0.5f;
	private float CameraSpeed_ArriveEnd = 0.5f;


	/// <summary>
	/// Zoom limits: normal play clamps between FarZoomFactor and CloseZoomFactor, and after the
	/// finish trigger zoom may rise to FinishZoomFactor.
	/// </summary>
	private float FarZoomFactor = 0.75f;
	private float CloseZoomFactor = 0.9f;
	private float FinishZoomFactor = 1.4f;

	private float FarZoomFactorSpeed = 40 * 0.001f;
	private float CloseZoomFactorSpeed = 20 * 0.001f;

	public tk2dCamera mainCamera;
	public tk2dCamera BGCamera;
	public Transform BG;
	
	private Transform character;
	private bool IsFar;
	private bool IsReadyState;
	public bool IsStart;
	private bool IsFinish;
	private bool IsArrive;
	
	private Vector3 cameraDelta = Vector3.zero;
	private Vector3 CameraTargetPos = Vector3.zero;
	private Vector3 CameraTargetPosX;
	private Vector3 CameraTargetPosXY;
	private Vector3 CameraStopPos;
	
	private float shakeDecay;
	private float shakeIntensity;
	private Vector3 startShakePosition;
	private bool isShaking;
	
	private Vector3 LastCameraPos;
	public static CameraMove_zh Instance;
	public int GetStarsNumForKill = 10;
	
	//匹配相关
	public tk2dUIItem backMenuBtn;
	
	public GameObject PauseBtn;

	void Awake()
	{
		Instance = this;
		// Only x and y of this vector are written in Update, so the z set here stays the camera
		// depth for the whole run.
		CameraTargetPosXY.z = -10f;
        ChangeMapBG();
        ScreenAdaptation();
	}
    /// <summary>
    /// 屏幕自适应！
    /// </summary>
	private void ScreenAdaptation()
	{
        // The scale is clamped to [-1, 0) and negated, so each limit becomes limit * 0.9 *
        // |value|; for example a scale of -0.5 turns FarZoomFactor 0.75 into 0.3375. A scale of
        // zero or more leaves the limits unchanged.
        float value = UISceneManager.screenOffsetScale;
        if (value < 0)
        {          
            if (value < -1)
            {
                value = -1;
            }
            value = -value;
            FarZoomFactor = FarZoomFactor * 0.9f * value;
		    CloseZoomFactor = CloseZoomFactor * 0.9f * value;
		    FinishZoomFactor = FinishZoomFactor * 0.9f * value;
        }
	}

	void Start()
	{
		character = CharacterAttributeOfMainPlayer.instance.mainPlayer;
		
		if(backMenuBtn!=null)
			backMenuBtn.gameObject.SetActive(false);
		
		
		if(GlobalData.gameModeType == GameModeType.Practice)
		{
			PauseBtn.SetActive(true);
		}
		
		// Both end events go to OnEnd, which only hides or shows buttons and does not move the
		// camera.
		GameManager.intance.ReadyRun += ReadyRun;
		GameManager.intance.StartRun += StartRun;
		GameManager.intance.EndRun +=OnEnd;
		GameManager.intance.ForceToEnd += OnEnd;
	}
	
	void OnDestroy()
	{
		GameManager.intance.ReadyRun -= ReadyRun;
		GameManager.intance.StartRun -= StartRun;
		GameManager.intance.EndRun -= OnEnd;
		GameManager.intance.ForceToEnd -= OnEnd;
		
	}
	
	void OnEnable()
	{
		CharacterAttributeOfMainPlayer.KillEvent += GetStarForKill;
		if(backMenuBtn!=null)
		{
			backMenuBtn.OnDown += Quit;
		}
	}
	
	void OnDisable()
	{
		CharacterAttributeOfMainPlayer.KillEvent -= GetStarForKill;
		
		if(backMenuBtn!=null)
		{
			backMenuBtn.OnDown -= Quit;
		}
	}
	
	/// <summary>
	/// 地图切换...
	/// </summary>
	void ChangeMapBG()
	{
		GameObject BG = Instantiate(Resources.Load("GameMap/AllMapBG/BG_" + GlobalData.mapTheme.ToString())) as GameObject;
		if(BGCamera!=null)
		{
			BG.transform.parent = BGCamera.transform;
			BG.transform.localPosition = new Vector3(0,0,10);
		}	
	}

    //暂停按钮 退出功能
	public void Quit()
	{	
		Time.timeScale = 1f;
		Account acc = null;
		if (KBEngineApp.app != null)
			acc = (Account)KBEngineApp.app.player();
		
		System.GC.Collect();
		PrefabNeeds.prefab.Clear();
		GlobalData.LoadLevel("PVELoadingScene", "UIScene");
	}
	
	void Update () 
	{
		if(IsReadyState && GlobalData.gameModeType != GameModeType.Guide)
		{
			// Before the start signal the camera drifts right at one unit per second, except in
			// guide mode.
			transform.Translate(Vector3.right * Time.deltaTime);
		}	
		
		if(IsStart)
		{			
			if(!IsArrive)
			{
				LastCameraPos = transform.position;
				
				// Above the dead zone the target is lowered by UpDownloadOffset, and below it the
				// target is raised, so the player sits near the zone edge. Inside the zone the
				// target height is CenterOffset.y. X is always smoothed toward the player plus
				// CameraOffset.
				if((character.position.y-CenterOffset.y) > UpDownloadOffset.y)
				{
					CameraTargetPosX = Vector3.SmoothDamp(transform.position,character.position - UpDownloadOffset +  CameraOffset, ref cameraVelocity, CameraSpeed_X);
					CameraTargetPosXY.x = CameraTargetPosX.x;
					// Y moves a fraction of the smoothed step that grows with its size: a 0.2 step
					// gives a factor of 0.6 and moves 0.12, and a step of 1.0 or more moves at
					// least the full step.
					CameraSpeed_Y = 0.5f + Mathf.Abs(CameraTargetPosX.y - LastCameraPos.y) * 0.5f;
					CameraTargetPosXY.y = transform.position.y + (CameraTargetPosX.y - transform.position.y) * CameraSpeed_Y;
					transform.position = CameraTargetPosXY;
				}
				else if((character.position.y-CenterOffset.y) < -UpDownloadOffset.y)
				{
					CameraTargetPosX = Vector3.SmoothDamp(transform.position,character.position + UpDownloadOffset +  CameraOffset, ref cameraVelocity, CameraSpeed_X);
					CameraTargetPosXY.x = CameraTargetPosX.x;
					CameraSpeed_Y = 0.5f + Mathf.Abs(CameraTargetPosX.y - LastCameraPos.y) * 0.5f;
					CameraTargetPosXY.y = transform.position.y + (CameraTargetPosX.y - transform.position.y) * CameraSpeed_Y;
					transform.position = CameraTargetPosXY;
				}
				else
				{
					CameraTargetPos.x = character.position.x;
					CameraTargetPos.y = CenterOffset.y;
					CameraTargetPosX = Vector3.SmoothDamp(transform.position,CameraTargetPos +  CameraOffset, ref cameraVelocity, CameraSpeed_X);
					CameraTargetPosXY.x = CameraTargetPosX.x;
					CameraSpeed_Y = 0.5f + Mathf.Abs(CameraTargetPosX.y - LastCameraPos.y) * 0.5f;
					CameraTargetPosXY.y = transform.position.y + (CameraTargetPosX.y - transform.position.y) * CameraSpeed_Y;
					transform.position = CameraTargetPosXY;
				}
				
				// The horizontal part of this frame's movement drives the zoom below, and the
				// whole vector carries the shake origin along.
				cameraDelta = transform.position-LastCameraPos;
				
				if(!IsFinish)
				{
					if(IsFar)
					{
						// Moving right while IsFar lowers zoom by 0.04 per unit moved, and
						// otherwise raises it by 0.02 per unit. For example, a 2-unit move in far
						// mode drops zoom by 0.08 before the clamps below.
						if(mainCamera.ZoomFactor >= FarZoomFactor)
							mainCamera.ZoomFactor -= cameraDelta.x * FarZoomFactorSpeed;
					}
					else
					{
						if(mainCamera.ZoomFactor <= CloseZoomFactor)
							mainCamera.ZoomFactor += cameraDelta.x * CloseZoomFactorSpeed;
					}
					if(mainCamera.ZoomFactor > CloseZoomFactor)
					{
						mainCamera.ZoomFactor = CloseZoomFactor;
					}
					if(mainCamera.ZoomFactor < FarZoomFactor)
					{
						mainCamera.ZoomFactor = FarZoomFactor;
					}
				}
				else
				{
					// After the finish trigger, zoom only climbs with rightward motion, up to
					// FinishZoomFactor.
					if(mainCamera.ZoomFactor <= FinishZoomFactor)
						mainCamera.ZoomFactor += cameraDelta.x *  CloseZoomFactorSpeed;
					
					if(mainCamera.ZoomFactor > FinishZoomFactor)
					{
						mainCamera.ZoomFactor = FinishZoomFactor;
					}
				}
				
			}
			else if(this.transform.position.x < CameraStopPos.x)
			{	
				transform.position = Vector3.SmoothDamp(transform.position, CameraStopPos, ref cameraVelocity, CameraSpeed_ArriveEnd);
			}
		}
			
			
		if(isShaking)
		{
			// The shake is centred on a rest position that follows the camera's own movement, so
			// shaking does not stop the follow.
			startShakePosition += cameraDelta;
			if(shakeIntensity > 0)
			{
				Vector3 newPosition = startShakePosition + Random.insideUnitSphere * shakeIntensity;
				newPosition.z = transform.position.z;
				transform.position = newPosition;
				// Intensity falls by the decay every frame. With intensity 0.4 and decay 0.2 there
				// are two jitter frames, then StopShake puts the camera back at the rest position.
				shakeIntensity -= shakeDecay;
			}
			else
			{
				StopShake();
			}		
		}
	}
	
	public void ShakeCamera(float iShakeIntensity, float iShakeDecay)
	{
		// A new shake during an active one keeps the existing rest position and only replaces
		// intensity and decay.
		if(!isShaking)
		startShakePosition = transform.position;
		shakeIntensity = iShakeIntensity;
		shakeDecay = iShakeDecay;
		isShaking = true;
	}
	


	
	public Transform GetCharacter()
	{
		return character;
	}
	
	public void SetCharacter(Transform trans)
	{
		character = trans;
	}
	
	public void StopShake()
	{
		isShaking = false;
		transform.position = startShakePosition;
		shakeIntensity = 0;
		shakeDecay = 1;
	}
	
	void ReadyRun()
	{
		IsReadyState = true;
	}
	
	void StartRun()
	{
		IsReadyState = false;
		// Smoothing time is inversely proportional to the player's constant velocity: a velocity
		// of 5 gives 0.15, so faster characters are tracked more tightly.
		CameraSpeed_X = (0.75f/ CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().characterConstantVelocity);
		if(GlobalData.gameModeType != GameModeType.Guide)
			IsStart = true;
	}	
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Far"))
		{
			IsFar = true;
		}
		else if(collider.CompareTag("Close"))
		{
			IsFar = false;
		}
		else if(collider.CompareTag("Center"))
		{
			// Moves the dead-zone centre to this trigger's height.
			CenterOffset = new Vector3(0f , collider.transform.position.y , 0f);
		}
		else if(collider.CompareTag("Start"))
		{
			
		}
		else if(collider.CompareTag("Finish"))
		{
			if(!IsFinish)
			{
				IsFinish = true;
				ShowRoleRankInGame.instance.ShowRankText(false);
			}
		}
		else if(collider.CompareTag("FinishJump"))
		{
			IsArrive = true;
			// The stop point is 2.5 units right of the FinishJump trigger, at the camera's current
			// height and depth.
			CameraStopPos = new Vector3(collider.transform.position.x+2.5f, transform.position.y, transform.position.z);
		}
	}
	
	public void GetStar(Vector3 StarPos)
	{
		// The star effect is given the player's position relative to the camera.
		UIAddStarEffect.instance.CreateStar(character.position - transform.position);
	}
	
	void GetStarForKill(Transform killer,Transform deather)
	{
		// Only kills made by the main player award stars.
		if( killer == CharacterAttributeOfMainPlayer.instance.mainPlayer)
		{
			CharacterControlOfMianPlayer.instance.GetStarForKill(GetStarsNumForKill);
		}
	}
	
	public void GetStarNumForKill(int StarNum)
	{
		for(int i = 0; i < StarNum;i++)
		{
			UIAddStarEffect.instance.CreateStar(character.position - transform.position);
		}
	}
	
	void OnEnd()
	{
		if(GlobalData.gameModeType == GameModeType.Guide)
			backMenuBtn.gameObject.SetActive(true);
		
		if(PauseBtn.activeSelf)
			PauseBtn.SetActive(false);
		
	}
	
	public bool IsEnd()
	{
		return IsArrive;
	}
	
	public void ForceToEnd()
	{
		IsFinish = true;
		// Puts the camera 1 unit right of and 1.5 above the player and re-centres the dead zone at
		// that height. The camera also enters finish zoom mode.
		CameraTargetPos = new Vector3(character.position.x + 1.0f , character.position.y + 1.5f , -10);
		transform.position = CameraTargetPos;
		CenterOffset = Vector3.up * transform.position.y;
		
		ShowRoleRankInGame.instance.ShowRankText(false);
	}

}
