/*
 * Tracks two zero-based character indices for the character screen: the one being viewed and the
 * one selected for racing. Both are clamped to the length of GlobalData.ClothIDs. Setting the
 * viewed index reloads that character's save and level data, redraws the preview model and raises
 * CurShowNumEvent. Setting the selected index copies that character's costume and level into
 * GlobalData, saves, and raises SelectCharacterNumEvent. The preview model is created by a
 * coroutine started in Start, and every call that touches it waits on isCharacterReady.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 角色界面的角色展示：当前查看的角色（CurShowEleNum，从0开始，角色ID为其加1）和出战角色
/// （SelectCharacterNum）。各角色的装扮在 GlobalData.ClothIDs、HatIDs、FaceIDs、EffectIDs 里（装扮界面也写它们）；
/// 换出战角色时 GlobalData 取它的装扮和等级，并通知服务器。
/// </summary>
public class CharacterShow : MonoBehaviour
{
	public delegate void CharacterNumEvent(int num);
	/// <summary>
	/// 查看的角色变化
	/// </summary>
	public static event CharacterNumEvent CurShowNumEvent;
	/// <summary>
	/// 出战角色变化
	/// </summary>
	public static event CharacterNumEvent SelectCharacterNumEvent;

	public CharacterAnimationControl characterPre;
	public Transform characterTrans;
	public Vector3 characterPos = new Vector3(0f, -1.15f, -0.03f);
	public Vector3 characterScale = new Vector3(0.8f, 0.8f, 0.01f);

	/// <summary>
	/// 未解锁角色的购买面板
	/// </summary>
	public Transform BuyPanel;

	/// <summary>
	/// 升级特效
	/// </summary>
	public ParticleSystem gradeUpEffectPre;

	private CharacterAnimationControl characterTmp;
	private bool isCharacterReady;

	private RoleAttribute _roleAttributes;
	/// <summary>
	/// 查看中角色的属性（存档中的同一对象，修改即修改存档）
	/// </summary>
	public RoleAttribute RoleAttributes
	{
		get { return _roleAttributes; }
	}

	private List<RoleDataManager> _roleDatas;
	/// <summary>
	/// 查看中角色的各等级数据
	/// </summary>
	public List<RoleDataManager> RoleDatas
	{
		get { return _roleDatas; }
	}

	private int _curShowEleNum;
	/// <summary>
	/// 当前查看的角色序号
	/// </summary>
	public int CurShowEleNum
	{
		get { return _curShowEleNum; }
		set
		{
			// Clamping comes first, so LoadRoleData and ShowCharacter always receive an index
			// inside the costume arrays.
			_curShowEleNum = Mathf.Clamp(value, 0, CharacterCount - 1);
			LoadRoleData();
			ShowCharacter();
			if (CurShowNumEvent != null)
			{
				CurShowNumEvent(_curShowEleNum);
			}
		}
	}

	private int _selectCharacterNum;
	/// <summary>
	/// 出战角色序号
	/// </summary>
	public int SelectCharacterNum
	{
		get { return _selectCharacterNum; }
		set
		{
			_selectCharacterNum = Mathf.Clamp(value, 0, CharacterCount - 1);
			ApplySelectCharacter(true);
			if (SelectCharacterNumEvent != null)
			{
				SelectCharacterNumEvent(_selectCharacterNum);
			}
		}
	}

	int CharacterCount
	{
		get { return GlobalData.ClothIDs.Length; }
	}

	public static CharacterShow instance;

	void Awake()
	{
		instance = this;

		// 出战角色来自服务器（onSelectItem），默认先查看出战角色
		_selectCharacterNum = Mathf.Clamp(GlobalData.CharacterTypeNum - 1, 0, CharacterCount - 1);
		_curShowEleNum = _selectCharacterNum;
		LoadRoleData();
	}

	void Start()
	{
		// GlobalData.GetData() has filled the costume arrays by now (UISceneManager.Awake).
		ApplySelectCharacter(false);
		StartCoroutine(CreateCharacter());
	}

	void LoadRoleData()
	{
		// Both save dictionaries are keyed by BaseCharacterID, whose value is the index plus one.
		BaseCharacterID id = (BaseCharacterID)(_curShowEleNum + 1);
		_roleAttributes = LoadingSaveData.GetInstance().roleDynamicData[id];
		_roleDatas = Singleton<LoadingResources>.Instance.roleSaveData[id].roleData;
	}

	/// <summary>
	/// 出战角色的装扮和等级写入GlobalData；send为true时通知服务器并存档
	/// </summary>
	void ApplySelectCharacter(bool send)
	{
		int num = _selectCharacterNum;
		GlobalData.ClothID = GlobalData.ClothIDs[num];
		GlobalData.HatID = GlobalData.HatIDs[num];
		GlobalData.FaceID = GlobalData.FaceIDs[num];
		GlobalData.EffectID = GlobalData.EffectIDs[num];
		GlobalData.CharacterLevel = LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)(num + 1)].level;
		if (send)
		{
			// Only a real selection change writes the one-based type number back and saves.
			GlobalData.CharacterTypeNum = num + 1;
			GlobalData.SaveData();
		}
	}

	IEnumerator CreateCharacter()
	{
		characterTmp = Instantiate(characterPre) as CharacterAnimationControl;
		characterTmp.characterType = CharacterAnimationControl.CharacterType.click;
		characterTmp.transform.parent = characterTrans;
		characterTmp.transform.localPosition = characterPos;
		characterTmp.transform.localScale = characterScale;
		// 等待模型初始化（Start）完成后再换装
		yield return 1;
		yield return 1;
		// Preview, effect and animation calls reach the model only after this flag is set. Calls
		// made earlier are dropped, not queued.
		isCharacterReady = true;
		ShowCharacter();
	}

	/// <summary>
	/// 模型显示查看中角色及其已保存的装扮
	/// </summary>
	void ShowCharacter()
	{
		if (!isCharacterReady)
		{
			return;
		}
		int num = _curShowEleNum;
		characterTmp.SetCharacterNum(num + 1);
		characterTmp.InitCharacter(num + 1, GlobalData.ClothIDs[num], GlobalData.FaceIDs[num], GlobalData.HatIDs[num], GlobalData.EffectIDs[num]);
	}

	#region 预览装扮

	public void ChangeHats(int id)
	{
		if (isCharacterReady)
		{
			characterTmp.ChangeHats(id);
		}
	}

	public void ChangeFaces(int id)
	{
		if (isCharacterReady)
		{
			characterTmp.ChangeFaces(id);
		}
	}

	public void ChangeEffects(int id)
	{
		if (isCharacterReady)
		{
			characterTmp.ChangeEffects(id);
		}
	}

	#endregion

	/// <summary>
	/// 保存查看中角色的装扮：type 0帽子，1脸饰，2衣服，3尾气特效
	/// </summary>
	public void SaveChange(int type, int id)
	{
		int num = _curShowEleNum;
		// When the viewed character is also the selected one, the current GlobalData costume is
		// updated too, so the race uses the new item.
		bool isSelect = num == _selectCharacterNum;
		switch (type)
		{
			case 0:
				GlobalData.HatIDs[num] = id;
				if (isSelect) GlobalData.HatID = id;
				break;
			case 1:
				GlobalData.FaceIDs[num] = id;
				if (isSelect) GlobalData.FaceID = id;
				break;
			case 2:
				GlobalData.ClothIDs[num] = id;
				if (isSelect) GlobalData.ClothID = id;
				break;
			case 3:
				GlobalData.EffectIDs[num] = id;
				if (isSelect) GlobalData.EffectID = id;
				break;
			default:
				// An unknown type returns before SaveCostume, so nothing is saved or sent.
				return;
		}
		SaveCostume();
	}

	/// <summary>
	/// 查看中角色的穿戴写入存档并同步到服务器（买下装扮时穿上的也由此保存）
	/// </summary>
	public void SaveCostume()
	{
		GlobalData.SaveData();
		// Sends the zero-based viewed index together with that character's attribute object, not
		// the selected character's.
		MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo(_curShowEleNum, _roleAttributes.ConvertToSavedDictionary(), _roleAttributes);
	}

	/// <summary>
	/// 角色或技能升级的特效
	/// </summary>
	public void CharacterGradeUpEffect(int index)
	{
		// Only the viewed character has a model, so effects for any other index are ignored.
		if (index != _curShowEleNum)
		{
			return;
		}
		ParticleSystem effect = Instantiate(gradeUpEffectPre) as ParticleSystem;
		effect.transform.SetParent(characterTmp.transform);
		// The effect is parented to the model, offset by -0.1 on local z, and destroyed two
		// seconds later.
		effect.transform.localPosition = Vector3.back * 0.1f;
		effect.Play();
		Destroy(effect.gameObject, 2f);
		if (isCharacterReady)
		{
			characterTmp.ChangeAnimation(5);
		}
	}

	/// <summary>
	/// 隐藏尾气特效预览（离开服饰界面时）
	/// </summary>
	public void HideEffect()
	{
		if (isCharacterReady)
		{
			// In Unity, stopping a coroutine by name only ends one that was started with the
			// string overload of StartCoroutine.
			characterTmp.StopCoroutine("RunAnimations");
			characterTmp.ChangeAnimation(0);
		}
	}

	/// <summary>
	/// 打开角色解锁面板（关闭在 CharacterAttribute_UI.CloseUnlockSkillPanel）
	/// </summary>
	public void OpenUnlockPanel()
	{
		Transform panel = CharacterAttribute_UI.instance.UnlockSkillPanel;
		// 面板打开期间不能离开界面
		UISceneManager.refuseExitScene = true;
		panel.gameObject.SetActive(true);
		// The panel starts at 0.2 scale and tweens to full size over 0.3 seconds with an
		// overshooting ease.
		panel.localScale = new Vector3(0.2f, 0.2f, 1f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.3f, Vector3.one, panel.gameObject);
	}
}
