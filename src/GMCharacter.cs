/*
 * Sets up a character scene and drives it from buttons. Start hides the login UI, wires every
 * button to one click handler, hands the effect and skill prefabs to their loaders, attaches the
 * camera controller, and stores the configured role's attributes in the save data under roleID.
 * After that, the buttons create the player, create up to three rivals from the same prefab and
 * settings, call GameManager's OnReadyRun, or release one of six skills. Releasing a skill reads
 * roleObj, so the player must be created first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GMCharacter : MonoBehaviour
{
    public GameObject otherPrefab;
    /// <summary>
    /// Used for both the player and every rival. It must carry CharacterAttribute and Character
    /// components, because both are fetched and used right away.
    /// </summary>
    public GameObject rolePrefab;
    public GameObject roleObj;
    /// <summary>
    /// Set by CreateRole and overwritten by each CreateOtherRole, so once a rival exists these two
    /// fields refer to that rival; roleObj stays on the player.
    /// </summary>
    public Character roleCharacter;
    public CharacterAttribute roleCharacterAttr;

    /// <summary>
    /// Also selects which block of six entries in skillObj ReleaseSkill uses, and is the key Start
    /// stores the RoleAttribute under.
    /// </summary>
    public BaseCharacterID roleID;
    public ClothID clothID;
    public FaceAccessoryID faceAccessoryID;
    public HeadAccessoryID headAccessoryID;
    public ExhaustAccessoryID exhaustAccessoryID;
    public MOUNTID mountID;
    public int playerLevel;
    public string playerName;
    public int roleLevel;
    public int mountLevel;

    /// <summary>
    /// 技能系别等级
    /// </summary>
    public List<int> skillLevels = new List<int>();

    /// <summary>
    /// 角色编号
    /// </summary>
    public int characterID = 0;

    public Button createButton;
    public Button startButton;
    public Button createRoleButton;

    public Button skill1Button;
    public Button skill2Button;
    public Button skill3Button;
    public Button skill4Button;
    public Button skill5Button;
    public Button skill6Button;

    /// <summary>
    /// Laid out in blocks of six per role: block (int)roleID - 1 holds that role's six skills. Each
    /// entry needs a SkillManager component.
    /// </summary>
    public GameObject[] skillObj;

    /// <summary>
    /// Counts create-rival presses. It keeps growing after the cap, so later presses only produce
    /// ids of 4 or more, which CreateOtherRole ignores.
    /// </summary>
    int OtherRoleCount = 0;

    void Start()
    {
        InitUI();

        LoadingPrefabs();

        PrefabNeeds.LoadingSkill();
        
        // The next line reads CameraMove_zh.Instance, so the component has to be added first.
        Camera.main.gameObject.AddComponent<CameraMove_zh>();
        CameraMove_zh.Instance.mainCamera = Camera.main.gameObject.GetComponent<tk2dCamera>();

        //资源加载
        ResourceLoading.GetInstance().Setup();

        // Created once; no reference to the instance is kept.
        Instantiate(otherPrefab);

        OtherRoleCount = 0;

        // Copies the inspector settings into a RoleAttribute, storing the mount as its integer
        // value.
        RoleAttribute attr = new RoleAttribute();
        attr.baseCharacterID = roleID;
        attr.currentCloth = clothID;
        attr.currentFace = faceAccessoryID;
        attr.currentHead = headAccessoryID;
        attr.currentExhaust = exhaustAccessoryID;
        attr.currentMount = (int)mountID;
        attr.level = roleLevel;
        attr.level_skill = skillLevels;

        LoadingSaveData.GetInstance().roleDynamicData.Add(roleID, attr);
    }
    void Update()
    {
        // Key C fires the same skill as the fourth skill button (slot 3).
        if (Input.GetKeyDown(KeyCode.C))
        {
            ReleaseSkill(3);
        }
    }


    /// <summary>
    /// Runs in Start before any button can fire, so each listed path reaches SpawnInitial before
    /// the first skill is released.
    /// </summary>
    private void LoadingPrefabs()
    {
        AssembleModel.Instance.SpawnInitial("Prefab/MasterBall");
        AssembleModel.Instance.SpawnInitial("Prefab/Electrode");
        AssembleModel.Instance.SpawnInitial("Prefab/Leafattack");
        AssembleModel.Instance.SpawnInitial("Prefab/LeafEffect");
        AssembleModel.Instance.SpawnInitial("Prefab/KaqiuBombEffect");
        AssembleModel.Instance.SpawnInitial("Prefab/Shuriken");
        AssembleModel.Instance.SpawnInitial("Prefab/ShurikenShadow");
        AssembleModel.Instance.SpawnInitial("Prefab/Decemagic");
        AssembleModel.Instance.SpawnInitial("Prefab/SilentmagicEffect");
        AssembleModel.Instance.SpawnInitial("Prefab/DoublemagicRole");
        AssembleModel.Instance.SpawnInitial("Prefab/ArrowmagicRoll");
        AssembleModel.Instance.SpawnInitial("Prefab/Arrow");
        AssembleModel.Instance.SpawnInitial("Prefab/Messfiled");
        AssembleModel.Instance.SpawnInitial("Prefab/Doublegear");
        AssembleModel.Instance.SpawnInitial("Prefab/DoublegearShadow");
        AssembleModel.Instance.SpawnInitial("Prefab/MachinegunBullet");
        AssembleModel.Instance.SpawnInitial("Prefab/MasterBallEffect");
        AssembleModel.Instance.SpawnInitial("Prefab/ElectrodeEffect");
        AssembleModel.Instance.SpawnInitial("Prefab/Aimed");
        AssembleModel.Instance.SpawnInitial("Prefab/Bamboo");
        AssembleModel.Instance.SpawnInitial("Prefab/BadEgg");
        AssembleModel.Instance.SpawnInitial("Prefab/BoomerangShadow");
        AssembleModel.Instance.SpawnInitial("Prefab/Bullet");
        AssembleModel.Instance.SpawnInitial("CarSheel/CarSheel");
        AssembleModel.Instance.SpawnInitial("Prefab/Fist");
        AssembleModel.Instance.SpawnInitial("Prefab/Totem");
        AssembleModel.Instance.SpawnInitial("Prefab/GoldenCudgel");
        AssembleModel.Instance.SpawnInitial("Prefab/Bubble");
        AssembleModel.Instance.SpawnInitial("Prefab/Mine");
        AssembleModel.Instance.SpawnInitial("Prefab/Bomb");
        AssembleModel.Instance.SpawnInitial("Effect/Blood2");
        AssembleModel.Instance.SpawnInitial("Effect/Blood3");
        AssembleModel.Instance.SpawnInitial("Effect/Blood4");
        AssembleModel.Instance.SpawnInitial("Effect/Flash_Hit75");
        AssembleModel.Instance.SpawnInitial("PropBoxParticle");
        AssembleModel.Instance.SpawnInitial("PropStarParticle");
        AssembleModel.Instance.SpawnInitial("JumpAnim");
    }
    private void InitUI()
    {
        // GameObject.Find only returns active objects, so UILogin must be active in the scene when
        // Start runs.
        GameObject.Find("UILogin").SetActive(false);

        // All nine buttons share OnButtonClick, which tells them apart by comparing the clicked
        // object.
        EventTriggerListener.Get(createButton.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(startButton.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(createRoleButton.gameObject).onClick = OnButtonClick;

        EventTriggerListener.Get(skill1Button.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(skill2Button.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(skill3Button.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(skill4Button.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(skill5Button.gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(skill6Button.gameObject).onClick = OnButtonClick;
    }
    private void OnButtonClick(GameObject go)
    {
        if (go == createButton.gameObject)
        {
            Debug.Log("createButton");
            CreateRole();
        }
        else if (go == startButton.gameObject)
        {
            Debug.Log("startButton");

            GameManager.intance.OnReadyRun();
        }
        else if (go == createRoleButton.gameObject)
        {
            Debug.Log("CreateOtherRole");
            // The pre-increment gives ids 1, 2 and 3 to the first three presses.
            CreateOtherRole(++OtherRoleCount);
        }
        else if (go == skill1Button.gameObject)
        {
            Debug.Log("skill1Button");
            ReleaseSkill(0);
        }
        else if (go == skill2Button.gameObject)
        {
            Debug.Log("skill2Button");
            ReleaseSkill(1);
        }
        else if (go == skill3Button.gameObject)
        {
            Debug.Log("skill3Button");
            ReleaseSkill(2);
        }
        else if (go == skill4Button.gameObject)
        {
            Debug.Log("skill4Button");
            ReleaseSkill(3);
        }
        else if (go == skill5Button.gameObject)
        {
            Debug.Log("skill5Button");
            ReleaseSkill(4);
        }
        else if (go == skill6Button.gameObject)
        {
            Debug.Log("skill6Button");
            ReleaseSkill(5);
        }
    }
    private void CreateRole()
    {
        // Each press makes another player at the origin, and the fields below then point at the
        // newest one.
        roleObj = Instantiate(rolePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        if (roleObj == null)
        {
            return;
        }

        roleCharacterAttr = roleObj.GetComponent<CharacterAttribute>();

        roleCharacterAttr.roleID = roleID;
        roleCharacterAttr.clothID = clothID;
        roleCharacterAttr.faceAccessoryID = faceAccessoryID;
        roleCharacterAttr.headAccessoryID = headAccessoryID;
        roleCharacterAttr.exhaustAccessoryID = exhaustAccessoryID;
        roleCharacterAttr.mountID = mountID;
        roleCharacterAttr.playerLevel = playerLevel;
        roleCharacterAttr.playerName = playerName;
        roleCharacterAttr.roleLevel = roleLevel;
        roleCharacterAttr.mountLevel = mountLevel;
        roleCharacterAttr.skillLevels = skillLevels;
        roleCharacterAttr.characterID = characterID;

        roleCharacterAttr.Init();

        roleCharacter = roleObj.GetComponent<Character>();

        // The character list collects the player and every rival in creation order.
        CharacterMessage.intance.character.Add(roleObj.transform);
        // Only the player is handed to the camera and named the race's main player. Rivals join the character list only.
        CameraMove_zh.Instance.SetCharacter(roleObj.transform);
        CharacterAttributeOfMainPlayer.instance.mainPlayer = roleObj.transform;
    }
    /// <summary>
    /// Builds a rival from the player's settings. With id 2, the name is playerName followed by
    /// "2", characterID is 2 and local x is 3.0.
    /// </summary>
    private void CreateOtherRole(int id)
    {
        // Limits rivals to ids 1 to 3.
        if (id >= 4)
        {
            return;
        }

        GameObject go = Instantiate(rolePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        if (go == null)
        {
            return;
        }

        roleCharacterAttr = go.GetComponent<CharacterAttribute>();

        roleCharacterAttr.roleID = roleID;
        roleCharacterAttr.clothID = clothID;
        roleCharacterAttr.faceAccessoryID = faceAccessoryID;
        roleCharacterAttr.headAccessoryID = headAccessoryID;
        roleCharacterAttr.exhaustAccessoryID = exhaustAccessoryID;
        roleCharacterAttr.mountID = mountID;
        roleCharacterAttr.playerLevel = playerLevel;
        roleCharacterAttr.playerName = playerName + id;
        roleCharacterAttr.roleLevel = roleLevel;
        roleCharacterAttr.mountLevel = mountLevel;
        roleCharacterAttr.skillLevels = skillLevels;
        roleCharacterAttr.characterID = id;

        roleCharacterAttr.Init();

        roleCharacter = go.GetComponent<Character>();

        // Places rivals 1.5 units apart along x: 1.5, 3.0 and 4.5.
        Util_zh.SetLocalX(roleCharacterAttr.transform, 1.5f * id);

        CharacterMessage.intance.character.Add(go.transform);
    }

    /// <summary>
    /// Turns a button slot from 0 to 5 into a skillObj index for the role. With (int)roleID equal
    /// to 2, slot 2 becomes 2 + 6 = 8. The skill is instantiated at the origin and initialised with
    /// the player's transform.
    /// </summary>
    private void ReleaseSkill(int skillIndex)
    {
        //如果不同角色的技能挂在不同的数组里 ，这里的 skillIndex 需要根据当前角色编号作出相应计算
        skillIndex += (((int)roleID) - 1) * 6;

        Debug.Log("Skill Name : "+skillObj[skillIndex].name);

        GameObject skillobj = Instantiate(skillObj[skillIndex], Vector3.zero, Quaternion.identity) as GameObject;
        // Passes roleObj rather than roleCharacter, so the player stays the caster even after
        // rivals have been created.
        skillobj.GetComponent<SkillManager>().Init(roleObj.transform, null);
    }
}
