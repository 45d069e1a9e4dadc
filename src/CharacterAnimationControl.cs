/*
 * Drives a layered LWF character: it swaps base, clothes, face, hat and running effect by index
 * and picks animations by index through ChangeAnimation. A free character enables only the
 * whole-character button, which forwards to MainSceneManager, and after one second starts the
 * looping idle routine RandomAni. Click and room characters enable head and body buttons instead,
 * where a short press plays a tap animation and two presses within a second call
 * ScrollViewSlide_zh. Every animation change re-registers StandingState on the completion
 * delegate, so finished animations fall back to standing.
 */
using UnityEngine;
using System.Collections;


public class CharacterAnimationControl : MonoBehaviour {

	/// <summary>
	/// Chooses which colliders Start enables; room characters also report taps to the RoomPlayerObj
	/// on their grandparent.
	/// </summary>
	public enum CharacterType
	{
		free,
		click,
		room
	}

	public CharacterType characterType;

	private CharacterAnimation characterAnimation;
	private CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF ;
	private LWFPlayerAnimatedSprite lwfSprite;
	private LWFPlayerAnimatedSprite lwfSpriteHead;

	/// <summary>
	/// Index last passed to ChangeAnimation.
	/// </summary>
	public int AnimIndex;

	public tk2dUIItem CharacterButton;
	public tk2dUIItem HeadButton;
	public tk2dUIItem BodyButton;

	/// <summary>
	/// Time of the latest head or body press; the up handlers count a tap only if released within
	/// 0.2 s of it.
	/// </summary>
	private float ClickTime;

	/// <summary>
	/// Window for a second press to count as a double press, and how long WaitDoubleClick waits
	/// before clearing firstClick.
	/// </summary>
	private float doubeClickDelay = 1.0f;
	private bool firstClick = false;
	private float firstClickTime;
	private float secondClickTime;

	private ParticleSystem runningEffect;

	void Awake(){
		characterAnimation = GetComponent<CharacterAnimation>();
		characterSpriteAnimationHelperLWF = GetComponent<CharacterSpriteAnimationHelperLWF>();
	}

	void OnEnable()
	{
		CharacterButton.OnClick += CharacterButtonClick;
		HeadButton.OnDown += CharacterClickDown;
		BodyButton.OnDown += CharacterClickDown;
		HeadButton.OnUp += HeadClickUp;
		BodyButton.OnUp += BodyClickUp;
	}

	void OnDisable()
	{
		CharacterButton.OnClick -= CharacterButtonClick;
		HeadButton.OnDown -= CharacterClickDown;
		BodyButton.OnDown -= CharacterClickDown;
		HeadButton.OnUp -= HeadClickUp;
		BodyButton.OnUp -= BodyClickUp;
	}

	void Start () {

		// ChangeAnimation dereferences both sprites, so it must not run before Start has set them.
		lwfSprite = characterSpriteAnimationHelperLWF.lwfSprite;
		lwfSpriteHead = characterSpriteAnimationHelperLWF.lwfSpriteHead;

		CharacterButton.collider.enabled = characterType == CharacterType.free;
		HeadButton.collider.enabled = !(characterType == CharacterType.free);
		BodyButton.collider.enabled = !(characterType == CharacterType.free);

		if(characterType == CharacterType.free){
			StartCoroutine("InitFreeCharacter");
		}

	}


	public void SetCharacterNum(int index){

		ChangeCharacter( index );

	}

	public void ResetAnimation(){
		// Stopping by name ends the self-restarting loop, so it restarts from standing with a full
		// 5 to 7 s wait.
		StopCoroutine("RandomAni");

		ChangeAnimation(0,false,1);

		StartCoroutine("RandomAni");
	}


	public void InitCharacter(int characterNum,int clotheNum,int faceNum,int hatNum,int effectNum){

		ChangeCharacter( characterNum );
		ChangeClothes( clotheNum );
		ChangeFaces( faceNum );
		ChangeHats( hatNum );
		ChangeEffects( effectNum );
		ChangeAnimation(0,false,1);

	}

	
	private IEnumerator InitFreeCharacter(){

		yield return new WaitForSeconds(1.0f);

		StartCoroutine("RandomAni");
		
	}

	private BaseCharacterID GetBaseCharacterID(int CharacterIDIndex){
		BaseCharacterID CharacterID = BaseCharacterID.none;
		// Only 0 and 1 map to an id; any other value yields none.
		if(CharacterIDIndex<2 && CharacterIDIndex>=0){
			CharacterID = (BaseCharacterID)CharacterIDIndex;
		}
		return CharacterID;
	}

	private IEnumerator RandomAni(){

		ChangeAnimation(0,false,1);
		// The integer overload of Random.Range excludes its upper bound, so the wait is 5, 6 or 7
		// s and the next line picks index 1 to 4.
		yield return new WaitForSeconds(Random.Range(5, 8));

		ChangeAnimation(Random.Range(1,5),false,1);
		yield return new WaitForSeconds(3f);
		// Restarting by name keeps the chain stoppable through StopCoroutine("RandomAni").
		StartCoroutine("RandomAni");

	}

	/// <summary>
	/// Parameters only match the completion delegate and are ignored.
	/// </summary>
	private void StandingState(int x, int y)
	{
		ChangeAnimation(0,false,1);
	}


	public void ChangeAnimation(int index,bool useRangeIndex = false, int tapIndex = 1)
	{
		AnimIndex = index;

		characterAnimation.SetCharacterOpacity(1f);
		ShowEffect(false);

		// Removing before the add at the end keeps a single subscription however often this runs.
		lwfSprite.animationCompleteDelegate -= StandingState;

		// Random variant 1 to 3, replaced by tapIndex when useRangeIndex is true.
		int tapAnimIndex = Random.Range(1, 4);

		if(useRangeIndex){
			tapAnimIndex = tapIndex;
		}

		switch (index)
		{
		case 0:
			characterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.Standing,true);
			break;
		case 1:
			characterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.Run,true);
			// ShowEffect(false) ran above, so the running effect shows only for index 1.
			ShowEffect(true);
			break;
		case 2:
			characterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.FirstPlaceLoop,true);
			break;
		case 3:
			characterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.SecondPlaceLoop,true);
			break;
		case 4:
			characterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.GooWalk,true);
			break;
		case 5:
			characterSpriteAnimationHelperLWF.SetAnimationToHeadTap(tapAnimIndex);
			break;
		case 6:
			characterSpriteAnimationHelperLWF.SetAnimationToHeadTapAnim(tapAnimIndex);
			break;
		case 7:
			characterSpriteAnimationHelperLWF.SetAnimationToBodyTap(tapAnimIndex);
			break;
		case 8:
			characterSpriteAnimationHelperLWF.SetAnimationToBodyTapAnim(tapAnimIndex);
			break;
		// Other indices keep the current animation but still reset opacity, effect and tick rate.
		default:
			break;
		}

		lwfSprite.SetTickRate (0.02f);
		lwfSpriteHead.SetTickRate(0.02f);

		lwfSprite.animationCompleteDelegate += StandingState;
	}


	private IEnumerator RunAnimations()
	{
		// Only switches to running if not already running, then returns to standing after 5 s.
		if(characterSpriteAnimationHelperLWF.GetCurrentAnimation() != CharacterAnimations.Run){
			ChangeAnimation(1,false,1);
		}

		yield return new WaitForSeconds(5f);
		ShowEffect(false);

		ChangeAnimation(0,false,1);
	}


	private void CharacterClickDown(){
		ClickTime = Time.time;
		JudgeDoubleClick();
	}
	private void HeadClickUp(){
		// JudgeDoubleClick runs on the press first: press at 0 s sets firstClick and a release at
		// 0.1 s taps; a second press at 0.5 s clears firstClick, so its release does not tap.
		if(Time.time-ClickTime<0.2f && firstClick) {
			HeadClick();
		}
	}
	private void BodyClickUp(){
		if(Time.time-ClickTime<0.2f && firstClick) {
			BodyClick();
		}
	}
	
	private void JudgeDoubleClick(){
		if(firstClick==false){ 
			firstClick = true;
			firstClickTime = Time.time;
		}else{
			if((Time.time-firstClickTime)<doubeClickDelay){
				ScrollViewSlide_zh.instance.ClickAreaButtonClick();//执行的方法
				firstClick=false;
			}else{
				firstClickTime = Time.time;
				StartCoroutine("WaitDoubleClick");
			}
		}
	}
	
	private IEnumerator WaitDoubleClick(){
		yield return new WaitForSeconds(doubeClickDelay);
		firstClick=false;
	}

	public void HeadClick()
	{
		// Gives 5 or 6; ChangeAnimation draws its own variant, so tapAnimIndex only reaches
		// RoomPlayerObj.
		int AnimationIndex = Random.Range(5, 7);
		
		int tapAnimIndex = Random.Range(1, 4);

		ChangeAnimation(AnimationIndex,false,1);

		if(characterType == CharacterType.room){
			transform.parent.parent.GetComponent<RoomPlayerObj>().CharacterClick(AnimationIndex,tapAnimIndex);
		}

	}

	public void BodyClick()
	{
		// Gives 7 or 8, the body tap indices.
		int AnimationIndex = Random.Range(7, 9);
		int tapAnimIndex = Random.Range(1, 4);

		ChangeAnimation(AnimationIndex,false,1);
		
		if(characterType == CharacterType.room){
			transform.parent.parent.GetComponent<RoomPlayerObj>().CharacterClick(AnimationIndex,tapAnimIndex);
		}

	}

	private void CharacterButtonClick(){
		MainSceneManager.instance.CharacterBtnClick();
	}

	public int characterNumIndex = 0;

	public void ChangeCharacter(int index){
		
		// Equal indices are skipped, so index 0 on the first call does nothing; clothes are
		// reapplied because they take the base id.
		if(characterNumIndex != index){
			characterNumIndex = index;

			characterSpriteAnimationHelperLWF.ReplaceCharacterBase((BaseCharacterID)characterNumIndex);
			characterSpriteAnimationHelperLWF.ReplaceCharacterClothes((ClothID)clotheNumIndex, (BaseCharacterID)characterNumIndex);
		}

	}

	public int clotheNumIndex = 0;
	
	public void ChangeClothes(int index){
		
		if(clotheNumIndex != index){
			clotheNumIndex = index;

			characterSpriteAnimationHelperLWF.ReplaceCharacterClothes((ClothID)clotheNumIndex, (BaseCharacterID)characterNumIndex);
		}
		
	}
	public int hatNumIndex = 0;

	public void ChangeHats(int index){
		
		if(hatNumIndex != index){
			hatNumIndex = index;

			characterSpriteAnimationHelperLWF.ReplaceCharacterHeadAccessory((HeadAccessoryID)hatNumIndex);
		}
	}

	public int faceNumIndex = 0;

	public void ChangeFaces(int index){
		
		if(faceNumIndex != index){
			faceNumIndex = index;

			characterSpriteAnimationHelperLWF.ReplaceCharacterFaceAccessory((FaceAccessoryID)faceNumIndex);
		}
		
	}

	/// <summary>
	/// One position per effect index 1 to 7, read as index-1.
	/// </summary>
	private Vector3[] runningEffectLocalPos = new Vector3[7] {
		new Vector3 (-2.2f, 0f, 0.2f), 
		new Vector3 (-0.86f, -0.96f, 0.2f), 
		new Vector3 (-0.7f, -0.47f, 0.2f), 
		new Vector3 (-0.58f, -0.61f, 0.2f), 
		new Vector3 (-1.45f, -0.81f, 0.2f), 
		new Vector3 (-1.29f, -0.65f, 0.2f), 
		new Vector3 (-1.4f, -0.57f, 0.2f)
	};
	
	public void ChangeEffects(int index){

		if (index == 0) {
			
			// Index 0 only removes the current effect.
			if(transform.FindChild("RunningEffect").childCount>0){
				Destroy(transform.FindChild("RunningEffect").GetChild(0).gameObject);
			}
		} else {
			if(transform.FindChild("RunningEffect").childCount>0){
				// The name set below identifies the loaded effect; the same index returns early
				// and keeps it.
				if(transform.FindChild("RunningEffect").GetChild(0).name != "RunEF_"+index){
					Destroy(transform.FindChild("RunningEffect").GetChild(0).gameObject);
				}else{
					return;
				}
			}

			GameObject effect = Instantiate (Resources.Load ("ExhaustAccessoryID/TW" + index) as GameObject) as GameObject;
			
			effect.transform.SetParent (transform.FindChild ( "RunningEffect" ) );
			effect.transform.localScale = Vector3.one;
			
			effect.transform.localPosition = runningEffectLocalPos[index-1];
			effect.name = "RunEF_"+index;
			runningEffect = effect.GetComponent<ParticleSystem>();
		
			// A new effect also starts the five-second run through RunAnimations.
			PlayEffect();
		}
	}

	void PlayEffect(){
		if(runningEffect!=null && !runningEffect.isPlaying)
		{
			// Restarting by name resets the five-second timer.
			StopCoroutine("RunAnimations");
			StartCoroutine("RunAnimations");
			runningEffect.Play();
		}

	}

	public void ShowEffect(bool isShow){
		// Does nothing while no effect is loaded.
		if (runningEffect != null) {
			if (isShow) {
				if(!runningEffect.isPlaying){
					runningEffect.Play();
				}
			} else {
				if(!runningEffect.isStopped){
					runningEffect.Stop();
				}
			}
		}
	}

}
