/*
 * Drives the hat picker of the costume screen. Start builds one button per head-accessory table
 * entry, plus a fixed default button at slot 0, greys out the unowned ones and applies the hat
 * stored for the character on show. Clicks, character switches and UnLockItem go through
 * ChanageHead, which can show the hat on the character and, when saving, swaps stat bonuses and
 * sets currentHatNum. Slot i holds headIDs[i-1], so slots are 1-based while ids are
 * HeadAccessoryID values, and SwitchHats accepts either. Start must run before any click or
 * ShowInfo, since it fills HatArr and headIDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HatsManager : MonoBehaviour
{
	public tk2dUIItem HatPrefab;
	/// <summary>
	/// One button per slot: index 0 is the scene's default button and 1..Count are spawned, so the
	/// length is headIDs.Length + 1.
	/// </summary>
	private tk2dUIItem[] HatArr;
  
	private int _currentHatNum;
	/// <summary>
	/// Setting a negative value (GetIdsIndex's not-found result) does nothing; otherwise the
	/// background cursor moves, and only a default or owned slot becomes the own-hat cursor and is
	/// written to GlobalData for the character on show.
	/// </summary>
	private int currentHatNum
	{
		get{return _currentHatNum;}
		set{
      if(value >= 0)
      {
        SwitchHats(value);
        _currentHatNum = value;

        // A hat counts as owned only when its save entry exists and equals 1; slot 0 always
        // passes.
        if((_currentHatNum == 0) || (_currentHatNum > 0 && costumeHatSaveData.ContainsKey(headIDs[_currentHatNum - 1]) && costumeHatSaveData[headIDs[_currentHatNum - 1]] == 1))
        {
          ownHatNum = _currentHatNum;
          //添加解锁之后就可以一直显示头部装饰品了
          if(_currentHatNum > 0)
          {
            GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum] = (int)headIDs[_currentHatNum - 1];
            if(CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
            {
              GlobalData.HatID = (int)headIDs[_currentHatNum - 1];
            }
          }
          else
          {  
            // Slot 0 stores the role's own base head id instead of 0, so a later Start or
            // ChangeCharacter reapplies the base head.
            GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum] = GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1);
            if(CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
            {
              GlobalData.HatID = GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1);
            }
          }
        }
      }
    }
	}

  /// <summary>
  /// Save data keyed by hat id, where value 1 means owned; it is shared with LoadingSaveData, so
  /// writes here change that object's dictionary.
  /// </summary>
  Dictionary<HeadAccessoryID, int> costumeHatSaveData;
  Dictionary<HeadAccessoryID, CostumeHeadData> costumeHeadData  =  new Dictionary<HeadAccessoryID, CostumeHeadData>();
  
  public ParticleSystem UnlockParticlePre;
  ParticleSystem UnlockParticleObj;
  public HeadAccessoryID[] headIDs;
	/// <summary>
	/// Maps a slot index to the sprite-name suffix sent to the info panel; it is indexed by slot,
	/// so it needs at least as many entries as HatArr.
	/// </summary>
	int[] HatNameNum = new int[]{0, 1, 2, 3, 6, 5, 3, 7, 8, 9, 19, 11, 12};

	public static HatsManager instance;
	Transform content;

	// Use this for initialization
	void Awake ()
	{
		instance = this;
		content = transform.FindChild("Content/Hats");

    // Pools are created here so Start can call Spawn on both prefabs.
    HatPrefab.CreatePool();
		UnlockParticlePre.CreatePool ();
	}

	public void ShowInfo()
	{
		// Replays a click on the current slot to refresh the info panel.
		HatButtonClick(HatArr[currentHatNum]);
	}

  public Transform HatBtnCursor;
  public Transform HatBtnBGCursor;
  /// <summary>
  /// Half-transparent tint for the icons of locked hats.
  /// </summary>
  Vector4 lockColor = new Vector4(1, 1, 1, 0.5f);
  int _ownHatNum;
  /// <summary>
  /// Setting this moves HatBtnCursor onto that slot's button, so the value must be a valid HatArr
  /// index.
  /// </summary>
  int ownHatNum
  {
    get
    {
      return _ownHatNum;
    }
    set
    {
      _ownHatNum = value;
      ShowOwnHat(_ownHatNum);
    }
  }

	// Use this for initialization
  IEnumerator Start()
	{
		costumeHatSaveData = LoadingSaveData.GetInstance().costumeHeadSaveData;
    costumeHeadData = LoadingResources.Instance.costumeHeadData;

		// One extra slot for the default button, which comes from the scene and is not spawned.
		HatArr = new tk2dUIItem[costumeHeadData.Count + 1];
    HatArr[0] = transform.FindChild("Content/Hats/Hat_0").GetComponent<tk2dUIItem>();

    headIDs = new HeadAccessoryID[costumeHeadData.Count];
    int i = 1;
    foreach(var d in costumeHeadData)
    {
      
      HatArr[i] = HatPrefab.Spawn();
      HatArr[i].transform.SetParent(content);
      HatArr[i].name = "Hat_" + i;
      // Grid placement: column i % lineCellNum and row i / lineCellNum; with lineCellNum 4, slot 5
      // lands in column 1, row 1, since slot 0 fills the first cell.
      HatArr[i].transform.localPosition = ClothesSceneManager.ClothesPreInitPos + i % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x * Vector3.right + i / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;
      HatArr[i].transform.FindChild("Img").GetComponent<tk2dSprite>().SetSprite("Hat_" + i);
      HatArr[i].transform.FindChild("Name").GetComponent<TextMesh>().text = costumeHeadData[d.Key].name;

      headIDs[i - 1] = d.Key;
      // The lock is shown only when no save entry exists at all; an entry of any value leaves the
      // button looking unlocked.
      if(!costumeHatSaveData.ContainsKey(d.Key))
      {
        HatArr[i].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = true;
        HatArr[i].transform.FindChild("Img").GetComponent<tk2dSprite>().color = lockColor;
      }

      i++;
    }

    for(int j = 0; j < HatArr.Length; j++)
    {
      HatArr[j].OnDownUIItem += HatButtonClick;
    }
		
		CharacterShow.CurShowNumEvent += ChangeCharacter;

    // A stored 0 means nothing was chosen yet, so the role's base head is used.
    int curHat = GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum];
    if(curHat == 0)
    {
      curHat = GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1);
    }
		// Save without fit: the bonuses and cursors are set, but ChangeHats is not called on the
		// character.
		ChanageHead(curHat, true, false);
    yield return null;
	}

	void OnDestroy()
	{
		for(int i = 0; i < HatArr.Length; i++)
		{
			HatArr[i].OnDownUIItem -= HatButtonClick;
		}
		
		CharacterShow.CurShowNumEvent -= ChangeCharacter;
	}

	void ChangeCharacter(int CurrentShowNum)
	{
    // Unlike Start there is no 0 fallback here; a stored 0 reaches ChanageHead as no hat and
    // resets currentHatNum to slot 0.
    int curHat = GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum];
    ChanageHead(curHat, true, false);
	}

	void HatButtonClick(tk2dUIItem button)
	{
		UISoundMgr.instance.PlayerBtnSound ();
		for(int i = 0; i < HatArr.Length; i ++)
		{
			if(button == HatArr[i])
			{
				if(i == 0)//Default
				{
					// Characters on show with index 0 or 1 get their base head back; the others
					// get id 0, meaning no hat.
					if(CharacterShow.instance.CurShowEleNum < 2)
					{
						ChanageHead(GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1), true);
					}
					else
					{
            ChanageHead(0, true, true);
					}
					// The default slot borrows headIDs[0]'s price fields, but the name is fixed
					// and the intro and attribute texts are empty.
					ClothesSceneManager.instance.ShowClothesInfo(costumeHeadData[headIDs[0]].GetType, 
                                                       costumeHeadData[headIDs[0]].currencyType, 
                                                       costumeHeadData[headIDs[0]].currencyNumber, 
                                                       "Hat_" + HatNameNum[i], 
                                                       "默认帽子", 
                                                       string.Empty, 
                                                       string.Empty,
                                                       UnLockItem, 
                                                       i, 
                                                       false);
				}
				else
				{
          ChanageHead((int)headIDs[i - 1], true ,true);

          // The last argument is true only for hats that are not owned; both panels pass
          // UnLockItem as the unlock callback, with the slot index.
          if(costumeHatSaveData.ContainsKey(headIDs[i - 1]) && costumeHatSaveData[headIDs[i - 1]] == 1)
          {
            ClothesSceneManager.instance.ShowClothesInfo(costumeHeadData[headIDs[i - 1]].GetType, 
                                                         costumeHeadData[headIDs[i - 1]].currencyType, 
                                                         costumeHeadData[headIDs[i - 1]].currencyNumber, 
                                                         "Hat_" + HatNameNum[i], 
                                                         costumeHeadData[headIDs[i - 1]].name, 
                                                         costumeHeadData[headIDs[i - 1]].introduce, 
                                                         costumeHeadData[headIDs[i - 1]].attributeTypeStr,
                                                         UnLockItem, 
                                                         i, 
                                                         false);
          }
          else
          {
            ClothesSceneManager.instance.ShowClothesInfo(costumeHeadData[headIDs[i - 1]].GetType, 
                                                         costumeHeadData[headIDs[i - 1]].currencyType, 
                                                         costumeHeadData[headIDs[i - 1]].currencyNumber, 
                                                         "Hat_" + HatNameNum[i], 
                                                         costumeHeadData[headIDs[i - 1]].name, 
                                                         costumeHeadData[headIDs[i - 1]].introduce, 
                                                         costumeHeadData[headIDs[i - 1]].attributeTypeStr,
                                                         UnLockItem, 
                                                         i, 
                                                         true);
          }
				}
				break;
			}
		}
	}
  
  /// <summary>
  /// index is a slot (1-based): marks the hat owned, records the deal, reports the purchase, then
  /// wears it and removes the lock look.
  /// </summary>
  public void UnLockItem(int index)
  {
    if(costumeHatSaveData.ContainsKey(headIDs[index - 1]))
    {
      costumeHatSaveData[headIDs[index - 1]] = 1;
    }
    else
    {
      costumeHatSaveData.Add(headIDs[index - 1], 1);
    }
    LoadingSaveData.GetInstance().CostumeDeal(0, (int)headIDs[index - 1]);
    LORVOTEC.Instance.Collector.OnPurchase(headIDs[index - 1].ToString(), 1, costumeHeadData[headIDs[index - 1]].currencyNumber);
    // Save without fit, so bonuses and GlobalData update but ChangeHats is not called.
    ChanageHead((int)headIDs[index - 1], true, false);
    HatArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;
    HatArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;
    UnLockEffect(index);
  }

  /// <summary>
  /// Same ownership and record steps as UnLockItem, but the hat is not worn and no effect plays.
  /// </summary>
  public void GetItem(int index)
  {
    if(costumeHatSaveData.ContainsKey(headIDs[index - 1]))
    {
      costumeHatSaveData[headIDs[index - 1]] = 1;
    }
    else
    {
      costumeHatSaveData.Add(headIDs[index - 1], 1);
    }
    LoadingSaveData.GetInstance().CostumeDeal(0, (int)headIDs[index - 1]);
    LORVOTEC.Instance.Collector.OnPurchase(headIDs[index - 1].ToString(), 1, costumeHeadData[headIDs[index - 1]].currencyNumber);
    HatArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;
    HatArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;
  }
  
  void UnLockEffect(int index)
  {
    // Pooled particle placed slightly in front of the button (local z -0.1) and destroyed after 2
    // seconds.
    UnlockParticleObj = UnlockParticlePre.Spawn ();
    UnlockParticleObj.transform.SetParent (HatArr[index].transform);
    UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;
    
    Destroy (UnlockParticleObj.gameObject, 2f);
  }

  /// <summary>
  /// Builds the member name from the BaseCharacterID name plus "Base" and parses it; Enum.Parse
  /// throws if HeadAccessoryID has no such member.
  /// </summary>
  int GetRoleHeadsID(int roleID)
  {
    BaseCharacterID baseCharacterID = (BaseCharacterID)roleID;
    return (int)Enum.Parse(typeof(HeadAccessoryID), baseCharacterID.ToString() + "Base");
  }

	/// <summary>
	/// fit shows the hat on the character and moves the background cursor; save updates the bonuses
	/// and currentHatNum.
	/// </summary>
	void ChanageHead(int id, bool save, bool fit = true)
	{
    if(fit)
    {
      CharacterShow.instance.ChangeHats(id);//Show
      // Only the base head or an owned hat is persisted through SaveChange; unowned hats are only
      // previewed.
      if(id == GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1) || (costumeHatSaveData.ContainsKey((HeadAccessoryID)id) && costumeHatSaveData[(HeadAccessoryID)id] == 1))
      {
        CharacterShow.instance.SaveChange(0, id);
      }
      if(id != GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1) && id != 0)//不是无装备并且不是角色自带，新的UI切换
      {
        SwitchHats(id);
      }
      else//默认代表无装备
      {
        SwitchHats(0);
      }
    }
		if(save)
		{
			bool owned = costumeHatSaveData.ContainsKey((HeadAccessoryID)id) && costumeHatSaveData[(HeadAccessoryID)id] == 1;
			if(owned || id == 0 || id == GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1))
			{
				// Clears the bonuses this manager added before, but only for owned, none or base
				// heads; previewing an unowned hat keeps the earlier bonuses.
				TemporaryData.GetInstance().DecBouns(typeof(HatsManager));
			}

			if(id != GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1) && id != 0)
			{
				// The owned check is in the loop condition, so unowned hats add nothing but still
				// become currentHatNum.
				for(int i = 0; owned && i < costumeHeadData[(HeadAccessoryID)id].attributeType.Count; i++)
				{
					TemporaryData.GetInstance().AddBouns(costumeHeadData[(HeadAccessoryID)id].attributeType[i], typeof(HatsManager), costumeHeadData[(HeadAccessoryID)id].attribute[i]);
				}
        currentHatNum = GetIdsIndex(id);
			}
			else
			{
        currentHatNum = 0;
			}
		}
    
	}

  //Return Index of Array headIDs
  int GetIdsIndex(int value)
  {
    // Returns the 1-based slot of an id, or -1 if absent; with headIDs [A, B, C], (int)B gives 2.
    int i = -1;
    for(int j = 0; j < headIDs.Length; j++)
    {
      if((int)headIDs[j] == value)
      {
        i = j + 1;
      }
    }
    return i;
  }

  void SwitchHats(int NextHatNum)
  {
    // Hat ids found in the table become slot indices; any other value, such as 0, is used as a
    // slot index directly.
    if(costumeHeadData.ContainsKey((HeadAccessoryID)NextHatNum))
    {
      NextHatNum = GetIdsIndex(NextHatNum);
    }
    HatBtnBGCursor.SetParent(HatArr[NextHatNum].transform);
    HatBtnBGCursor.localPosition = new Vector3(0, 0, -0.01f);
    ClothesSceneManager.instance.ShowClothSprite(HatArr[NextHatNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);
    
  }

  void ShowOwnHat(int index)
  {
    HatBtnCursor.SetParent(HatArr[index].transform);
    // HatBtnCursor sits at a fixed corner offset, slightly in front of the background cursor.
    HatBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);
  }
}
