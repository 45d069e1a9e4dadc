/*
 * Runs the pet button's star meter. Setting ProgressNum clamps it to 0..TotalProgressNum and
 * bounces the pet sprite on a rise. Reaching the top enables the button; reaching 0 starts a
 * drain. Update moves the shown fill one unit per frame toward ProgressNum. Start sets
 * TotalProgressNum to 45 in Guide mode, else the main player's starMountNeed. StartRun then reads
 * the mount's lastTime as the drain duration and subscribes to MountDeath. The drain is an iTween
 * value from TotalProgressNum to 0 that drives the release shader and ends by disabling the
 * button. A mount death cuts the drain short with a faster one.
 */
using UnityEngine;
using System.Collections;

public class UIPetEnergyProgress : MonoBehaviour {
	public tk2dUIItem petBtn;

	private int TotalProgressNum = 100;
	private int tempNum = 0;
	private int progressNum;//进度数量
	private float PetDurationTime = 5;
	private bool IsChanging = false;
	private float ReleaseProCubeNum;
	private Vector3 offsetEulerAngles = Vector3.back * 3.6f;//一个方块的角度偏移值；
	private Rect petStarRect = new Rect(0, -1, 1, 1);

	public tk2dSprite PetSprite;
	public tk2dSprite PetFrameSprite;
	public tk2dSpriteAnimator petLightAni;
	public tk2dClippedSprite PetStarEnergy_Add_M;//星的储能部分材质对象
	private Material PetStarEnergy_Reduce_M;//星的释放部分材质对象
	public SpriteRenderer PetStarEnergy_Reduce;//星的释放部分对象

	private int mountNum;//宠物的类型索引

	public static UIPetEnergyProgress instance;

	public int ProgressNum{
		get{
			return progressNum;
		}
		set{
			// The bounce starts on any requested rise, even one the clamp then removes. The value
			// is compared again after clamping, so setting 120 while already at 100 changes
			// nothing. A negative value from a positive level becomes 0 and starts the drain.
			if(value != progressNum){
				if(value > progressNum){
					StartCoroutine("Change1");
				}
				if(value < 0){
					value = 0;
				}else if(value > TotalProgressNum){
					value = TotalProgressNum;
				}
				if(value == progressNum){
					return;
				}
				progressNum = value;
				if(progressNum == TotalProgressNum){
					PetEnergyFull();
				}else if(progressNum == 0){
					ReleasePetEnergy();
				}
			}
		}
	}

	void Awake(){
		instance = this;
		PetStarEnergy_Reduce_M = PetStarEnergy_Reduce.material;
	}

	IEnumerator GetMianCharacterPet(){
		yield return 1;
		CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().MountDeath += PetDieEvent;
		PetDurationTime = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountBean.lastTime;
	}

	void OnDestroy(){
		GameManager.intance.StartRun -= StartRun;
		if(CharacterAttributeOfMainPlayer.instance.mainPlayer != null){
			CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().MountDeath -= PetDieEvent;
		}
	}
	void Start(){
		if(GlobalData.gameModeType == GameModeType.Guide){
			TotalProgressNum = 45;
		}else{
			TotalProgressNum = CharacterAttributeOfMainPlayer.instance.starMountNeed;
		}
		offsetEulerAngles = Vector3.back * (360f / TotalProgressNum);
		PetStarEnergy_Add_M.ClipRect = petStarRect;
		PetStarEnergy_Reduce_M.SetFloat("_StarMax", 100);
		GameManager.intance.StartRun += StartRun;
	}

	void StartRun(){
		CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().MountDeath += PetDieEvent;
		PetDurationTime = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountBean.lastTime;
	}

	void Update(){
		if(ProgressNum > tempNum){
			tempNum += 1;
			// The clip rect's y is tempNum / TotalProgressNum - 1. With a total of 45, 0 gives -1
			// (empty), 18 gives -0.6 and 45 gives 0 (full).
			petStarRect.y = (float)tempNum / TotalProgressNum - 1;
			PetStarEnergy_Add_M.ClipRect = petStarRect;
		}else if(ProgressNum < tempNum){
			// Dropping to 0 empties the shown fill in a single frame instead of counting down.
			if(ProgressNum == 0){
				tempNum = 0;
			}else{
				tempNum -= 1;
			}
			petStarRect.y = (float)tempNum / TotalProgressNum - 1;
			PetStarEnergy_Add_M.ClipRect = petStarRect;
		}
	}

	/// <summary>
	/// Grows the pet sprite to 1.05 over 0.07 s, then Change2 returns it to 1 over another 0.07 s.
	/// </summary>
	IEnumerator Change1(){
		float time = 0.07f;
		IsChanging = true;
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.InCubic, time, Vector3.one * 1.05f, PetSprite.gameObject, false, 0);
		yield return new WaitForSeconds(time);
		StartCoroutine("Change2");
	}

	IEnumerator Change2(){
		float time = 0.07f;
		IsChanging = true;
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.InCubic, time, Vector3.one, PetSprite.gameObject, false, 0);
		yield return new WaitForSeconds(time);
		ChangeComplete();
	}

	private void ChangeComplete(){
		IsChanging = false;
	}

	private void PetEnergyFull(){
		PetStarEnergy_Reduce.renderer.enabled = true;
		// ReleaseProCube later lowers this value linearly from 27 at the full total toward 0.
		PetStarEnergy_Reduce_M.SetFloat("_StarNum", 27);
		PetEnable();
		if(GlobalData.gameModeType == GameModeType.Guide){
			NovicePractise.intance.WaitToGoNextState(0.5f, 24);
		}
	}

	private void ReleasePetEnergy(){
		// Stops any earlier iTween on this object, then runs a linear value from the total to 0
		// over PetDurationTime. ReleaseProCube is called on each update and HindTimeBar at the
		// end.
		iTween.Stop(gameObject);
		PetStarEnergy_Reduce.transform.parent.gameObject.SetActive(true);
		Hashtable h = new Hashtable();
		h.Add("easeType", iTween.EaseType.linear);
		h.Add("time", PetDurationTime);
		h.Add("from", TotalProgressNum);
		h.Add("to", 0);
		h.Add("onupdate", "ReleaseProCube");
		h.Add("oncomplete", "HindTimeBar");
		h.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, h);
	}

	private void ReleaseProCube(float index){
		ReleaseProCubeNum = index;
		// Maps the tweened value onto 0..27. With a total of 45, a value of 15 gives 9, and
		// anything under 0.1 becomes 0.
		float temp = ReleaseProCubeNum / TotalProgressNum * 27;
		if(temp < 0.1f){
			temp = 0;
		}
		PetStarEnergy_Reduce_M.SetFloat("_StarNum", temp);
	}

	private void HindTimeBar(){
		PetStarEnergy_Reduce.transform.parent.gameObject.SetActive(false);
		PetDisable();
	}

	private void PetDieEvent(){
		// Disables the button at once. If some drain remains, it finishes in remaining * 0.01 s,
		// so 30 units take 0.3 s. When the value is already 0, as after a finished drain, nothing
		// more runs.
		iTween.Stop(gameObject);
		PetDisable();
		if(ReleaseProCubeNum > 0){
			float t = ReleaseProCubeNum * 0.01f;
			Hashtable h = new Hashtable();
			h.Add("easeType", iTween.EaseType.easeOutCubic);
			h.Add("time", t);
			h.Add("from", ReleaseProCubeNum);
			h.Add("to", 0);
			h.Add("onupdate", "ReleaseProCube");
			h.Add("oncomplete", "HindTimeBar");
			h.Add("oncompletetarget", gameObject);
			iTween.ValueTo(gameObject, h);
		}
	}

	public void InitPetBtn(){
		// A Null mount maps to index 0, other mounts to mountID - 1. All pet sprite names, such as
		// Pet_{n}_0, Pet_{n} and PetMainSkill_{n}, share this index.
		if(CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountID == MOUNTID.Null){
			mountNum = 0;
		}else{
			mountNum = (int)CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountID - 1;
		}
		PetSprite.SetSprite(string.Format("Pet_{0}_0",mountNum));
		PetSprite.scale = Vector3.one;
		PetFrameSprite.SetSprite("petBtnFrame_0");
		petLightAni.renderer.enabled = false;
	}

	public void PetDisable(){
		StopCoroutine("playPetSkillEffect");
		PetSprite.SetSprite(string.Format("Pet_{0}_0",mountNum));
		PetFrameSprite.SetSprite("petBtnFrame_0");
		PetSprite.scale = Vector3.one;
		if(petLightAni.IsPlaying("Petxuli")){
			petLightAni.Stop();
		}
		petLightAni.renderer.enabled = false;
	}

	public void PetEnable(){
		PetSprite.SetSprite(string.Format("Pet_{0}",mountNum));
		PetFrameSprite.SetSprite("petBtnFrame_1");
		PetSprite.scale = Vector3.one;
		StartCoroutine("playPetEnableAni");
	}

	/// <summary>
	/// Shows the Petxuli animation as a 0.25 s flash.
	/// </summary>
	IEnumerator playPetEnableAni(){
		petLightAni.renderer.enabled = true;
		petLightAni.Play("Petxuli");
		yield return new WaitForSeconds(0.25f);
		petLightAni.Stop();
		petLightAni.renderer.enabled = false;
	}

	/// <summary>
	/// Stops the enable flash first, then pulses alpha between 1 and 0.3 every 0.7 s until
	/// PetDisable stops it by name.
	/// </summary>
	IEnumerator playPetSkillEffect(){
		StopCoroutine("playPetEnableAni");
		if(petLightAni.IsPlaying("Petxuli")){
			petLightAni.Stop();
		}
		petLightAni.renderer.enabled = true;
		petLightAni.GetComponent<tk2dSprite>().color = Color.white;
		petLightAni.GetComponent<tk2dSprite>().SetSprite("chongwuUI0067");
		while(true){
			Util_zh.AlphaTo(petLightAni.gameObject, 1f, 0.3f, 0.35f);
			yield return new WaitForSeconds(0.35f);
			Util_zh.AlphaTo(petLightAni.gameObject, 0.3f, 1f, 0.35f);
			yield return new WaitForSeconds(0.35f);
		}
	}

	public void ReleasePet(){
		StartCoroutine("playPetSkillEffect");
		PetSprite.SetSprite(string.Format("PetMainSkill_{0}",mountNum));
		PetSprite.scale = Vector3.one * 0.8f;
	}

	public void ReleasePetSkill(){
		PetDisable();
	}
}
