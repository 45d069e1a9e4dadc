/*
 * Turns horizontal mouse or touch drags that start inside ClickArea into one-step changes of
 * PetManager's shown pet. Each frame Update runs the down, drag and up handlers in that order,
 * unless scene exit is refused. A drag past 0.2 world units moves one pet and restarts the measure
 * from the current point. A long drag can therefore step through several pets.
 */
using UnityEngine;
using System.Collections;

public class PetScrollView : MonoBehaviour {

	private bool IsClickDown		= false;                     //是否点击到UI
	public Transform ClickArea		= null;
	private Vector2 ButtonDownPos	= Vector2.zero;                  //取得鼠标初始位置
	private Vector2 ButtonSlidePos	= Vector2.zero;                  //取得滑动释放后位置
	private Vector2 ButtonInitWorldPos		= Vector2.zero;              //取得点击坐标的世界初始坐标
	private Vector2 ButtonSlideWorldPos		= Vector2.zero;        //取得点击坐标的世界滑动坐标
	private Vector3 ObjSlidePos		= Vector3.zero; 
	public static PetScrollView instance	= null;

	void Awake(){
		instance = this;
	}

	void Start () {

	}

	/// <summary>
	/// Pets the move.运用建立在原来基础上！如果无法运用再建立
	/// </summary>
	/// <param name="value">Value.</param>
	private void PetMove(int value){

		// The step is relative to the shown pet's number. Targets outside 0 to PetToltalNum - 1
		// are dropped, e.g. a step of -1 from pet 0.
		value += PetManager.instance.GetShowPet().petNum;//当前要对比的Pet的编号
		
		if(value >= 0 && value < PetManager.instance.PetToltalNum)
		{
			PetManager.instance.SetCurPet(value);
		}
	}

	void Update () {
		if(UISceneManager.refuseExitScene)
			return;
		if(Input.GetMouseButtonDown(0))
		{
			SlideButtonDown();
		}
		
		if(Input.GetMouseButton(0) && IsClickDown)
		{
			SlideObj();
		}
		
		if(Input.GetMouseButtonUp(0) && IsClickDown)
		{
			SlideButtonUp();
		}
	}
	//鼠标点击时，首先要知道自己点击到了哪个UI组件上面，然后在按下松开行为时
	void SlideButtonDown(){
		ButtonDownPos           =  Input.mousePosition;                                  //取得手指初始位置
		ButtonInitWorldPos = Camera.main.ScreenToWorldPoint(ButtonDownPos); //取得鼠标按下时的世界坐标
		
		if(CheckClickPos(ButtonInitWorldPos, ClickArea)){
			IsClickDown = true;
		}
	}
	
	void SlideObj(){
		ButtonSlidePos  =  Input.mousePosition;                                 //取得手指滑动位置
		ButtonSlideWorldPos = Camera.main.ScreenToWorldPoint(ButtonSlidePos);//取得鼠标滑动到哪一处的世界坐标
		
		// Past 0.05 world units the drag counts as a swipe. Past 0.2 one step fires and
		// the start point moves to the current point.
		if(Mathf.Abs(ButtonSlideWorldPos.x - ButtonInitWorldPos.x) > 0.05f){
			ClickArea.collider.enabled = true;
			if(Mathf.Abs(ButtonSlideWorldPos.x - ButtonInitWorldPos.x) > 0.2f){

				// Dragging right shows the previous pet and dragging left shows the next.
				if(ButtonSlideWorldPos.x - ButtonInitWorldPos.x > 0){
					PetMove(-1);
				}
				else{
					PetMove(1);
				}
				ButtonInitWorldPos = ButtonSlideWorldPos;
			}
		}
	}

	IEnumerator judgeMove(){
		
		yield return new WaitForSeconds(0.5f);
	}
	
	void SlideButtonUp(){
		IsClickDown = false;
		// The collider that a swipe enabled is turned off again on release.
		ClickArea.collider.enabled = false;
	}
	
	/// <summary>
	/// Tests x and y against half the renderer bounds around the transform's position; z is ignored
	/// and points exactly on an edge do not count.
	/// </summary>
	bool CheckClickPos(Vector3 ClickPoint, Transform LimitArea){
		if(Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x / 2){
			if(Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y / 2){
				return true;
			}
		}
		return false;
	}

}
