/*
 * One tier row for the diamond-spending promotion, built like the gift-giving bar: name text,
 * clipped fill and progress text, with three display states chosen by SetProgress. Clicks on the
 * claim and gift box buttons go to PrmPayDiamond.instance together with this bar's index.
 */
using UnityEngine;
using DG.Tweening;

public class PrmPayDiamondTaskBar : PrmTaskBarMod
{
    public TextMesh taskNameText;
    public tk2dClippedSprite clip;
    public TextMesh progressText;
    public tk2dUIItem GiftBoxBtn;

    void OnEnable()
    {
        // Handlers are attached only while enabled and detached in OnDisable.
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
        PrmPayDiamond.instance.GetAward(barIndex);
    }

    // Use this for initialization
    void Start()
    {
        // By the time Start runs, the panel has already set attribute.taskName after spawning.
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
    public void SetProgress(float curVaule, float totalValue = 0)
    {
        // Zero means keep the stored target, which is how a claim passes just -1.
        if (totalValue == 0)
        {
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }

        // Values from 0 up to, but not including, the target are in progress; a value equal to the
        // target is claimable; a negative value is claimed.
        if (curVaule >= 0 && curVaule < totalValue)
        {
            attribute.curValue = curVaule;

            // While the previous bar is in progress this one shows 0, e.g. 20 spent against
            // targets 30 and 100 shows 20/30 and 0/100.
            if (barIndex > 0)
            {
                if (PrmPayDiamond.instance.GetBarArr()[barIndex - 1].attribute.completeState == PrmTaskState.InProgress)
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
            // The panel zeroes CompleteNum before refreshing, so this counts the claimable tiers.
            PrmPayDiamond.instance.CompleteNum++;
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
            // Claiming the last tier completes the whole promotion.
            if (barIndex == PrmPayDiamond.instance.taskCount - 1)
            {
                PrmPayDiamond.instance.CompletePrm();
            }
        }
        // The fill offset is progress minus one: progress 0.25 gives x -0.75.
        clip.ClipRect = new Rect(attribute.progessValue - 1f, 0f, 1f, 1f);
    }

    void GiftBoxBtnClick()
    {
        PrmPayDiamond.instance.GiftBoxBtnClick(barIndex, GiftBoxBtn.transform.position);
    }

}
