/*
 * Forwards body, clothes, face and head changes to the CharacterSpriteAnimationHelperLWF component
 * on the same GameObject. That component is cached in Start, so these methods need Start to have
 * run first.
 */
using UnityEngine;

public class CostumeChange : MonoBehaviour {

    private CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;


	// Use this for initialization
	void Start () {
        characterSpriteAnimationHelperLWF = GetComponent<CharacterSpriteAnimationHelperLWF>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ChangeBody(BaseCharacterID baseCharacterID)
    {
        characterSpriteAnimationHelperLWF.ReplaceCharacterBase(baseCharacterID);
    }

    public void ChangeCloth(ClothID clothID)
    {
        // The base character passed with the clothes is always BaseCharacterID.Dust here.
        characterSpriteAnimationHelperLWF.ReplaceCharacterClothes(clothID, BaseCharacterID.Dust);
    }

    public void ChangeFace(FaceAccessoryID faceAccessoryID)
    {
        characterSpriteAnimationHelperLWF.ReplaceCharacterFaceAccessory(faceAccessoryID);
    }

    public void ChangeHead(HeadAccessoryID headAccessoryID)
    {
        characterSpriteAnimationHelperLWF.ReplaceCharacterHeadAccessory(headAccessoryID);
    }


}
