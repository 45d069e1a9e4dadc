/*
 * Drives a character made of three stacked LWF sprites, body, head and face, which Awake finds by
 * name among the children. The outfit methods turn enum values into Resources paths under
 * LWF/Character/ and swap the textures into named slots. Textures go through a static cache shared
 * by every instance, and a none value clears the slot with null. The animation methods play one
 * label on all three layers and record it as the current animation. Start falls back to Standing
 * only if nothing was played before it. GetHeldItemLocalPosition maps a point from the body
 * sprite's space into this object's space.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 人物的LWF动画：身体、头、脸三层LWF动画同步播放同一个动画标签；
/// 换人物、换衣服、换帽子、换脸饰就是替换这三层里对应槽位的贴图。
/// 贴图按名字缓存在静态的贴图缓存里，所有人物共用，ClearTextureCache 清空（登录界面调用）。
/// 这里没有美术资源，只保存状态：当前动画、显示的人物/衣服/饰品、拿道具的位置。
/// </summary>
public class CharacterSpriteAnimationHelperLWF : MonoBehaviour {

	//LWF贴图所在的 Resources 目录
	private const string TexturePath = "LWF/Character/";

	//三层动画在人物里的物体名
	private const string BodySpriteName = "BodyAnimatedLWFSprite";
	private const string HeadSpriteName = "HeadAnimatedLWFSprite";
	private const string FaceSpriteName = "FaceAnimatedLWFSprite";

	//贴图槽位
	private const string BodySlot = "Body";
	private const string ClothSlot = "Cloth";
	private const string HeadSlot = "Head";
	private const string HatSlot = "Hat";
	private const string FaceSlot = "Face";
	private const string FaceAccessorySlot = "FaceAccessory";

	/// <summary>
	/// Keyed by path relative to TexturePath. Entries stay until ClearTextureCache empties the
	/// dictionary, even after the characters that loaded them are gone.
	/// </summary>
	private static Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();

	public LWFPlayerAnimatedSprite lwfSprite;			//身体
	public LWFPlayerAnimatedSprite lwfSpriteHead;		//头
	[SerializeField]
	private LWFPlayerAnimatedSprite lwfSpriteFace;		//脸

	//拿道具的手在身体LWF动画坐标里的位置
	public Vector3 heldItemPosition = Vector3.zero;

	private CharacterAnimations currentAnimation = CharacterAnimations.Standing;
	/// <summary>
	/// Lets Start tell whether SetAnimation or a tap animation was already played before it ran, so
	/// that choice is not overwritten by Standing.
	/// </summary>
	private bool isAnimationSet;

	void Awake () {
		lwfSprite = FindSprite(BodySpriteName);
		lwfSpriteHead = FindSprite(HeadSpriteName);
		lwfSpriteFace = FindSprite(FaceSpriteName);
	}

	void Start () {
		//还没有人设置过动画就站着
		if(!isAnimationSet){
			SetAnimation(CharacterAnimations.Standing, true);
		}
	}

	private LWFPlayerAnimatedSprite FindSprite(string spriteName){
		return FindInChildren(transform, spriteName).GetComponent<LWFPlayerAnimatedSprite>();
	}

	/// <summary>
	/// Searches depth-first, so the first matching name in hierarchy order wins, even if it is
	/// nested inside an earlier sibling.
	/// </summary>
	private static Transform FindInChildren(Transform parent, string childName){
		foreach(Transform child in parent){
			if(child.name == childName){
				return child;
			}
			Transform found = FindInChildren(child, childName);
			if(found != null){
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// 清空贴图缓存，下次换装时重新加载
	/// </summary>
	public static void ClearTextureCache(){
		textureCache.Clear();
		// Unloading right after the clear lets Unity release textures that nothing else still
		// references.
		Resources.UnloadUnusedAssets();
	}

	private static Texture2D LoadTexture(string textureName){
		Texture2D texture;
		// On a miss, Resources is read once. Later requests for the same name return the same
		// cached object.
		if(!textureCache.TryGetValue(textureName, out texture)){
			texture = Resources.Load(TexturePath + textureName) as Texture2D;
			if(texture == null){
				//没有美术资源：用一张空贴图占住这个名字
				texture = new Texture2D(1, 1);
				texture.name = textureName;
			}
			textureCache[textureName] = texture;
		}
		return texture;
	}

	private void ReplaceTexture(LWFPlayerAnimatedSprite sprite, string slot, string textureName){
		// A null or empty name passes null to the sprite; this is how the none cases clear a slot.
		sprite.ReplaceTexture(slot, string.IsNullOrEmpty(textureName) ? null : LoadTexture(textureName));
	}

	#region 换装

	public void ReplaceCharacterBase(BaseCharacterID characterID){
		if(characterID == BaseCharacterID.none){
			ReplaceTexture(lwfSprite, BodySlot, null);
			ReplaceTexture(lwfSpriteHead, HeadSlot, null);
			ReplaceTexture(lwfSpriteFace, FaceSlot, null);
		}
		else{
			// The enum's name becomes the folder, so each character needs Body, Head and Face
			// textures under a folder of that name.
			ReplaceTexture(lwfSprite, BodySlot, characterID + "/Body");
			ReplaceTexture(lwfSpriteHead, HeadSlot, characterID + "/Head");
			ReplaceTexture(lwfSpriteFace, FaceSlot, characterID + "/Face");
		}
	}

	/// <summary>
	/// 衣服按人物的身形画，所以要给出穿这件衣服的人物
	/// </summary>
	public void ReplaceCharacterClothes(ClothID cloth, BaseCharacterID characterID){
		if(cloth == ClothID.none){
			ReplaceTexture(lwfSprite, ClothSlot, null);
		}
		else{
			// Example: cloth C on character K loads K/Clothes/C, so the same cloth needs one
			// texture per character.
			ReplaceTexture(lwfSprite, ClothSlot, characterID + "/Clothes/" + cloth);
		}
	}

	public void ReplaceCharacterHeadAccessory(HeadAccessoryID headID){
		if(headID == HeadAccessoryID.none){
			ReplaceTexture(lwfSpriteHead, HatSlot, null);
		}
		else{
			// Unlike clothes, hats and face accessories use a single folder shared by every
			// character.
			ReplaceTexture(lwfSpriteHead, HatSlot, "Hats/" + headID);
		}
	}

	public void ReplaceCharacterFaceAccessory(FaceAccessoryID faceID){
		if(faceID == FaceAccessoryID.none){
			ReplaceTexture(lwfSpriteFace, FaceAccessorySlot, null);
		}
		else{
			ReplaceTexture(lwfSpriteFace, FaceAccessorySlot, "Faces/" + faceID);
		}
	}

	#endregion

	#region 动画

	/// <summary>
	/// 三层同时播放同一个动画，loop 为 false 时身体层播完会调用它的 animationCompleteDelegate
	/// </summary>
	public void SetAnimation(CharacterAnimations animation, bool loop){
		PlayAnimation(animation, animation.ToString(), loop);
	}

	private void PlayAnimation(CharacterAnimations animation, string animationName, bool loop){
		isAnimationSet = true;
		currentAnimation = animation;
		// All three layers get the same name and loop flag, which keeps them on the same label.
		lwfSprite.Play(animationName, loop);
		lwfSpriteHead.Play(animationName, loop);
		lwfSpriteFace.Play(animationName, loop);
	}

	public CharacterAnimations GetCurrentAnimation(){
		return currentAnimation;
	}

	public void SetAnimationToReady(){
		SetAnimation(CharacterAnimations.Ready, true);
	}

	public void SetAnimationToGooWalkDiagonal(){
		SetAnimation(CharacterAnimations.GooWalkDiagonal, true);
	}

	public void SetAnimationToFirstPlaceLoop(){
		SetAnimation(CharacterAnimations.FirstPlaceLoop, true);
	}

	public void SetAnimationToSecondPlaceLoop(){
		SetAnimation(CharacterAnimations.SecondPlaceLoop, true);
	}

	public void SetAnimationToThirdPlaceLoop(){
		SetAnimation(CharacterAnimations.ThirdPlaceLoop, true);
	}

	public void SetAnimationToFourthPlaceLoop(){
		SetAnimation(CharacterAnimations.FourthPlaceLoop, true);
	}

	//点击动画各有几种，index 从1开始，播一遍
	public void SetAnimationToHeadTap(int index){
		// Example: index 2 plays the label HeadTap_2, while currentAnimation records plain
		// HeadTap.
		PlayAnimation(CharacterAnimations.HeadTap, CharacterAnimations.HeadTap + "_" + index, false);
	}

	public void SetAnimationToHeadTapAnim(int index){
		PlayAnimation(CharacterAnimations.HeadTapAnim, CharacterAnimations.HeadTapAnim + "_" + index, false);
	}

	public void SetAnimationToBodyTap(int index){
		PlayAnimation(CharacterAnimations.BodyTap, CharacterAnimations.BodyTap + "_" + index, false);
	}

	public void SetAnimationToBodyTapAnim(int index){
		PlayAnimation(CharacterAnimations.BodyTapAnim, CharacterAnimations.BodyTapAnim + "_" + index, false);
	}

	/// <summary>
	/// 三层动画的每帧时间
	/// </summary>
	public void SetTickRate(float rate){
		lwfSprite.SetTickRate(rate);
		lwfSpriteHead.SetTickRate(rate);
		lwfSpriteFace.SetTickRate(rate);
	}

	public void SetOpacity(float opacity){
		lwfSprite.Opacity = opacity;
		lwfSpriteHead.Opacity = opacity;
		lwfSpriteFace.Opacity = opacity;
	}

	#endregion

	/// <summary>
	/// 手（拿道具处）在本物体坐标里的位置。技能道具挂在人物下面，用它跟着手走
	/// </summary>
	public Vector3 GetHeldItemLocalPosition(){
		// Goes from the body sprite's local space to world space and back into this transform's
		// space, so the result follows the body sprite's own offset, rotation and scale.
		return transform.InverseTransformPoint(lwfSprite.transform.TransformPoint(heldItemPosition));
	}
}
