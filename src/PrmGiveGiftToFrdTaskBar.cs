/*
 * One row of the gift-giving promotion's tier list. It shows the task name, a clipped progress
 * fill and a progress text, and switches between three states: in progress, complete but
 * unclaimed, and claimed. Button clicks are forwarded with the bar's index to
 * PrmGiveGiftToFrd.instance, which in turn drives SetProgress.
 */
using UnityEngine;
using DG.Tweening;
using DeviceUtil;

public class PrmGiveGiftToFrdTaskBar : PrmTaskBarMod
{
    public TextMesh taskNameText;
    public tk2dClippedSprite clip;
    public TextMesh progressText;
    public tk2dUIItem GiftBoxBtn;

    void OnEnable()
    {
        // Handlers are attached only while enabled and removed in OnDisable, so a disabled bar
        // receives no clicks.
        getAwardBtn.OnClick += GetAward;
        GiftBoxBtn.OnClick += GiftBoxBtnClick;
    }

    void OnDisable()
    {
        getAwardBtn.OnClick -= GetAward;
        GiftBoxBtn.OnClick -= GiftBoxBtnClick;
    }
    void GetAward()
    {
        PrmGiveGiftToFrd.instance.GetAward(barIndex);
    }

    // Use this for initialization
    void Start()
    {
        // Runs after the spawning panel has set attribute.taskName, so the text is already
        // available.
        InitAward();
    }


    //Award Info
    private void InitAward()
    {
        taskNameText.text = attribute.taskName;
    }


    public void SetIndex(int index)
    {
        barIndex = index;
    }
    public void SetProgress(float curVaule,float totalValue = 0)
    {
        // A target of 0 means keep the stored target; GetAward relies on this when it passes only
        // -1.
        if (totalValue == 0)
        {
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }

        if (curVaule >= 0 && curVaule < totalValue)
        {
            attribute.curValue = curVaule;

            // A later tier shows 0 while the tier before it is still in progress, e.g. with a
            // total of 3 against targets 5 and 10 the second bar shows 0/10.
            if (barIndex > 0)
            {
                if (PrmGiveGiftToFrd.instance.GetBarArr()[barIndex - 1].attribute.completeState == PrmTaskState.InProgress)
                {
                    attribute.curValue = 0;
                }
            }

            attribute.progessValue = attribute.curValue / attribute.targetValue;
            progressText.text = attribute.curValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.InProgress;

            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_-1");
        }
        else if (curVaule == totalValue)
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.CompleteNoGet;

            getAwardBtn.gameObject.SetActive(true);
            completeStateSprite.renderer.enabled = false;
            // Counted on the panel; callers reset CompleteNum to 0 before refreshing all bars.
            PrmGiveGiftToFrd.instance.CompleteNum++;
        }
        else if (curVaule < 0)
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.CompleteGot;

            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");
            // Claiming the last tier finishes the whole promotion.
            if (barIndex == PrmGiveGiftToFrd.instance.taskCount - 1)
            {
                PrmGiveGiftToFrd.instance.CompletePrm();
            }
        }
        // The fill is shifted left by the missing fraction: progress 0.7 gives x -0.3, and a full
        // bar gives x 0.
        clip.ClipRect = new Rect(attribute.progessValue - 1f, 0f, 1f, 1f);
    }

    void GiftBoxBtnClick()
    {
        PrmGiveGiftToFrd.instance.GiftBoxBtnClick(barIndex, GiftBoxBtn.transform.position);
    }

}
