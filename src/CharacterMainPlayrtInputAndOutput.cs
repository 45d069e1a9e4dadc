/*
 * Turns the race HUD buttons and PC keys into the Jump, SkillRelease(slot) and PetRelease events,
 * and lets the player controller drive the HUD back: skill icons per slot, the pet button at full
 * energy, and silence overlays on the skill buttons. Awake publishes the component as intance.
 * Buttons stay hidden from Start until the race starts and are hidden again when it ends or is
 * forced to end. Each skill button ignores repeat presses for 0.5 s.
 */
using System.Collections;
using UnityEngine;

public class CharacterMainPlayrtInputAndOutput : MonoBehaviour
{
    /// <summary>
    /// Its tk2dUIItem is enabled by StarNumber when energy is full and disabled by MountMissBtn.
    /// </summary>
    public GameObject PetBtn;

    //=========Kbe=========
    private KBEngine.Account account;
    private Transform mainTransform;
    //=========Kbe=========

    public tk2dUIItem JumpBtn;
    public tk2dSprite JumpBtnSprite;
    public tk2dUIItem skillBtn;
    public tk2dUIItem _SkillBtn;
    public tk2dSprite skillSprite;
    public tk2dSprite _SkillSprite;
    /// <summary>
    /// True while the slot shows a skill icon: SkillSprite sets it and the controller clears it
    /// after casting; it gates the button and the A or S key.
    /// </summary>
    public bool skillReleaseEnable;
    public bool _SkillReleaseEnable;

    public GameObject MiddleCenter;

    private Vector3 skillBtnInitPos;

    private bool isSkillBtnClickDown;
    private float skillBtnClickDownTime;
    private float skillBtnDecelerationTime = 0.3f;
    private bool _isSkillBtnDeceleration;

    public bool isSkillBtnDeceleration
    {
        get { return _isSkillBtnDeceleration; }
        set
        {
            if (_isSkillBtnDeceleration != value)
            {
                _isSkillBtnDeceleration = value;
            }
        }
    }

    public static CharacterMainPlayrtInputAndOutput intance;

    void Awake()
    {
        intance = this;
    }

    /// <summary>
    /// 新版开启双技能
    /// </summary>
    private bool _SkillOpenEnable = true;

    void OnEnable()
    {
        // Both skill buttons share ReleaseSkill, which tells them apart by the item passed in.
        skillBtn.OnDownUIItem += ReleaseSkill;              //技能1释放
        _SkillBtn.OnDownUIItem += ReleaseSkill;             //技能2释放
        JumpBtn.OnDown += JumpBtnClick;
    }

    void OnDisable()
    {
        skillBtn.OnDownUIItem -= ReleaseSkill;
        _SkillBtn.OnDownUIItem -= ReleaseSkill;
        JumpBtn.OnDown -= JumpBtnClick;
    }

    void Start()
    {

        //初始化宠物能量UI信息
        UIPetEnergyProgress.instance.InitPetBtn();

        // The pet button starts unusable until StarNumber enables it.
        PetBtn.GetComponent<tk2dUIItem>().enabled = false;
        skillSprite.gameObject.SetActive(false);
        _SkillSprite.gameObject.SetActive(false);
        skillReleaseEnable = false;
        _SkillReleaseEnable = false;

        #region 比赛事件监听

        GameManager.intance.EndRun += OnEnd;
        GameManager.intance.ForceToEnd += OnEnd;
        GameManager.intance.StartRun += OnStart;
        #endregion

        skillBtnInitPos = skillBtn.transform.position;

        // Every button stays hidden until OnStart.
        PetBtn.gameObject.SetActive(false);
        skillBtn.gameObject.SetActive(false);
        _SkillBtn.gameObject.SetActive(false);
        JumpBtn.gameObject.SetActive(false);
        JumpBtnSprite.gameObject.SetActive(false);
        skill1Flag = false;
        skill2Flag = false;
    }

    void Update()
    {
        #region PC端快捷键
        // A and S cast a slot only while it holds a skill; Q asks for the pet whatever its state;
        // F1 and F2 put the silence overlay on slot 1 and take it off.
        if (Input.GetKeyDown(KeyCode.A) && skillReleaseEnable)
        {
            SkillReleaseBtn(1);
        }
        if (Input.GetKeyDown(KeyCode.S) && _SkillReleaseEnable)
        {
            SkillReleaseBtn(2);
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            PetReleaseBtn();
        }
        if(Input.GetKeyDown(KeyCode.F1))
        {
            SkillChenMoStart(1);
        }
        if(Input.GetKeyDown(KeyCode.F2))
        {
            SkillChenMoStop(1);
        }
        #endregion
    }

    void OnDestroy()
    {
        #region 事件销毁
        GameManager.intance.EndRun -= OnEnd;
        GameManager.intance.ForceToEnd -= OnEnd;
        GameManager.intance.StartRun -= OnStart;
        #endregion
    }

    public void SkillSprite(int roleID, int skillID, int btnID)
    {
        // Each role owns six consecutive SkillName values: roleID 2 with skillID 3 gives (2-1)*6+3
        // = 9, and the icon sprite is that enum name followed by Icon.
        SkillName name = (SkillName)((roleID - 1) * 6 + skillID);

        if (btnID == 1)
        {
            skillSprite.gameObject.SetActive(true);
            skillSprite.SetSprite(name.ToString() + "Icon");
            skillReleaseEnable = true;
            // Filling a slot clears its press lock and cancels any pending unlock.
            skill1Flag = false;
            CancelInvoke("ReturnSkill1Flag");
        }
        else if (btnID == 2)
        {
            _SkillSprite.gameObject.SetActive(true);
            _SkillSprite.SetSprite(name.ToString() + "Icon");
            _SkillReleaseEnable = true;
            skill2Flag = false;
            CancelInvoke("ReturnSkill2Flag");
        }
    }

    /// <summary>
    /// 星星数的UI显示刷新
    /// </summary>
    /// <param name="value"></param>
    /// <param name="number"></param>
    /// <param name="mountID"></param>
    public void StarNumber(int value, int number, MOUNTID mountID)
    {
        // Enables only when the count equals the target, e.g. 10 of 10; lower counts leave the
        // button as it is, and disabling is left to MountMissBtn.
        if (value == number)
            PetBtn.GetComponent<tk2dUIItem>().enabled = true;
    }

    /// <summary>
    /// 跳跃按钮响应
    /// </summary>
    public void JumpBtnClick()
    {
        // An event is null with no handler subscribed, so each one is checked before it is raised.
        if (Jump != null)
        {
            Jump();
        }
    }

    #region 技能释放按钮

    private void SkillReleaseBtnClickDown()
    {
        skillBtnClickDownTime = Time.time;
        isSkillBtnClickDown = true;
    }

    private void SkillReleaseBtnClickUp()
    {
        SkillReleaseBtn(1);
        isSkillBtnDeceleration = false;
        isSkillBtnClickDown = false;
    }

    private void OnReleaseSkill()
    {
        SkillReleaseBtn(2);
    }


    #endregion

    bool skill1Flag = false;
    bool skill2Flag = false;

    /// <summary>
    /// 技能按键
    /// </summary>
    void ReleaseSkill(tk2dUIItem item)
    {
        #region 技能释放

        // A press goes through only while the slot holds a skill and its flag is clear; the flag
        // blocks repeats for 0.5 s until ReturnSkill1Flag or ReturnSkill2Flag runs by name through
        // Invoke.
        if (item == skillBtn)
        {
            if (skillReleaseEnable)
            {
                if (!skill1Flag)
                {
                    skill1Flag = true;
                    Invoke("ReturnSkill1Flag", 0.5f);

                    SkillReleaseBtn(1);
                }
            }
        }
        else if (item == _SkillBtn)
        {
            if (_SkillReleaseEnable)
            {
                if (!skill2Flag)
                {
                    skill2Flag = true;

                    Invoke("ReturnSkill2Flag", 0.5f);

                    SkillReleaseBtn(2);
                }
            }
        }
        #endregion
    }

    private void ReturnSkill1Flag()
    {
        skill1Flag = false;
    }

    private void ReturnSkill2Flag()
    {
        skill2Flag = false;
    }

    void SkillReleaseBtn(int id)
    {
        // The non-short-circuit | passes when either slot is enabled, so this check alone does not
        // tie the id to its own slot; the button and key callers check that first.
        if (skillReleaseEnable | _SkillReleaseEnable)
        {
            if (SkillRelease != null)
            {
                SkillRelease(id);
                if (GlobalData.gameModeType == GameModeType.Guide)
                {
                    NovicePractise.intance.ReleaseSkill();
                }
            }
        }

    }

    public void PetReleaseBtn()
    {
        if (PetRelease != null)
        {
            PetRelease();

            if (GlobalData.gameModeType == GameModeType.Guide)
            {
                NovicePractise.intance.ReleaseSkill();
            }
        }
    }

    public void MountMissBtn()
    {
        PetBtn.GetComponent<tk2dUIItem>().enabled = false;
    }

    public void SkillMissBtn()
    {
        skillSprite.gameObject.SetActive(false);
    }

    public void SkillChenMoStart(int skillBtnID)
    {
        if (skillBtnID == 1)
        {
            // Disabling the tk2dUIItem stops presses and the child named ChenMo shows the overlay;
            // SkillChenMoStop undoes both for the same button.
            skillBtn.enabled = false;
            skillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
        }

        if (skillBtnID == 2)
        {
            _SkillBtn.enabled = false;
            _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
        }
    }

    public void SkillChenMoStop(int skillBtnID)
    {
        if (skillBtnID == 1)
        {
            skillBtn.enabled = true;
            skillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
        }
        if (skillBtnID == 2)
        {
            _SkillBtn.enabled = true;
            _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
        }
    }

    /// <summary>
    /// Puts the same overlay on both buttons for time seconds, then lifts it.
    /// </summary>
    IEnumerator skillChenMo(float time)
    {
        skillBtn.enabled = false;
        _SkillBtn.enabled = false;
        skillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
        _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
        yield return new WaitForSeconds(time);
        skillBtn.enabled = true;
        _SkillBtn.enabled = true;
        skillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
        _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
    }

    #region 比赛事件

    void OnStart()
    {
        // Guide mode keeps the buttons hidden here; the second skill button appears only with
        // _SkillOpenEnable set.
        if (GlobalData.gameModeType != GameModeType.Guide)
        {
            PetBtn.gameObject.SetActive(true);
            skillBtn.gameObject.SetActive(true);
            JumpBtn.gameObject.SetActive(true);
            JumpBtnSprite.gameObject.SetActive(true);
            if (_SkillOpenEnable)
            {
                _SkillBtn.gameObject.SetActive(true);
            }
        }
    }

    void OnEnd()
    {
        // Runs for both a normal and a forced end.
        PetBtn.gameObject.SetActive(false);
        skillBtn.gameObject.SetActive(false);
        _SkillBtn.gameObject.SetActive(false);
        JumpBtn.gameObject.SetActive(false);
        JumpBtnSprite.gameObject.SetActive(false);

    }
    #endregion

    void SkillSpriteRandom(int value, int skillID)
    {
    }

    /// <summary>
    /// Jump and PetRelease carry no data; SkillRelease passes the slot number, 1 or 2.
    /// </summary>
    public delegate void InputEvent();
    public event InputEvent Jump;
    public event InputEvent PetRelease;
    public delegate void _InputEvent(int i);
    public event _InputEvent SkillRelease;
}
