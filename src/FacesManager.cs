/*
 * Builds the face-accessory selection grid and keeps the highlight cursor, the worn-face cursor,
 * the per-character face IDs in GlobalData and the face stat bonuses in step. Button indexes are
 * not IDs here: button i from 1 stands for faceIDs[i - 1], filled in the face table's enumeration
 * order, while button 0 stands for the shown character's own base face found by GetRoleFacesID.
 * ChanageFace takes a FaceAccessoryID value and converts it to a button index through GetIdsIndex
 * before the currentFaceNum setter records it. UnLockItem saves, wears and applies bonuses;
 * GetItem only grants. Awake must run before Start so pools and the content parent exist.
 */
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

public class FacesManager : MonoBehaviour
{
    public tk2dUIItem FacePrefab;
    /// <summary>
    /// Button 0 is the scene's default button; button i from 1 shows faceIDs[i - 1].
    /// </summary>
    private tk2dUIItem[] FaceArr;

    /// <summary>
    /// Sprite suffix for the info panel, indexed by button; it holds 13 entries, so info lookups
    /// cover buttons 0 to 12.
    /// </summary>
    int[] FaceNameNum = new int[] { 0, 1, 2, 3, 4, 2, 6, 7, 8, 9, 10, 11, 12 };             //ui界面初始为0，外加13个faces和2个通配饰。ui按钮和装备ID一一对应

    private int _currentFaceNum = 0;
    /// <summary>
    /// Takes a button index; out-of-range values, including the -1 GetIdsIndex returns for an
    /// unknown ID, are ignored. The worn state changes only for button 0 or a face saved as 1.
    /// </summary>
    private int currentFaceNum            //记录玩家所选装备，不代表实际装备，特殊点击也会更改该值如脸部的装备与脚跟装备穿戴互斥，点击该互斥装备该值修改，脸部实际穿戴修改
    {
        get
        {
            return _currentFaceNum;
        }
        set
        {
            if (value >= 0 && value < FaceArr.Length)
            {
                SwitchFaces(value);               //点击切换
                _currentFaceNum = value;

                if (_currentFaceNum == 0 || (costumeFaceSaveData.ContainsKey(faceIDs[_currentFaceNum - 1])
                    && costumeFaceSaveData[faceIDs[_currentFaceNum - 1]] == 1))       //选中系统默认装备(0)，或已购买item，点击时即穿戴
                {
                    ownFaceNum = _currentFaceNum;

                    if (_currentFaceNum > 0)
                    {
                        // Bought face: its FaceAccessoryID is stored for the shown character.
                        GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum] = (int)faceIDs[_currentFaceNum - 1];

                        if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)      //同时将切入的角色更改为当前角色
                        {
                            GlobalData.FaceID = (int)faceIDs[_currentFaceNum - 1];
                        }
                    }
                    else
                    {
                        // Button 0 stores the shown character's base face rather than 0; the role
                        // ID is the shown index plus one.
                        GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum] = GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1);

                        if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)      //同时将切入的角色更改为当前角色
                        {
                            GlobalData.FaceID = GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1);
                        }
                    }
                }
            }
        }
    }

    private int _ownFaceNum;
    /// <summary>
    /// Setting it moves the ownership cursor onto that button.
    /// </summary>
    private int ownFaceNum
    {
        get
        {
            return _ownFaceNum;
        }
        set
        {
            _ownFaceNum = value;
            ShowOwnFace(_ownFaceNum);
        }
    }

    public Transform FaceBtnCursor;
    public Transform FaceBtnBGCursor;

    /// <summary>
    /// Pools are created before Start spawns from them; instance is set for other scripts.
    /// </summary>
    private void Awake()
    {
        instance = this;

        content = transform.FindChild("Content/Faces");

        FacePrefab.CreatePool();

        UnlockParticlePre.CreatePool();
    }

    /// <summary>
    /// Replays a click on the selected button to refresh the preview and the info panel.
    /// </summary>
    public void ShowInfo()
    {
        FaceButtonClick(FaceArr[currentFaceNum]);
    }

    void Start()
    {
        costumeFaceSaveData = LoadingSaveData.GetInstance().costumeFaceSaveData;

        costumeFaceData = Singleton<LoadingResources>.Instance.costumeFaceData;

        FaceArr = new tk2dUIItem[costumeFaceData.Count + 1];       //脸部的数量取决于配表

        FaceArr[0] = transform.FindChild("Content/Faces/Face_0").GetComponent<tk2dUIItem>();

        // One entry per table face, one fewer than FaceArr, because button 0 has no entry.
        faceIDs = new FaceAccessoryID[costumeFaceData.Count];

        int i = 1;
        // Buttons are numbered in the dictionary's enumeration order, which also fixes faceIDs and
        // the HeadWear_ sprite names.
        foreach (var face in costumeFaceData)
        {
            FaceArr[i] = FacePrefab.Spawn();                         //生成预制，UI层级较高，无需修改深度

            FaceArr[i].transform.SetParent(content);                   //设为content子对象

            FaceArr[i].name = "Face_" + i;

            // Column is i % lineCellNum, row is i / lineCellNum, with button 0 in the first cell.
            FaceArr[i].transform.localPosition = ClothesSceneManager.ClothesPreInitPos + i % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x * Vector3.right +
                                                   i / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;            //布局

            FaceArr[i].transform.FindChild("Img").GetComponent<tk2dSprite>().SetSprite("HeadWear_" + i);

            FaceArr[i].transform.FindChild("Name").GetComponent<TextMesh>().text = face.Value.name;       //名字

            faceIDs[i - 1] = face.Key;

            // A missing save key shows the lock and a half-alpha image.
            if (!costumeFaceSaveData.ContainsKey(face.Key))               //未购买
            {
                FaceArr[i].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = true;

                FaceArr[i].transform.FindChild("Img").GetComponent<tk2dSprite>().color = lockColor;
            }

            i++;
        }

        for (int j = 0; j < FaceArr.Length; j++)
        {
            FaceArr[j].OnDownUIItem += FaceButtonClick;
        }

        CharacterShow.CurShowNumEvent += ChangeCharacter;

        

        // A stored 0 means no face chosen yet, so the shown character's base face is used.
        int GFI = GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum];           //服饰归属按角色区分
        if (GFI == 0)
            GFI = GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1);

        // fit false: no preview call; bonuses, cursors and GlobalData update through the save
        // path.
        ChanageFace(GFI, true, false);           //刷新游戏预览界面

    }

    /// <summary>
    /// Turns a role ID into the FaceAccessoryID named after the BaseCharacterID name plus Base.
    /// Enum.Parse throws ArgumentException when no such member exists, so every role reaching here
    /// needs a matching Base face.
    /// </summary>
    private int GetRoleFacesID(int roleID)
    {
        BaseCharacterID tempBCID = (BaseCharacterID)roleID;

        return (int)System.Enum.Parse(typeof(FaceAccessoryID), tempBCID.ToString() + "Base");
    }

    void OnDestroy()
    {
        for (int i = 0; i < FaceArr.Length; i++)
        {
            FaceArr[i].OnDownUIItem -= FaceButtonClick;
        }
        CharacterShow.CurShowNumEvent -= ChangeCharacter;
    }

    /// <summary>
    /// Reapplies the newly shown character's stored face through ChanageFace, which clears and
    /// reapplies bonuses; a stored 0 selects button 0.
    /// </summary>
    void ChangeCharacter(int CurrentShowNum)          //绘制当前角色的穿戴情况，绘制人物时发生该事件
    {
        int CFI = GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum];
        
        ChanageFace(CFI, true, false);
    }



    /// <summary>
    /// Linear search for the clicked button. Button 0 reverts to the base face, or passes 0 when
    /// the shown index is at or past Star, and its info panel borrows faceIDs[0]'s type and price
    /// under a fixed default name. Other buttons select faceIDs[i - 1]; the flag before the
    /// trailing 3 is false when owned, true otherwise.
    /// </summary>
    void FaceButtonClick(tk2dUIItem button)
    {
        UISoundMgr.instance.PlayerBtnSound();


        for (int i = 0; i < FaceArr.Length; i++)
        {
            if (button == FaceArr[i])
            {                
                if (i == 0)
                {
                    if(CharacterShow.instance.CurShowEleNum < (int)BaseCharacterID.Star)
                        ChanageFace(GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1), true, true);      //切换回默认脸，关闭该脸饰
                    else
                        ChanageFace(0, true, true);

                    ClothesSceneManager.instance.ShowClothesInfo(costumeFaceData[faceIDs[0]].GetType, costumeFaceData[faceIDs[0]].currencyType, costumeFaceData[faceIDs[0]].currencyNumber, "HeadWear_" + FaceNameNum[1], "默认脸部", string.Empty, string.Empty, UnLockItem, i, false, 3);             //传入类
                }
                else
                {
                    ChanageFace((int)faceIDs[i - 1], true, true);                                //其中的SwitchEffect推荐当前关闭的脸饰

                    if (costumeFaceSaveData.ContainsKey(faceIDs[i - 1]) && costumeFaceSaveData[faceIDs[i - 1]] == 1)
                    {
                        ClothesSceneManager.instance.ShowClothesInfo(costumeFaceData[faceIDs[i - 1]].GetType, costumeFaceData[faceIDs[i - 1]].currencyType, costumeFaceData[faceIDs[i - 1]].currencyNumber,
                        "HeadWear_" + FaceNameNum[i], costumeFaceData[faceIDs[i - 1]].name, costumeFaceData[faceIDs[i - 1]].introduce, costumeFaceData[faceIDs[i - 1]].attributeTypeStr, UnLockItem, i, false, 3);             //传入类
                    }
                    else
                    {
                        ClothesSceneManager.instance.ShowClothesInfo(costumeFaceData[faceIDs[i - 1]].GetType, costumeFaceData[faceIDs[i - 1]].currencyType, costumeFaceData[faceIDs[i - 1]].currencyNumber,
                        "HeadWear_" + FaceNameNum[i], costumeFaceData[faceIDs[i - 1]].name, costumeFaceData[faceIDs[i - 1]].introduce, costumeFaceData[faceIDs[i - 1]].attributeTypeStr, UnLockItem, i, true, 3);             //传入类
                    }

                }
                return;
            }
        }
    }


    /// <summary>
    /// index is a button index, so the face is faceIDs[index - 1], persisted under category 1.
    /// Saving comes before ChanageFace so the face counts as owned there and its bonuses are added;
    /// then the lock clears and the burst plays.
    /// </summary>
    public void UnLockItem(int index)       //解锁，保存购买状态
    {
        if (costumeFaceSaveData.ContainsKey(faceIDs[index - 1]))
            costumeFaceSaveData[faceIDs[index - 1]] = 1;
        else
            costumeFaceSaveData.Add(faceIDs[index - 1], 1);

        LoadingSaveData.GetInstance().CostumeDeal(1, (int)faceIDs[index - 1]);

        MonoSingleton<LORVOTEC>.Instance.Collector.OnPurchase(faceIDs[index - 1].ToString(), 1, costumeFaceData[faceIDs[index - 1]].currencyNumber);

        ChanageFace((int)faceIDs[index - 1], true, false);

        FaceArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;

        FaceArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;

        UnLockEffect(index);
    }

    /// <summary>
    /// Grants the face like UnLockItem but does not wear it, add bonuses or play particles.
    /// </summary>
    public void GetItem(int index)
    {
        if (costumeFaceSaveData.ContainsKey(faceIDs[index - 1]))
            costumeFaceSaveData[faceIDs[index - 1]] = 1;
        else
            costumeFaceSaveData.Add(faceIDs[index - 1], 1);

        LoadingSaveData.GetInstance().CostumeDeal(1, (int)faceIDs[index - 1]);

        MonoSingleton<LORVOTEC>.Instance.Collector.OnPurchase(faceIDs[index - 1].ToString(), 1, costumeFaceData[faceIDs[index - 1]].currencyNumber);

        FaceArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;

        FaceArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;
    }

    public ParticleSystem UnlockParticlePre;
    private ParticleSystem UnlockParticleObj;

    /// <summary>
    /// Spawns the burst as a child of the button, 0.1 units along -z, and destroys it after 2
    /// seconds.
    /// </summary>
    void UnLockEffect(int index)              //生成特效
    {
        UnlockParticleObj = UnlockParticlePre.Spawn();

        UnlockParticleObj.transform.SetParent(FaceArr[index].transform);         //设为按钮子对象

        UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;

        Destroy(UnlockParticleObj.gameObject, 2f);
    }


    //根据json数据格式，将此处反向修改集成于ChanageFace，所有对衣物的修改都将通过此处实现，节约存储资源
    Vector4 lockColor = new Vector4(1f, 1f, 1f, 0.5f);
    /// <summary>
    /// id is a FaceAccessoryID value, or 0 for none. With fit, the preview changes, CharacterShow
    /// saves it only if it is the base face or owned, and the highlight moves to its button, with
    /// both the base face and 0 shown on button 0.
    /// </summary>
    void ChanageFace(int id, bool save, bool fit = true)               //传入face件索引值！基准索引值为0.
    {
        if (fit)
        {
            CharacterShow.instance.ChangeFaces(id);                 //执行游戏预览穿戴脸饰

            if ( id == GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1) ||  (costumeFaceSaveData.ContainsKey((FaceAccessoryID)id) &&
                costumeFaceSaveData[(FaceAccessoryID)id] == 1))     //根据游戏存储数据执行内容切换，装备配饰后的非当前装饰为NULL
            {
                CharacterShow.instance.SaveChange(1, id);           //修改CharacterShow中的FaceID值，装备配饰后的非当前装饰执行原本配饰脸
            }

            if (id != GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1) && id != 0)
                SwitchFaces(id);                                        //按钮的视觉转变
            else
                SwitchFaces(0);
        }

        if (save)                                                                //玩家选择修改
        {
            // Previous face bonuses are cleared before any new ones are added, so switching never
            // stacks them; a locked face keeps the bonuses of the one still worn.
            bool owned = costumeFaceSaveData.ContainsKey((FaceAccessoryID)id) && costumeFaceSaveData[(FaceAccessoryID)id] == 1;
            if (owned || id == 0 || id == GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1))
                TemporaryData.GetInstance().DecBouns(typeof(FacesManager));
            
            if (id != GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1) && id != 0)
            {
                // owned is part of the loop test, so a locked face adds nothing; attributeType[j]
                // pairs with attribute[j].
                for (int j = 0; owned && j < costumeFaceData[(FaceAccessoryID)id].attributeType.Count; j++)
                {
                    TemporaryData.GetInstance().AddBouns(costumeFaceData[(FaceAccessoryID)id].attributeType[j], typeof(FacesManager), costumeFaceData[(FaceAccessoryID)id].attribute[j]);
                }

                // For example, if faceIDs[2] equals id, GetIdsIndex returns 3, the button index
                // the setter expects.
                currentFaceNum = GetIdsIndex(id);                 //一并完成修改,并会修改GlobalData中的FaceID值
            }
            else
            {
                // The base face and 0 both map to button 0, which the setter always treats as
                // worn.
                currentFaceNum = 0;
            }
        }
    }

    /// <summary>
    /// Returns the 1-based button index of value in faceIDs. The whole array is scanned, so the
    /// last match wins; -1 when absent.
    /// </summary>
    private int GetIdsIndex(int value)
    {
        int tempvalue = -1;

        for (int i = 0; i < faceIDs.Length; i++)
        {
            if ((int)faceIDs[i] == value)
            {
                tempvalue = i + 1;
            }
        }

        return tempvalue;
    }

    /// <summary>
    /// Accepts a button index or a face ID: a value that is a key in the face table is first turned
    /// into its button index, anything else is used directly.
    /// </summary>
    void SwitchFaces(int NextFaceNum)
    {
        if(costumeFaceData.ContainsKey((FaceAccessoryID)NextFaceNum))
            NextFaceNum = GetIdsIndex(NextFaceNum);

        FaceBtnBGCursor.SetParent(FaceArr[NextFaceNum].transform);
        FaceBtnBGCursor.localPosition = new Vector3(0f, 0f, -0.01f);    //移动至对应位置

        ClothesSceneManager.instance.ShowClothSprite(FaceArr[NextFaceNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);

    }

    Dictionary<FaceAccessoryID, int> costumeFaceSaveData;
    Dictionary<FaceAccessoryID, CostumeFaceData> costumeFaceData;

    /// <summary>
    /// Filled in Start; index k holds the face shown on button k + 1.
    /// </summary>
    public FaceAccessoryID[] faceIDs;

    /// <summary>
    /// Parents the worn cursor to the button at a fixed corner offset, at z -0.02 so it sits in
    /// front of the highlight at -0.01.
    /// </summary>
    private void ShowOwnFace(int index)
    {
        FaceBtnCursor.SetParent(FaceArr[index].transform);
        FaceBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);       //当前方式下，一种不包含偏移，偏移开销较小。
    }

    public static FacesManager instance;

    Transform content;
}
