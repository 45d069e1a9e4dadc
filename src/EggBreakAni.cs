/*
 * Runs a one-shot egg hatching sequence as soon as the object starts. Input and scene exit are
 * blocked, the egg is tweened into place, jumps and breaks, five lights switch on in a staggered
 * order, a particle burst plays and the egg is hidden. The pet from PetAnimationControl is then
 * reparented under petTrans and popped in by scale. Input is restored outside the guide, and the
 * pet's skill fires. Either a click on panelBtn or the end of the coroutine calls panelBtnClick,
 * which destroys this object.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class EggBreakAni : MonoBehaviour
{
    public GameObject egg;
    public tk2dSprite eggSprite;
    public Animation eggAni;
    public GameObject[] lights;
    public Transform[] breakLine;
    public ParticleSystem birthParticle;

    private MountScriptLWF petAni;
    public Transform petTrans;
    public tk2dUIItem panelBtn;
    /// <summary>
    /// The click handler is added here and removed in OnDisable, so it is attached only while the
    /// object is active.
    /// </summary>
    void OnEnable()
    {
        panelBtn.OnClick += panelBtnClick;
    }

    void OnDisable()
    {
        panelBtn.OnClick -= panelBtnClick;
    }

    void Start()
    {
        StartCoroutine(EggJumpIn());
    }

    /// <summary>
    /// Destroying the object also stops EggJumpIn if it is still running, since Unity halts the
    /// coroutines of a destroyed MonoBehaviour.
    /// </summary>
    void panelBtnClick()
    {
        CharacterSenceManager.instance.PetBtnClick();

        PetAnimationControl.instance.CheckPos();
        Destroy(gameObject);
    }

    /// <summary>
    /// 设置蛋的品质
    /// </summary>
    public void SetEggQuality(EggQuality quality)
    {
        // The enum's integer value picks the sprite, so a quality whose value is 2 selects
        // "egg_2_1".
        eggSprite.SetSprite("egg_" + (int)quality + "_1");
    }

    IEnumerator EggJumpIn()
    {
        //屏蔽界面滑动
        UISceneManager.refuseExitScene = true;
        UISceneManager.Instance.refuseInputPanel.SetActive(true);
        yield return 1;
        Vector3 targetLocalPos = new Vector3(0, -0.3f, -0.02f);
        Hashtable args = new Hashtable();
        args.Add("time", 0.5f);
        args.Add("position", targetLocalPos);
        args.Add("islocal", true);
        iTween.MoveTo(egg, args);
        yield return new WaitForSeconds(0.25f);

        eggAni.Play("eggJumpAnimation");
        yield return new WaitForSeconds(0.2f);
        // This second move starts 0.45 s after the first, shortly before the first 0.5 s move
        // would end, and drops the egg a further unit with an overshooting ease.
        targetLocalPos = new Vector3(0, -1.3f, -0.02f);
        Hashtable args2 = new Hashtable();
        args2.Add("easeType", iTween.EaseType.easeOutBack); 
        args2.Add("time", 0.1f);
        args2.Add("position", targetLocalPos);
        args2.Add("islocal", true);
        iTween.MoveTo(egg, args2);
        yield return new WaitForSeconds(0.1f);
        eggAni.Play("EggBreakAnimation");
        yield return new WaitForSeconds(0.3f);

#region light color animation
        // Lights come on in index order 0, 1, 3, 2, 4, so the array needs at least five entries.
        lights[0].SetActive(true);
        yield return new WaitForSeconds(1.0f);
        lights[1].SetActive(true);
        yield return new WaitForSeconds(0.1f);
        lights[3].SetActive(true);
        yield return new WaitForSeconds(0.2f);
        lights[2].SetActive(true);
        yield return new WaitForSeconds(0.1f);
        lights[4].SetActive(true);
        yield return new WaitForSeconds(0.8f);
#endregion

        //egg light particle
        birthParticle.Play();
        yield return new WaitForSeconds(0.2f);
        egg.SetActive(false);
        yield return new WaitForSeconds(1.1f);
        petAni = PetAnimationControl.instance.GetPet();
        petAni.transform.SetParent(petTrans);
        petAni.transform.localPosition = new Vector3(1.1f,1.2f,-0.1f);
        // Scale starts at zero and tweens toward 1.5, then 0.15 s later toward 1, giving an
        // overshoot before it settles.
        petTrans.localScale = Vector3.zero;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutCirc, 0.2f, Vector3.one * 1.5f, petTrans.gameObject);
        yield return new WaitForSeconds(0.15f);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutCirc, 0.15f, Vector3.one, petTrans.gameObject);
        if (GuideUI.isGuide == false)
        {
            UISceneManager.refuseExitScene = false;
            UISceneManager.Instance.refuseInputPanel.SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);
        PetAnimationControl.instance.SkillButtonClick();
        yield return new WaitForSeconds(3); // 3秒之后自动关闭
        panelBtnClick();
    }
}
