/*
 * Shows a popup listing up to awardSprites.Length rewards and, when asked, credits them to the
 * player. Awake stores the singleton and each slot's original sprite collection and scale, and
 * OnEnable wires the confirm button to ClosePanel. Either ShowAward overload fades in the mask,
 * moves the root to z -3, pops the Panel up to full scale, turns on one slot per award and centres
 * the slots in a row. ClosePanel shrinks the Panel, and when iTween finishes, HidePanel parks the
 * root at x 20. isOpen records which of these two states the popup is in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetAwardManager : MonoBehaviour {

    public Transform maskBG;
    public Transform Panel;
    public tk2dUIItem confirmBtn;
    public tk2dSprite [] awardSprites;
    public TextMesh[] valueTexts;
    /// <summary>
    /// Static handle set in Awake; it holds the last instance that awoke.
    /// </summary>
    public static GetAwardManager instance;

    public bool isOpen = false;

    /// <summary>
    /// Per-slot collection and scale captured in Awake. The Award overload uses them to undo the
    /// collection and scale changes made by pet, costume and egg awards.
    /// </summary>
    private tk2dSpriteCollectionData[] defaultCollections;
    private Vector3[] defaultScales;

    void Awake()
    {
        instance = this;
        defaultCollections = new tk2dSpriteCollectionData[awardSprites.Length];
        defaultScales = new Vector3[awardSprites.Length];
        for (int i = 0; i < awardSprites.Length; i++)
        {
            defaultCollections[i] = awardSprites[i].Collection;
            defaultScales[i] = awardSprites[i].scale;
        }
    }

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the handler is attached only while the
        // object is enabled and never twice.
        confirmBtn.OnClick += ClosePanel;
    }

    void OnDisable()
    {
        confirmBtn.OnClick -= ClosePanel;
    }

    /// <summary>
    /// Shows TaskAward entries, using each entry's currency name as the sprite name and its num as
    /// the text. With isAddAward, Coin and Diamonds amounts are added to the account; other
    /// currencies are only displayed. awardList must hold no more entries than awardSprites and
    /// valueTexts, since both are indexed by the award position.
    /// </summary>
    public void ShowAward(List<TaskAward> awardList, bool isAddAward = false)
    {
        isOpen = true;
        UISoundMgr.instance.PlayOpenBoxSound();
        Util_zh.AlphaTo(maskBG.gameObject, 0.0f, 0.7f, 0.3f);
        // The popup stays active and is shown or hidden by position: here it comes forward to z
        // -3, and HidePanel moves it to x 20.
        this.transform.localPosition = Vector3.back * 3;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.35f, Vector3.one, Panel.gameObject);

        for (int i = 0; i < awardSprites.Length; i++)
        {
            // Slots beyond the list length are hidden; an empty list hides every slot.
            awardSprites[i].gameObject.SetActive(i < awardList.Count);
        }

        for (int i = 0; i < awardList.Count; i++)
        {
            awardSprites[i].SetSprite(awardList[i].currency.ToString());
            valueTexts[i].text = awardList[i].num.ToString();
            // Centres the row with slots one unit apart: with 3 awards x is -1, 0 and 1; with 2
            // awards it is -0.5 and 0.5.
            awardSprites[i].transform.localPosition = Vector3.right * (i - (awardList.Count - 1) * 0.5f);
            if (isAddAward)
            {
                if (awardList[i].currency == CurrencyType.Coin)
                {
                    AccountInformation.Instance.Coin += awardList[i].num;
                }
                else if (awardList[i].currency == CurrencyType.Diamonds)
                {
                    AccountInformation.Instance.Diamond += awardList[i].num;
                }
            }
        }
    }

    /// <summary>
    /// Shows Award entries. Each type picks its own sprite name and label, and with isAddAward the
    /// award goes to the manager that owns that type.
    /// </summary>
    public void ShowAward(List<Award> awardList, bool isAddAward = false)
    {
        isOpen = true;
        UISoundMgr.instance.PlayOpenBoxSound();
        Util_zh.AlphaTo(maskBG.gameObject, 0.0f, 0.7f, 0.3f);
        this.transform.localPosition = Vector3.back * 3;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.35f, Vector3.one, Panel.gameObject);

        for (int i = 0; i < awardSprites.Length; i++)
        {
            awardSprites[i].gameObject.SetActive(i < awardList.Count);
        }

        for (int i = 0; i < awardList.Count; i++)
        {
            // Restored first so a slot that last showed a pet or costume does not keep that
            // collection for a coin, diamond or manual award.
            awardSprites[i].Collection = defaultCollections[i];
            awardSprites[i].scale = defaultScales[i];
            if (awardList[i].awardType == AwardType.coin)
            {
                awardSprites[i].SetSprite("coin");
                valueTexts[i].text = awardList[i].awardNum.ToString();
            }
            else if (awardList[i].awardType == AwardType.diamond)
            {
                awardSprites[i].SetSprite("diamond");
                valueTexts[i].text = awardList[i].awardNum.ToString();
            }
            else if (awardList[i].awardType == AwardType.manual)
            {
                awardSprites[i].SetSprite("manual");
                valueTexts[i].text = awardList[i].awardNum.ToString();
            }
            else if (awardList[i].awardType == AwardType.pet)
            {
                // Pet, cloth, hat, face, effect and egg awards switch the slot to another sprite
                // collection and scale; each slot first gets its original collection and scale back,
                // which coin, diamond and manual keep.
                awardSprites[i].Collection = PetManager.instance.petItemPre.petSprite.Collection;
                awardSprites[i].scale = new Vector3(1.18f, 1.18f, 1f);
                // Pet sprites use awardNum directly, while the mount table and CreateNewPet use
                // awardNum + 1, so awardNum 0 shows PetHead_0 and takes its name from MOUNTID 1.
                awardSprites[i].SetSprite("PetHead_" +awardList[i].awardNum);
                valueTexts[i].text = Singleton<LoadingResources>.Instance.MountInfoData[(MOUNTID)(awardList[i].awardNum + 1)].Name;
            }
            else if (awardList[i].awardType == AwardType.cloth)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("Clothes_" +awardList[i].awardNum);
                // awardNum counts from 1 here: awardNum 1 looks up assort index 0, which becomes a
                // cloth ID and then the key into costumeBodyData.
                ClothID clothID = ClothesManager.instance.GetClothIDFromAssort(awardList[i].awardNum-1);
                ClothID tableClothID = (ClothID)ClothesManager.instance.GetTableDataId((int)clothID);
                valueTexts[i].text = ClothesManager.instance.costumeBodyData[tableClothID].name;
            }
            else if (awardList[i].awardType == AwardType.hat)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("Hat_" +awardList[i].awardNum);
                // Same 1-based lookup: awardNum 1 reads headIDs[0], and the face branch below
                // reads faceIDs the same way.
                valueTexts[i].text = Singleton<LoadingResources>.Instance.costumeHeadData[HatsManager.instance.headIDs[awardList[i].awardNum-1]].name;
            }
            else if (awardList[i].awardType == AwardType.face)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("HeadWear_" +awardList[i].awardNum);
                valueTexts[i].text = Singleton<LoadingResources>.Instance.costumeFaceData[FacesManager.instance.faceIDs[awardList[i].awardNum-1]].name;
            }
            else if (awardList[i].awardType == AwardType.effect)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
                awardSprites[i].SetSprite("Effect_" +awardList[i].awardNum);
                // Effect awards cast awardNum straight to ExhaustAccessoryID, without the offset
                // used by the other types.
                valueTexts[i].text = Singleton<LoadingResources>.Instance.costumeExhaustData[(ExhaustAccessoryID)awardList[i].awardNum].name;
            }
            else if (awardList[i].awardType == AwardType.egg)
            {
                awardSprites[i].Collection = EggManager.instance.eggItemPre.eggSprite.Collection;
                awardSprites[i].scale = Vector3.one;
                awardSprites[i].SetSprite("egg_s_" + awardList[i].awardNum); 
                // Egg grade label: awardNum 1 or less gives the C text, 2 gives the B text, and 3
                // or more gives the A text.
                if (awardList[i].awardNum <= 1)
                {
                    valueTexts[i].text = "C级蛋";
                }
                else if(awardList[i].awardNum == 2)
                {
                    valueTexts[i].text = "B级蛋";
                }
                else if (awardList[i].awardNum >= 3)
                {
                    valueTexts[i].text = "A级蛋";
                }
            }
            // Same centring as the TaskAward overload: the index minus half of (count - 1).
            awardSprites[i].transform.localPosition = Vector3.right * (i - (awardList.Count - 1) / 2f);
            if (isAddAward)
            {
                if (awardList[i].awardType == AwardType.coin)
                {
                    AccountInformation.Instance.Coin += awardList[i].awardNum;
                }
                else if (awardList[i].awardType == AwardType.diamond)
                {
                    AccountInformation.Instance.Diamond += awardList[i].awardNum;
                }else if (awardList[i].awardType == AwardType.manual)
                {
                    // Manual awards are shown but not credited by this method; continue ends this
                    // iteration.
                    continue;
                }
                else if (awardList[i].awardType == AwardType.pet)
                {
                    // Uses the same +1 mapping as the pet name lookup above.
                    PetManager.instance.CreateNewPet((MOUNTID)(awardList[i].awardNum+1));
                }
                else if (awardList[i].awardType == AwardType.cloth)
                {
                    ClothesManager.instance.GetItem(awardList[i].awardNum);
                }
                else if (awardList[i].awardType == AwardType.hat)
                {
                    HatsManager.instance.GetItem(awardList[i].awardNum);
                }
                else if (awardList[i].awardType == AwardType.face)
                {
                    FacesManager.instance.GetItem(awardList[i].awardNum);
                }
                else if (awardList[i].awardType == AwardType.effect)
                {
                    EffectsManager.instance.GetItem(awardList[i].awardNum);
                }
                else if (awardList[i].awardType == AwardType.egg)
                {
                    // awardNum 1 becomes EggQuality 0, matching the 1-based grade labels above.
                    EggManager.instance.AddEgg((EggQuality)(awardList[i].awardNum-1));
                }
            }
        }
        
    }
    /// <summary>
    /// 奖励界面关闭
    /// </summary>
    public void ClosePanel()
    {
        // Cleared at once, before the closing tween finishes.
        isOpen = false;
        Util_zh.AlphaTo(maskBG.gameObject, 0.7f, 0.0f, 0.2f);
        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.easeInBack);
        ht.Add("time", 0.2f);
        ht.Add("scale", Vector3.one * 0.2f);
        // iTween sends HidePanel to this gameObject when the 0.2 s shrink ends, so the panel moves
        // away only after it has shrunk.
        ht.Add("oncomplete", "HidePanel");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(Panel.gameObject, ht);
    }

    void HidePanel()
    {
        // Parks the popup off to the side instead of deactivating it, so the button subscription
        // made in OnEnable stays in place.
        this.transform.localPosition = Vector3.right * 20;
    }
}
