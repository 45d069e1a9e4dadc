/*
 * Shows one lucky-draw reward as an icon and a colored label. Whoever spawns it sets crt, numValue
 * and quality before Start runs, and Start turns them once into a sprite and text; later changes
 * are not redrawn.
 */
using UnityEngine;

public class LuckyDrawAwardItem : MonoBehaviour
{
	tk2dSprite sprite;
	TextMesh valueText;

	private AwardType _crt = AwardType.coin;
	public AwardType crt
	{
		get
		{
			return _crt;
		}
		set
		{
			_crt = value;
		}
	}

	private int _numVlaue;
	public int numValue
	{
		get
		{
			return _numVlaue;
		}
		set
		{
			_numVlaue = value;
		}
	}
	/// <summary>
	/// Values 0, 1 and 2 pick a color tag; any other value gets no opening tag.
	/// </summary>
	public int quality;

	void Awake()
	{
		sprite = transform.FindChild("Sprite").GetComponent<tk2dSprite>();
		valueText = transform.FindChild("Value").GetComponent<TextMesh>();
	}

	// Use this for initialization
	void Start ()
	{
		string style = string.Empty;
		if(quality == 0)
		{
			style = "<color=#ffffff>";
		}
		else if(quality == 1)
		{
			style = "<color=#64d1f5>";
		}
		else if(quality == 2)
		{
			style = "<color=#ff00f6>";
		}

		// For coin, diamond and manual, numValue is an amount shown as "x" plus the number; for
		// the other types it picks a sprite and name.
		if(crt == AwardType.coin)
		{
			sprite.SetSprite("coin");
			valueText.text = style + "x" + numValue.ToString() + "</color>";
		}
		else if(crt == AwardType.diamond)
		{
			sprite.SetSprite("diamond");
			valueText.text = style + "x" + numValue.ToString() + "</color>";
		}
		else if(crt == AwardType.manual)
		{
			sprite.SetSprite("manual");
			valueText.text = style + "x" + numValue.ToString() + "</color>";
		}
		else if(crt == AwardType.pet)//12个宠物 1是蛋 2-13是宠物ID 1和2
		{
			// Borrows the pet icon collection; the mount name is looked up at numValue + 1.
			sprite.Collection = PetManager.instance.petItemPre.petSprite.Collection;
			sprite.scale = new Vector3(1.18f, 1.18f, 1);
			sprite.SetSprite("PetHead_" + numValue);
      valueText.text = style + LoadingResources.Instance.MountInfoData[(MOUNTID)(numValue + 1)].Name + "</color>";
		}
		else if(crt == AwardType.cloth)//5衣服
		{
			sprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
			sprite.scale = new Vector3(.84f, .84f, 1);
			sprite.SetSprite("Clothes_"+ numValue);
      // numValue is 1-based, so it is shifted to 0 for the assortment lookup, then mapped to the
      // table id that keys costumeBodyData.
      ClothID id = ClothesManager.instance.GetClothIDFromAssort(numValue - 1);
      ClothID trueID = (ClothID)ClothesManager.instance.GetTableDataId((int)id);
      valueText.text = style + ClothesManager.instance.costumeBodyData[trueID].name + "</color>";
		}
		else if(crt == AwardType.hat)//10帽子
		{
			sprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
			sprite.scale = new Vector3(.84f, .84f, 1);
			sprite.SetSprite("Hat_"+ numValue);
      // numValue is a hat slot, so the name needs HatsManager.instance to have filled headIDs in
      // its Start.
      valueText.text = style + LoadingResources.Instance.costumeHeadData[HatsManager.instance.headIDs[numValue - 1]].name + "</color>";
		}
		else if(crt == AwardType.face)//10表情
		{
			sprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
			sprite.scale = new Vector3(.84f, .84f, 1);
			sprite.SetSprite("HeadWear_"+ numValue);
      valueText.text = style + LoadingResources.Instance.costumeFaceData[FacesManager.instance.faceIDs[numValue - 1]].name + "</color>";
		}
		else if(crt == AwardType.effect)//13尾焰
		{
			sprite.Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
			sprite.scale = new Vector3(.84f, .84f, 1);
			sprite.SetSprite("Effect_"+ numValue);
      // Unlike hats and faces, numValue is cast straight to the exhaust id.
      valueText.text = style + LoadingResources.Instance.costumeExhaustData[(ExhaustAccessoryID)numValue].name + "</color>";
		}
		else if(crt == AwardType.egg)//12个蛋
		{
			sprite.Collection = EggManager.instance.eggItemPre.eggSprite.Collection;
			sprite.scale = new Vector3(1, 1, 1);
			sprite.SetSprite("egg_s_"+ numValue);
			// Grade label from numValue: 1 or below is C, 2 is B and 3 or above is A.
			if(numValue <= 1)
			{
				valueText.text = style + "C级蛋</color>";
			}
			else if(numValue == 2)
			{
				valueText.text = style + "B级蛋</color>";
			}
			else if(numValue >= 3)
			{
				valueText.text = style + "A级蛋</color>";
			}
		}
		
	}
}
