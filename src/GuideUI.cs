/*
 * Runs a scripted tutorial overlay as numbered steps, where each step is a coroutine named
 * GuideStepN that the curStep setter starts after stopping the previous one. JudgeGuide decides
 * whether the guide begins at step 5. Presses on the overlay's TargetBtn trigger the real button
 * underneath and then advance curStep. A typical step hides the hint, hand, mask and dialog, moves
 * TargetBtn over the next real button, shrinks the mask onto it and shows the dialog again. Step 8
 * leads to step 9, which hides the panel and clears the new-player flag.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 更新玩家的新手引导
/// </summary>
public class GuideUI : MonoBehaviour
{
    /// <summary>
    /// -1 means no step has run yet, so the first assignment has nothing to stop.
    /// </summary>
    private int _curStep = -1;
    /// <summary>
    /// Assigning the value it already holds does nothing, so a running step is not restarted. Any
    /// new value needs a matching GuideStepN method, because the coroutine is started and stopped
    /// by that string name.
    /// </summary>
    public int curStep { get { return _curStep; } set { 
        if (_curStep != value) { 
            if (_curStep != -1) { 
                StopCoroutine("GuideStep"+_curStep); 
            } 
            _curStep = value; 
            StartCoroutine("GuideStep"+_curStep); 
        } } }
    public GameObject GuidePanel;
    public tk2dUIItem TargetBtn;
    /// <summary>
    /// The x and y follow the current target, while z keeps the overlay button's own depth as
    /// captured in JudgeGuide.
    /// </summary>
    Vector3 TargetBtnPos;
    public Transform clickHint;
    
    public Transform MaskTrans;
    /// <summary>
    /// This is the centre the mask tweens to. It is copied from TargetBtnPos in SetTargetBtn and
    /// again in steps 1 and 2.
    /// </summary>
    Vector3 TargetMaskPos;
    public tk2dSlicedSprite BG;
    /// <summary>
    /// Most steps set the alpha to 0 to hide the backdrop before AlphaTo brings it back up with
    /// 0.7, the same alpha this field starts with.
    /// </summary>
    Vector4 BGColor = new Vector4(1, 1, 1, 0.7f);

    public GameObject persion;
    public GameObject DialogPanel;
    TextMesh DialogText;
    Transform DialogArrow;
    public tk2dUIItem DialogBtn;
    public Transform Hand;

    public static bool isGuide = false;
    public static GuideUI instance;
    void Awake()
    {
        instance = this;
    }
    void OnEnable()
    {
        // Adding handlers here and removing them in OnDisable keeps exactly one subscription per
        // enable cycle. The overlay reacts on press (OnDown), not on release.
        DialogBtn.OnClick += DialogBtnClick;
        TargetBtn.OnDown += TargetBtnClick;
    }
    void OnDisable()
    {
        DialogBtn.OnClick -= DialogBtnClick;
        TargetBtn.OnDown -= TargetBtnClick;
    }
    void Start()
    {}
    public void JudgeGuide()
    {
        // A value of 1 (the tutorial finished) starts the guide at step 5; a value of 2 (the
        // tutorial skipped) instead makes a pet and sets the value to 0 without showing the guide.
        if (AccountInformation.Instance.isNewPlayer_ui == 1) {
            // Children are looked up here, not in Awake, so every step assumes JudgeGuide ran with
            // the 1 branch first.
            DialogText = DialogPanel.transform.FindChild("word").GetComponent<TextMesh>();
            DialogArrow = DialogPanel.transform.FindChild("Arrow");
            MaskTrans = transform.FindChild("Guide/Mask");
            TargetBtnPos.z = TargetBtn.transform.position.z;
            TargetMaskPos.z = MaskTrans.position.z;

            curStep = 5;
            isGuide = true;
            GuidePanel.SetActive(true);
        }
        else if (AccountInformation.Instance.isNewPlayer_ui == 2) {
            PetManager.instance.CreateNewPet(EggQuality.Level_C);
            PetManager.instance.CurUsePet = PetManager.instance.GetShowPet();
            AccountInformation.Instance.isNewPlayer_ui = 0;
            AccountInformation.Instance.SomeDataDeal();
        }
    }
    void DialogBtnClick()
    {
        if (curStep == 4)
            StartCoroutine("GuidePet5");
    }
    /// <summary>
    /// Each branch first calls the real button's own handler, so the game acts as if the player had
    /// pressed it, and then advances the step. Presses at any other step are ignored.
    /// </summary>
    void TargetBtnClick()
    {
        if (curStep == 1)
        {
            MainSceneManager.instance.NormalModeBtnClick();
            curStep++;
        }
        else if (curStep == 2)
        {
            RoomControl.instance.MatchPlayerBtnClick();
            curStep++;
        }
        else if (curStep == 5)
        {
            MainSceneManager.instance.CharacterBtnClick();
            curStep++;
        }
        else if (curStep == 6)
        {
            CharacterAttribute_UI.instance.UpgradeBtnClick();
            // The upgrade just asked for lands later (after its payment), so it is counted here: reaching
            // level 10 skips step 7 and goes to 8; below that, step 7 repeats upgrades until level 10.
            if (CharacterShow.instance.RoleAttributes.level + 1 >= 10) { 
                curStep += 2; 
            } else { curStep++;
                }
        }else if (curStep == 7)
        {
            CharacterAttribute_UI.instance.UpgradeBtnClick();
            if (CharacterShow.instance.RoleAttributes.level + 1 >= 10) {
                curStep ++;}
        }
    }
    /// <summary>
    /// With pos 0 the figure sits on the left and both sprites are mirrored with a -1 x scale; any
    /// other value uses the right side unmirrored. hasPerson only toggles the figure, and the
    /// dialog is always shown.
    /// </summary>
    void ShowDialog(int pos = 0,bool hasPerson = true)
    {
        if (pos == 0)
        {
            persion.transform.localPosition = new Vector3(-3.5f,-0.8f,0);
            persion.GetComponent<tk2dSprite>().scale = new Vector3(-1, 1, 1);
            DialogPanel.transform.localPosition = new Vector3(-1.6f, 1.3f, 0);
            DialogPanel.GetComponent<tk2dSprite>().scale = new Vector3(-1, 1, 1);
        }
        else { 
            persion.transform.localPosition = new Vector3(3.5f,-0.8f,0);
            persion.GetComponent<tk2dSprite>().scale = new Vector3(1, 1, 1);
            DialogPanel.transform.localPosition = new Vector3(1.6f, 1.3f, 0);
            DialogPanel.GetComponent<tk2dSprite>().scale = new Vector3(1, 1, 1);
        }
        persion.SetActive(hasPerson);
        DialogPanel.SetActive(true);
    }
    void HideDialog()
    {
        persion.SetActive(false);
        DialogPanel.SetActive(false);
    }
    /// <summary>
    /// Only x and y are taken from the target, so the overlay button keeps its own depth. The mask
    /// centre is set to the same point.
    /// </summary>
    void SetTargetBtn(Transform targetTrans)
    {
        TargetBtnPos.x = targetTrans.position.x;
        TargetBtnPos.y = targetTrans.position.y;
        TargetBtn.transform.position = TargetBtnPos;
        TargetMaskPos.x = TargetBtnPos.x;
        TargetMaskPos.y = TargetBtnPos.y;
    }
    /// <summary>
    /// Snaps the mask onto TargetMaskPos at an 8x scale, then tweens it over 0.4 s to targetPos and
    /// targetScale. Because callers pass TargetMaskPos itself, only the scale visibly changes,
    /// closing in on the button. SetTargetBtn must run first.
    /// </summary>
    void MaskMove(Vector3 targetPos,Vector3 targetScale)
    {
        MaskTrans.gameObject.SetActive(true);
        MaskTrans.position = new Vector3(TargetMaskPos.x,TargetMaskPos.y,MaskTrans.position.z);
        MaskTrans.localScale = new Vector3(8,8,0.05f);
        Util_zh.DoTweenHandle(mITweenType.MoveTo,DG.Tweening.Ease.OutCirc,0.4f,targetPos,MaskTrans.gameObject,false);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutCirc, 0.4f, targetScale, MaskTrans.gameObject, false);
    }
    /// <summary>
    /// Switches to the main scene if needed, locks input and scene exits for the guide, opens the
    /// name entry panel and disables the back button.
    /// </summary>
    IEnumerator GuideStep0()
    {
        if (UISceneManager.Instance.currentSence != EScene.main)
        {
            UISceneManager.Instance.SwitchSence(EScene.main);
        }
        UISceneManager.Instance.refuseInputPanel.SetActive(true);
        UISceneManager.refuseExitScene = true;
        GuideUI.isGuide = true;
        yield return new WaitForSeconds(0.1f);
        Util_zh.AlphaTo(BG.gameObject, 0, 0.7f, 0.3f);
        GetPlayerName.instance.OpenPanel();
        ShowDialog(0);
        // Overrides the -1.6 x that ShowDialog(0) just set.
        DialogPanel.transform.localPosition = new Vector3(-2.4f, 1.3f, 0);
        DialogText.text = "看来你已经熟悉基本操作了，让\n我们取个名字，去和玩家一决胜\n负吧！";
        UpBarManager.instance.BackBtn.enabled = false;
    }
    /// <summary>
    /// Steps 1 and 2 share a sequence: clear the overlay and backdrop, wait, retarget, fade the
    /// backdrop in, show the dialog and shrink the mask. TargetBtn, the hand and the hint come back
    /// only after a further 0.3 s, once the mask tween has mostly run.
    /// </summary>
    IEnumerator GuideStep1()
    {
        HideDialog();
        TargetBtn.enabled = false;
        Hand.renderer.enabled = false;
        clickHint.gameObject.SetActive(false);
        MaskTrans.gameObject.SetActive(false);
        BGColor.w = 0;
        BG.color = BGColor;
        yield return new WaitForSeconds(0.1f);
        SetTargetBtn(MainSceneManager.instance.NormalModeBtn.transform);
        yield return new WaitForSeconds(0.4f);
        Util_zh.AlphaTo(BG.gameObject, 0, 0.7f, 0.3f);
        ShowDialog(1);
        DialogText.text = "你的名字真好听，现在点击好友\n赛进行匹配吧，开始展示你的技术\n吧！";
        TargetMaskPos.x = TargetBtnPos.x;
        TargetMaskPos.y = TargetBtnPos.y;
        MaskMove(TargetMaskPos, new Vector3(2, 1.2f, 0.05f));
        yield return new WaitForSeconds(0.3f);
        TargetBtn.enabled = true;
        Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z);
        clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z);
        Hand.renderer.enabled = true;
        clickHint.gameObject.SetActive(true);
    }
    IEnumerator GuideStep2()
    {
        HideDialog();
        TargetBtn.enabled = false;
        Hand.renderer.enabled = false;
        clickHint.gameObject.SetActive(false);
        MaskTrans.gameObject.SetActive(false);
        HideDialog();
        BGColor.w = 0;
        BG.color = BGColor;
        yield return new WaitForSeconds(0.3f);
        SetTargetBtn(RoomControl.instance.matchPlayerBtn.transform);
        yield return new WaitForSeconds(0.4f);
        Util_zh.AlphaTo(BG.gameObject, 0, 0.7f, 0.3f);
         ShowDialog(0);
        DialogText.text = "最后一步，点击开始匹配然后耐\n心等待就可以了！";
        TargetMaskPos.x = TargetBtnPos.x;
        TargetMaskPos.y = TargetBtnPos.y;
        MaskMove(TargetMaskPos, new Vector3(2, 1.2f, 0.05f));
        yield return new WaitForSeconds(0.3f);
        TargetBtn.enabled = true;
        Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z);
        clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z);
        Hand.renderer.enabled = true;
        clickHint.gameObject.SetActive(true);
    }
    IEnumerator GuideStep3()
    {
        HideDialog();
        TargetBtn.enabled = false;
        Hand.renderer.enabled = false;
        clickHint.gameObject.SetActive(false);
        MaskTrans.gameObject.SetActive(false);
        BGColor.w = 0;
        BG.color = BGColor;
        // Only clears the overlay and yields one frame. TargetBtnClick has no branch for step 3,
        // so the guide stays at this step.
        yield return 1;
    }
    /// <summary>
    /// This is the entry step chosen by JudgeGuide. Unlike steps 1 and 2, it leaves the click hint
    /// hidden, mirrors the hand with a -1 x scale and turns off the dialog button's collider.
    /// </summary>
    IEnumerator GuideStep5()
    {
        HideDialog();
        TargetBtn.enabled = false;
        Hand.renderer.enabled = false;
        clickHint.gameObject.SetActive(false);
        MaskTrans.gameObject.SetActive(false);
        HideDialog();
        DialogBtn.collider.enabled=false;
        DialogText.text = "让我们去角色界面看看小智有\n什么新技能吧";
        yield return new WaitForSeconds(0.5f);
        SetTargetBtn(MainSceneManager.instance.CharacterBtn.transform);
        MaskMove(TargetMaskPos, new Vector3(1.2f, 1.2f, 0.05f));
        Util_zh.AlphaTo(BG.gameObject, 0, 0.7f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        ShowDialog(0);
        TargetBtn.enabled = true;
        Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z);
        Hand.GetComponent<tk2dSprite>().scale = new Vector3(-1, 1, 1);
        Hand.renderer.enabled = true;
    }
    IEnumerator GuideStep6()
    {
        HideDialog();
        TargetBtn.enabled = false;
        Hand.renderer.enabled = false;
        clickHint.gameObject.SetActive(false);
        MaskTrans.gameObject.SetActive(false);
        BGColor.w = 0;
        BG.color = BGColor;
        // Undoes the hand mirroring set in step 5.
        Hand.GetComponent<tk2dSprite>().scale = Vector3.one;
        HideDialog();
        DialogText.text = "是否觉得速度不够快不过瘾，升\n级技能可以极大地提升速度哦";
        yield return new WaitForSeconds(0.5f);
        SetTargetBtn(CharacterAttribute_UI.instance.AttributeUpgradeBtn.transform);
        MaskMove(TargetMaskPos, new Vector3(1.2f, 1.2f, 0.05f));
        Util_zh.AlphaTo(BG.gameObject, 0, 0.7f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        TargetBtn.enabled = true;
        Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z);
        Hand.renderer.enabled = true;
        ShowDialog(0);
    }
    IEnumerator GuideStep7()
    {
        // Only the text changes; the mask, hand and button stay where step 6 left them, so further
        // presses keep reaching the step 7 branch of TargetBtnClick.
        DialogText.text = "还不够，继续点击，让我们直接升到10级!";
        yield return 1;
    }
    IEnumerator GuideStep8()
    {
        HideDialog();
        TargetBtn.enabled = false;
        Hand.renderer.enabled = false;
        clickHint.gameObject.SetActive(false);
        MaskTrans.gameObject.SetActive(false);
        BGColor.w = 0;
        BG.color = BGColor;
        yield return new WaitForSeconds(0.3f);
        // Moves on to step 9, which ends the guide.
        curStep++;
    }
    IEnumerator GuideStep9()
    {
        // Waits one frame before tearing the guide down.
        yield return 1;
        HideDialog();
        GuidePanel.SetActive(false);
        UISceneManager.Instance.refuseInputPanel.SetActive(false);
        UISceneManager.refuseExitScene = false;
        isGuide = false;
        // Once the flag is 0, a later JudgeGuide call takes neither branch.
        AccountInformation.Instance.isNewPlayer_ui = 0;
        AccountInformation.Instance.SomeDataDeal();
    }
}
