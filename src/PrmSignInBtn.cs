/*
 * A single day cell in the sign-in calendar. PrmSignIn sets its state, index and award after
 * spawning it, and a click forwards the stored index to PrmSignIn.instance.
 */
using UnityEngine;
using SafeObject;

public class PrmSignInBtn : MonoBehaviour 
{
    public tk2dSprite mask;
    public tk2dSprite BtnBG;
    public tk2dSprite checkSprite;
    public tk2dSprite AwardSprite;
    public TextMesh AwardNumText;
    public tk2dUIItem btn;
    int Index = 0;

    void OnEnable()
    {
        btn.OnClick += BtnClick;
    }
    void OnDisable()
    {
        btn.OnClick -= BtnClick;
    }
    /// <summary>
    /// States 0, 1 and 2 all hide the mask and the check, and only state 3 shows both. Any other
    /// value leaves both renderers as they were.
    /// </summary>
    public void SetState(int state)
    {
        switch (state)
        {
            case 0:
                mask.renderer.enabled = false;
                checkSprite.renderer.enabled = false;
                break;
            case 1:
                mask.renderer.enabled = false;
                checkSprite.renderer.enabled = false;
                break;
            case 2:
                mask.renderer.enabled = false;
                checkSprite.renderer.enabled = false;
                break;
            case 3:
                mask.renderer.enabled = true;
                checkSprite.renderer.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Types 1 to 3 pick fixed icons, and every other type shows the gift box. The count text is
    /// written only when num is above 1, so a num of 0 or 1 leaves the text unchanged.
    /// </summary>
    public void SetAward(int type, int num = 0)
    {
        switch (type)
        {
            case 1:
                AwardSprite.SetSprite("coin");
                break;
            case 2:
                AwardSprite.SetSprite("diamond");
                break;
            case 3:
                AwardSprite.SetSprite("manual");
                break;
            default:
                AwardSprite.SetSprite("GiftBox_big");
                break;
        }
        if (num > 1)
        {
            AwardNumText.text = num.ToString();
        }
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    void BtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        // Depends on PrmSignIn.Awake having set the static instance before any click.
        PrmSignIn.instance.SignInCubeBtnClick(Index);

    }


}
