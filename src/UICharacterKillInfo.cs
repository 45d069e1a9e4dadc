/*
 * One on-screen kill notice: killer and victim portraits, their names and a combo, first blood or
 * revenge sprite. SetInfo stores the data, and InitInfo places the notice at (0,2,10) and picks
 * the head background and main-player arrow. Move then slides and fades in the portraits, and
 * ShakeObj starts ShineLight. ShineLight sweeps two light clips, plays a sound twice, moves the
 * notice out upward and destroys it. While enabled, each later kill broadcast calls MoveUp. The
 * first such call lifts the notice by 0.9 and the second destroys it, unless it is already moving
 * out.
 */
using UnityEngine;
using System.Collections;

public class UICharacterKillInfo : MonoBehaviour {
	public enum CharacterType{
		MainCharacter = 0,
		OtherCharacter = 1
	}
	public enum KillType{
		Kill = 0,
		BeKilled = 1
	}

	private CharacterType characterType; //判断是被击杀者还是击杀者队，1为敌方击杀，0为己方击杀。
	private KillType killType;

	private string killerID;
	private string deatherID;
	private string killerName;
	private string deatherName;
	private int comboKill;
	private tk2dSprite KillerSprite;
	private tk2dSprite DeatherSprite;
	private tk2dSprite KillerSpriteBG;
	private tk2dSprite DeatherSpriteBG;
	private tk2dSprite PlayerArrowSprite;
	private tk2dSprite KillSprite;
	private tk2dClippedSprite lightClip_0;
	private tk2dClippedSprite lightClip_1;
	private TextMesh KillerNameText;
	private TextMesh DeatherText;

	private Vector3 KillerSpriteInitPos;
	private Vector3 DeatherSpriteInitPos;

	void Awake(){
		KillerSprite = transform.FindChild("KillerSprite").GetComponent<tk2dSprite>();
		DeatherSprite = transform.FindChild("DeatherSprite").GetComponent<tk2dSprite>();
		KillerNameText = transform.FindChild("KillerNameText").GetComponent<TextMesh>();
		DeatherText = transform.FindChild("DeatherNameText").GetComponent<TextMesh>();
		KillSprite = transform.FindChild("KillSprite").GetComponent<tk2dSprite>();
		KillerSpriteBG = KillerSprite.transform.FindChild("BG").GetComponent<tk2dSprite>();
		DeatherSpriteBG = KillerSprite.transform.FindChild("BG").GetComponent<tk2dSprite>();
		PlayerArrowSprite = transform.FindChild("PlayerArrow").GetComponent<tk2dSprite>();
		lightClip_0 = transform.FindChild("LightClip_0").GetComponent<tk2dClippedSprite>();
		lightClip_1 = transform.FindChild("LightClip_1").GetComponent<tk2dClippedSprite>();
		// Start positions are cached so Move can return the portraits to them before each
		// slide-in; MoveIn offsets from the current position.
		KillerSpriteInitPos = KillerSprite.transform.localPosition;
		DeatherSpriteInitPos = DeatherSprite.transform.localPosition;
	}

	void OnEnable(){
		InitData();
		UICameraShowInfo.AllCharacterKillEvent += MoveUp;
	}

	void OnDisable(){
		UICameraShowInfo.AllCharacterKillEvent -= MoveUp;
	}

	/// <summary>
	/// Called on every OnEnable so each showing starts from the same flags and a hidden arrow. Both
	/// clip rects start one full width left, at x -1, and ShowClipLight moves them to 0.
	/// </summary>
	private void InitData(){
		isMoveOut = false;
		isMoveUp = false;
		PlayerArrowSprite.renderer.enabled = false;
		lightClip_0.ClipRect = new Rect(-1, 0, 1, 1);
		lightClip_1.ClipRect = new Rect(-1, 0, 1, 1);
	}

	private void InitInfo(){
		transform.localPosition = new Vector3(0, 2, 10);
		KillerSprite.SetSprite(killerID + "_1");
		DeatherSprite.SetSprite(deatherID + "_0");
		KillerSpriteBG.SetSprite("headBG_0");
		KillerNameText.text = killerName;
		DeatherText.text = deatherName;
		// comboKill is 1 to 3 after SetInfo, so this picks Kill_1 to Kill_3.
		KillSprite.SetSprite("Kill_" + comboKill);
		// Notices about other characters keep headBG_0 with no arrow. If the main player killed,
		// it gets headBG_1 and PlayerFlag_1 on the killer portrait. If the main player died, it
		// gets PlayerFlag_0 on the victim portrait. The arrow is reparented and set 0.01 along -z
		// from that portrait.
		if(characterType == CharacterType.OtherCharacter){
			KillerSpriteBG.SetSprite("headBG_0");
		}else if(killType == KillType.Kill){
			KillerSpriteBG.SetSprite("headBG_1");
			PlayerArrowSprite.renderer.enabled = true;
			PlayerArrowSprite.SetSprite("PlayerFlag_1");
			PlayerArrowSprite.transform.parent = KillerSprite.transform;
			PlayerArrowSprite.transform.localPosition = Vector3.back * 0.01f;
			KillSprite.SetSprite("Kill_" + comboKill);
		}else{
			PlayerArrowSprite.renderer.enabled = true;
			PlayerArrowSprite.SetSprite("PlayerFlag_0");
			PlayerArrowSprite.transform.parent = DeatherSprite.transform;
			PlayerArrowSprite.transform.localPosition = Vector3.back * 0.01f;
		}
		Move();
	}

	public void SetInfo(int CT, int KT, string KB, string DB, string KN, string DN, int CK){
		characterType = (CharacterType)CT;
		killType = (KillType)KT;
		killerID = KB;
		deatherID = DB;
		killerName = KN;
		deatherName = DN;
		// Counts above 3 fall back to 1, so both 4 and 5 show Kill_1.
		if(CK > 3){
			CK = 1;
		}
		comboKill = CK;
		InitInfo();
	}

	public void Revenge(int revengeState){
		// Replaces the sprite InitInfo chose, so it must be called after SetInfo.
		KillSprite.SetSprite("Revenge_" + 0);
	}

	public void FirstBlood(int CT, int KT){
		KillSprite.SetSprite("FirstBlood");
	}

	private void Move(){
		KillerSprite.transform.localPosition = KillerSpriteInitPos;
		DeatherSprite.transform.localPosition = DeatherSpriteInitPos;
		// The killer portrait tweens 6 units along +x and the victim 6 along -x over 0.5 s; each
		// MoveIn call also restarts the kill sprite's fade and scale.
		MoveIn(KillerSprite.gameObject, 6);
		MoveIn(DeatherSprite.gameObject, -6);
		Util_zh.AlphaTo(KillerSprite.gameObject, 0, 1, 0.5f);
		Util_zh.AlphaTo(DeatherSprite.gameObject, 0, 1, 0.5f);
		Util_zh.AlphaTo(KillerSpriteBG.gameObject, 0, 1, 0.5f);
		Util_zh.AlphaTo(DeatherSpriteBG.gameObject, 0, 1, 0.5f);
		if(PlayerArrowSprite.renderer.enabled){
			Util_zh.AlphaTo(PlayerArrowSprite.gameObject, 0, 1, 0.5f);
		}
		ShakeObj();
	}

	private void MoveIn(GameObject obj, float x){
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.InExpo, 0.5f, obj.transform.localPosition + Vector3.right * x, obj, true, 0);
		changeKillSprite();
	}

	private void changeKillSprite(){
		Util_zh.AlphaTo(KillSprite.gameObject, 0, 1, 0.5f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.InExpo, 0.4f, Vector3.one, KillSprite.gameObject, false, 0.1f);
	}

	private void ShakeObj(){
		Hashtable h = new Hashtable();
		h.Add("easeType", iTween.EaseType.easeInExpo);
		h.Add("delay", 0.5f);
		h.Add("time", 0.3f);
		h.Add("amount", Vector3.one * 0.15f);
		iTween.ShakePosition(gameObject, h);
		StartCoroutine("ShineLight");
	}

	private void MoveOut(){
		isMoveOut = true;
		iTween.Stop(gameObject);
		// Stops the shake and any DOTween on the root before rising 3 units; isMoveOut keeps
		// MoveUp from acting afterward.
		DG.Tweening.DOTween.Kill(gameObject);
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc, 0.5f, transform.localPosition + Vector3.up * 3f, gameObject, true, 0);
	}

	IEnumerator ShowClipLight(){
		// Steps 0.1 per frame from -1 to 0, about ten frames, then pauses 0.2 s before the second
		// clip.
		while(lightClip_0.ClipRect.x < 0){
			lightClip_0.ClipRect = new Rect(lightClip_0.ClipRect.x + 0.1f, 0, 1, 1);
			yield return 1;
		}
		yield return new WaitForSeconds(0.2f);
		while(lightClip_1.ClipRect.x < 0){
			lightClip_1.ClipRect = new Rect(lightClip_1.ClipRect.x + 0.1f, 0, 1, 1);
			yield return 1;
		}
	}

	IEnumerator ShineLight(){
		// Counted from ShakeObj: the light sweep starts at 0.7 s, the sounds play at 0.85 s and
		// 1.2 s, the notice moves out at 2.5 s and is destroyed at 3.0 s.
		yield return new WaitForSeconds(0.7f);
		StartCoroutine("ShowClipLight");
		yield return new WaitForSeconds(0.15f);
		SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["击杀1"], 0.8f, false);
		yield return new WaitForSeconds(0.35f);
		SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["击杀1"], 0.8f, false);
		yield return new WaitForSeconds(1.3f);
		MoveOut();
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}

	private bool isMoveUp = false;
	private bool isMoveOut = false;
	/// <summary>
	/// The first later kill lifts the notice 0.9 units in 0.2 s, and a second one destroys it at
	/// once.
	/// </summary>
	private void MoveUp(){
		if(!isMoveOut){
			if(!isMoveUp){
				isMoveUp = true;
				iTween.Stop(gameObject);
				DG.Tweening.DOTween.Kill(gameObject);
				Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc, 0.2f, transform.localPosition + Vector3.up * 0.9f, gameObject, true, 0);
			}else{
				Destroy(gameObject);
			}
		}
	}
}
