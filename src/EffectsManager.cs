/*
 * Builds the exhaust-effect selection grid from the effect data table and keeps the highlight
 * cursor, the worn-effect cursor and the per-character effect IDs in GlobalData in step. A
 * button's array index is also its ExhaustAccessoryID value, and slot 0 is the scene's default
 * button. Clicks and character switches go through ChanageEffect into the currentEffectNum setter,
 * which records an effect as worn only when it is slot 0 or bought (stored value 1). UnLockItem
 * saves a purchase, reports it, wears the effect and plays a short particle burst; GetItem grants
 * without wearing. Awake must run first so the pools and content parent exist before Start spawns
 * buttons.
 */
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    /// <summary>
    /// Sizes only the array made in Awake; Start replaces it with one sized from the data table, so
    /// the final button count is the table count plus one.
    /// </summary>
    public int EffectNum = 11;
    public tk2dUIItem EffectPrefab;
    /// <summary>
    /// Index 0 is the scene's default button; index i from 1 is the effect whose ExhaustAccessoryID
    /// value is i.
    /// </summary>
    private tk2dUIItem[] EffectArr;

    private int _currentEffectNum = 0;
    /// <summary>
    /// Values outside the array are ignored. The highlight always moves, but the worn effect and
    /// GlobalData change only for slot 0 or an effect saved as 1, so browsing a locked effect
    /// leaves what the character wears untouched.
    /// </summary>
    private int currentEffectNum
    {
        get
        {
            return _currentEffectNum;
        }
        set
        {
            if (value >= 0 && value < EffectArr.Length)
            {
                SwitchEffects(value);               //点击切换
                _currentEffectNum = value;

                if (_currentEffectNum == 0 || (_currentEffectNum > 0 && costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)_currentEffectNum)
                    && costumeEffectSaveData[(ExhaustAccessoryID)_currentEffectNum] == 1))       //只能穿戴购买到的特效，点击时即穿戴
                {
                    ownEffectNum = _currentEffectNum;
                    // Stored per shown character; the global EffectID follows only when the shown
                    // character is also the selected one.
                    GlobalData.EffectIDs[CharacterShow.instance.CurShowEleNum] = ownEffectNum;
                    if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)      //同时将切入的角色更改为当前角色
                    {
                        GlobalData.EffectID = ownEffectNum;
                    }
                }
            }
        }
    }

    private int _ownEffectNum;
    /// <summary>
    /// Setting it moves the ownership cursor onto that button.
    /// </summary>
    private int ownEffectNum
    {
        get
        {
            return _ownEffectNum;
        }
        set
        {
            _ownEffectNum = value;
            ShowOwnEffect(_ownEffectNum);
        }
    }

    /// <summary>
    /// Pools are created here because Start spawns from them; instance is set early so other
    /// scripts can reach this manager.
    /// </summary>
    private void Awake()
    {
        instance = this;

        content = transform.FindChild("Content/Effects");

        EffectPrefab.CreatePool();

        UnlockParticlePre.CreatePool();

        EffectArr = new tk2dUIItem[EffectNum];
    }

    /// <summary>
    /// Replays a click on the selected button, refreshing the preview and the info panel.
    /// </summary>
    public void ShowInfo()
    {
        EffectButtonClick(EffectArr[currentEffectNum]);
    }

    void Start()
    {
        costumeEffectSaveData = LoadingSaveData.GetInstance().costumeExhaustSaveData;

        costumeEffectData = Singleton<LoadingResources>.Instance.costumeExhaustData;

        // One extra slot for the default button, e.g. 10 table entries give 11 buttons, indices 0
        // to 10.
        EffectArr = new tk2dUIItem[costumeEffectData.Count + 1];       //特效的数量取决于配表

        EffectArr[0] = transform.FindChild("Content/Effects/Effect_0").GetComponent<tk2dUIItem>();

        for (int i = 1; i < EffectArr.Length; i++)
        {
            EffectArr[i] = EffectPrefab.Spawn();                         //生成预制，UI层级较高，无需修改深度

            EffectArr[i].transform.SetParent(content);                   //设为content子对象

            EffectArr[i].name = "Effect_" + i;

            // Column is i % lineCellNum, row is i / lineCellNum. With an integer lineCellNum of 4,
            // i = 5 lands in column 1, row 1; slot 0 fills the first cell, so spawned buttons
            // start in column 1.
            EffectArr[i].transform.localPosition = ClothesSceneManager.ClothesPreInitPos + i % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x * Vector3.right +
                                                   i / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;            //布局

            EffectArr[i].transform.FindChild("Img").GetComponent<tk2dSprite>().SetSprite("Effect_" + i);

            EffectArr[i].transform.FindChild("Name").GetComponent<TextMesh>().text = costumeEffectData[(ExhaustAccessoryID)i].name;       //名字

            // Only a missing save key shows the lock and dims the image to half alpha.
            if (!costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)i))               //未购买
            {
                EffectArr[i].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = true;

                EffectArr[i].transform.FindChild("Img").GetComponent<tk2dSprite>().color = lockColor;
            }
        }

        // Slot 0 is wired too, so the default button uses the same click path.
        for (int i = 0; i < EffectArr.Length; i++)
        {
            EffectArr[i].OnDownUIItem += EffectButtonClick;
        }

        CharacterShow.CurShowNumEvent += ChangeCharacter;

        

        // Initial sync with fit false: no preview call, only the setter moves the cursors and
        // rewrites GlobalData for the shown character.
        int GEI = GlobalData.EffectIDs[CharacterShow.instance.CurShowEleNum];

        ChanageEffect(GEI, true, false);           //刷新游戏预览界面

    }

    void OnDestroy()
    {
        for (int i = 0; i < EffectArr.Length; i++)
        {
            EffectArr[i].OnDownUIItem -= EffectButtonClick;
        }
        CharacterShow.CurShowNumEvent -= ChangeCharacter;
    }

    /// <summary>
    /// Raised when another character is shown; reapplies that character's stored effect through the
    /// setter, which also moves both cursors.
    /// </summary>
    void ChangeCharacter(int CurrentShowNum)          //绘制当前角色的穿戴情况，绘制人物时发生该事件
    {
        currentEffectNum = GlobalData.EffectIDs[CharacterShow.instance.CurShowEleNum];        //此处会同时执行自己的ownEffectNum的修改以及变更推荐角色配饰GlobalData.EffectID
    }



    public Transform EffectBtnCursor;                   //光圈
    public Transform EffectBtnBGCursor;

    /// <summary>
    /// Finds the clicked button by linear search, previews and selects it, then opens the info
    /// panel. Slot 0 borrows TW1's type and price fields with a fixed default name and no
    /// description. The flag before the trailing 3 is false for the default and owned effects and
    /// true otherwise; UnLockItem is passed as the callback together with the button index.
    /// </summary>
    void EffectButtonClick(tk2dUIItem button)
    {
        UISoundMgr.instance.PlayerBtnSound();


        for (int i = 0; i < EffectArr.Length; i++)
        {
            if (button == EffectArr[i])
            {
                ChanageEffect(i, true, true);                                //其中的SwitchEffect推荐当前关闭的特效

                if (i == 0)
                {
                    ClothesSceneManager.instance.ShowClothesInfo(costumeEffectData[ExhaustAccessoryID.TW1].GetType, costumeEffectData[ExhaustAccessoryID.TW1].currencyType, costumeEffectData[ExhaustAccessoryID.TW1].currencyNumber,
                    "Effect_" + 1, "默认特效", string.Empty, string.Empty, UnLockItem, i, false, 3);             //传入类
                }
                else if (costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)i) && costumeEffectSaveData[(ExhaustAccessoryID)i] == 1)
                {
                    ClothesSceneManager.instance.ShowClothesInfo(costumeEffectData[(ExhaustAccessoryID)i].GetType, costumeEffectData[(ExhaustAccessoryID)i].currencyType, costumeEffectData[(ExhaustAccessoryID)i].currencyNumber,
                    "Effect_" + i, costumeEffectData[(ExhaustAccessoryID)i].name, costumeEffectData[(ExhaustAccessoryID)i].introduce, costumeEffectData[(ExhaustAccessoryID)i].attributeTypeStr, UnLockItem, i, false, 3);             //传入类
                }
                else
                {
                    ClothesSceneManager.instance.ShowClothesInfo(costumeEffectData[(ExhaustAccessoryID)i].GetType, costumeEffectData[(ExhaustAccessoryID)i].currencyType, costumeEffectData[(ExhaustAccessoryID)i].currencyNumber,
                    "Effect_" + i, costumeEffectData[(ExhaustAccessoryID)i].name, costumeEffectData[(ExhaustAccessoryID)i].introduce, costumeEffectData[(ExhaustAccessoryID)i].attributeTypeStr, UnLockItem, i, true, 3);             //传入类
                }
                return;
            }
        }
    }


    /// <summary>
    /// Sets the save value to 1 (adding or overwriting), persists it under category 3 and reports
    /// the purchase at its table price before wearing it, so the setter already sees it as owned.
    /// Then clears the lock, restores full opacity and plays the unlock burst.
    /// </summary>
    public void UnLockItem(int index)       //解锁，保存购买状态
    {
        if (costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)index))
            costumeEffectSaveData[(ExhaustAccessoryID)index] = 1;
        else
            costumeEffectSaveData.Add((ExhaustAccessoryID)index, 1);

        LoadingSaveData.GetInstance().CostumeDeal(3, index);

        MonoSingleton<LORVOTEC>.Instance.Collector.OnPurchase(((ExhaustAccessoryID)index).ToString(), 1, costumeEffectData[(ExhaustAccessoryID)index].currencyNumber);

        ChanageEffect(index, true, false);

        EffectArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;

        EffectArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;

        UnLockEffects(index);
    }

    /// <summary>
    /// Same save, persistence, report and unlock visuals as UnLockItem, but the effect is not worn
    /// and no particles play.
    /// </summary>
    public void GetItem(int index)
    {
        Debug.Log(index);
        if (costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)index))
            costumeEffectSaveData[(ExhaustAccessoryID)index] = 1;
        else
            costumeEffectSaveData.Add((ExhaustAccessoryID)index, 1);

        LoadingSaveData.GetInstance().CostumeDeal(3, index);

        MonoSingleton<LORVOTEC>.Instance.Collector.OnPurchase(((ExhaustAccessoryID)index).ToString(), 1, costumeEffectData[(ExhaustAccessoryID)index].currencyNumber);

        EffectArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;

        EffectArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;
    }

    public ParticleSystem UnlockParticlePre;
    private ParticleSystem UnlockParticleObj;

    /// <summary>
    /// Spawns the burst from the pool as a child of the button, 0.1 units along -z, and destroys
    /// its object after 2 seconds.
    /// </summary>
    void UnLockEffects(int index)              //生成特效
    {
        UnlockParticleObj = UnlockParticlePre.Spawn();

        UnlockParticleObj.transform.SetParent(EffectArr[index].transform);         //设为按钮子对象

        UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;

        Destroy(UnlockParticleObj.gameObject, 2f);
    }

    /// <summary>
    /// Half-alpha tint for locked images; unlocking restores Vector4.one.
    /// </summary>
    Vector4 lockColor = new Vector4(1f, 1f, 1f, 0.5f);
    /// <summary>
    /// id is the button index, equal to the ExhaustAccessoryID value. fit previews the effect on
    /// the character, saves it to CharacterShow only if bought, and moves the highlight; save
    /// routes through the currentEffectNum setter, which decides whether it becomes worn.
    /// </summary>
    void ChanageEffect(int id, bool save, bool fit = true)               //传入tf件索引值！基准索引值为0.
    {
        if (fit)
        {
            CharacterShow.instance.ChangeEffects(id);                 //执行游戏预览穿戴配饰

            if ((costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)id) &&
                costumeEffectSaveData[(ExhaustAccessoryID)id] == 1))     //根据游戏存储数据执行内容切换
            {
                CharacterShow.instance.SaveChange(3, id);           //修改CharacterShow中的EffectID值
            }

            SwitchEffects(id);                                        //按钮的视觉转变
        }

        if (save)                                                                //玩家选择修改
        {
            currentEffectNum = id;                 //一并完成修改,并会修改GlobalData中的EffectID值
        }
    }


    /// <summary>
    /// Parents the highlight ring to the target button just in front of it and shows that button's
    /// sprite in the clothes scene.
    /// </summary>
    void SwitchEffects(int NextEffectNum)
    {
        EffectBtnBGCursor.SetParent(EffectArr[NextEffectNum].transform);
        EffectBtnBGCursor.localPosition = new Vector3(0f, 0f, -0.01f);    //移动至对应位置

        ClothesSceneManager.instance.ShowClothSprite(EffectArr[NextEffectNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);

    }

    /// <summary>
    /// Purchase state by effect ID; a value of 1 means owned, a missing key means locked.
    /// </summary>
    private Dictionary<ExhaustAccessoryID, int> costumeEffectSaveData;
    private Dictionary<ExhaustAccessoryID, CostumeExhaustData> costumeEffectData;

    /// <summary>
    /// Parents the ownership cursor to the worn button at a fixed corner offset, at z -0.02 so it
    /// sits in front of the highlight at -0.01.
    /// </summary>
    private void ShowOwnEffect(int index)
    {
        EffectBtnCursor.SetParent(EffectArr[index].transform);
        EffectBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);       //当前方式下，一种不包含偏移，偏移开销较小。
    }

    public static EffectsManager instance;

    Transform content;
}
