/*
 * Runs a scripted tutorial as a numbered state machine, pausing the game with Time.timeScale to
 * show dialogue and resuming it while the player acts. In Guide mode it drops the character in,
 * waits for the first landing, then steps through jump, skill, mine, ultimate and mount lessons;
 * Practice mode jumps straight to the final, empty state. Other sources drive each transition
 * through SetTeachingState: named trigger colliders, a click after a frame countdown in Update,
 * delayed coroutines, and the public GetSkill and ReleaseSkill calls. Two shared values coordinate
 * this: state is the step now shown, and stateId is the step a click moves to.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class NovicePractise: MonoBehaviour
{
    //事件统一在此分支语句设置，无需在Start方法声明
    public static NovicePractise intance;
    private delegate void GuideEvent();//事件委托
    
    private Character mainCharacter;
    private GameObject mainPlayer;
    private GameObject blackboard;//教程动态生成的话筒
    private GameObject finger;//手指标示符
    private GameObject player;//主公妹子
    private GameObject guider;//引导精灵
    private GameObject word_guider;//引导精灵的对话
    private GameObject word_player;//主公妹子的对话
    private tk2dSprite sprite_guider;//引导精灵对话框角标
    private TextMesh guider_word;//引导精灵的对话文本
    private tk2dSprite sprite_player;//主公妹子对话框角标
    private TextMesh player_word;//主公妹子对话文本
    private GameObject jumpBtn;
    private GameObject skillBtn; 
    private tk2dUIItem petBtn; 
    private GameObject lucencyMask;//半透明遮罩
    private GameObject barrage;//弹幕
    /// <summary>
    /// Last state SetTeachingState applied; it ignores a request for the same value, and
    /// WaitForAlive resets this to 0 to force a re-entry.
    /// </summary>
    private int state = 0;//当前状态
    /// <summary>
    /// Pending target for the next click or countdown, kept through the stateId property so it
    /// never moves backwards.
    /// </summary>
    private int _stateId;//当前状态Id
    /// <summary>
    /// Set on the first ground contact in Guide mode so the landing effect and the State_2 timer
    /// start only once.
    /// </summary>
    private bool isHaveFristLanding;

    private const int State_1 = 1;
    private const int State_2 = 2;
    private const int State_3 = 3;
    private const int State_4 = 4;
    private const int State_5 = 5;
    private const int State_6 = 6;
    private const int State_7 = 7;
    private const int State_8 = 8;
    private const int State_9 = 9;
    private const int State_10 = 10;
    private const int State_11 = 11;
    private const int State_12 = 12;
    private const int State_13 = 13;
    private const int State_14 = 14;
    private const int State_15 = 15;
    private const int State_16 = 16;
    private const int State_17 = 17;
    private const int State_18 = 18;
    private const int State_19 = 19;
    private const int State_20 = 20;
    private const int State_21 = 21;
    private const int State_22 = 22;
    private const int State_23 = 23;
    private const int State_24 = 24;
    private const int State_25 = 25;
    private const int State_26 = 26;
    private const int State_27 = 27;

    void Awake()
    {
        intance = this; 
    }

    //状态划分
    int stateId
    {
        get { return _stateId; }
        // Clamps any lower value to the current one; for example, with _stateId at 10, assigning 5
        // leaves it at 10, so a state can only raise the pending target.
        set { if(value < _stateId) value = _stateId; _stateId = value; }
    }

    void OnDestroy()
    {
        // Removes the handler that Start subscribed so the button no longer calls into this
        // component after it is gone.
        skipBtn.OnClick -= SkipBtnClick;
    }

    void SkipBtnClick()
    {
        // Clears the tutorial flag and moves the UI tutorial flag from 1 to 2 before SomeDataDeal
        // saves them; timeScale is restored because the tutorial may be paused when the button is
        // pressed.
        AccountInformation.Instance.isNewPlayer_practise = 0;
        if(1 == AccountInformation.Instance.isNewPlayer_ui)
        {
            AccountInformation.Instance.isNewPlayer_ui = 2;
        }
        AccountInformation.Instance.SomeDataDeal();
        Time.timeScale = 1;
        GlobalData.LoadLevel("PVELoadingScene", "UIScene");
    }

    void Start()
    {
        // Loads the overlay prefab and parents it to the UI middle-centre anchor; every dialogue,
        // finger, mask and barrage object below is found by child path inside it, so renaming a
        // child breaks Start.
        blackboard = Instantiate(Resources.Load("NoviceTutorial/NoviceTutorial")) as GameObject;
        blackboard.transform.parent = CharacterMainPlayrtInputAndOutput.intance.MiddleCenter.transform;

        jumpBtn = CharacterMainPlayrtInputAndOutput.intance.JumpBtnSprite.gameObject;
        skillBtn = CharacterMainPlayrtInputAndOutput.intance.skillBtn.gameObject;
        petBtn = UIPetEnergyProgress.instance.petBtn;

        player = blackboard.transform.FindChild("player").gameObject;
        guider = blackboard.transform.FindChild("guider").gameObject;
        finger = blackboard.transform.FindChild("finger").gameObject;
        word_guider = guider.transform.FindChild("sprite").gameObject;
        word_player = player.transform.FindChild("sprite").gameObject;
        sprite_guider = word_guider.transform.FindChild("sprite").GetComponent<tk2dSprite>();
        guider_word = word_guider.transform.FindChild("word").GetComponent<TextMesh>();
        sprite_player = word_player.transform.FindChild("sprite").GetComponent<tk2dSprite>();
        player_word = word_player.transform.FindChild("word").GetComponent<TextMesh>();
        skipBtn = blackboard.transform.FindChild("Anchor (UpperRight)/skipBtn").GetComponent<tk2dUIItem>();
        // The skip button is wired now but stays hidden until CheckLocalNet sees a successful
        // request.
        skipBtn.OnClick += SkipBtnClick;
        skipBtn.gameObject.SetActive(false);
        StartCoroutine(CheckLocalNet());


        player.SetActive(false);
        finger.SetActive(false);
        guider.SetActive(false);

        // Resets the flags; isLose set to true makes the finger pulse begin by shrinking.
        state = 0;
        isHaveFristLanding = false;
        clickEnable = false;
        isTiming = false; 
        isJumpEvent = false;
        isLose = true;
        // Screen width in hundreds of pixels; on a 1600-pixel-wide screen this is 16, so the
        // dialogue boxes below sit 1 unit beside the skill and jump buttons.
        screenWidth = (Screen.width / 100f);

        player.transform.localPosition = new Vector3(skillBtn.transform.position.x + screenWidth / 16, -0.1f, -0.1f);

        guider.transform.localPosition = new Vector3(jumpBtn.transform.position.x - screenWidth / 16, 0, -0.1f);

        // The blackboard sprite is the dimming layer: alpha 0 here, black at 0.7 alpha in the
        // dialogue states, and Vector4.zero (fully transparent) to clear it.
        blackboard.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        lucencyMask = blackboard.transform.FindChild("lucencyMask").gameObject;

        if(GlobalData.gameModeType == GameModeType.Guide)
        {
            // In Guide mode this component sits on a child of the player, so the parent is the
            // character it moves and animates.
            mainPlayer = transform.parent.gameObject;
            mainCharacter = mainPlayer.GetComponent<Character>();
     
            barrage = blackboard.transform.FindChild("barrage").gameObject;
            Camera.main.transform.position = new Vector3(8, 0, -10);
            mainPlayer.transform.position = new Vector3(4f, 6f, -1.22f);
            // Holds the character until StateOne clears isfinal and starts its fall.
            mainCharacter.isfinal = true;

            // The first step comes after a 1-second scaled delay, which elapses only while
            // timeScale is nonzero.
            StartCoroutine(waitToGoNextState(1f, State_1));
        }
        else if(GlobalData.gameModeType == GameModeType.Practice)
        {
            // Practice mode turns off the overlay collider and goes straight to State_27, which
            // hides every tutorial element, then starts the task display.
            blackboard.GetComponent<BoxCollider>().enabled = false;
            SetTeachingState(NovicePractise.State_27);
            TaskShowManager.instance.ClickStart();
        }
    }

    IEnumerator CheckLocalNet()
    {
            // Requests an address built from KBEMain.ipStr[1]; the skip button appears only when
            // the request completes with no error.
            string LocalURL = "http://" + KBEMain.ipStr[1];
            WWW www = new WWW(LocalURL);
            while(!www.isDone)
            {
                yield return www;
                if(www.error == null)
                {
                    skipBtn.gameObject.SetActive(true);
                }
            }
    }

    void Update()
    {
        // Counts rendered frames rather than seconds because Update keeps running while timeScale
        // is 0; after TimeKeep(20, …) the 21st Update sets clickEnable, so a click is accepted
        // from that frame on.
        if(isTiming)
        {
            if(timeSpeed >= timingLength)
            {
                isTiming = false;
                clickEnable = true;
            }
            timeSpeed++;
        }

        if(clickEnable && Input.GetMouseButtonDown(0))
        {
            // When a state has armed a jump, the click makes the character jump with jumpId and
            // then advances to the pending stateId in the same frame.
            if(isJumpEvent)
            {
                Jump(); 
            }
            SetTeachingState(stateId);
            clickEnable = false;
        }


        // Pulses the finger while it is visible: each frame the scale shrinks by 0.015 down to
        // 0.7, then grows back to 1, so each half-cycle lasts about 20 frames.
        if(finger.activeSelf)
        {
            if(isLose)
            {
                finger.transform.localScale -= new Vector3(0.015f, 0.015f, 0);
                {
                    if(finger.transform.localScale.x <= 0.7f)
                    {
                        isLose = false;
                        finger.transform.localScale = new Vector3(0.7f,0.7f,1);
                    }
                }
            }
            else
            {
                finger.transform.localScale += new Vector3(0.015f, 0.015f, 0);
                {
                    if(finger.transform.localScale.x >= 1f)
                    {
                        isLose = true;
                        finger.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
        }


        // Pressing F removes the tutorial: it re-enables the JumpBtn under the overlay's parent,
        // destroys the overlay, deactivates this object and unpauses the game.
        if(Input.GetKeyDown(KeyCode.F))
        {
            blackboard.transform.parent.FindChild("JumpBtn").gameObject.SetActive(true);
            Destroy(blackboard);
            gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Trigger-driven steps only apply in Guide mode.
        if(GlobalData.gameModeType == GameModeType.Guide)   
        {
            if(collision.CompareTag("earth") && !isHaveFristLanding)
            {
                // First ground contact: spawns a dust effect slightly below and in front of the
                // character, shakes the camera, switches to idle after 0.1 s, and schedules
                // State_2 after 1.5 s of scaled time.
                Instantiate(Resources.Load("Effect/AshExplode"), transform.position + new Vector3(0.2f, -0.5f, -3), Quaternion.identity);
                CameraMove_zh.Instance.ShakeCamera(0.06f, 0.0005f);
                isHaveFristLanding = true;
                Invoke("SetMainPlayIdleAnim", 0.1f);
                StartCoroutine(waitToGoNextState(1.5f, State_2));
            }
            // Level markers tagged AIJump_0 are told apart by object name, each starting the
            // lesson for the obstacle ahead; entering one again while its state is current changes
            // nothing, because SetTeachingState ignores repeats.
            if(collision.CompareTag("AIJump_0") && collision.name == "Jump")
            {
                SetTeachingState(NovicePractise.State_4);
            }
            if(collision.CompareTag("AIJump_0") && collision.name == "Prop")
            {
                SetTeachingState(NovicePractise.State_11);
            }
            if(collision.CompareTag("AIJump_0") && collision.name == "Mine")
            {
                SetTeachingState(NovicePractise.State_16);
            }
            if(collision.CompareTag("AIJump_0") && collision.name == "Say")
            {
                SetTeachingState(NovicePractise.State_22);
            }
        }
    }

    void Jump()
    {
        if(isJumpEvent)
        {
            isJumpEvent = false;
            // An armed jump goes through OnJump with the lesson's id (1 or 2); it is disarmed
            // first so the next click does not repeat it.
            mainPlayer.GetComponent<CharacterControlOfMianPlayer>().OnJump(jumpId);
        }
        else
        {
            mainPlayer.GetComponent<CharacterControlOfMianPlayer>().Jump();
        }
    }

    #region 状态分支
    void SetTeachingState(int newState)
    {
        Debuger.Log("SetTeachingState:    " + newState);
        // Repeated requests for the current state do nothing, which keeps a state's setup from
        // running twice.
        if(state == newState)  return;
        // State is recorded before dispatch, so a state method can read its own number through
        // ReleaseSkill or WaitForAlive.
        state = newState;
        switch(newState)
        {
            case State_1:
                StateOne();
                break;
            case State_2:
                StateTwo();
                break;
            case State_3:
                StateThree();
                break;
            case State_4:
                StateFour();
                break;
            case State_5:
                StateFive();
                break;
            case State_6:
                StateSix();
                break;
            case State_7:
                StateSeven();
                break;
            case State_8:
                StateEight();
                break;
            case State_9:
                StateNine();
                break;
            case State_10:
                StateTen();
                break;
            case State_11:
                StateEleven();
                break;
            case State_12:
                StateTwelve();
                break;
            case State_13:
                StateThirteen();
                break;
            case State_14:
                StateFourteen();
                break;
            case State_15:
                StateFifteen();
                break;
            case State_16:
                StateSixteen();
                break;
            case State_17:
                StateSeventeen();
                break;
            case State_18:
                StateEighteen();
                break;
            case State_19:
                StateNineteen();
                break;
            case State_20:
                StateTwenty();
                break;
            case State_21:
                StateTwentyOne();
                break;
            case State_22:
                StateTwentyTwo();
                break;
            case State_23:
                StateTwentyThree();
                break;
            case State_24:
                StateTwentyFour();
                break;
            case State_25:
                StateTwentyFive();
                break;
            case State_26:
                StateTwentySix();
                break;
            case State_27:
                StateTwentySeven();
                break;
            default: break;
        }
    }

    float screenWidth;

    private GuideEvent SetState;
    private bool isTiming;
    private int timingLength;
    private int timeSpeed;
    private bool isJumpEvent;
    private int jumpId;
    private int count;
    private bool isLose;
    private bool clickEnable;
    private tk2dUIItem skipBtn;
    void TimeKeep(int frameCount, int nextState)
    {
        // Arms the Update frame countdown and sets the pending target; because stateId only rises,
        // a nextState below the current target is ignored and the click goes to the higher one.
        timeSpeed = 0;
        timingLength = frameCount;
        isTiming = true;
        stateId = nextState;
    }

    private void StateOne()
    {
        // Unpauses, sets the forest theme and starts the run, then releases the character and
        // plays the fall animation after 0.1 s; the landing that follows reaches OnTriggerEnter.
        Time.timeScale = 1f;
        GlobalData.mapTheme = MapTheme.Forest;
        GameManager.intance.GameStart();
        mainCharacter.isfinal = false;
        Invoke("SetMainPlayDownAnim", 0.1f);
    }

    void SetMainPlayDownAnim()
    {
        mainCharacter.GetCharacterAnim().SetToFallAnimation(mainPlayer);
    }

    void SetMainPlayIdleAnim()
    {
        mainCharacter.GetCharacterAnim().SetAnimationToIdle(mainPlayer);
        mainCharacter.Heart();
    }

    private void StateTwo()
    {
        // Puts the character into its run state and pauses the game under the dimmed overlay for
        // the welcome line; after 20 frames a click moves to State_3.
        mainCharacter.GetFSM().SetCurrentState(Character_RunState.Instance());
        mainCharacter.RetrunHeart();
        CameraMove_zh.Instance.IsStart = true; 
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f);
        word_player.SetActive(false);
        guider.SetActive(true);
        guider_word.text = "欢迎来到酷跑世界，我将\n一步步把你培养成酷跑大师";
        sprite_guider.SetSprite("17");
        TimeKeep(20, State_3);
    }

    private void StateThree()
    {
        // Shows the "jiantou" child on the character, clears the dimming, resumes time and turns
        // off the overlay collider so it no longer covers the play area.
        mainPlayer.transform.FindChild("People").FindChild("jiantou").gameObject.SetActive(true);
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        guider.SetActive(false);
        Time.timeScale = 1;
        blackboard.collider.enabled = false;
    }

    private void StateFour()
    {
        // Pauses for the first jump prompt; the next click calls OnJump(1) and moves to State_5 as
        // long as the pending target is not already higher.
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f);
        player.SetActive(true);
        word_player.SetActive(true); 
        // Moves the dialogue box 0.2 units toward the camera; each entry into this state moves it
        // again.
        player.transform.position -= Vector3.forward * 0.2f;
        sprite_player.SetSprite("15");
        player.GetComponent<tk2dSprite>().SetSprite("guider");
        player.transform.FindChild("bg").FindChild("name").GetComponent<tk2dSprite>().SetSprite("巴赛岛居民");
        player_word.text = "遇到障碍物了，点击屏幕\n任意位置进行跳跃，跳！";
        isJumpEvent = true;
        jumpId = 1;
        clickEnable = true;
        stateId = NovicePractise.State_5;
    }

    private void StateFive()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        // Hides the prompt and, 0.3 s of scaled time later, opens the second-jump prompt at
        // State_9.
        StartCoroutine(waitToGoNextState(0.3f,NovicePractise.State_9));
    }

    private void StateSix()
    {
        mainPlayer.transform.FindChild("People").FindChild("jiantou").gameObject.SetActive(true);
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        guider.SetActive(false);
        Time.timeScale = 1;
        blackboard.collider.enabled = false;
    }

    private void StateSeven()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f);
        player.SetActive(true);
        word_player.SetActive(true);
        player.transform.position -= Vector3.forward * 0.2f;
        sprite_player.SetSprite("15");
        player.GetComponent<tk2dSprite>().SetSprite("guider");
        player.transform.FindChild("bg").FindChild("name").GetComponent<tk2dSprite>().SetSprite("巴赛岛居民");
        player_word.text = "还不够！再次点击进行二连跳！"; 
        jumpBtn.SetActive(true);
        isJumpEvent = true;
        jumpId = 1;
        clickEnable = true;
        stateId = NovicePractise.State_8;
    }

    private void StateEight()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        StartCoroutine(waitToGoNextState(0.3f, NovicePractise.State_9));
    }

    private void StateNine()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f);
        player.SetActive(true);
        sprite_player.SetSprite("14");
        player_word.text = "还不够！再次点击进行二连跳！";
        isJumpEvent = true;
        // jumpId 2 passes the second jump of the pair to OnJump; the click then moves to State_10.
        jumpId = 2;
        clickEnable = true;
        stateId = NovicePractise.State_10;
    }

    private void StateTen()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        // Shows praise text on the barrage and slides it in and out; InsertWord is started by
        // name, as KillEvent does.
        barrage.transform.FindChild("wordText").GetComponent<TextMesh>().text = "干的漂亮！";
        StartCoroutine("InsertWord");
    }
     
    private void StateEleven()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f);
        player.SetActive(true);
        sprite_player.SetSprite("13");
        player_word.text = "吃掉前面那个彩色球，\n你会随机获得一个技能";
        // Pauses for the prop prompt; after 20 frames a click resumes play through State_12.
        TimeKeep(20, NovicePractise.State_12);
    }

    private void StateTwelve()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        // The skill button stops taking clicks until State_14 enables it again, so the player
        // cannot use the skill before the lesson explains it.
        skillBtn.collider.enabled = false;
    }

    private void StateThirteen()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f);
        guider.SetActive(true);
        lucencyMask.SetActive(true);
        skillBtn.SetActive(true);
        // Places the half-transparent mask over the skill button at z -7.4; the finger at z -8 is
        // closer to the camera (which sits at z -10), so it draws in front of the mask.
        lucencyMask.transform.position = new Vector3(skillBtn.transform.position.x, skillBtn.transform.position.y, -7.4f);
        sprite_guider.SetSprite("12");
        guider_word.text = "哇哦，是滑板技能";
        // After 20 frames a click opens State_14, where the lesson waits for ReleaseSkill rather
        // than another click.
        TimeKeep(20, NovicePractise.State_14);
    }

    private void StateFourteen()
    {
        Time.timeScale = 0;
        finger.SetActive(true);
        skillBtn.collider.enabled = true;
        // Puts the finger 0.47 right of and 0.55 below the skill button centre, so it points at
        // the button; the same offset is used for the pet button.
        finger.transform.position = new Vector3(skillBtn.transform.position.x + 0.47f, skillBtn.transform.position.y - 0.55f, -8f);
        sprite_guider.SetSprite("11");
        guider_word.text = "滑板能够让你加速一段时间，\n点击技能图标使用技能";
    }

    private void StateFifteen()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
    }

    private void StateSixteen()
    {
        // If the character is dead, the lesson waits in WaitForAlive and re-enters this state once
        // the character is alive again; the by-name stop cancels any earlier wait first.
        if(mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", NovicePractise.State_16);
            return;
        }
        Time.timeScale = 0;
        // Spawns a mine 1.5 units ahead of the character at a fixed height and clears its conjure
        // field before resizing its collider.
        Transform mine = MonoSingleton<AssembleModel>.Instance.Spawner("Mine", new Vector3(mainPlayer.transform.position.x + 1.5f, -1.66f, -1.1f), Quaternion.identity, string.Empty ,"prefabs");
        mine.GetComponent<Mine>().conjure = null;
        mine.FindChild("Collider").GetComponent<BoxCollider>().size = new Vector3(0.61f, 1.5f, 1f);
        mine.FindChild("Collider").GetComponent<BoxCollider>().size = new Vector3(0, 0.7f, 0);
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f); 
        player.SetActive(true);
        sprite_player.SetSprite("10");//地雷特写
        player_word.text = "这是敌人释放的地雷技能，\n尝试着通过跳跃躲避他们！";
        // The mine prompt arms a single jump (jumpId 1) and moves to State_17 on click.
        isJumpEvent = true;
        jumpId = 1;
        clickEnable = true;
        stateId = NovicePractise.State_17;
    }

    private void StateSeventeen()
    {
        Time.timeScale = 1;
        finger.SetActive(false);
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        isJumpEvent = false;
    }

    private void StateEighteen()
    {
        Time.timeScale = 0;
        isJumpEvent = false;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f); 
        guider.SetActive(true);
        guider_word.text = "你被敌人击杀了，\n不过别着急，我们还有机会";
        // After the death message a click resumes play through State_19; ReleaseSkill from
        // State_18 also leads to State_19.
        clickEnable = true;
        stateId = NovicePractise.State_19;
        sprite_guider.SetSprite("9");
    }

    private void StateNineteen()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
    }

    private void StateTwenty()
    {
        if(mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", NovicePractise.State_20);
            return;
        }
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f); 
        finger.SetActive(true);
        // Re-enables the skill button and highlights it; stateId is set but clickEnable is not, so
        // this state advances only when ReleaseSkill moves it to State_21.
        skillBtn.collider.enabled = true;
        lucencyMask.SetActive(true);
        lucencyMask.transform.position = new Vector3(skillBtn.transform.position.x, skillBtn.transform.position.y, -7.4f);

        finger.transform.position = new Vector3(skillBtn.transform.position.x + 0.47f, skillBtn.transform.position.y - 0.55f, -8f);

        guider.SetActive(true);
        guider_word.text = "使用你的大招精灵冲击\n一举击杀前方所有敌人吧";
        sprite_guider.SetSprite("3");
        stateId = NovicePractise.State_21;
    }

    private void StateTwentyOne()
    {
        // Shows the pet button but keeps its input item disabled until State_24; z -7.5 puts it
        // closer to the camera than the mask at -7.4.
        petBtn.gameObject.SetActive(true);
        petBtn.enabled = false;
        petBtn.transform.position = new Vector3(petBtn.transform.position.x, petBtn.transform.position.y, -7.5f);

        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        isJumpEvent = false;
    }
        
    private void StateTwentyTwo()
    {
        if(mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", NovicePractise.State_22);
            return;
        }
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f); 
        guider.SetActive(true);
        guider_word.text = "他们竟然使用坐骑，不过无需\n担心，快召唤出你的坐骑吧，当星\n星能量收集满就可以召唤坐骑了";
        // After the mount explanation a click resumes play through State_23.
        clickEnable = true;
        stateId = NovicePractise.State_23;
    }

    IEnumerator WaitForAlive(int stage)
    {
        // yield return 1 waits one frame per check; the loop only watches for the death state to
        // end.
        while(mainCharacter.currentState == StateName.DeathState)
        {
            yield return 1;
        }
        // Clearing state when it already equals the target lets SetTeachingState run the setup
        // again instead of returning early.
        if(state == stage) state = 0;
        SetTeachingState(stage);
    }

    private void StateTwentyThree()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
    }
         
    private void StateTwentyFour()
    {
        if(mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", NovicePractise.State_24);
            return;
        }
        Time.timeScale = 0;
        // Enables the pet button and points the finger and mask at it; ReleaseSkill moves this
        // state to State_25.
        petBtn.enabled = true;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f); 
        finger.SetActive(true);
        finger.transform.position = new Vector3(petBtn.transform.position.x + 0.47f, petBtn.transform.position.y - 0.55f, -8f);
        lucencyMask.SetActive(true);
        lucencyMask.transform.position = new Vector3(petBtn.transform.position.x, petBtn.transform.position.y, -7.4f);
        guider.SetActive(true);
        guider_word.text = "坐骑能量已集满，点击坐骑图标\n召唤坐骑";
    }

    private void StateTwentyFive()
    {
        Time.timeScale = 1;
        petBtn.enabled = false;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        guider.SetActive(false);

        // Goes through the public guard, so State_26 is scheduled once, after 1 s of scaled time,
        // and only while the pending target is below it.
        WaitToGoNextState(1f, NovicePractise.State_26);
    }

    private void StateTwentySix()
    {
        // If the character is dead or not mounted, this prompt is not shown; WaitForAlive waits
        // out any death and then applies State_27.
        if(mainCharacter.currentState == StateName.DeathState || !mainCharacter.isMount)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", NovicePractise.State_27);
            return;
        }
        Time.timeScale = 0;
        // Re-enables the pet button for the second press; ReleaseSkill then finishes at State_27.
        petBtn.enabled = true;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 0.7f); 
        finger.SetActive(true);
        finger.transform.position = new Vector3(petBtn.transform.position.x + 0.47f, petBtn.transform.position.y - 0.55f, -8f);
        lucencyMask.SetActive(true);
        lucencyMask.transform.position = new Vector3(petBtn.transform.position.x, petBtn.transform.position.y, -7.4f);
        guider.SetActive(true);
        guider_word.text = "再次点击坐骑可以释放坐骑\n技能哦，快试试吧！";
    }

    private void StateTwentySeven()
    {
        // Final state: clears the dimming, finger, mask and guider and leaves the game running;
        // Practice mode starts here.
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        guider.SetActive(false);
    }
    //成功获取技能
    public void GetSkill(int skillId, int nextState)
    {
        // Calls made while this tutorial object is inactive are ignored.
        if(!gameObject.activeSelf) return;

        // Locks the skill button again, applies the chosen skill, and moves to the caller's
        // nextState after 0.5 s of scaled time.
        skillBtn.collider.enabled = false;
        CharacterControlOfMianPlayer.instance.SkillChoose(skillId);
        StartCoroutine(waitToGoNextState(0.5f, nextState));
    }

    //释放技能
    public void ReleaseSkill()
    {
        if(!gameObject.activeSelf) return;
        // Maps each state that waits for a skill or mount press to its follow-up; in any other
        // state the call does nothing.
        if(state == NovicePractise.State_14)
        {
            SetTeachingState(NovicePractise.State_15);
        }
        else if(state == NovicePractise.State_18)
        {
            SetTeachingState(NovicePractise.State_19);
        }
        else if(state == NovicePractise.State_20)
        {
            SetTeachingState(NovicePractise.State_21);
        }
        else if(state == NovicePractise.State_24)
        {
            SetTeachingState(NovicePractise.State_25);
        }
        else if(state == NovicePractise.State_26)
        {
            SetTeachingState(NovicePractise.State_27);
        }
    }

    public void GetEndEvent()
    {
        // Hides the skip button and clears the tutorial flag; SomeDataDeal runs only if the flag
        // was still set, so repeated calls save nothing more.
        if(skipBtn.gameObject.activeSelf) skipBtn.gameObject.SetActive(false);
        if(AccountInformation.Instance.isNewPlayer_practise != 0)
        {
            AccountInformation.Instance.isNewPlayer_practise = 0;
            AccountInformation.Instance.SomeDataDeal();
        }
    }

    void KillEvent()
    {
        // Changes the barrage sprite and replays the slide-in, restarting InsertWord by name.
        barrage.transform.FindChild("word").GetComponent<tk2dSprite>().SetSprite("16");
        StartCoroutine("InsertWord");
    }

    public void WaitToGoNextState(float t, int nextState)
    {
        // Schedules a delayed transition only when nextState is above the pending target, and
        // raises that target at once; for example, with stateId at 24, WaitToGoNextState(1, 26)
        // schedules and sets 26, and a second identical call finds 26 not below 26 and does
        // nothing.
        if(stateId < nextState)
        { 
            stateId = nextState;
            StartCoroutine(waitToGoNextState(t, nextState));
        }
    }

    IEnumerator waitToGoNextState(float t, int nextState)
    {
        // WaitForSeconds uses scaled time, so a pause started in the meantime delays the
        // transition until timeScale is nonzero again.
        yield return new WaitForSeconds(t);
        SetTeachingState(nextState);
    }

    IEnumerator InsertWord()
    {
        // Slides the barrage to 0.5 units left of the guider over 0.2 s, holds it for 1 s, then
        // moves it to x = 8 over 0.3 s; both waits use scaled time.
        yield return new WaitForSeconds(0.3f);
        iTween.MoveTo(barrage, iTween.Hash("x", guider.transform.position.x - 0.5f, "time", 0.2f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(1f);
        iTween.MoveTo(barrage, iTween.Hash("x", 8, "time", 0.3f, "easetype", iTween.EaseType.linear));
    }

}
#endregion
